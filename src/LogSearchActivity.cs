/*
 * Collects search conditions for logs and passes them as JSON to LogSearchResultActivity. OnCreate
 * fills four spinners and a keyword field; the category spinner's choices come from the backend
 * and are fetched before the screen is finished. The Search button reads every control when it is
 * clicked, so the selections current at that moment are the ones sent.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CyvoNor
{
    [Activity(Label = "LogSearchActivity", Theme = "@style/HomeTheme")]
    public class LogSearchActivity : BaseActivity
    {
        private Toolbar mToolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LogSearch);

            //Initialize Toolbar
            mToolbar = FindViewById<Toolbar>(Resource.Id.LogSearchToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.log_search);

            //Initialize SearchBy
            Spinner searchBy = FindViewById<Spinner>(Resource.Id.SearchBy);
            InitializeSpinner(searchBy, new List<string> { "Subject", "Request By" });

            //Initialize Keyword
            TextInputEditText keyword = FindViewById<TextInputEditText>(Resource.Id.Keyword);

            //Initialize Status
            Spinner status = FindViewById<Spinner>(Resource.Id.Status);
            InitializeSpinner(status, new List<string> { "All", "UnCompleted", "In Progress", "Completed" });

            //Initialize Kategori
            Spinner kategori = FindViewById<Spinner>(Resource.Id.Kategori);
            var arrayKategori = new List<string> { "All" };
            // The request is waited on with .Result. Each category entry's kategori_name is added
            // after "All", so an empty reply leaves "All" as the only choice.
            var jsonResult = GetData("http://service.example/api/Data/GetCategory/1").Result;
            for (var i = 0; i < jsonResult.Count; i++)
            {
                arrayKategori.Add(jsonResult[i]["kategori_name"]);
            }
            InitializeSpinner(kategori, arrayKategori);

            //Initialize JenisLog
            Spinner jenisLog = FindViewById<Spinner>(Resource.Id.JenisLog);
            InitializeSpinner(jenisLog, new List<string> { "All", "Problem", "Request" });

            //Initialize Button
            Button btnSearch = FindViewById<Button>(Resource.Id.btnSearch);
            btnSearch.Click += (sender, e) =>
            {
                var data = new SearchConditionVM()
                {
                    SearchBy = searchBy.SelectedItem.ToString(),
                    Keyword = keyword.Text,
                    Status = status.SelectedItem.ToString(),
                    Kategori = kategori.SelectedItem.ToString(),
                    JenisLog = jenisLog.SelectedItemPosition.ToString()
                };
                var intent = new Intent(this, typeof(LogSearchResultActivity));
                // The result screen gets the whole SearchConditionVM as one JSON string under
                // "ThisData". This screen stays open beneath it, so the user can change the
                // conditions and search again.
                intent.PutExtra("ThisData", JsonConvert.SerializeObject(data));

                StartActivity(intent);
            };
        }

        private void InitializeSpinner(Spinner spinner, List<string> array)
        {
            // One drop-down row layout serves both the closed spinner and its list, and positions
            // follow the order of the list passed in.
            spinner.Adapter = new ArrayAdapter<string>(
                this,
                Android.Resource.Layout.SimpleSpinnerDropDownItem,
                array);
        }
    }
}
