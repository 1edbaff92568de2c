// Stand-in for the app's server: the backend stand-in as a program.
// Usage: dotnet run -- [--urls URL]   (default http://127.0.0.1:5080); runs until SIGTERM / Ctrl-C.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace Backend
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static int Main(string[] args)
        {
            string url = DefaultUrl;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                {
                    url = args[++i];
                }
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal))
                {
                    url = args[i].Substring("--urls=".Length);
                }
                else
                {
                    Console.Error.WriteLine("usage: Backend [--urls URL]");
                    return 2;
                }
            }

            WebApplication app = BackendServer.Start(url);
            Console.WriteLine("Backend stand-in listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
            return 0;
        }
    }
}
