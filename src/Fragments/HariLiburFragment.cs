/*
 * Shows a paged list of HariLibur records loaded from JSON over HTTP, with load-more on scroll and
 * pull-to-refresh. OnCreateView binds the adapter to the shared list mData. Load-more and refresh
 * both call AddHariLiburData, which fetches the page named by the page field and deserializes it
 * into HariLibur objects. page, loading and end are shared between the two paths, and refresh
 * resets them before reloading the first page.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Adapter;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace CyvoNor.Fragments
{
    public class HariLiburFragment : Android.Support.V4.App.Fragment
    {
        public SwipeRefreshLayout mSwipeRefreshLayout;
        RecyclerView mRecyclerView;
        HariLiburAdapter mAdapter;
        List<HariLibur> mData;
        Context mContext;
        AppPreferences ap;
        TextView emptyView;
        System.Json.JsonValue json;
        /// <summary>
        /// One-based page number put into the request URL. Load-more increases it; refresh sets it
        /// back to 1.
        /// </summary>
        int page = 1;
        /// <summary>
        /// loading skips load-more requests while one is running. end stops them after an empty
        /// page until the next refresh.
        /// </summary>
        bool loading, end;

        public HomeActivity home;

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            menu.Clear();
            // Clearing first means this fragment's menu replaces any items the host already added.
            inflater.Inflate(Resource.Menu.hl_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the add item opens a screen; every item still goes to the base implementation.
            if (item.ItemId == Resource.Id.hlAdd)
            {
                Intent t = new Intent(Activity, typeof(AddHariLiburActivity));
                StartActivity(t);
            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            // Required for Android to call OnCreateOptionsMenu on this fragment.
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.hl_fragment, container, false);
            base.OnCreate(savedInstanceState);
            mSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.hlSwipeRefreshLayout);
            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.hlRecyclerView);
            emptyView = view.FindViewById<TextView>(Resource.Id.emptyView);
            mContext = Android.App.Application.Context;
            ap = new AppPreferences(mContext);
            json = new System.Json.JsonObject();
            home = (HomeActivity)Activity;
            mData = new List<HariLibur>();
            mAdapter = new HariLiburAdapter(mData, Activity);
            var LayoutManager = new LinearLayoutManager(Activity);

            Helper.XamarinRecyclerViewOnScrollListener OnScrollListener = new Helper.XamarinRecyclerViewOnScrollListener(LayoutManager);

            mRecyclerView.SetAdapter(mAdapter);
            mRecyclerView.SetLayoutManager(LayoutManager);
            mRecyclerView.HasFixedSize = true;
            mRecyclerView.AddOnScrollListener(OnScrollListener);
            mSwipeRefreshLayout.Refresh += RefreshLayout_Refresh;

            // Example: from page 1, load-more fetches page 2. On an exception page returns to 1
            // and the message is shown as a toast, so the next trigger retries page 2.
            OnScrollListener.LoadMoreEvent += async (object sender, EventArgs e) => {

                if (loading || end) return;
                loading = true;
                page++;
                try
                {
                    var more = await AddHariLiburData();
                    end = more.Count == 0;
                    mData.AddRange(more);
                    mAdapter.NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    page--;
                    Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                }
                // This runs after both success and failure, so a failed load does not block later
                // ones.
                loading = false;
            };


            return view;
        }
        public void RefreshLayout_Refresh(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Work_DoWork;
            worker.RunWorkerCompleted += Work_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }
        void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mSwipeRefreshLayout.Refreshing = false;
            // e.Error holds any exception thrown in Work_DoWork, such as a failed request
            // surfacing through .Result.
            if (e.Error != null)
            {
                Toast.MakeText(Activity, e.Error.Message, ToastLength.Long).Show();
            }
            // Connectivity decides whether the list is redrawn and whether the home activity's
            // no-connection banner is shown.
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                mRecyclerView.GetAdapter().NotifyDataSetChanged();
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
           
        }
        /// <summary>
        /// Runs on the worker thread, so blocking on .Result does not freeze the UI. Offline, the
        /// current rows stay unchanged.
        /// </summary>
        void Work_DoWork(object sender, DoWorkEventArgs e)
        {

            if (CheckNetworkConnection.isConnectedToInternet())
            {
                page = 1;
                loading = end = false;
                var data = AddHariLiburData().Result;
                // The list is changed on the UI thread; the completion handler redraws it.
                Activity.RunOnUiThread(() =>
                {
                    mData.Clear();
                    mData.AddRange(data);
                });

            }
        }

        /// <summary>
        /// Turns the parsed JsonValue back into text and lets Newtonsoft map it onto HariLibur by
        /// property name. An empty array gives an empty list, which load-more treats as the end.
        /// </summary>
        private async Task<List<HariLibur>> AddHariLiburData()
        {
            json = await GetData("http://backend.example/api/HariLibur/GetHariLibur?page="+page);
            return JsonConvert.DeserializeObject<List<HariLibur>>(json.ToString());
        }

        /// <summary>
        /// Errors from GetResponseAsync pass up to the load-more catch block or to the worker's
        /// e.Error. Parsing runs on a thread-pool thread.
        /// </summary>
        async Task<System.Json.JsonValue> GetData(string url)
        {
            var request = System.Net.HttpWebRequest.CreateHttp(url);

            // Send the request to the server and wait for the response: 
            using (System.Net.WebResponse response = await request.GetResponseAsync().ConfigureAwait(false))
            {
                // Get a stream representation of the HTTP web response:
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    // Use this stream to build a JSON document object: 
                    var jsonDoc = await System.Threading.Tasks.Task.Run(() => System.Json.JsonObject.Load(stream)).ConfigureAwait(false);

                    return jsonDoc;
                }
            }
        }
    }

}
