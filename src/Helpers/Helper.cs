/*
 * Gathers three unrelated helpers: a RecyclerView scroll listener that raises LoadMoreEvent once
 * the end of the list is on screen, a blocking call that POSTs a complaint ID as JSON and returns
 * true only when the reply deserializes to "1", and an async GET that parses the response into a
 * JsonValue. Each network call creates and disposes its own client or request.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using System.Json;
using System.Text;
using Newtonsoft.Json;
using CyvoNor.ViewModel;

namespace CyvoNor.Helpers
{
    public class Helper
    {
        public class XamarinRecyclerViewOnScrollListener : RecyclerView.OnScrollListener
        {
            public delegate void LoadMoreEventHandler(object sender, EventArgs e);
            public event LoadMoreEventHandler LoadMoreEvent;
            private LinearLayoutManager LayoutManager;

            public XamarinRecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
            {
                LayoutManager = layoutManager;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);

                int visibleItemCount = recyclerView.ChildCount;
                int totalItemCount = recyclerView.GetAdapter().ItemCount;
                int pastVisiblesItems = LayoutManager.FindFirstVisibleItemPosition();

                // Fires when the first visible position plus the visible child count reaches the
                // total, e.g. 15 + 5 >= 20 with 20 items; it fires again on every scroll callback
                // while the end stays in view.
                if (visibleItemCount + pastVisiblesItems >= totalItemCount)
                {

                    // A handler must be subscribed before the list can reach its end, because the
                    // event is raised without a null check; the adapter is then told to redraw
                    // every row.
                    LoadMoreEvent(this, null);
                    recyclerView.GetAdapter().NotifyDataSetChanged();

                }

            }

        }

        public bool CheckComplainStatus(string LogComplainID)
        {
            var result = false;
            SearchConditionVM scVM = new SearchConditionVM();
            scVM.Keyword = LogComplainID;

            using (var client = new HttpClient())
            {
                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(scVM), Encoding.UTF8, "application/json");
                var uri = "http://complaints-api.example/api/Data/CheckComplainStatus";
                // Result blocks the calling thread until the POST finishes;
                // EnsureSuccessStatusCode throws on a non-success status, so false means the
                // server answered but not with "1".
                var response = client.PostAsync(uri, content).Result;

                response.EnsureSuccessStatusCode();
                if (JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result) == "1")
                {
                    result = true;
                }
            }

            return result;
        }

        public async Task<JsonValue> GetData(string url)
        {
            var webRequest = WebRequest.Create(url);
            webRequest.Method = "GET";
            webRequest.Timeout = 20000;
            webRequest.ContentType = "application/json";
            try
            {
                using (WebResponse response = await webRequest.GetResponseAsync().ConfigureAwait(continueOnCapturedContext: false))
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        // JsonValue.Load reads the open stream inside a thread-pool task that
                        // completes before the using blocks dispose the stream and response.
                        return await Task.Run(() => JsonValue.Load(stream)).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

    }
}
