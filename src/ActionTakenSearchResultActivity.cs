/*
 * Shows paged search results for the conditions passed as JSON in the "ThisData" extra, and lets
 * each row be opened for editing or deleted. AddATData posts the conditions for the current page
 * and appends the returned records to mATData, the list the adapter displays. The page, loading
 * and lastPage fields are shared between AddATData and its callers. OnCreate loads page 1, after
 * which the scroll listener's LoadMoreEvent asks for the next page whenever the last row comes
 * into view. Delete and pull-to-refresh both clear the list and reset page and lastPage before
 * loading page 1 again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Adapter;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Android.Support.Design.Widget;
using System.Net;
using System.Json;
using System.ComponentModel;

namespace CyvoNor
{
    [Activity(Label = "ActionTakenSearchResultActivity",Theme = "@style/HomeTheme")]
    public class ActionTakenSearchResultActivity : BaseActivity
    {
        private SwipeRefreshLayout mATSwipeRefreshLayout;
        private RecyclerView mATRecyclerView;
        private TextView emptyView;
        private ActionTakenAdapter mATAdapter;
        /// <summary>
        /// Rows bound to the adapter. Positions reported by the adapter's edit and delete events
        /// index into this list.
        /// </summary>
        private List<ActionTakenVM> mATData;


        private SearchConditionVM data;
        private List<ActionTakenVM> ATData;
        /// <summary>
        /// Page number most recently requested, starting at 1. It is lowered again when a request
        /// fails.
        /// </summary>
        private int page = 1;
        /// <summary>
        /// True while AddATData runs, so the scroll handler does not start a second load.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Set when a page comes back empty. It stops further loads until a delete or a refresh
        /// resets it.
        /// </summary>
        private bool lastPage;
        private JsonValue json;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActionTakenSearchResult);

            //Initialize
            mATSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.ATSwipeRefreshLayout);
            mATRecyclerView = FindViewById<RecyclerView>(Resource.Id.ATRecyclerView);
            emptyView = FindViewById<TextView>(Resource.Id.ATEmptyView);

            mATData = new List<ActionTakenVM>();
            mATAdapter = new ActionTakenAdapter(mATData, this);
            var mLayoutManager = new LinearLayoutManager(this);
            var recyclerViewOnScrollListener = new XamarinRecyclerViewOnScrollListener(mLayoutManager);
            data = JsonConvert.DeserializeObject<SearchConditionVM>(Intent.Extras.GetString("ThisData"));

            mATRecyclerView.SetAdapter(mATAdapter);
            mATRecyclerView.SetLayoutManager(mLayoutManager);
            mATRecyclerView.AddOnScrollListener(recyclerViewOnScrollListener);
            mATRecyclerView.HasFixedSize = true;

            mATAdapter.EditItemClick += OnEditItemClick;
            mATAdapter.DeleteItemClick += OnDeleteItemClick;
            mATSwipeRefreshLayout.Refresh += RefreshLayout_Refresh;

            json = new JsonObject();
            // The first page is awaited before the empty-view check below, so that check sees the
            // loaded rows.
            await AddATData();

            mATSwipeRefreshLayout.SetEnabled(false);
            mATSwipeRefreshLayout.Refreshing = false;

            // The empty view is decided once, after the first page. Later loads, deletes and
            // refreshes do not revisit it.
            if (!mATData.Any())
            {
                mATSwipeRefreshLayout.Visibility = ViewStates.Gone;
                mATRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                emptyView.Visibility = ViewStates.Gone;
            }

            // Subscribed after the first load completes. For example, after page 1 loads 10 rows,
            // reaching the last row sets page to 2 and appends its rows; an empty page 3 then sets
            // lastPage and stops further requests.
            recyclerViewOnScrollListener.LoadMoreEvent += async (sender, e) =>
            {
                //one load at a time, and none after an empty page
                if (loading || lastPage)
                {
                    return;
                }
                // page is raised before the request so that AddATData builds the URL for the next
                // page.
                page = page + 1;
                ATData = new List<ActionTakenVM>();
                await AddATData();
            };
        }

        private async Task AddATData()
        {
            // Set before the first await, on the UI thread, so a scroll event that arrives while
            // the request is pending sees it and returns.
            loading = true;
            using (var HttpClient = new HttpClient())
            {
                // A fresh copy of the stored conditions is posted for every page; only the page
                // query parameter changes between requests.
                var model = new SearchConditionVM()
                {
                    SearchBy = data.SearchBy,
                    Keyword = data.Keyword,
                    Status = data.Status,
                    Kategori = data.Kategori,
                    JenisLog = data.JenisLog
                };

                var jsondata = JsonConvert.SerializeObject(model);
                var stringContent = new StringContent(jsondata, UnicodeEncoding.UTF8, "application/json");
                var url = "http://service.example/api/ActionTaken/SearchActionTaken?page=" + page.ToString();

                try
                {
                    var response = await HttpClient.PostAsync(url, stringContent);
                    response.EnsureSuccessStatusCode();
                    var getToken = await response.Content.ReadAsStringAsync();

                    ATData = JsonConvert.DeserializeObject<List<ActionTakenVM>>(getToken);
                    // Only an empty page marks the end. A page with fewer rows still allows one
                    // more request.
                    lastPage = !ATData.Any();

                    for (int i = 0; i < ATData.Count; i++)
                    {
                        // Only these five fields are copied, and they are the ones
                        // ActionTakenEditActivity reads when a row is opened for editing.
                        mATData.Add(new ActionTakenVM
                        {
                            Keyword = ATData[i].Keyword,
                            ProblemCategoryName = ATData[i].ProblemCategoryName,
                            ActionTaken = ATData[i].ActionTaken,
                            CategoryProblem_ID = ATData[i].CategoryProblem_ID,
                            Pk_MsDirectoryAT_ID = ATData[i].Pk_MsDirectoryAT_ID
                        });
                    }

                    mATRecyclerView.GetAdapter().NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    //this page did not load: the next load asks for it again
                    page = page - 1;
                    // For example, a failed first load sets page to 0, so the next load requests
                    // page 1 again.
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            }
            // Cleared after both success and failure, because the catch above swallows the
            // exception.
            loading = false;
        }

        /// <summary>
        /// Used only for the delete request. It issues a GET to url and parses the body as one JSON
        /// value.
        /// </summary>
        private async Task<JsonValue> GetData(string url)
        {
            HttpWebRequest request = WebRequest.CreateHttp(url);

            request.Method = "GET";

            WebResponse response = await request.GetResponseAsync().ConfigureAwait(false);

            using (Stream stream = response.GetResponseStream())
            {
                JsonValue jsonDoc = await Task.Run(() => JsonObject.Load(stream)).ConfigureAwait(false);

                return jsonDoc;
            }
        }

        /// <summary>
        /// Sends the tapped row, serialized as an ActionTakenVM, under the same "ThisData" key that
        /// ActionTakenEditActivity reads.
        /// </summary>
        private void OnEditItemClick(object sender, int position)
        {
            var intent = new Intent(this, typeof(ActionTakenEditActivity));
            intent.PutExtra("ThisData",JsonConvert.SerializeObject(mATData[position]));

            StartActivity(intent);
        }

        private void OnDeleteItemClick(object sender, int position)
        {
            // Nothing is deleted until OK is pressed; dismissing the dialog leaves the list as it
            // is.
            AlertDialog alert = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme).Create();
            alert.SetMessage("Are you sure you want to delete this data?");
            alert.SetButton("OK", async (c, ev) =>
            {
                try
                {
                    // The row's id is read when OK is pressed. If the delete request throws, that
                    // happens before the list is cleared, so the rows stay as they were.
                    json = await GetData("http://service.example/api/ActionTaken/DeleteActionTaken?Pk_MsDirectoryAT_ID=" + mATData[position].Pk_MsDirectoryAT_ID);
                    // Clearing the list and reloading from page 1, with lastPage reset, brings the
                    // shown rows back in line with the service after the removal.
                    mATData.Clear();
                    page = 1;
                    lastPage = false;
                    await AddATData();
                    mATRecyclerView.GetAdapter().NotifyDataSetChanged();
                    Toast.MakeText(this, "Data Berhasil Dihapus", ToastLength.Short).Show();
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            });
            alert.Show();
        }

        //pull to refresh

        private void RefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Runs the reload on a BackgroundWorker, and Work_RunWorkerCompleted turns off the
            // refresh indicator when the work finishes.
            var backgroundWork = new BackgroundWorker();
            backgroundWork.DoWork += Work_DoWork;
            backgroundWork.RunWorkerCompleted += Work_RunWorkerCompleted;
            backgroundWork.RunWorkerAsync();
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mATSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Does the same reset as a delete, but waits on AddATData synchronously on the worker
        /// thread. The 1500 ms sleep keeps the refresh indicator shown for at least that long after
        /// the load.
        /// </summary>
        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            mATData.Clear();
            page = 1;
            lastPage = false;
            AddATData().Wait();
            mATRecyclerView.GetAdapter().NotifyDataSetChanged();
            System.Threading.Thread.Sleep(1500);
        }

        /// <summary>
        /// Raises LoadMoreEvent whenever a scroll leaves the last adapter item in view. It fires on
        /// every such scroll callback, so the subscriber's loading and lastPage checks are what
        /// keep requests to one at a time.
        /// </summary>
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

                var visibleItemCount = recyclerView.ChildCount;
                var totalItemCount = recyclerView.GetAdapter().ItemCount;
                var pastVisiblesItems = LayoutManager.FindFirstVisibleItemPosition();

                // The end of the list is in view when the attached children plus the first visible
                // position reach the item count. For example, 20 items with first visible 14 and 6
                // children gives 20 >= 20, so the event fires.
                if ((visibleItemCount + pastVisiblesItems) >= totalItemCount)
                {
                    LoadMoreEvent(this, null);
                    recyclerView.GetAdapter().NotifyDataSetChanged();
                }
            }
        }

    }
}
