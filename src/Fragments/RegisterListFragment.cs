/*
 * Lists pending registrations with an access-group choice per row, and posts approve or delete
 * requests for a row. The two lists are created once and handed to RegisterListAdapter; each
 * reload empties and refills those same objects, so the adapter never needs a new list. A reload
 * runs two GET requests on a BackgroundWorker and copies the results into the lists on the UI
 * thread. Its completion then stops the refresh indicator, notifies the adapter and shows or hides
 * HomeActivity's no-connection banner. Approve and delete post the row's model, toast the outcome
 * and start another reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;

using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Adapter;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;

namespace CyvoNor.Fragments
{
    /// <summary>
    /// The registrations waiting for approval: each row picks an access group, approves with it,
    /// deletes the registration or opens the registrant's profile.
    /// </summary>
    public class RegisterListFragment : Android.Support.V4.App.Fragment
    {
        public SwipeRefreshLayout mSwipeRefreshLayout;
        RecyclerView mRecyclerView;
        RegisterListAdapter mAdapter;
        List<RegisterListVM> mRegisterData;
        List<string> mGroupData;
        public HomeActivity home;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.rl_fragment, container, false);
            // The fragment must be hosted by HomeActivity: the cast throws for any other host, and
            // the banner updates below go through this field.
            home = (HomeActivity)Activity;

            mSwipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.rlSwipeRefreshLayout);
            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.rlRecyclerView);

            mRegisterData = new List<RegisterListVM>();
            mGroupData = new List<string>();
            mAdapter = new RegisterListAdapter(mRegisterData, mGroupData, Activity);

            mRecyclerView.SetAdapter(mAdapter);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            mRecyclerView.HasFixedSize = true;

            mAdapter.SpinnerItemSelectionChanged += OnSpinnerItemSelectionChanged;
            mAdapter.ItemClick += OnApproveItemClick;
            mAdapter.DeleteItemClick += OnDeleteItemClick;
            mAdapter.ProfileItemClick += OnProfileItemClick;
            // Nothing loads here: HomeActivity starts the first load through
            // RefreshLayout_Refresh, and later loads come from pulling down.
            mSwipeRefreshLayout.Refresh += RefreshLayout_Refresh;

            return view;
        }

        public void RefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Each call gets its own worker, so overlapping refreshes each run a separate load.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Work_DoWork;
            worker.RunWorkerCompleted += Work_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            // With no connection nothing is fetched; the completion handler then shows the banner
            // and the old rows stay.
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                Helper hp = new Helper();
                // Both GETs are waited on with .Result on this background thread; any failure
                // here, deserialization included, ends DoWork and reaches the completion handler
                // as e.Error.
                var registers = JsonConvert.DeserializeObject<List<RegisterListVM>>(hp.GetData("http://service.example/api/Register/GetRegisterList").Result.ToString());
                var json = hp.GetData("http://service.example/api/Register/GetGroup").Result;
                //the adapter reads these lists: refill them on the UI thread
                Activity.RunOnUiThread(() =>
                {
                    mRegisterData.Clear();
                    mRegisterData.AddRange(registers);
                    mGroupData.Clear();
                    for (var i = 0; i < json.Count; i++)
                    {
                        // Each group entry adds its group_name, so positions in mGroupData follow
                        // the reply's order, which OnSpinnerItemSelectionChanged relies on when it
                        // indexes by e.Position.
                        mGroupData.Add(json[i]["group_name"]);
                    }
                });
            }
        }

        void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The indicator stops in every outcome, with or without an error.
            mSwipeRefreshLayout.Refreshing = false;
            if (e.Error != null)
            {
                Toast.MakeText(Activity, e.Error.Message, ToastLength.Long).Show();
            }
            // Connectivity is checked again at completion to choose between redrawing the rows and
            // showing the banner.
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

        // The spinner's Tag is its row; the chosen group goes into that row, for Approve to send.
        void OnSpinnerItemSelectionChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            mRegisterData[(int)spinner.Tag].group_name = mGroupData[e.Position];
        }

        void OnApproveItemClick(object sender, int position)
        {
            PostChange("http://service.example/api/Register/ApproveRegister", position, "Approve Berhasil");
        }

        void OnDeleteItemClick(object sender, int position)
        {
            PostChange("http://service.example/api/Register/DeleteRegister", position, "Data Berhasil Dihapus");
        }

        /// <summary>
        /// Approve and delete share this method. It serializes the whole row, so an approve carries
        /// the group_name that the row's spinner set last.
        /// </summary>
        async void PostChange(string url, int position, string doneMessage)
        {
            string result;
            try
            {
                using (var client = new HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(mRegisterData[position]), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(url, content);
                    response.EnsureSuccessStatusCode();
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                // A failed request is only toasted, and the list is not reloaded in that case.
                return;
            }

            // Success means the last '|' segment of the raw body is 1 inside quotes, as a JSON
            // string literal reads. For example, a body of "1" with its quotes has one segment and
            // matches; any other last segment is toasted exactly as it stands.
            if (result.Split('|').Last() == "\"1\"")
            {
                Toast.MakeText(Activity, doneMessage, ToastLength.Short).Show();
            }
            else
            {
                Toast.MakeText(Activity, result.Split('|').Last(), ToastLength.Long).Show();
            }
            // Both outcomes reload the list. The indicator is switched on here because the handler
            // is called directly and not by a pull.
            mSwipeRefreshLayout.Refreshing = true;
            RefreshLayout_Refresh(mSwipeRefreshLayout, new EventArgs());
        }

        void OnProfileItemClick(object sender, int position)
        {
            if (CheckNetworkConnection.isConnectedToInternet())
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;
                Intent myIntent = new Intent(Activity, typeof(ProfileActivity));
                // The e-mail is passed as JSON, so the extra holds it in quotes: abc is stored as
                // "abc".
                myIntent.PutExtra("email", JsonConvert.SerializeObject(mRegisterData[position].email));
                StartActivity(myIntent);
            }
            else
            {
                home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
            }
        }
    }
}
