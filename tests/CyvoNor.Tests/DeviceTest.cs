extern alias backend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Android.Content;
using Android.Stub;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Xunit;
using Store = backend::Backend.Store;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyvoNor.Tests
{
    /// <summary>
    /// Each test gets a fresh device running the app from its start and a fresh backend store. The
    /// backend runs in-process on a free loopback port; the default proxies send the app's fixed host
    /// names to it.
    /// </summary>
    public abstract class DeviceTest : IDisposable
    {
        static readonly Lazy<string> backendUrl = new Lazy<string>(() =>
        {
            string url = backend::Backend.BackendServer.Start("http://127.0.0.1:0").Urls.First();
            HttpClient.DefaultProxy = new WebProxy(url);
            WebRequest.DefaultWebProxy = new WebProxy(url);
            return url;
        });

        protected readonly Device device;

        protected DeviceTest()
        {
            _ = backendUrl.Value;
            Store.Reset();
            device = Device.Start(typeof(LoginActivity).Assembly);
        }

        protected static Store Backend => Store.Current;

        /// <summary>Runs a device command; the app must not crash.</summary>
        protected string Do(string command)
        {
            string screen = device.Execute(command);
            Assert.Empty(device.Crashes);
            return screen;
        }

        protected string LogIn(string email, string password)
        {
            Do("type txtEmail " + email);
            Do("type txtPassword " + password);
            return Do("tap btnLogin");
        }

        protected string Open(Type activity, params (string Name, object Value)[] extras)
        {
            var intent = new Intent(Android.App.Application.Context, activity);
            foreach (var (name, value) in extras)
            {
                if (value is bool flag) intent.PutExtra(name, flag);
                else intent.PutExtra(name, (string)value);
            }
            Android.App.Application.Context.StartActivity(intent);
            return Do("show");
        }

        protected T View<T>(string id) where T : View => device.Find<T>(id);

        /// <summary>The text of view <paramref name="id"/> (a Resource.Id) in each row of a list.</summary>
        protected List<string> Column(string list, int id)
        {
            var rows = View<RecyclerView>(list);
            return Enumerable.Range(0, rows.ChildCount).Select(i => rows.GetChildAt(i).FindViewById<TextView>(id).Text).ToList();
        }

        protected static AppPreferences Preferences => new AppPreferences(Android.App.Application.Context);

        /// <summary>Makes the backend unreachable for the app's requests, or reachable again.</summary>
        protected static void ServerDown(bool down)
        {
            var proxy = new WebProxy(down ? "http://127.0.0.1:9" : backendUrl.Value);
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
        }

        public void Dispose()
        {
            ServerDown(false);
            device.Stop();
        }
    }
}
