/*
 * Shows rating entries in a RecyclerView, with swipe-to-refresh and scroll-driven paging. A
 * refresh runs Work_DoWork on a BackgroundWorker, which resets page, loading and end, fetches page
 * 1 and swaps mRatingData on the UI thread; Work_RunWorkerCompleted then redraws and toggles the
 * empty view. Scrolling to the end calls LoadMore with one of two fetchers, chosen once in
 * OnCreateView from the stored access key: a POST that sends an encrypted email, or a GET whose
 * reply is mapped field by field. There is no page cap; paging stops once a page comes back empty.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Json;
using System.Net.Http;
using System.Net;
using Android.Content;
using System.Net.Http.Headers;
using System.Linq;
using CyvoNor.Adapter;
using System.ComponentModel;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Android.Graphics;
using System.Text;
using System.Threading.Tasks;
using Android.Support.V7.App;
using Android.App;

namespace CyvoNor.Fragments
{
    public class RatingFragment : Android.Support.V4.App.Fragment
    {
        private int page = 1;
        /// <summary>
        /// end is set once an empty page arrives and is cleared only by Work_DoWork, so after that,
        /// scrolling requests nothing until a refresh.
        /// </summary>
        bool loading, end;
        public SwipeRefreshLayout mSwipeRefreshLayout;
        RecyclerView mRecyclerView;
        TextView emptyView;
        RatingAdapter mRatingAdapter;
        List<RatingVM> mRatingData;
        Context mContext;
        AppPreferences ap;
        JsonValue json;
        public HomeActivity home;


        //untuk check kalau data wujud atau tidak
        public Boolean Exist()
        {
            // Returns false while the list is empty, which includes the time before the first
            // refresh has filled it.
            if (mRatingData.Count() == 0)
            {
                return false;
            }
            return true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_rating, container, false);
            base.OnCreate(savedInstanceState);
            mContext = Android.App.Application.Context;
            ap = new AppPreferences(mContext);
            json = new JsonObject();
            home = (HomeActivity)Activity;

            mSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.myRatingRecyclerView);
            emptyView = view.FindViewById<TextView>(Resource.Id.list_empty_view);

            try
            {
                mRatingData = new List<RatingVM>();
                mRatingAdapter = new RatingAdapter(mRatingData, Activity);
                LinearLayoutManager layoutManager = new LinearLayoutManager(Activity);
                var scrollListener = new XamarinRecyclerViewOnScrollListener(layoutManager);
                mRecyclerView.SetAdapter(mRatingAdapter);
                mRecyclerView.SetLayoutManager(layoutManager);
                mRecyclerView.AddOnScrollListener(scrollListener);

                mRecyclerView.HasFixedSize = true;

                //Item Click Listener for Navigating Rating Form
                mRatingAdapter.RatingItemClick += OnRatingItemClick;

                //Refresh layout
                mSwipeRefreshLayout.Refresh += RefreshLayout_Refresh;

                // The fetcher is fixed here when the view is created. A change of the stored key
                // takes effect only when the view is created again.
                if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
                {
                    //User Load more content
                    scrollListener.LoadMoreEvent += (sender, e2) => LoadMore(AddUserRatingData);
                }
                else
                {
                    //Admin Load more content
                    scrollListener.LoadMoreEvent += (sender, e2) => LoadMore(AddRatingData);
                }

                return view;
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                return view;

            }

        }

        //one page at a time, and none after an empty page; a page that failed is asked for again
        async void LoadMore(Func<Task<List<RatingVM>>> load)
        {
            if (loading || end) return;
            loading = true;
            // page is advanced before the call because both fetchers read the page field when they
            // build their URL.
            page++;

            try
            {
                var more = await load();
                // Example: if page 4 returns 0 rows, end becomes true, and later scrolls return at
                // the first check.
                end = more.Count == 0;
                mRatingData.AddRange(more);
                mRatingAdapter.NotifyDataSetChanged();
            }
            catch (System.Exception ex)
            {
                // A failed page is stepped back and end is left unchanged, so the next scroll
                // requests the same page again.
                page--;
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
            }
            loading = false;
        }

        void OnRatingItemClick(object sender, int position)
        {

            Intent myIntent = new Intent(Activity, typeof(RateNowActivity));
            myIntent.PutExtra("LogComplainID", mRatingData[position].LogComplainID);
            // IsRated is always false from this list, whatever the item's state.
            myIntent.PutExtra("IsRated", false);
            StartActivity(myIntent);
        }

        private async Task<List<RatingVM>> AddRatingData()
        {
            var data = new List<RatingVM>();
            // Overwrites the shared json field; the reply must be a JSON array.
            json = await GetData("http://mobile-api.example/api/Rating/GetLogRating?page=" + page);

            for (int i = 0; i < json.Count; i++)
            {
                // Each JsonValue field is converted to string by the System.Json implicit
                // conversion. Only these five properties are filled, and the others keep their
                // defaults.
                data.Add(new RatingVM
                {
                    LogComplainID = json[i]["LogComplainID"],
                    RequestBy_Email = json[i]["RequestBy_Email"],
                    RequestBy_Name = json[i]["RequestBy_Name"],
                    ExtLocation = json[i]["ExtLocation"],
                    Subject = json[i]["Subject"]
                });
            }
            return data;
        }

        private async Task<List<RatingVM>> AddUserRatingData()
        {
            using (var client = new HttpClient())
            {
                var req = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true);
                // Reuses SignUpVM as the request body with only email set. Its other properties
                // are serialized with their default values.
                SignUpVM entry = new SignUpVM
                {
                    email = req
                };

                var json = JsonConvert.SerializeObject(entry);
                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var url = "http://mobile-api.example/api/Rating/GetUserLogRating?page=" + page;
                var result = await client.PostAsync(url, content);
                result.EnsureSuccessStatusCode();
                string cek = await result.Content.ReadAsStringAsync();
                // The reply must be a JSON array of RatingVM. A status outside 2xx has already
                // thrown at EnsureSuccessStatusCode.
                return JsonConvert.DeserializeObject<List<RatingVM>>(cek);
            }

        }

        /// <summary>
        /// Same GET helper as in the log list: it parses the whole reply with JsonObject.Load on a
        /// pool thread, with continuations kept off the caller's context.
        /// </summary>
        private async Task<JsonValue> GetData(string url)
        {

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "GET";
            // Send the request to the server and wait for the response:
            using (WebResponse response = await request.GetResponseAsync().ConfigureAwait(continueOnCapturedContext: false))
            {
                // Get a stream representation of the HTTP web response:
                using (Stream stream = response.GetResponseStream())
                {
                    // Use this stream to build a JSON document object:
                    JsonValue jsonDoc = await Task.Run(() => JsonObject.Load(stream)).ConfigureAwait(continueOnCapturedContext: false);

                    // Return the JSON document:
                    return jsonDoc;
                }
            }
        }

        public void
        RefreshLayout_Refresh(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Work_DoWork;
            worker.RunWorkerCompleted += Work_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The spinner is stopped before the error toast, so it ends on failure too.
            mSwipeRefreshLayout.Refreshing = false;
            if (e.Error != null)
            {
                Toast.MakeText(Activity, e.Error.Message, ToastLength.Long).Show();
            }

            // The connection is checked again here, so the banner reflects the state after the
            // fetch.
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                mRecyclerView.GetAdapter().NotifyDataSetChanged();

                if (!mRatingData.Any())
                {
                    mRecyclerView.Visibility = ViewStates.Gone;
                    emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    mRecyclerView.Visibility = ViewStates.Visible;
                    emptyView.Visibility = ViewStates.Gone;
                }

                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                List<RatingVM> data;
                page = 1;
                // Clearing end re-enables paging after an empty page was seen, and clearing
                // loading drops the guard set by any load still in flight.
                loading = end = false;
                if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
                {
                    // Blocks the worker thread on .Result, which is why this runs on the
                    // BackgroundWorker and not on the UI thread.
                    data = AddUserRatingData().Result;
                }
                else
                {
                    data = AddRatingData().Result;
                }
                // The list is refilled in place on the UI thread, keeping the instance passed to
                // RatingAdapter's constructor.
                Activity.RunOnUiThread(() =>
                {
                    mRatingData.Clear();
                    mRatingData.AddRange(data);
                });
            }
        }

        public class XamarinRecyclerViewOnScrollListener : RecyclerView.OnScrollListener
        {
            public event LoadMoreEventHandler LoadMoreEvent;

            private LinearLayoutManager LayoutManager;

            public XamarinRecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
            {
                LayoutManager = layoutManager;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {

                base.OnScrolled(recyclerView, dx, dy);

                var visibleItemCount = recyclerView.ChildCount;
                var totalItemCount = recyclerView.GetAdapter().ItemCount;
                var firstVisibleItem = LayoutManager.FindFirstVisibleItemPosition();

                // Example: 6 rows visible from position 14 out of 20 gives 6 + 14 = 20 >= 20, so
                // load-more fires. It fires on each such scroll step, and LoadMore's flags filter
                // the repeats.
                if (visibleItemCount + firstVisibleItem >= totalItemCount)
                {
                    LoadMoreEvent(this, null);

                    recyclerView.GetAdapter().NotifyDataSetChanged();
                }
            }

            public delegate void LoadMoreEventHandler(object sender, EventArgs e);
        }
    }
}
