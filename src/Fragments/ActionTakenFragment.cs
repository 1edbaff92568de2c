/*
 * Shows a paged list of action-taken records that it loads as JSON over HTTP, with load-more on
 * scroll, pull-to-refresh, edit and delete. OnCreateView binds an adapter to the shared list
 * mATData and hooks the scroll, refresh and item events to it. Load-more, refresh and delete all
 * go through AddATData, which reads the current page field, fetches it through GetData and maps
 * the JSON array into view models. The fields page, loading and end are shared by these paths:
 * refresh and delete set them back to the first page before reloading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Adapter;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;

namespace CyvoNor.Fragments
{
    public class ActionTakenFragment : Android.Support.V4.App.Fragment
    {
        public SwipeRefreshLayout mATSwipeRefreshLayout;
        RecyclerView mATRecyclerView;
        ActionTakenAdapter mATAdapter;
        List<ActionTakenVM> mATData;
        public HomeActivity home;
        Context mContext;
        AppPreferences ap;
        /// <summary>
        /// One-based page number put into the request URL. Load-more increases it before fetching;
        /// refresh and delete set it back to 1.
        /// </summary>
        int page = 1;
        /// <summary>
        /// loading makes load-more calls skip while one is still in flight. end is set when a page
        /// comes back empty, which stops load-more until refresh or delete clears it.
        /// </summary>
        bool loading, end;
        /// <summary>
        /// Holds the most recent parsed response, overwritten by each AddATData call.
        /// </summary>
        System.Json.JsonValue json;

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Clearing first means this fragment's menu replaces any items the host already added.
            menu.Clear();
            inflater.Inflate(Resource.Menu.at_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the search item is handled here; every item is still passed to the base
            // implementation.
            if (item.ItemId == Resource.Id.atSearch)
            {
                Intent t = new Intent(Activity, typeof(ActionTakenSearchActivity));
                StartActivity(t);
            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            // Without this flag Android never calls OnCreateOptionsMenu for the fragment.
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.pr_fragment, container, false);
            base.OnCreate(savedInstanceState);
            // The cast throws InvalidCastException if the hosting activity is not a HomeActivity.
            home = (HomeActivity)Activity;
            mContext = Android.App.Application.Context;
            ap = new AppPreferences(mContext);
            json = new System.Json.JsonObject();

            mATSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.prSwipeRefreshLayout);
            mATRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.prRecyclerView);


            // Load-more, refresh and delete change this list in place and then call
            // NotifyDataSetChanged on the adapter.
            mATData = new List<ActionTakenVM>();
            mATAdapter = new ActionTakenAdapter(mATData, Activity);
            var LayoutManager = new LinearLayoutManager(Activity);

            XamarinRecyclerViewOnScrollListener OnScrollListener = new XamarinRecyclerViewOnScrollListener(LayoutManager);

            mATRecyclerView.SetAdapter(mATAdapter);
            mATRecyclerView.SetLayoutManager(LayoutManager);
            mATRecyclerView.AddOnScrollListener(OnScrollListener);
            mATRecyclerView.HasFixedSize = true;
            // Set our event handling:
           

            mATAdapter.EditItemClick += OnEditItemClick;
            mATAdapter.DeleteItemClick += OnDeleteItemClick;
            mATSwipeRefreshLayout.Refresh += ATRefreshLayout_Refresh;

            // Example: with page 1 shown, reaching the bottom sets page to 2 and fetches it. If
            // the request throws, page goes back to 1, so the next scroll tries page 2 again.
            OnScrollListener.LoadMoreEvent += async (object sender, EventArgs e) => {

                if (loading || end) return;
                loading = true;
                page++;
                try
                {
                    var more = await AddATData();
                    // An empty page marks the end, so later scroll callbacks return at once.
                    end = more.Count == 0;
                    mATData.AddRange(more);
                    mATAdapter.NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    page--;
                    Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                }
                // This runs after both success and failure, so one failed load does not block
                // later ones.
                loading = false;
            };
            return view;
        }

        /// <summary>
        /// Raises LoadMoreEvent while the last adapter item is on screen. It fires on every scroll
        /// callback there, so the handler relies on its loading and end flags.
        /// </summary>
        public class XamarinRecyclerViewOnScrollListener : RecyclerView.OnScrollListener
        {
            public delegate void LoadMoreEventHandler(object sender, EventArgs e);
            public event LoadMoreEventHandler LoadMoreEvent;

            LinearLayoutManager LayoutManager;

            public XamarinRecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
            {
                LayoutManager = layoutManager;
            }
            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);

                var visibleItemCount = recyclerView.ChildCount;
                var totalItemCount = recyclerView.GetAdapter().ItemCount;
                var pastVisiblesItems = LayoutManager.FindFirstVisibleItemPosition();
                // Example: with 20 items, 5 visible children and first visible position 15, 5 + 15
                // ≥ 20 fires. An empty list gives position -1, so 0 + -1 ≥ 0 does not fire.
                if ((visibleItemCount + pastVisiblesItems) >= totalItemCount)
                {
                    LoadMoreEvent(this, null);
                    // The async handler returns at its first await, so this runs before new rows
                    // arrive. The handler notifies again once it has added them.
                    recyclerView.GetAdapter().NotifyDataSetChanged();

                }
            }
        }

        /// <summary>
        /// Expects the response to be a JSON array and copies five fields from each element through
        /// JsonValue's implicit conversions. An empty array gives an empty list, which load-more
        /// treats as the end.
        /// </summary>
        private async Task<List<ActionTakenVM>> AddATData()
        {
            var data = new List<ActionTakenVM>();
            // Reads the page field as it is at call time, so callers must set page before calling.
            json = await GetData("http://backend.example/api/ActionTaken?page=" + page);
            for (var i = 0; i < json.Count; i++)
            {
                data.Add(new ActionTakenVM
                {
                    Keyword = json[i]["Keyword"],
                    ProblemCategoryName = json[i]["ProblemCategoryName"],
                    ActionTaken = json[i]["ActionTaken"],
                    CategoryProblem_ID = json[i]["CategoryProblem_ID"],
                    Pk_MsDirectoryAT_ID = json[i]["Pk_MsDirectoryAT_ID"]
                });
            }
            return data;
        }

        /// <summary>
        /// GetResponseAsync throws WebException on failed or non-success responses, and callers
        /// catch it. Parsing runs on a thread-pool thread through Task.Run.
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


        void OnEditItemClick(object sender, int position)
        {
            Intent t = new Intent(Activity, typeof(ActionTakenEditActivity));
            // position indexes mATData, so it must match the adapter's positions. The item goes to
            // the edit screen as a JSON string under "ThisData".
            t.PutExtra("ThisData", Newtonsoft.Json.JsonConvert.SerializeObject(mATData[position]));
            StartActivity(t);
        }

        void OnDeleteItemClick(object sender, int position)
        {


            AlertDialog alert = new AlertDialog.Builder(Activity, Resource.Style.MyAlertDialogTheme).Create();
            alert.SetMessage("Are you sure you want to delete this data?");
            // position is read only when OK is pressed, after the dialog has been shown.
            alert.SetButton("OK", async (c, ev) =>
            {
                try
                {
                    System.Json.JsonValue hasil = new System.Json.JsonObject();
                    hasil = await Delete("http://backend.example/api/ActionTaken/DeleteActionTaken?Pk_MsDirectoryAT_ID=" + mATData[position].Pk_MsDirectoryAT_ID);
                    // After the delete, paging restarts so the list shows the server's first page.
                    // Rows loaded from later pages are dropped until the user scrolls again.
                    page = 1;
                    loading = end = false;
                    var data = await AddATData();
                    // Clearing happens only after the fetch succeeds, so a failed reload leaves
                    // the old rows in place.
                    mATData.Clear();
                    mATData.AddRange(data);
                    mATRecyclerView.GetAdapter().NotifyDataSetChanged();
                    Toast.MakeText(Activity, "Data Berhasil Dihapus", ToastLength.Short).Show();
                }
                catch (Exception ex)
                {
                    Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                }
            });
            alert.Show();
        }
        /// <summary>
        /// Uses the default GET method, like GetData, and parses the response body as JSON.
        /// </summary>
        async Task<System.Json.JsonValue> Delete(string url)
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

                    // Return the JSON document:
                    return jsonDoc;
                }
            }
        }



        /// <summary>
        /// Runs the reload on a background thread. RunWorkerCompleted is raised on the UI thread
        /// that started the worker.
        /// </summary>
        public void ATRefreshLayout_Refresh(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Work_DoWork;
            worker.RunWorkerCompleted += Work_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }
        void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The spinner stops whether or not the reload ran or succeeded.
            mATSwipeRefreshLayout.Refreshing = false;
            // Connectivity is checked again here: the list is redrawn and the home activity's
            // no-connection banner is hidden when online, or shown when offline.
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                mATRecyclerView.GetAdapter().NotifyDataSetChanged();
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }

        }
        /// <summary>
        /// When offline nothing is fetched and the current rows stay as they are. Blocking on
        /// .Result is fine only on this worker thread.
        /// </summary>
        void Work_DoWork(object sender, DoWorkEventArgs e)
        {

            if (CheckNetworkConnection.isConnectedToInternet())
            {
                page = 1;
                loading = end = false;
                var data = AddATData().Result;
                // The list is changed on the UI thread; the redraw happens later, in
                // Work_RunWorkerCompleted.
                Activity.RunOnUiThread(() =>
                {
                    mATData.Clear();
                    mATData.AddRange(data);
                });

            }
        }
    }
}
