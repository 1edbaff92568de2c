/*
 * Collects search conditions for the action-taken directory and passes them to
 * ActionTakenSearchResultActivity as a JSON SearchConditionVM in the "ThisData" extra. OnCreate
 * awaits InitializeSpinner to load the category filter from the service with an "All" entry first.
 * It then fills the log-type and search-by spinners from fixed lists. No request is sent here: the
 * search button only packs the current selections and starts the result screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Json;

namespace CyvoNor
{
    [Activity(Label = "ActionTakenSearchActivity",Theme = "@style/HomeTheme")]
    public class ActionTakenSearchActivity : BaseActivity
    {
        private Toolbar mToolbar;
        /// <summary>
        /// Category filter names, with "All" first. InitializeSpinner replaces this list with the
        /// one it builds.
        /// </summary>
        private List<string> arrayFilterByKategori;
        private ArrayAdapter<string> filterByKategoriAdapter;
        private List<string> arrayFilterByJenisLog;
        private ArrayAdapter<string> filterByJenisLogAdapter;
        private List<string> arraySearchBy;
        private ArrayAdapter<string> searchByAdapter;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActionTakenSearch);

            //Initialize Toolbar
            mToolbar = FindViewById<Toolbar>(Resource.Id.ATSearchToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.problem_and_action_taken_directory_search);

            //Initialize FilterByKategori
            Spinner filterByKategori = FindViewById<Spinner>(Resource.Id.FilterByKategori);
            arrayFilterByKategori = new List<string>();
            await InitializeSpinner(filterByKategori, arrayFilterByKategori, "kategori_name", "http://service.example/api/Data/GetCategory/1", filterByKategoriAdapter);

            //Initialize FilterByJenisLog
            Spinner filterByJenisLog = FindViewById<Spinner>(Resource.Id.FilterByJenisLog);
            arrayFilterByJenisLog = new List<string>();

            // The search sends the position, not the text: All is "0", Problem "1" and Request
            // "2". Problem and Request therefore get the same ids, 1 and 2, that
            // ActionTakenEditActivity sends as Fk_TipeDataID.
            arrayFilterByJenisLog.Add("All");
            arrayFilterByJenisLog.Add("Problem");
            arrayFilterByJenisLog.Add("Request");

            filterByJenisLogAdapter = new ArrayAdapter<string>(
                this,
                Android.Resource.Layout.SimpleSpinnerDropDownItem,
                arrayFilterByJenisLog);

            filterByJenisLog.Adapter = filterByJenisLogAdapter;

            //Initialize SearchBy
            Spinner searchBy = FindViewById<Spinner>(Resource.Id.SearchBy);
            arraySearchBy = new List<string>();

            // Search-by is sent as its display text, "Keyword" or "Action Taken", so these exact
            // strings become part of the conditions the result screen posts.
            arraySearchBy.Add("Keyword");
            arraySearchBy.Add("Action Taken");

            searchByAdapter = new ArrayAdapter<string>(
                this,
                Android.Resource.Layout.SimpleSpinnerDropDownItem,
                arraySearchBy);

            searchBy.Adapter = searchByAdapter;

            //Initialize SearchKeyword
            TextInputEditText searchKeyword = FindViewById<TextInputEditText>(Resource.Id.SearchKeyword);

            //Initialize Button
            Button btnSearch = FindViewById<Button>(Resource.Id.btnSearch);

            // SelectedItem is null when a spinner has no items, and the ToString calls would throw
            // on it. After InitializeSpinner, the category spinner always holds at least "All".
            btnSearch.Click += (sender, e) =>
        {

            // Status is not set here, so it carries its default value to the result screen.
            var data = new SearchConditionVM()
            {
                SearchBy = searchBy.SelectedItem.ToString(),
                Keyword = searchKeyword.Text,
                Kategori = filterByKategori.SelectedItem.ToString(),
                JenisLog = filterByJenisLog.SelectedItemPosition.ToString()
            };
            var intent = new Intent(this, typeof(ActionTakenSearchResultActivity));
            intent.PutExtra("ThisData", JsonConvert.SerializeObject(data));

            StartActivity(intent);
        };
        }

        /// <summary>
        /// Loads the categories the same way the edit screen does, but adds "All" before the
        /// downloaded names. A failed download therefore still leaves one selectable entry. The
        /// result reaches the activity through the arrayFilterByKategori field, not through the
        /// array parameter.
        /// </summary>
        public async Task InitializeSpinner(Spinner spinner,List<string> array, string column, string url, ArrayAdapter<string> spinnerAdapter)
        {
            spinner.ItemSelected += spinner_ItemSelected;

            array = new List<string>();
            array.Add("All");
            try
            {
                var jsonResult = await GetData(url);

                for (var i = 0; i < jsonResult.Count; i++)
                {
                    array.Add(jsonResult[i][column]);
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

            arrayFilterByKategori = array;

            spinnerAdapter = new ArrayAdapter<string>(
                this,
                Android.Resource.Layout.SimpleSpinnerDropDownItem,
                array
            );

            spinner.Adapter = spinnerAdapter;
  
        }

        /// <summary>
        /// Sends a GET to url and parses the response body as a single JSON value off the UI
        /// thread. Failures propagate to InitializeSpinner, which toasts them.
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

        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner) sender;
        }


    }
}
