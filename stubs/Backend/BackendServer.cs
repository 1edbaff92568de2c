// Stand-in for the app's server: builds and starts the backend stand-in (ASP.NET Core minimal API).
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public static class BackendServer
    {
        /// <summary>
        /// Resets the store to the seed data, builds the app, binds it to <paramref name="url"/>
        /// (e.g. "http://127.0.0.1:0"; the bound address then shows in app.Urls), starts it and
        /// returns it. Stop it with StopAsync / DisposeAsync.
        /// </summary>
        public static WebApplication Start(string url)
        {
            Store.Reset();

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.ClearProviders();
            builder.Logging.AddConsole();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Logging.AddFilter((category, level) => level >= LogLevel.Warning);
            builder.Services.Configure<ConsoleLifetimeOptions>(o => o.SuppressStatusMessages = true);
            builder.WebHost.UseUrls(url);

            WebApplication app = builder.Build();
            DataEndpoints.Map(app);
            LogEndpoints.Map(app);
            DirectoryEndpoints.Map(app);

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }
}
