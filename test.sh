#!/usr/bin/env bash
# Builds the app, its stand-ins and tests, and runs the tests. Installs System.Json (Debian's
# libmono-system-json4.0-cil, the System.Json that Xamarin.Android ships) when it is missing.
set -euo pipefail
cd "$(dirname "$0")"
if [ ! -f /usr/lib/mono/4.5/System.Json.dll ]; then
  apt-get update && apt-get install -y libmono-system-json4.0-cil
fi
dotnet test tests/CyvoNor.Tests "$@"
