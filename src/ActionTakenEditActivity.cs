/*
 * Shows an edit form for one action-taken record that arrives as JSON in the "ThisData" intent
 * extra, and posts the edited record back to the service. OnCreate fills the two spinners and two
 * text fields from that record. It awaits InitializeSpinner first, because the category list that
 * method downloads through GetData is what the selection loop searches. The submit handler
 * rebuilds an ActionTakenVM from the current widget values, keeps the record's original primary
 * key, and reports the service's reply in a toast.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using System.Json;
using System.Security.Cryptography.X509Certificates;
using CyvoNor.Adapter;
using Android.Support.Design.Widget;

namespace CyvoNor
{
    [Activity(Label = "ActionTakenEditActivity",Theme = "@style/AppTheme.Base")]
    public class ActionTakenEditActivity : BaseActivity
    {
        private Toolbar mToolbar;
        /// <summary>
        /// Category names from the service. InitializeSpinner sets this list, so it stays null
        /// until that call has run.
        /// </summary>
        private List<string> arrayKategori;
        private ArrayAdapter<string> kategoriAdapter;
        private List<string> arrayJenisLog;
        private ArrayAdapter<string> jenisLogAdapter;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActionTakenEdit);

            // The record to edit, which ActionTakenSearchResultActivity.OnEditItemClick serializes
            // to JSON under the "ThisData" key.
            var data = JsonConvert.DeserializeObject<ActionTakenVM>(Intent.Extras.GetString("ThisData"));

            //Initialize Toolbar
            mToolbar = FindViewById<Toolbar>(Resource.Id.ATEditToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.action_taken_edit);

            //Initialize Jenis Log
            Spinner jenisLog = FindViewById<Spinner>(Resource.Id.ATEJenisLog);
            // Fixed log types. A type's position becomes the type id sent on submit as position +
            // 1, so Problem is sent as "1" and Request as "2".
            arrayJenisLog = new List<string>();
            arrayJenisLog.Add("Problem");
            arrayJenisLog.Add("Request");

            jenisLogAdapter = new ArrayAdapter<string>(
                this,
                Android.Resource.Layout.SimpleSpinnerDropDownItem,
                arrayJenisLog
            );

            jenisLog.Adapter = jenisLogAdapter;

            //Initialize Kategori Spinner
            Spinner kategori = FindViewById<Spinner>(Resource.Id.ATEKategori);
            // Awaited so that arrayKategori is filled before the selection loop below reads it. If
            // the download fails, the list is empty and the category spinner has no selection.
            await InitializeSpinner(kategori, arrayKategori, "kategori_name", "http://service.example/api/Data/GetCategory/1", kategoriAdapter);

            //Initialize Edit Text
            TextInputEditText keyword = FindViewById<TextInputEditText>(Resource.Id.ATEKeyword);
            TextInputEditText actionTaken = FindViewById<TextInputEditText>(Resource.Id.ATEActionTaken);

            Button btnSubmitEdit = FindViewById<Button>(Resource.Id.ATEBtnSubmitEdit);

            jenisLog.SetSelection(0);
            // A record whose CategoryProblem_ID converts to a number above 5 starts on Request;
            // any other record starts on Problem. For example, 7 selects position 1.
            if (Convert.ToInt32(data.CategoryProblem_ID)>5)
            {
                jenisLog.SetSelection(1);
            }
            int counter =0;
            int location = 0;
            // Finds the spinner position of the record's category name. With duplicate names the
            // last match wins; with no match, position 0 is kept.
            foreach (string isikategori in arrayKategori)
            {
                if (isikategori == data.ProblemCategoryName)
                {
                    location = counter;
                }

                counter++;
            }

            kategori.SetSelection(location);
            keyword.Text = data.Keyword;
            actionTaken.Text = data.ActionTaken;

            btnSubmitEdit.Click += async (sender, e) =>
            {
                try
                {
                    using (var HttpClient = new HttpClient())
                    {
                        // Only the key, the two texts, the type id and the category name are sent,
                        // and other ActionTakenVM fields keep their defaults. If the category list
                        // is empty, SelectedItem is null and the ToString call throws into the
                        // catch below, which shows the message.
                        var model = new ActionTakenVM()
                        {
                            Pk_MsDirectoryAT_ID = data.Pk_MsDirectoryAT_ID,
                            Keyword = keyword.Text,
                            ActionTaken = actionTaken.Text,
                            Fk_TipeDataID = (jenisLog.SelectedItemPosition + 1).ToString(),
                            ProblemCategoryName = kategori.SelectedItem.ToString()
                        };

                        var json = JsonConvert.SerializeObject(model);
                        var stringContent = new StringContent(json, UnicodeEncoding.UTF8, "application/json");
                        var url = "http://service.example/api/ActionTaken/PutActionTaken";

                        // A non-success status makes EnsureSuccessStatusCode throw, so only 2xx
                        // replies reach the check below.
                        var response = await HttpClient.PostAsync(url, stringContent);
                        response.EnsureSuccessStatusCode();
                        var getToken = await response.Content.ReadAsStringAsync();

                        // Success means the text after the last '|' (or the whole body when there
                        // is no '|') is exactly "1" with its quotes, which is how a JSON-encoded
                        // string "1" reads. Any other tail is shown as the message. For example, a
                        // body of "0|failed" shows failed" with its trailing quote.
                        if (getToken.Split('|').Last() == "\"1\"")
                        {
                            Toast.MakeText(this, "Edit Berhasil", ToastLength.Long).Show();
                        }
                        else
                        {
                            var msg = getToken.Split('|').Last();
                            Toast.MakeText(this, msg, ToastLength.Long).Show();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }

            };
        }

        /// <summary>
        /// Subscribes the spinner, downloads a JSON array from url and takes each element's column
        /// property as a string. The array and spinnerAdapter parameters are replaced by new
        /// objects inside the method, so the list reaches the activity only through arrayKategori.
        /// On a download or parse failure the error is toasted, and any names added before it stay
        /// bound.
        /// </summary>
        public async Task InitializeSpinner(Spinner spinner, List<string> array, string column, string url, ArrayAdapter<string> spinnerAdapter)
        {
            spinner.ItemSelected += spinner_ItemSelected;

            array = new List<string>();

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

            arrayKategori = array;

            spinnerAdapter = new ArrayAdapter<string>(
                this,
                Android.Resource.Layout.SimpleSpinnerDropDownItem,
                array
            );

            spinner.Adapter = spinnerAdapter;

        }

        /// <summary>
        /// Issues a GET and parses the whole response body as one JSON value, moving the blocking
        /// parse to the thread pool. Error HTTP statuses surface as exceptions from
        /// GetResponseAsync, which the caller catches.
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
            Spinner spinner = (Spinner)sender;
        }
    }
}
