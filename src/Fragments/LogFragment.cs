/*
 * Shows a paged list of log complaints in a RecyclerView, with swipe-to-refresh, scroll-driven
 * loading and per-item actions. A swipe runs Work_DoWork on a BackgroundWorker. That resets page
 * to 1, fetches the first page and the last page number, and swaps the list contents on the UI
 * thread; Work_RunWorkerCompleted then redraws and toggles the empty view. Scrolling to the end
 * raises the nested listener's LoadMoreEvent, which appends the next page while page stays below
 * the stored maximum. The stored access key chooses between a POST endpoint pair that sends an
 * encrypted email and a plain GET pair, and every item handler reads the shared mLogData list.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.ViewModel;
using System;
using System.Net.Http;
using System.Collections.Generic;
using Android.Content;
using CyvoNor.Helpers;
using System.Linq;
using CyvoNor.Adapter;
using System.Net;
using System.IO;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Support.V7.App;
using System.Json;
using Net = System.Net;

namespace CyvoNor.Fragments
{
    public class LogFragment : Android.Support.V4.App.Fragment
    {

        /// <summary>
        /// One-based number of the last page fetched. It is reset to 1 on refresh, and the
        /// page-fetching methods read it when they build their query string.
        /// </summary>
        private int page = 1;
        /// <summary>
        /// Guards load-more, so scroll events that arrive while a page request is still awaited do
        /// nothing.
        /// </summary>
        bool loading;
        public View NoConnectionMessageLayout;
        public SwipeRefreshLayout mLogSwipeRefreshLayout;
        RecyclerView mLogRecyclerView;
        LogAdapter mLogAdapter;
        List<LogVM> mLogData;
        public HomeActivity home;
        Context mContext;
        AppPreferences ap;
        TextView emptyView;
        /// <summary>
        /// Shared by AddLogData and GetOperatorMaxLogPage; each overwrites it with the last parsed
        /// response.
        /// </summary>
        JsonValue json;
        /// <summary>
        /// Last page numbers stored by Work_DoWork. Both start at 0, so load-more fetches nothing
        /// until a refresh has set one of them.
        /// </summary>
        int UserMaxLogPage;
        int OperatorMaxLogPage;

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The search menu is inflated only when the stored access key differs from this one
            // key. For that key the menu is left as it is.
            if (ap.getAccessKey() != "GRP-OI5ded59d983e20ad4")
            {
                menu.Clear();
                inflater.Inflate(Resource.Menu.LogMenu, menu);
                base.OnCreateOptionsMenu(menu, inflater);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Opens LogSearchActivity for the search item. Every item, including that one, still
            // goes on to the base handler.
            if (item.ItemId == Resource.Id.LogSearch)
            {
                Intent myIntent = new Intent(Activity, typeof(LogSearchActivity));
                StartActivity(myIntent);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Must be set for Android to call OnCreateOptionsMenu for this fragment.
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_log, container, false);
            base.OnCreate(savedInstanceState);
            mContext = Android.App.Application.Context;
            ap = new AppPreferences(mContext);
            json = new JsonObject();
            home = (HomeActivity)Activity;

            emptyView = view.FindViewById<TextView>(Resource.Id.list_empty_view);
            mLogSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            mLogRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.myLogRecyclerView);
            NoConnectionMessageLayout = view.FindViewById(Resource.Id.noConnectionMessage);
            // The fragment's own no-connection view starts hidden. The handlers below toggle the
            // host activity's NoConnectionMessageLayout instead.
            NoConnectionMessageLayout.Visibility = ViewStates.Gone;

            try
            {
                // mLogData is the single list that the adapter, the click handlers and the refresh
                // all work on. It starts empty here, and the first page arrives only when
                // Work_DoWork runs.
                mLogData = new List<LogVM>();
                mLogAdapter = new LogAdapter(mLogData, Activity);
                LinearLayoutManager layoutManager = new LinearLayoutManager(Activity);
                // The listener is given the same layout manager that the RecyclerView uses, so
                // that it can ask for the first visible position.
                var scrollListener = new XamarinRecyclerViewOnScrollListener(layoutManager);
                mLogRecyclerView.SetAdapter(mLogAdapter);
                mLogRecyclerView.SetLayoutManager(layoutManager);
                mLogRecyclerView.AddOnScrollListener(scrollListener);

                mLogRecyclerView.HasFixedSize = true;

                //Item Click Listener for Edit
                mLogAdapter.EditItemClick += OnEditItemClick;
                //Item Click Listener for Delete
                mLogAdapter.DeleteItemClick += OnDeleteItemClick;
                //Item Click Listener for Profile Follow-By
                mLogAdapter.ProfileFollowByItemClick += OnProfileFollowByItemClick;
                //Item Click Listener for Profile Request-By
                mLogAdapter.ProfileRequestByItemClick += OnProfileRequestByItemClick;

                //Refresh layout
                mLogSwipeRefreshLayout.Refresh += RefreshLayout_Refresh;

                scrollListener.LoadMoreEvent += async (sender, e2) =>
                {
                    // OnScrolled can fire many times in one gesture, so this drops every event
                    // after the first until the pending page has finished.
                    if (loading) return;
                    loading = true;

                    try
                    {
                        //Load more content
                        if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
                        {
                            if (page < UserMaxLogPage)
                            {
                                page++;
                                mLogData.AddRange(await AddUserLogData());
                                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            //Load more operator content
                            if (page < OperatorMaxLogPage)
                            {
                                page++;
                                mLogData.AddRange(await AddLogData());
                                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                            }
                        }
                        // Runs even when no page was added; this is harmless for the adapter.
                        mLogAdapter.NotifyDataSetChanged();
                    }
                    catch (System.Exception ex)
                    {
                        // Steps page back after a failed request, so that the next scroll asks for
                        // the same page again.
                        page--;
                        Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                    }
                    loading = false;
                };

                return view;
            }
            catch (System.Exception ex)
            {
                // On a setup error the view is still returned, so the fragment shows its layout
                // along with the error toast.
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                return view;

            }

        }

        /// <summary>
        /// Blocks its thread on .Result; its only caller is Work_DoWork, which runs off the UI
        /// thread. The email is sent encrypted in a JSON body, and the reply body must be a bare
        /// integer.
        /// </summary>
        private int GetUserMaxLogPage()
        {
            using (var client = new HttpClient())
            {
                GetLogDataVM entry = new GetLogDataVM
                {
                    email = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true)
                };

                var json = JsonConvert.SerializeObject(entry);
                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var url = "http://mobile-api.example/api/Log/GetUserMaxLogPage";
                var result = client.PostAsync(url, content).Result;
                result.EnsureSuccessStatusCode();
                var d = JsonConvert.DeserializeObject<int>(result.Content.ReadAsStringAsync().Result);
                return d;
            }
        }

        /// <summary>
        /// Fetches the page named by the page field, so callers set page first. The reply must be a
        /// JSON array of LogVM. EnsureSuccessStatusCode throws on a status outside 2xx, and that
        /// exception reaches the load-more catch or the worker's Error.
        /// </summary>
        private async Task<List<LogVM>> AddUserLogData()
        {
            using (var client = new HttpClient())
            {
                GetLogDataVM entry = new GetLogDataVM
                {
                    email = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true)
                };

                var json = JsonConvert.SerializeObject(entry);
                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var url = "http://mobile-api.example/api/Log/GetReporterLogComplain?page=" + page;
                var result = await client.PostAsync(url, content);
                result.EnsureSuccessStatusCode();
                var d = JsonConvert.DeserializeObject<List<LogVM>>(await result.Content.ReadAsStringAsync());
                return d;
            }

        }

        /// <summary>
        /// GET variant without a body. GetData parses the reply into the shared json field, and the
        /// text of that field is then deserialized as an integer.
        /// </summary>
        private int GetOperatorMaxLogPage()
        {
            json = GetData("http://mobile-api.example/api/Log/GetOperatorMaxLogPage").Result;

            int d = JsonConvert.DeserializeObject<int>(json.ToString());
            return d;
        }

        private async Task<List<LogVM>> AddLogData()
        {
            // The reply is parsed as a JsonValue, turned back into text, and then deserialized by
            // Newtonsoft into LogVM objects.
            json = await GetData("http://mobile-api.example/api/Log/GetLogComplain?page=" + page);

            List<LogVM> d = JsonConvert.DeserializeObject<List<LogVM>>(json.ToString());
            return d;

        }

        /// <summary>
        /// Shared GET helper. GetResponseAsync throws WebException on an error status.
        /// JsonObject.Load parses the whole stream on a pool thread, and ConfigureAwait(false)
        /// keeps continuations off the caller's context, so the blocking .Result calls in
        /// Work_DoWork do not wait on the UI thread.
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

        /// <summary>
        /// The action depends on the item's status and runs only while a connection is reported.
        /// Otherwise the host's no-connection banner is shown.
        /// </summary>
        async void OnEditItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                // A Completed item first asks the server whether it has been rated. The reply,
                // read as a JSON string, is split on '|' and only its first part is checked.
                // Example: "1|x" gives IsRated true and "0|x" gives false.
                if (mLogData[position].StatusName == "Completed")
                {
                    string isRated;
                    try
                    {
                        isRated = JsonConvert.DeserializeObject<string>((await GetData("http://mobile-api.example/api/Rating/IsRated?LogComplainID=" + mLogData[position].LogComplainID)).ToString());
                    }
                    catch (System.Exception ex)
                    {
                        Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                        // If the lookup fails, the user stays on the list and no activity is
                        // started.
                        return;
                    }
                    Intent myIntent = new Intent(Activity, typeof(RateNowActivity));
                    myIntent.PutExtra("LogComplainID", mLogData[position].LogComplainID);
                    if (isRated.Split('|').First() == "1")
                    {
                        myIntent.PutExtra("IsRated", true);
                    }
                    else
                    {
                        myIntent.PutExtra("IsRated", false);
                    }
                    StartActivity(myIntent);
                    // Returning here keeps a Completed item out of the checks below.
                    return;
                }

                if (mLogData[position].StatusName == "UnCompleted")
                {
                    Intent myIntent = new Intent(Activity, typeof(FollowUpActivity));
                    myIntent.PutExtra("LogComplainID", mLogData[position].LogComplainID);
                    StartActivity(myIntent);
                }

                // This check does not depend on the one above, so an UnCompleted item whose
                // StatusApproval is Approved starts FollowUpActivity and then
                // CompleteFollowUpActivity.
                if (mLogData[position].StatusName == "In Progress" || mLogData[position].StatusApproval == "Approved")
                {
                    Intent myIntent = new Intent(Activity, typeof(CompleteFollowUpActivity));
                    myIntent.PutExtra("LogComplainID", mLogData[position].LogComplainID);
                    StartActivity(myIntent);
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        async void OnDeleteItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity, Resource.Style.MyAlertDialogStyle);
                Android.App.AlertDialog myAlert = alert.Create();
                Helper hp = new Helper();
                // The id is captured before any await, so the OK callback deletes this item even
                // if mLogData is refilled in the meantime.
                string id = mLogData[position].LogComplainID;
                bool unCompleted;
                try
                {
                    // CheckComplainStatus runs on a pool thread. Deletion is offered only when it
                    // returns true; any other result shows the notice instead.
                    unCompleted = await Task.Run(() => hp.CheckComplainStatus(id));
                }
                catch (System.Exception ex)
                {
                    Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                    return;
                }
                if (unCompleted)
                {
                    myAlert.SetMessage("Are you sure you want to delete this data?");
                    myAlert.SetButton("OK", async (c, ev) =>
                    {
                        try
                        {
                            JsonValue getJson = new JsonObject();
                            string url = "http://mobile-api.example/api/Log/DeleteLogComplain?logComplainId=" + id;

                            // Any HTTP or parse failure of the delete request jumps to the catch
                            // and skips the reload.
                            getJson = await GetData(url);

                            page = 1;
                            // Reloads from page 1 on a pool thread, because Work_DoWork blocks on
                            // .Result. Its list swap is posted back to the UI thread.
                            await Task.Run(() => Work_DoWork(null, null));
                            mLogRecyclerView.GetAdapter().NotifyDataSetChanged();

                            // Same empty-view toggle as Work_RunWorkerCompleted: an empty list
                            // hides the RecyclerView and shows emptyView.
                            if (!mLogData.Any())
                            {
                                mLogRecyclerView.Visibility = ViewStates.Gone;
                                emptyView.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                mLogRecyclerView.Visibility = ViewStates.Visible;
                                emptyView.Visibility = ViewStates.Gone;
                            }
                            Toast.MakeText(Activity, "Data Berhasil Dihapus", ToastLength.Short).Show();
                        }
                        catch (System.Exception ex)
                        {
                            Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                        }

                    });
                    myAlert.Show();
                }
                else
                {
                    myAlert.SetMessage("You can only delete Uncompleted Log");
                    myAlert.SetButton("OK", (c, ev) =>
                    {
                        // This dialog only informs the user; OK just hides it.
                        myAlert.Hide();
                    });
                    myAlert.Show();
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        void OnProfileFollowByItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                // "-" marks an entry with no email, and tapping it does nothing. The email is
                // JSON-serialized, so the extra holds it in quotes, e.g. abc becomes "abc".
                if (mLogData[position].FollowUpBy_Email != "-")
                {
                    Intent myIntent = new Intent(Activity, typeof(ProfileActivity));
                    myIntent.PutExtra("email", JsonConvert.SerializeObject(mLogData[position].FollowUpBy_Email));
                    StartActivity(myIntent);
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        void OnProfileRequestByItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                // Same rule as the follow-up profile: "-" opens nothing, and the email is passed
                // JSON-serialized.
                if (mLogData[position].RequestBy_Email != "-")
                {
                    Intent myIntent = new Intent(Activity, typeof(ProfileActivity));
                    myIntent.PutExtra("email", JsonConvert.SerializeObject(mLogData[position].RequestBy_Email));
                    StartActivity(myIntent);
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        public void
        RefreshLayout_Refresh(object sender, EventArgs e)
        {
            // The fetch runs on the worker's thread in Work_DoWork. Screen updates happen in
            // Work_RunWorkerCompleted.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Work_DoWork;
            worker.RunWorkerCompleted += Work_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The spinner is stopped first, so it also ends when the fetch failed. e.Error carries
            // any exception thrown in Work_DoWork.
            mLogSwipeRefreshLayout.Refreshing = false;
            if (e.Error != null)
            {
                Toast.MakeText(Activity, e.Error.Message, ToastLength.Long).Show();
            }
            // The connection is checked again, so a connection lost during the fetch shows the
            // banner even if data arrived.
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                mLogRecyclerView.GetAdapter().NotifyDataSetChanged();

                if (!mLogData.Any())
                {
                    mLogRecyclerView.Visibility = ViewStates.Gone;
                    emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    mLogRecyclerView.Visibility = ViewStates.Visible;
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
            // When offline, nothing is reset or fetched, and the list keeps its old rows.
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                List<LogVM> data;
                // Paging restarts here: page goes back to 1 and loading is cleared, even if a
                // load-more is still in flight.
                page = 1;
                loading = false;

                if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
                {
                    // Fetches the first page before the maximum; both calls block this worker
                    // thread.
                    data = AddUserLogData().Result;
                    UserMaxLogPage = GetUserMaxLogPage();
                }
                else
                {
                    data = AddLogData().Result;
                    OperatorMaxLogPage = GetOperatorMaxLogPage();
                }
                // The list is changed on the UI thread. It is cleared and refilled in place rather
                // than replaced, so it stays the instance passed to LogAdapter's constructor.
                Activity.RunOnUiThread(() =>
                {
                    mLogData.Clear();
                    mLogData.AddRange(data);
                });
            }
        }

        /// <summary>
        /// Raises LoadMoreEvent whenever a scroll leaves the last adapter item on screen.
        /// </summary>
        public class XamarinRecyclerViewOnScrollListener : Android.Support.V7.Widget.RecyclerView.OnScrollListener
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

                // Example: 5 rows on screen from position 15 out of 20 gives 5 + 15 = 20 >= 20, so
                // the event fires.
                if (visibleItemCount + firstVisibleItem >= totalItemCount)
                {
                    // Fires on every scroll step that reaches the end; the handler's loading flag
                    // is what stops duplicate requests.
                    LoadMoreEvent(this, null);

                    recyclerView.GetAdapter().NotifyDataSetChanged();
                }
            }

            public delegate void LoadMoreEventHandler(object sender, EventArgs e);
        }
    }

}
