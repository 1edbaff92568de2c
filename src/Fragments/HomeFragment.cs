/*
 * Builds a home screen with two log lists (in progress and uncompleted), six summary counters that
 * open filtered searches, and an image carousel that advances by itself. OnCreateView finds the
 * views, wires the adapters and handlers, fetches the summary counts once, then starts a first
 * refresh by posting to the swipe layout. A refresh runs a BackgroundWorker: Work_DoWork makes
 * blocking HTTP calls for both lists, the summary and the slider images on a pool thread, and
 * Work_RunWorkerCompleted applies the results on the UI thread. The adapter-backed lists,
 * logSummary and ImageSliderBitmap are shared between these steps. The carousel timer is created
 * in OnCreateView, started in OnResume and stopped in OnPause.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using System.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Util;
using System.Net.Http;
using Newtonsoft.Json;
using CyvoNor.ViewModel;
using CyvoNor.Helpers;
using CyvoNor.Adapter;
using Android.Support.V13.App;
using System.Timers;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using Android.Runtime;
using V4Fragment = Android.Support.V4.App.Fragment;
using Java.Lang;

namespace CyvoNor.Fragments
{
    public class HomeFragment : V4Fragment, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// Its Refresh event drives every reload of the lists, counters and carousel;
        /// Work_RunWorkerCompleted turns the spinner off again.
        /// </summary>
        public SwipeRefreshLayout mHomeSwipeRefreshLayout;
        RecyclerView mInProgressRecyclerView;
        LogInProgressAdapter mLogInProgressAdapter;
        RecyclerView mLogUnCompletedRecyclerView;
        LogInProgressAdapter mLogUnCompletedAdapter;
        List<LogSummaryVM> mLogSummaryData;
        /// <summary>
        /// These two list instances are handed to the adapters in OnCreateView, and a refresh
        /// clears and refills the same instances rather than replacing them, so the adapters keep
        /// showing current data after NotifyDataSetChanged.
        /// </summary>
        List<LogVM> mLogUnCompletedData;
        List<LogVM> mLogInProgressData;
        /// <summary>
        /// Written by the first summary fetch in OnCreateView and again by Work_DoWork on a worker
        /// thread; read by Work_RunWorkerCompleted to fill the counter texts.
        /// </summary>
        public LogSummaryVM logSummary;
        Context mContext;
        AppPreferences ap;
        /// <summary>
        /// Scratch holder for the last parsed response; AddLogData, AddImageSliderByte and
        /// Work_DoWork each overwrite it.
        /// </summary>
        JsonValue json;
        /// <summary>
        /// Empty unless the access key matches one of the two checked in OnCreateView, in which
        /// case it holds the user's email; every counter click handler copies it into the search
        /// condition.
        /// </summary>
        public string keyword;

        public LinearLayout emptyuncompletedLayout, emptyinprogressLayout;
        public TextView emptyuncompleted, emptyinprogress;

        public LinearLayout problemSummaryLayout, requestSummaryLayout;
        public TextView probUnCompletedCount, probInProgressCount, probCompletedCount, reqUnCompletedCount, reqInProgressCount, reqCompletedCount;

        public ViewPager mCardsViewPager;
        public List<byte[]> ImageSliderByte;
        /// <summary>
        /// Decoded carousel images. CardsPagerAdapter turns them into page fragments when it is
        /// constructed, so later changes to this list show only after a new adapter is assigned.
        /// </summary>
        public List<Bitmap> ImageSliderBitmap;

        public HomeActivity home;

        private Android.Widget.Scroller _customScroller;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a pool thread, which is why its handler hops to
        /// the UI thread before touching the ViewPager.
        /// </summary>
        Timer timer;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            ((AppCompatActivity)Activity).SupportActionBar.SetTitle(Resource.String.home_title);
            // The null-conditional skips the call when OnCreateView threw before the timer was
            // created.
            timer?.Start();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stopping here keeps the carousel from advancing while the fragment is not in the
            // foreground; OnResume restarts it.
            timer?.Stop();
        }

        /// <summary>
        /// Setup order matters: the views are found first, the adapters are bound to the empty
        /// lists, and only then is the refresh posted, so Work_RunWorkerCompleted finds every field
        /// it writes to already assigned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_home, container, false);
            base.OnCreate(savedInstanceState);

            // The application context outlives the fragment, so the preferences object does not
            // hold on to the activity.
            mContext = Android.App.Application.Context;
            ap = new AppPreferences(mContext);
            home = (HomeActivity)Activity;
            keyword = "";
            // For these two access keys the searches opened from the counters are narrowed to the
            // signed-in user's email.
            if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
            {
                keyword = ap.getEmail();
            }

            problemSummaryLayout = view.FindViewById<LinearLayout>(Resource.Id.problemSummaryLayout);
            requestSummaryLayout = view.FindViewById<LinearLayout>(Resource.Id.requestSummaryLayout);
            probUnCompletedCount = view.FindViewById<TextView>(Resource.Id.probUnCompletedCount);
            probInProgressCount = view.FindViewById<TextView>(Resource.Id.probInProgressCount);
            probCompletedCount = view.FindViewById<TextView>(Resource.Id.probCompletedCount);
            reqUnCompletedCount = view.FindViewById<TextView>(Resource.Id.reqUnCompletedCount);
            reqInProgressCount = view.FindViewById<TextView>(Resource.Id.reqInProgressCount);
            reqCompletedCount = view.FindViewById<TextView>(Resource.Id.reqCompletedCount);

            emptyuncompletedLayout = view.FindViewById<LinearLayout>(Resource.Id.homeUCEmptyDataLayout);
            emptyuncompleted = view.FindViewById<TextView>(Resource.Id.homeUCEmptyDataMessage);

            emptyinprogressLayout = view.FindViewById<LinearLayout>(Resource.Id.homeIPEmptyDataLayout);
            emptyinprogress = view.FindViewById<TextView>(Resource.Id.homeIPEmptyDataMessage);

            // The problem summary is hidden for every user; for the two keys checked just below,
            // the request summary is hidden as well.
            problemSummaryLayout.Visibility = ViewStates.Gone;

            try
            {
                mLogSummaryData = new List<LogSummaryVM>();
                if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
                {
                    problemSummaryLayout.Visibility = ViewStates.Gone;
                    requestSummaryLayout.Visibility = ViewStates.Gone;
                }

                JsonValue mLogSummaryResource = new JsonObject();
                if (CheckNetworkConnection.isConnectedToInternet())
                {
                    // Posting runs the async lambda on the UI thread, and its await resumes on
                    // that thread, so the counter TextViews can be set directly. Any failure in
                    // the lambda, such as a missing key or a failed request, ends up in the catch
                    // below as a toast.
                    view.Post(async () =>
                    {
                        try
                        {
                            mLogSummaryResource = await GetData("http://logservice.example/api/Summary/GetLogSummary");

                            // Casting a JsonValue to int throws if the key is missing or is not a
                            // number, so a partial response never yields a half-filled summary.
                            logSummary = new LogSummaryVM
                            {
                                ProbUnCompletedCount = (int)mLogSummaryResource["ProbUnCompletedCount"],
                                ProbInProgressCount = (int)mLogSummaryResource["ProbInProgressCount"],
                                ProbCompletedCount = (int)mLogSummaryResource["ProbCompletedCount"],
                                ReqUnCompletedCount = (int)mLogSummaryResource["ReqUnCompletedCount"],
                                ReqInProgressCount = (int)mLogSummaryResource["ReqInProgressCount"],
                                ReqCompletedCount = (int)mLogSummaryResource["ReqCompletedCount"],
                            };

                            // For example, a ProbUnCompletedCount of 3 gives the text "You have 3
                            // Problem(UnCompleted)".
                            probUnCompletedCount.Text = "You have " + logSummary.ProbUnCompletedCount + " Problem(UnCompleted)";
                            probInProgressCount.Text = "You have " + logSummary.ProbInProgressCount + " Problem(In Progress)";
                            probCompletedCount.Text = "You have " + logSummary.ProbCompletedCount + " Problem(Completed)";
                            reqUnCompletedCount.Text = "You have " + logSummary.ReqUnCompletedCount + " Request(UnCompleted)";
                            reqInProgressCount.Text = "You have " + logSummary.ReqInProgressCount + " Request(In Progress)";
                            reqCompletedCount.Text = "You have " + logSummary.ReqCompletedCount + " Request(Completed)";
                        }
                        catch (System.Exception ex)
                        {
                            Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                        }
                    });
                }

                // Each counter opens the search results with its own fixed status and log type;
                // see the click handlers below.
                probUnCompletedCount.Click += probUnCompletedClick;
                probInProgressCount.Click += probInProgressClick;
                probCompletedCount.Click += probCompletedClick;
                reqUnCompletedCount.Click += reqUnCompletedClick;
                reqInProgressCount.Click += reqInProgressClick;
                reqCompletedCount.Click += reqCompletedClick;

                mHomeSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.home_swipeRefreshLayout);
                mInProgressRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.home_logInProgressList);
                mLogUnCompletedRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.home_logUnCompletedList);

                mLogInProgressData = new List<LogVM>();
                mLogUnCompletedData = new List<LogVM>();

                var mLogUnCompletedResource = new JsonObject();
                // For this access key both completed counters are hidden; Work_RunWorkerCompleted
                // applies the same rule again after every refresh.
                if (ap.getAccessKey() == "GRP-LCsoc01")
                {
                    probCompletedCount.Visibility = ViewStates.Gone;
                    reqCompletedCount.Visibility = ViewStates.Gone;
                }

                LinearLayoutManager mLogUnCompletedLayoutManager = new LinearLayoutManager(Activity);
                LinearLayoutManager mInProgressLayoutManager = new LinearLayoutManager(Activity);

                // Both lists use the same adapter class, each with its own data list, so row taps
                // are told apart only by which handler is attached.
                mLogInProgressAdapter = new LogInProgressAdapter(mLogInProgressData, this.Activity);
                mLogUnCompletedAdapter = new LogInProgressAdapter(mLogUnCompletedData, this.Activity);
                mInProgressRecyclerView.SetAdapter(mLogInProgressAdapter);
                mInProgressRecyclerView.SetLayoutManager(mInProgressLayoutManager);
                mLogUnCompletedRecyclerView.SetAdapter(mLogUnCompletedAdapter);
                mLogUnCompletedRecyclerView.SetLayoutManager(mLogUnCompletedLayoutManager);

                // The lists are still empty here; this only gives both RecyclerViews an initial,
                // empty layout.
                mInProgressRecyclerView.GetAdapter().NotifyDataSetChanged();
                mLogUnCompletedRecyclerView.GetAdapter().NotifyDataSetChanged();

                // A tap on an in-progress row opens CompleteFollowUpActivity, while a tap on an
                // uncompleted row opens FollowUpActivity.
                mLogInProgressAdapter.EditItemClick += OnEditInProgressItemClick;
                mLogUnCompletedAdapter.EditItemClick += OnEditUnCompletedItemClick;
                mHomeSwipeRefreshLayout.Refresh += HomeRefreshLayout_Refresh;

                mLogInProgressAdapter.ProfileFollowByItemClick += OnIPProfileFollowByItemClick;
                mLogInProgressAdapter.ProfileRequestByItemClick += OnIPProfileRequestByItemClick;

                mLogUnCompletedAdapter.ProfileFollowByItemClick += OnUCProfileFollowByItemClick;
                mLogUnCompletedAdapter.ProfileRequestByItemClick += OnUCProfileRequestByItemClick;

                // Setting Refreshing from code does not raise the Refresh event, so the handler is
                // called by hand. Posting waits until the layout is attached, so the spinner
                // actually shows.
                if (CheckNetworkConnection.isConnectedToInternet())
                {
                    mHomeSwipeRefreshLayout.Post(() =>
                    {
                        mHomeSwipeRefreshLayout.Refreshing = true;
                        HomeRefreshLayout_Refresh(mHomeSwipeRefreshLayout, new EventArgs());
                    });
                }

                #region ImageSlider
                mCardsViewPager = view.FindViewById<ViewPager>(Resource.Id.viewPager);

                ImageSliderBitmap = new List<Bitmap>();

                // ImageSliderBitmap is empty at this point, so the carousel has no pages until a
                // refresh assigns a new adapter. Framework fragments are used here because
                // CardsPagerAdapter holds Android.App.Fragment pages.
                CardsPagerAdapter adapter = new CardsPagerAdapter(Activity.FragmentManager, ImageSliderBitmap);
                mCardsViewPager.Adapter = adapter;
                mCardsViewPager.SetPageTransformer(true, new FadeTransformer());

                TabLayout tabLayout = (TabLayout)view.FindViewById(Resource.Id.tabDots);
                // The tab dots follow the pager, and the second argument makes them update when
                // the pager's adapter changes.
                tabLayout.SetupWithViewPager(mCardsViewPager, true);

                // Interval is 4000 ms, and setting Enabled starts the timer at once; OnPause and
                // OnResume stop and restart it afterwards.
                timer = new Timer();
                timer.Interval = 4000;
                timer.Enabled = true;

                // page is reset from CurrentItem on every tick, so a manual swipe is respected:
                // the next tick moves on from wherever the user left the carousel.
                int page = 0;
                timer.Elapsed += (sender, args) =>
                {
                    Activity.RunOnUiThread(() =>
                    {
                        int currentSlide = mCardsViewPager.CurrentItem;
                        page = currentSlide;
                        // With 3 pages, for example, a current item of 2 wraps to 0, while a
                        // current item of 0 moves to 1.
                        if (currentSlide == mCardsViewPager.Adapter.Count - 1)
                        {
                            page = 0;
                        }
                        else
                            page = page + 1;


                        mCardsViewPager.SetCurrentItem(page, true);
                        Log.WriteLine(LogPriority.Debug, "CurrentItem:", mCardsViewPager.CurrentItem.ToString());
                    });

                };
                #endregion

                return view;
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                return view;
            }
        }

        /// <summary>
        /// When the device is online the no-connection banner is hidden and the follow-up person's
        /// profile opens, unless the row holds the "-" placeholder. When it is offline, only the
        /// banner is shown.
        /// </summary>
        void OnIPProfileFollowByItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                if (mLogInProgressData[position].FollowUpBy_Email != "-")
                {
                    var ProfileIntent = new Intent(Activity, typeof(ProfileActivity));
                    // The email is sent as JSON text, so a value abc arrives as "\"abc\"" and
                    // ProfileActivity has to deserialize it.
                    ProfileIntent.PutExtra("email", JsonConvert.SerializeObject(mLogInProgressData[position].FollowUpBy_Email));
                    StartActivity(ProfileIntent);
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// This handler works like OnIPProfileFollowByItemClick, but uses the requester's email
        /// from the in-progress list.
        /// </summary>
        void OnIPProfileRequestByItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                if (mLogInProgressData[position].RequestBy_Email != "-")
                {
                    var ProfileIntent = new Intent(Activity, typeof(ProfileActivity));
                    ProfileIntent.PutExtra("email", JsonConvert.SerializeObject(mLogInProgressData[position].RequestBy_Email));
                    StartActivity(ProfileIntent);
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// This handler is the uncompleted-list version of the follow-up profile tap; position
        /// indexes mLogUnCompletedData, the list bound to that adapter.
        /// </summary>
        void OnUCProfileFollowByItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                if (mLogUnCompletedData[position].FollowUpBy_Email != "-")
                {
                    var ProfileIntent = new Intent(Activity, typeof(ProfileActivity));
                    ProfileIntent.PutExtra("email", JsonConvert.SerializeObject(mLogUnCompletedData[position].FollowUpBy_Email));
                    StartActivity(ProfileIntent);
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// This handler is the uncompleted-list version of the requester profile tap.
        /// </summary>
        void OnUCProfileRequestByItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                if (mLogUnCompletedData[position].RequestBy_Email != "-")
                {
                    var ProfileIntent = new Intent(Activity, typeof(ProfileActivity));
                    ProfileIntent.PutExtra("email", JsonConvert.SerializeObject(mLogUnCompletedData[position].RequestBy_Email));
                    StartActivity(ProfileIntent);
                }
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Blocks on GetData with .Result, so it has to run off the UI thread. The JsonValue is
        /// turned back into JSON text and parsed by Json.NET, which reads base64 strings as byte
        /// arrays, and the images are appended to ImageSliderByte.
        /// </summary>
        void AddImageSliderByte()
        {
            json = GetData("http://logservice.example/api/ImageSlider/GetImageSliderData").Result;
            ImageSliderByte.AddRange(JsonConvert.DeserializeObject<List<byte[]>>((((object)json).ToString())));
        }

        /// <summary>
        /// Problem counters search with JenisLog "1" and request counters with "2". Only this
        /// handler uses SearchBy "Subject"; the other five use "Request By". The condition is
        /// passed to LogSearchResultActivity as JSON in the "ThisData" extra.
        /// </summary>
        public void probUnCompletedClick(object sender, EventArgs e)
        {
            var SCVM = new SearchConditionVM()
            {
                Status = "UnCompleted",
                JenisLog = "1",
                SearchBy = "Subject",
                Keyword = keyword,
                Kategori = "All",
            };

            var SearchResultIntent = new Intent(Activity, typeof(LogSearchResultActivity));
            SearchResultIntent.PutExtra("ThisData", JsonConvert.SerializeObject(SCVM));
            StartActivity(SearchResultIntent);
        }
        /// <summary>
        /// This handler differs from probUnCompletedClick in its status ("In Progress") and its
        /// SearchBy value.
        /// </summary>
        public void probInProgressClick(object sender, EventArgs e)
        {
            var SCVM = new SearchConditionVM()
            {
                Status = "In Progress",
                JenisLog = "1",
                SearchBy = "Request By",
                Keyword = keyword,
                Kategori = "All",
            };

            var SearchResultIntent = new Intent(Activity, typeof(LogSearchResultActivity));
            SearchResultIntent.PutExtra("ThisData", JsonConvert.SerializeObject(SCVM));
            StartActivity(SearchResultIntent);
        }
        /// <summary>
        /// This handler is the completed-problems search; its counter is hidden for the
        /// "GRP-LCsoc01" access key.
        /// </summary>
        public void probCompletedClick(object sender, EventArgs e)
        {
            var SCVM = new SearchConditionVM()
            {
                Status = "Completed",
                JenisLog = "1",
                SearchBy = "Request By",
                Keyword = keyword,
                Kategori = "All",
            };

            var SearchResultIntent = new Intent(Activity, typeof(LogSearchResultActivity));
            SearchResultIntent.PutExtra("ThisData", JsonConvert.SerializeObject(SCVM));
            StartActivity(SearchResultIntent);
        }

        /// <summary>
        /// This handler is the first of the request counters; JenisLog "2" selects requests instead
        /// of problems.
        /// </summary>
        public void reqUnCompletedClick(object sender, EventArgs e)
        {
            var SCVM = new SearchConditionVM()
            {
                Status = "UnCompleted",
                JenisLog = "2",
                SearchBy = "Request By",
                Keyword = keyword,
                Kategori = "All",
            };

            var SearchResultIntent = new Intent(Activity, typeof(LogSearchResultActivity));
            SearchResultIntent.PutExtra("ThisData", JsonConvert.SerializeObject(SCVM));
            StartActivity(SearchResultIntent);
        }
        /// <summary>
        /// This handler searches for requests that are in progress.
        /// </summary>
        public void reqInProgressClick(object sender, EventArgs e)
        {
            var SCVM = new SearchConditionVM()
            {
                Status = "In Progress",
                JenisLog = "2",
                SearchBy = "Request By",
                Keyword = keyword,
                Kategori = "All",
            };

            var SearchResultIntent = new Intent(Activity, typeof(LogSearchResultActivity));
            SearchResultIntent.PutExtra("ThisData", JsonConvert.SerializeObject(SCVM));
            StartActivity(SearchResultIntent);
        }
        /// <summary>
        /// This handler searches for completed requests; like probCompletedClick, its counter is
        /// hidden for "GRP-LCsoc01".
        /// </summary>
        public void reqCompletedClick(object sender, EventArgs e)
        {
            var SCVM = new SearchConditionVM()
            {
                Status = "Completed",
                JenisLog = "2",
                SearchBy = "Request By",
                Keyword = keyword,
                Kategori = "All",
            };

            var SearchResultIntent = new Intent(Activity, typeof(LogSearchResultActivity));
            SearchResultIntent.PutExtra("ThisData", JsonConvert.SerializeObject(SCVM));
            StartActivity(SearchResultIntent);
        }

        /// <summary>
        /// Passes the tapped row's LogComplainID and JenisApproval. position indexes the same list
        /// the in-progress adapter displays, so the lists must only be changed through the refresh
        /// path that notifies the adapter.
        /// </summary>
        void OnEditInProgressItemClick(object sender, int position)
        {
            var CompleteFWItent = new Intent(Activity, typeof(CompleteFollowUpActivity));
            CompleteFWItent.PutExtra("LogComplainID", mLogInProgressData[position].LogComplainID);
            CompleteFWItent.PutExtra("JenisApproval", mLogInProgressData[position].JenisApproval);
            StartActivity(CompleteFWItent);
        }

        /// <summary>
        /// This handler does the same for the uncompleted list, but opens FollowUpActivity instead.
        /// </summary>
        void OnEditUnCompletedItemClick(object sender, int position)
        {
            var FollowUpItent = new Intent(Activity, typeof(FollowUpActivity));
            FollowUpItent.PutExtra("LogComplainID", mLogUnCompletedData[position].LogComplainID);
            FollowUpItent.PutExtra("JenisApproval", mLogUnCompletedData[position].JenisApproval);
            StartActivity(FollowUpItent);
        }

        /// <summary>
        /// Runs only inside Work_DoWork, because .Result blocks the calling thread until the
        /// request finishes. The status goes into the query string, for example "In Progress" or
        /// "UnCompleted".
        /// </summary>
        void AddLogData(List<LogVM> Data, string status)
        {
            json = GetData("http://logservice.example/api/Log/GetLogComplainByStatus?status=" + status).Result;
            // Appends to the caller's list rather than replacing it, so the caller supplies a
            // fresh, empty list.
            Data.AddRange(JsonConvert.DeserializeObject<List<LogVM>>((((object)json).ToString())));
        }

        /// <summary>
        /// Fetches only the signed-in user's logs by POSTing the encrypted email with the status.
        /// EnsureSuccessStatusCode throws on a non-success response, and the exception leaves
        /// Work_DoWork and arrives as e.Error in Work_RunWorkerCompleted.
        /// </summary>
        List<LogVM> AddUserLogData(string status)
        {
            using (var client = new HttpClient())
            {
                var GDVM = new GetLogDataVM()
                {
                    email = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true),
                    status = status,
                };
                var content = new StringContent(JsonConvert.SerializeObject(GDVM), Encoding.UTF8, "application/json");
                var url = "http://logservice.example/api/Log/GetUserLogComplainByStatus";
                var result = client.PostAsync(url, content).Result;
                result.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<List<LogVM>>(result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Both awaits use ConfigureAwait(false), so the work continues on pool threads, and a
        /// worker thread blocking on .Result does not wait for a context that is itself blocked.
        /// The stream is read to the end inside the using block before it is disposed.
        /// </summary>
        async Task<JsonValue> GetData(string url)
        {
            var request = System.Net.WebRequest.Create(url);
            System.Net.WebResponse response = await request.GetResponseAsync().ConfigureAwait(false);
            using (System.IO.Stream stream = response.GetResponseStream())
            {
                return await System.Threading.Tasks.Task.Run(() => JsonValue.Load(stream)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Each refresh creates a new BackgroundWorker. DoWork runs on a pool thread, and because
        /// RunWorkerAsync is called on the UI thread, RunWorkerCompleted is raised back on the UI
        /// thread.
        /// </summary>
        public void HomeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Work_DoWork;
            worker.RunWorkerCompleted += Work_RunWorkerCompleted;

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The spinner is turned off first, so it stops even when the work failed. When e.Error is
        /// set, reading e.Result would throw, hence the early return.
        /// </summary>
        void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mHomeSwipeRefreshLayout.Refreshing = false;

            if (e.Error != null)
            {
                Toast.MakeText(Activity, e.Error.Message, ToastLength.Long).Show();
                return;
            }

            // If Work_DoWork found no connection it skipped all work and left e.Result unset, so
            // the lists are only read when the device is online.
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                // Index 0 holds the in-progress rows and index 1 the uncompleted rows, in the
                // order Work_DoWork packs them.
                var data = (List<LogVM>[])e.Result;
                mLogInProgressData.Clear();
                mLogInProgressData.AddRange(data[0]);
                mLogUnCompletedData.Clear();
                mLogUnCompletedData.AddRange(data[1]);

                mInProgressRecyclerView.GetAdapter().NotifyDataSetChanged();
                mLogUnCompletedRecyclerView.GetAdapter().NotifyDataSetChanged();

                // CardsPagerAdapter builds its pages only in its constructor, so a new adapter
                // made from the current ImageSliderBitmap is what brings fresh images into the
                // carousel.
                mCardsViewPager.Adapter.NotifyDataSetChanged();
                mCardsViewPager.Adapter = new CardsPagerAdapter(Activity.FragmentManager, ImageSliderBitmap);

                // The empty-state message for each list is shown exactly when that list has no
                // rows after the refresh.
                if (!mLogUnCompletedData.Any())
                {
                    emptyuncompletedLayout.Visibility = ViewStates.Visible;
                    emptyuncompleted.Visibility = ViewStates.Visible;
                }
                else
                {
                    emptyuncompletedLayout.Visibility = ViewStates.Gone;
                    emptyuncompleted.Visibility = ViewStates.Gone;
                }

                if (!mLogInProgressData.Any())
                {
                    emptyinprogressLayout.Visibility = ViewStates.Visible;
                    emptyinprogress.Visibility = ViewStates.Visible;
                }
                else
                {
                    emptyinprogressLayout.Visibility = ViewStates.Gone;
                    emptyinprogress.Visibility = ViewStates.Gone;
                }
                
                if (ap.getAccessKey() == "GRP-LCsoc01")
                {
                    probCompletedCount.Visibility = ViewStates.Gone;
                    reqCompletedCount.Visibility = ViewStates.Gone;
                }

                // Uses the logSummary that Work_DoWork has just rebuilt, so the counters match the
                // lists loaded in the same refresh.
                probUnCompletedCount.Text = "You have " + logSummary.ProbUnCompletedCount + " Problem(UnCompleted)";
                probInProgressCount.Text = "You have " + logSummary.ProbInProgressCount + " Problem(In Progress)";
                probCompletedCount.Text = "You have " + logSummary.ProbCompletedCount + " Problem(Completed)";
                reqUnCompletedCount.Text = "You have " + logSummary.ReqUnCompletedCount + " Request(UnCompleted)";
                reqInProgressCount.Text = "You have " + logSummary.ReqInProgressCount + " Request(In Progress)";
                reqCompletedCount.Text = "You have " + logSummary.ReqCompletedCount + " Request(Completed)";

                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Runs on a pool thread. Every call here blocks with .Result, and nothing here touches
        /// views; the UI updates happen in Work_RunWorkerCompleted.
        /// </summary>
        void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                var inProgressData = new List<LogVM>();
                var unCompletedData = new List<LogVM>();

                // These two access keys load every log of each status, while any other key loads
                // only the user's own logs through the POST endpoint.
                if (ap.getAccessKey() == "GRP-LCsoc01" || ap.getAccessKey() == "GRP-LCsoc02")
                {
                    AddLogData(inProgressData, "In Progress");

                    AddLogData(unCompletedData, "UnCompleted");
                }
                else
                {
                    inProgressData.AddRange(AddUserLogData("In Progress"));
                    unCompletedData.AddRange(AddUserLogData("UnCompleted"));
                }
                // The lists are packed before the summary and image fetches. If either of those
                // throws, e.Error is set and the completion handler discards the lists as well.
                e.Result = new List<LogVM>[] { inProgressData, unCompletedData };

                json = GetData("http://logservice.example/api/Summary/GetLogSummary").Result;

                // As in OnCreateView, a missing or non-numeric count throws here and fails the
                // whole refresh.
                logSummary = new LogSummaryVM
                {
                    ProbUnCompletedCount = (int)json["ProbUnCompletedCount"],
                    ProbInProgressCount = (int)json["ProbInProgressCount"],
                    ProbCompletedCount = (int)json["ProbCompletedCount"],
                    ReqUnCompletedCount = (int)json["ReqUnCompletedCount"],
                    ReqInProgressCount = (int)json["ReqInProgressCount"],
                    ReqCompletedCount = (int)json["ReqCompletedCount"],
                };

                ImageSliderNews ISN = new ImageSliderNews();
                // When no images are loaded yet, the code 0 is sent, so any positive latest code
                // from the server triggers a reload. For example, 0 < 5 clears the images, reloads
                // them and stores 5.
                if (!ImageSliderBitmap.Any())
                {
                    ISN.ImageCode = 0;
                }
                var latestImageCode = JsonConvert.DeserializeObject<int>((((object)GetData("http://logservice.example/api/ImageSlider/GetLatestImageCode?ImageCode=" + ISN.ImageCode).Result).ToString()));
                if (ISN.ImageCode < latestImageCode)
                {
                    // The old images are dropped before the reload. The carousel on screen keeps
                    // its own page fragments, so it is not affected until the completion handler
                    // assigns a new adapter.
                    ImageSliderBitmap.Clear();
                    ImageSliderByte = new List<byte[]>();

                    var json2 = GetData("http://logservice.example/api/ImageSlider/GetImageSliderNewsChange").Result;
                    // A failure while parsing or decoding is ignored here, so the carousel keeps
                    // whatever images were decoded before the error.
                    try
                    {
                        ISN = JsonConvert.DeserializeObject<ImageSliderNews>((((object)json2).ToString()));
                        foreach (var img in ISN.Images)
                        {
                            ImageSliderBitmap.Add(BitmapFactory.DecodeByteArray(img, 0, img.Length));
                        }
                    }
                    catch (System.Exception ex1)
                    {


                    }

                    foreach (var images in ImageSliderByte)
                    {
                        ImageSliderBitmap.Add(BitmapFactory.DecodeByteArray(images, 0, images.Length));
                    }
                    ISN.ImageCode = latestImageCode;
                }


            }
        }

        /// <summary>
        /// Posts the signed-in email as a JSON string. On success it returns the server's reply,
        /// deserialized from JSON; otherwise it returns a fixed message that starts with "0|".
        /// </summary>
        public async Task<string> SendLastLoginDate()
        {
            using (var client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(ap.getEmail()), Encoding.UTF8, "application/json");
                var url = "http://logservice.example/api/Data/UpdateLastAccessDate";
                var result = await client.PostAsync(url, content);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<string>(await result.Content.ReadAsStringAsync());
                else
                    return "0|Terjadi kesalahan jaringan";
            }

        }

        /// <summary>
        /// These three methods are required by ViewPager.IOnPageChangeListener, and they handle no
        /// page events.
        /// </summary>
        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
        }

        #region ItemScrollListener
        /// <summary>
        /// Raises LoadMoreEvent once the last adapter item is on screen, then notifies the adapter.
        /// For example, 5 visible children starting at position 15 out of 20 items gives 20 &gt;=
        /// 20 and fires. It fires again on every scroll callback for as long as the end stays
        /// visible, and it passes null as the event args.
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
                var firstVisibleItem = LayoutManager.FindFirstVisibleItemPosition();

                if (visibleItemCount + firstVisibleItem >= totalItemCount)
                {
                    LoadMoreEvent(this, null);
                    recyclerView.GetAdapter().NotifyDataSetChanged();
                }

            }

        }
        #endregion

        #region ImageCarousel

        /// <summary>
        /// Makes one PagerFragment per bitmap when it is constructed, so Count and GetItem serve
        /// that fixed set of pages. GetItemPosition returns PositionNone, which makes
        /// NotifyDataSetChanged drop and recreate every page instead of keeping the existing ones.
        /// </summary>
        public class CardsPagerAdapter : FragmentStatePagerAdapter
        {
             private List<Android.App.Fragment> mCardsFragments { get; set; }

            public CardsPagerAdapter(FragmentManager fm, List<Bitmap> bm)
                : base(fm)
            {
                mCardsFragments = new List<Android.App.Fragment>();
                var CardsBundle = new Bundle();

                foreach (var image in bm)
                {
                    var pagerFragment = new PagerFragment(image);

                    mCardsFragments.Add(pagerFragment);
                }
            }

            public override int Count
            {
                get { return mCardsFragments.Count(); }
            }

            public override Android.App.Fragment GetItem(int position)
            {
                return mCardsFragments[position];
            }

            public override int GetItemPosition(Java.Lang.Object o)
            {
                return PositionNone;
            }


        }

        /// <summary>
        /// Pages fully off screen (position outside -1 to 1) are hidden by alpha 0. Visible pages
        /// are fully opaque and turn about the Y axis by up to 30 degrees, pivoting on the edge
        /// nearest the center: for example, position -0.5 gives RotationY -15 with the pivot on the
        /// right edge.
        /// </summary>
        public class FadeTransformer : Java.Lang.Object, ViewPager.IPageTransformer
        {
            private const float MaxAngle = 30f;

            public void TransformPage(View view, float position)
            {
                if (position < -1 || position > 1)
                {
                    view.Alpha = 0;
                    return;
                }
                view.Alpha = 1;
                view.PivotY = (view.Height / 2);
                if (position < 0)
                {
                    view.PivotX = view.Width;
                }
                else
                {
                    view.PivotX = 0;
                }

                view.RotationY = MaxAngle * position;
            }
        }

        /// <summary>
        /// The setter writes the given Scroller into the private mScroller field of the support
        /// ViewPager through JNI, which changes how animated page changes scroll. It needs
        /// mCardsViewPager to be assigned already, so OnCreateView must run first. A null value is
        /// only stored in the backing field and leaves the ViewPager unchanged.
        /// </summary>
        public Android.Widget.Scroller CustomScroller
        {
            get
            {
                return this._customScroller;
            }
            set
            {
                var scrollerField = JNIEnv.GetFieldID(JNIEnv.FindClass("android/support/v4/view/ViewPager"), "mScroller", "Landroid/widget/Scroller;");
                if (value != null)
                {
                    JNIEnv.SetField(mCardsViewPager.Handle, scrollerField, value.Handle);
                }
                _customScroller = value;
            }
        }

        #endregion
    }
}
