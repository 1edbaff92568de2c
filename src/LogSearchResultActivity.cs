/*
 * Shows the results of a log search as a paged, scrolling list. The search conditions arrive as
 * JSON in the starting intent. Each page is posted to the log service and appended to one shared
 * list that backs the adapter. The page counter and the loading flag tie the first load,
 * scroll-triggered loads, refresh and delete together. Item buttons open follow-up, rating,
 * completion or profile screens depending on the item's status, and delete reloads the list from
 * page 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Json;
using System.Net;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Support.V7.Widget;

using CyvoNor.Adapter;
using CyvoNor.ViewModel;
using Android.Support.V4.Widget;

using Android.Support.V4.App;
using CyvoNor.Helpers;
using System.Net.Http;
using Newtonsoft.Json;


namespace CyvoNor
{
    [Activity(Label = "LogSearchResultActivity", Theme = "@style/HomeTheme")]
    public class LogSearchResultActivity : BaseActivity
    {

        public View NoConnectionMessageLayout;
        SwipeRefreshLayout mLogSwipeRefreshLayout;
        Android.Support.V7.Widget.RecyclerView mLogRecyclerView;
        TextView emptyView;
        LogAdapter mLogAdapter;
        /// <summary>
        /// Accumulates every page loaded so far and is the list the adapter displays, so clearing
        /// it and resetting page is how a full reload starts.
        /// </summary>
        List<LogVM> mLogData;
        Context mContext;
        private AppPreferences ap;

        /// <summary>
        /// Search conditions deserialized from the "ThisData" extra; every request builds its body
        /// from a copy of this, so the stored keyword stays as the user entered it.
        /// </summary>
        SearchConditionVM data;
        /// <summary>
        /// Holds only the most recently fetched page, not the whole result, so the empty check
        /// after the first load reflects page 1 alone.
        /// </summary>
        List<LogVM> logData;

        JsonValue json;
        /// <summary>
        /// One-based number of the last page requested; it is sent as the page query parameter and
        /// compared against SearchMaxLogPage before loading more.
        /// </summary>
        private int page = 1;
        /// <summary>
        /// Set for the whole of AddLogData so that repeated scroll events at the bottom of the list
        /// start at most one load at a time.
        /// </summary>
        private bool loading;
        int UserMaxLogPage;
        int SearchMaxLogPage;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ShowLog);
            mContext = global::Android.App.Application.Context;
            ap = new AppPreferences(mContext);

            json = new JsonObject();
            mLogSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.log_swipe);
            mLogRecyclerView = FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.log_recyclerview);
            emptyView = FindViewById<TextView>(Resource.Id.empty_view);
            NoConnectionMessageLayout = FindViewById(Resource.Id.noConnectionMessageLayout);
            NoConnectionMessageLayout.Visibility = ViewStates.Gone;

            // Intent.Extras must carry a "ThisData" string or this line throws before any view is
            // populated.
            data = JsonConvert.DeserializeObject<SearchConditionVM>(Intent.Extras.GetString("ThisData"));

            mLogData = new List<LogVM>();
            mLogAdapter = new LogAdapter(mLogData, this);//load data to UI
            var layoutManager = new LinearLayoutManager(this);
            mLogRecyclerView.SetAdapter(mLogAdapter);
            mLogRecyclerView.SetLayoutManager(layoutManager);//utk scroll

            XamarinRecyclerViewOnScrollListener scrollListener = new XamarinRecyclerViewOnScrollListener(layoutManager);
            mLogRecyclerView.AddOnScrollListener(scrollListener);
            mLogRecyclerView.HasFixedSize = true;

            mLogAdapter.EditItemClick += OnEditItemClick;
            mLogAdapter.DeleteItemClick += OnDeleteItemClick;
            mLogAdapter.ProfileFollowByItemClick += OnProfileFollowByItemClick;
            mLogAdapter.ProfileRequestByItemClick += OnProfileRequestByItemClick;
            mLogSwipeRefreshLayout.Refresh += RefreshLayout_Refresh;

            logData = new List<LogVM>();

            // Loads page 1 before the empty check, so the empty view is chosen from real results
            // rather than the initially empty list.
            await AddLogData();

            // Pull-to-refresh is switched off once the first load finishes, and any spinner still
            // showing is stopped.
            mLogSwipeRefreshLayout.SetEnabled(false);
            mLogSwipeRefreshLayout.Refreshing = false;

            if (logData.Any() == false)
            {
                mLogSwipeRefreshLayout.Visibility = ViewStates.Gone;
                mLogRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;

               
            }
            else
            {
                emptyView.Visibility = ViewStates.Gone;
            }

            try
            {
                // The page count is fetched after page 1; if it fails, SearchMaxLogPage stays 0,
                // page < 0 is false, and no further pages load on scroll.
                SearchMaxLogPage = await GetSearchMaxLogPage();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            // With a page count of 3, scrolling to the bottom loads page 2, then page 3, after
            // which page equals the count and the condition stays false.
            scrollListener.LoadMoreEvent += async (object sender, EventArgs e) => {

                //one load at a time
                if (page < SearchMaxLogPage && !loading)
                {
                    page = page + 1;
                    await AddLogData();
                }
            };

        }

        /// <summary>
        /// Asks the service how many result pages the current conditions produce; a non-success
        /// status throws through EnsureSuccessStatusCode to the caller in OnCreate.
        /// </summary>
        private async Task<int> GetSearchMaxLogPage()
        {
            using (var client = new HttpClient())
            {
                // A fresh object is filled so that encrypting the keyword below leaves
                // data.Keyword unchanged.
                SearchConditionVM a = new SearchConditionVM
                {

                    SearchBy = data.SearchBy,
                    Keyword = data.Keyword,
                    Status = data.Status,
                    Kategori = data.Kategori,
                    JenisLog = data.JenisLog,
                };

                if (a.SearchBy == "Request By")
                {
                    // For the "Request By" field the keyword goes to the service encrypted,
                    // matching what AddLogData sends for the same search.
                    a.Keyword = CryptorHelper.Encrypt(a.Keyword, CryptorHelper.key, true);
                }

                var content = new StringContent(JsonConvert.SerializeObject(a), System.Text.Encoding.UTF8, "application/json");

                string endpoint = "http://logservice.example/api/Log/GetSearchMaxLogPage";
                //post method
                var result = await client.PostAsync(endpoint, content);
                result.EnsureSuccessStatusCode();
                // The response body is parsed as a JSON integer, the total number of pages.
                return JsonConvert.DeserializeObject<int>(await result.Content.ReadAsStringAsync());



            }
        }

        /// <summary>
        /// Posts the conditions for the current page, appends the returned items to mLogData and
        /// refreshes the adapter; on any failure it shows the message and steps page back by one.
        /// </summary>
        private async Task AddLogData()
        {
            loading = true;
            using (var client = new HttpClient())
            {
                SearchConditionVM a = new SearchConditionVM //data
                {

                    SearchBy = data.SearchBy,
                    Keyword = data.Keyword,
                    Status = data.Status,
                    Kategori = data.Kategori,
                    JenisLog = data.JenisLog,


                };

                // Encrypting a copy means each page request encrypts the plain keyword once;
                // encrypting data itself would encrypt the already encrypted value again on the
                // next page.
                if (a.SearchBy == "Request By")
                {
                    a.Keyword = CryptorHelper.Encrypt(a.Keyword, CryptorHelper.key, true);
                }

                var content = new StringContent(JsonConvert.SerializeObject(a), System.Text.Encoding.UTF8, "application/json");

                // This local named SearchMaxLogPage holds the request URL with the page number,
                // not the page count held in the field of the same name.
                string SearchMaxLogPage = "http://logservice.example/api/Log/SearchLogComplain?" + "page=" + page;
                //post method
                try
                {
                    var result = await client.PostAsync(SearchMaxLogPage, content);
                    result.EnsureSuccessStatusCode();


                    string x = await result.Content.ReadAsStringAsync();
                    logData = JsonConvert.DeserializeObject<List<LogVM>>(x);



                    // Appending rather than replacing keeps earlier pages on screen as later ones
                    // arrive.
                    mLogData.AddRange(logData);
                    mLogRecyclerView.GetAdapter().NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    //this page did not load: the next load asks for it again
                    page = page - 1;
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            }
            loading = false;
        }

        /// <summary>
        /// Issues a request to the URL and parses the whole response stream as JSON on a
        /// thread-pool task; ConfigureAwait(false) only affects this method, so an awaiting caller
        /// on the UI thread still resumes there.
        /// </summary>
        private async Task<JsonValue> GetData(string url)
        {
            var webRequest = WebRequest.Create(url);// url to connect to web api

            using (var r = await webRequest.GetResponseAsync().ConfigureAwait(false))
            using (var stream = r.GetResponseStream())
            {
                return await Task.Run(() => JsonObject.Load(stream)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Status decides the screen: a Completed item checks its rating first and stops, an
        /// UnCompleted item opens follow-up, and an In Progress or Approved item opens completion;
        /// any other combination does nothing.
        /// </summary>
        private async void OnEditItemClick(object sender, int position)
        {
            if (mLogData[position].StatusName == "Completed")
            {
                string json;
                try
                {
                    // The rating response is a JSON string whose part before the first '|' is "1"
                    // when the complaint is already rated, for example "1|..." gives IsRated true.
                    json = JsonConvert.DeserializeObject<string>((await this.GetData("http://logservice.example/api/Rating/IsRated?LogComplainID=" + mLogData[position].LogComplainID)).ToString());
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    // If the rating check fails, the rating screen is not opened at all.
                    return;
                }

                var activity2 = new Intent(this, typeof(RateNowActivity));
                activity2.PutExtra("LogComplainID", mLogData[position].LogComplainID);

                if (json.Split('|').First() == "1")
                {
                    activity2.PutExtra("IsRated", true);
                }
                else
                {
                    activity2.PutExtra("IsRated", false);
                }

                StartActivity(activity2);
                return;
            }

            if (mLogData[position].StatusName == "UnCompleted")
            {
                var activity2 = new Intent(this, typeof(FollowUpActivity));
                activity2.PutExtra("LogComplainID", mLogData[position].LogComplainID);
                StartActivity(activity2);
                return;
            }

            if (mLogData[position].StatusName == "In Progress" || mLogData[position].StatusApproval == "Approved")
            {
                var activity2 = new Intent(this, typeof(CompleteFollowUpActivity));
                activity2.PutExtra("LogComplainID", mLogData[position].LogComplainID);
                StartActivity(activity2);
            }
        }

        /// <summary>
        /// Only UnCompleted items can be deleted; any other status gets a notice dialog whose OK
        /// just hides it.
        /// </summary>
        private void OnDeleteItemClick(object sender, int position)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this, Resource.Style.AlertDialogCustom);
            var alert = builder.Create();

            if (mLogData[position].StatusName == "UnCompleted")
            {
                alert.SetMessage("Are you sure you want to delete this data?");
                alert.SetButton("OK", async (c, ev) =>
                {
                    JsonObject jsonDoc = new JsonObject();


                    try
                    {
                        // The delete response is not inspected; if the call throws, the catch
                        // below shows the error and the list is left untouched.
                        JsonValue response = await Delete("http://logservice.example/api/Log/DeleteLogComplain?logComplainId=" + mLogData[position].LogComplainID);


                        // After deleting, the list is rebuilt from page 1 so positions match the
                        // server again instead of removing the single item locally.
                        mLogData.Clear();
                        page = 1;
                        await AddLogData();
                        mLogRecyclerView.GetAdapter().NotifyDataSetChanged();

                        Toast.MakeText(this, "Data Berhasil Dihapus", ToastLength.Short).Show();
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    }
                });
                alert.Show();
            }
            else
            {

                alert.SetMessage("You can only delete Uncompleted Log");
                alert.SetButton("OK", (c, ev) =>
                {
                    alert.Hide();
                });

                alert.Show();
            }
        }

        /// <summary>
        /// Opens the follow-up person's profile only when a connection is available; without one
        /// the no-connection banner is shown instead.
        /// </summary>
        private void OnProfileFollowByItemClick(object sender, int position)
        {

            if (CheckNetworkConnection.isConnectedToInternet())
            {
                NoConnectionMessageLayout.Visibility = ViewStates.Gone;

                // "-" marks an item with no follow-up person, so no profile screen opens.
                if (mLogData[position].FollowUpBy_Email != "-")
                {
                    var activity2 = new Intent(this, typeof(ProfileActivity));
                    // The email is passed JSON-serialized, as a quoted string, so the profile
                    // screen has to deserialize it.
                    activity2.PutExtra("email", JsonConvert.SerializeObject(mLogData[position].FollowUpBy_Email));
                    StartActivity(activity2);
                }
            }
            else
            {
                NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }


        }

        /// <summary>
        /// Same flow as the follow-up profile, but for the person who made the request.
        /// </summary>
        private void OnProfileRequestByItemClick(object sender, int position)
        {

            if (CheckNetworkConnection.isConnectedToInternet())
            {
                NoConnectionMessageLayout.Visibility = ViewStates.Gone;

                if (mLogData[position].RequestBy_Email != "-")
                {
                    var activity2 = new Intent(this, typeof(ProfileActivity));
                    activity2.PutExtra("email", JsonConvert.SerializeObject(mLogData[position].RequestBy_Email));
                    StartActivity(activity2);
                }
            }
            else
            {
                NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Sends the delete URL with the same request-and-parse pattern as GetData and returns the
        /// parsed JSON reply.
        /// </summary>
        private async Task<JsonValue> Delete(string url)
        {
            var webRequest = WebRequest.Create(url);

            using (var r = await webRequest.GetResponseAsync().ConfigureAwait(false))
            using (var stream = r.GetResponseStream())
            {
                return await Task.Run(() => JsonObject.Load(stream)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reloads on a BackgroundWorker: DoWork clears and refetches from page 1, then the
        /// completed handler stops the spinner and redraws.
        /// </summary>
        private void RefreshLayout_Refresh(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Work_DoWork;
            worker.RunWorkerCompleted += Work_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mLogSwipeRefreshLayout.Refreshing = false;
            mLogRecyclerView.GetAdapter().NotifyDataSetChanged();
        }

        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            mLogData.Clear();
            page = 1;
            // Blocks the worker thread until the first page has been fetched, so the completed
            // handler runs only after the data is in place.
            AddLogData().Wait();//get data be APi
        }

        /// <summary>
        /// Raises LoadMoreEvent whenever a scroll leaves the last item in view; the activity's
        /// handler decides whether another page is actually fetched.
        /// </summary>
        public class XamarinRecyclerViewOnScrollListener : Android.Support.V7.Widget.RecyclerView.OnScrollListener
        {
            public delegate void LoadMoreEventHandler(object sender, EventArgs e);
            public event LoadMoreEventHandler LoadMoreEvent;

            private LinearLayoutManager LayoutManager;

            public XamarinRecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
            {
                LayoutManager = layoutManager;
            }

            public override void OnScrolled(Android.Support.V7.Widget.RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);

                var visibleItemCount = recyclerView.ChildCount;
                var totalItemCount = recyclerView.GetAdapter().ItemCount;
                var pastVisibleItems = LayoutManager.FindFirstVisibleItemPosition();

                // For 10 items with the first visible at position 4 and 6 views on screen, 6 + 4
                // >= 10 holds, so the event fires.
                if ((visibleItemCount + pastVisibleItems) >= totalItemCount)
                {
                    LoadMoreEvent(this, null);
                    recyclerView.GetAdapter().NotifyDataSetChanged();
                }
            }
        }


    }
}
