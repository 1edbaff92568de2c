#!/usr/bin/env bash
# Starts the app: the backend stand-in on 127.0.0.1, then the device (standard input: one command a
# line) with HTTP_PROXY pointing the app's host names at that backend. The backend stops with the device.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-5080}"
if [ ! -f /usr/lib/mono/4.5/System.Json.dll ]; then
  apt-get update >&2 && apt-get install -y libmono-system-json4.0-cil >&2
fi
dotnet build stubs/Backend -v q -nologo -clp:NoSummary >&2
dotnet build stubs/Device -v q -nologo -clp:NoSummary >&2
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls "http://127.0.0.1:$PORT" >&2 &
backend=$!
trap 'kill $backend 2>/dev/null' EXIT
for _ in $(seq 100); do (echo >"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.1; done
HTTP_PROXY="http://127.0.0.1:$PORT" dotnet stubs/Device/bin/Debug/net10.0/Device.dll
