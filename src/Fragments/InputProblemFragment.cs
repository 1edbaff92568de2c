/*
 * Shows a form for reporting a problem and sends it to a web API. When the view is created, a
 * category spinner is filled from a JSON list fetched over HTTP, and the spinner and its label are
 * hidden for two access keys read from AppPreferences. A click on the submit button first asks the
 * server whether input is allowed. It then checks the category, subject and description fields and
 * posts the form as JSON from a BackgroundWorker. The worker stores the HTTP response in the
 * result field, and its completion handler reads it on the UI thread to show a message and return
 * to HomeActivity.
 */
using System;
using System.Net.Http;
using System.IO;
using System.Json;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Net;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using CyvoNor.FCM;
using Firebase.Iid;
using static Android.Widget.AdapterView;
using Android.Support.Design.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using CyvoNor.Helpers;
using System.Net;
using Android.Support.V7.Widget;
using Newtonsoft.Json;

namespace CyvoNor.Fragments
{
    /// <summary>
    /// Must be hosted by HomeActivity, because OnCreateView casts Activity to that type before
    /// anything else uses it.
    /// </summary>
    public class InputProblemFragment : Android.Support.V4.App.Fragment
    {
        public HomeActivity home;
        List<string> arrayBiro;
        List<string> arrayKategori;

        ArrayAdapter<string> biroAdapter;
        ArrayAdapter<string> kategoriAdapter;

        BackgroundWorker Submit;

        /// <summary>
        /// Written by the worker's DoWork handler and read by its RunWorkerCompleted handler. A
        /// null or non-success value is treated as a connection failure.
        /// </summary>
        HttpResponseMessage result;
        bool error;
        /// <summary>
        /// Downloads url with HttpWebRequest and parses the body as a System.Json value.
        /// JsonValue.Load runs on the thread pool, and ConfigureAwait(false) keeps both steps off
        /// the caller's context. Request and parse failures reach the awaiting caller.
        /// </summary>
        async Task<JsonValue> GetMenu(string url)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            using (var webResponse = await webRequest.GetResponseAsync().ConfigureAwait(false))
            using (var stream = webResponse.GetResponseStream())
                return await Task.Run(() => { return JsonValue.Load(stream); }).ConfigureAwait(false);

        }

        /// <summary>
        /// Fills spinner from the JSON array at url, taking the string property named by column
        /// from each element. For example, [{"kategori_name":"A"},{"kategori_name":"B"}] with
        /// column "kategori_name" gives the items "", "A", "B". As async void it returns at the
        /// first await, so OnCreateView goes on while the list loads, and any error becomes a toast
        /// instead of reaching the caller.
        /// </summary>
        public async void InitializeSpinner(Spinner spinner, List<string> array, string column, string url, ArrayAdapter<string> spinnerAdapter)
        {
            spinner.ItemSelected += spinner_ItemSelected;
            try
            {
                var result = GetMenu(url);
                // Awaiting without ConfigureAwait resumes on the UI context OnCreateView was
                // called from, which the adapter assignment below needs.
                JsonValue json = await result;

                array = new List<string>();

                // The leading empty item is the spinner's initial selection, and the submit
                // handler treats that value as no category chosen.
                array.Add("");

                for (int i = 0; i < json.Count; i++)
                {
                    array.Add((string)json[i][column]);
                }

                spinnerAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, array);
                spinner.Adapter = spinnerAdapter;
            }
            catch (Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Inflates the form, wires the category spinner and the submit handler, and returns the
        /// view. An exception inside the try is shown as a toast, and the view is still returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FormInputProblem, container, false);

            base.OnCreate(savedInstanceState);

            Context ct = Android.App.Application.Context;
            // The access key, email and name used below are all read from these preferences.
            AppPreferences ap = new AppPreferences(ct);

            home = (HomeActivity)Activity;

            var disSubjectType = view.FindViewById<TextView>(Resource.Id.subjectType);

            TextInputLayout etSubjectLayout = view.FindViewById<TextInputLayout>(Resource.Id.etSubjectLayout);
            TextInputLayout etDescriptionLayout = view.FindViewById<TextInputLayout>(Resource.Id.etDescriptionLayout);

            TextInputEditText subject = view.FindViewById<TextInputEditText>(Resource.Id.etSubject);
            TextInputEditText description = view.FindViewById<TextInputEditText>(Resource.Id.etDescription);

            var saveButton = view.FindViewById<Button>(Resource.Id.submitBtn);

            var kategori = view.FindViewById<Spinner>(Resource.Id.kategoriSpinner);

            try
            {
                // The list is requested only when online. Offline the spinner gets no adapter, so
                // SelectedItem is null and Convert.ToString turns it into "" for the check and the
                // post.
                if (CheckNetworkConnection.isConnectedToInternet())
                {
                    InitializeSpinner(kategori, arrayKategori, "kategori_name", "http://portal.example/api/Data/GetCategory/1", kategoriAdapter);
                }

                // For these two access keys the category selector and its label are hidden, which
                // leaves the selection empty.
                if (ap.getAccessKey() == "GRP-OI5ded59d983e20ad4" || ap.getAccessKey() == "GRP-A11e70e7cfc09d92a")
                {
                    kategori.Visibility = ViewStates.Gone;
                    disSubjectType.Visibility = ViewStates.Gone;
                }

                // Runs in order: server check, category check, subject and description checks,
                // then the background post. Each failed check returns before the button is
                // disabled, so the user can correct the form and retry.
                saveButton.Click += async delegate
                {
                    error = false;
                    ProgressDialog mDialog = new ProgressDialog(Activity);
                    mDialog.SetMessage("Please wait...");
                    // Non-cancelable so the form cannot be used while the post runs. It is created
                    // here but shown only just before the worker starts.
                    mDialog.SetCancelable(false);

                    JsonValue canInput;
                    try
                    {
                        // A network or parse failure shows the exception message and leaves the
                        // form as it is.
                        canInput = await GetData("http://portal.example/api/BatasInput/GetCanInput");
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                        return;
                    }

                    // ToString on a JSON string value keeps its quotes, so a reply of the JSON
                    // string "1" equals "\"1\"". Any other reply pops this fragment off the back
                    // stack, shows a message and starts HomeActivity.
                    if (canInput.ToString() != "\"1\"")
                    {
                        Activity.SupportFragmentManager.PopBackStackImmediate();
                        Toast.MakeText(Activity, "Tidak bisa input diluar jam kerja", ToastLength.Long).Show();

                        Intent i = new Intent(Activity, typeof(HomeActivity));
                        StartActivity(i);

                        return;
                    }

                    // The category is required only for this access key. The empty string comes
                    // from the blank first spinner item or from a null selection.
                    if (Convert.ToString(kategori.SelectedItem) == "" && ap.getAccessKey() == "GRP-LCsoc01")
                    {
                        // With no selected view there is no TextView to mark, so the message falls
                        // back to a toast.
                        if (kategori.SelectedView == null)
                            Toast.MakeText(Activity, "Kategori Tidak Boleh Kosong", ToastLength.Long).Show();
                        else
                            ((TextView)kategori.SelectedView).Error = "Kategori Tidak Boleh Kosong";
                        return;
                    }

                    if (subject.Text == "")
                    {
                        etSubjectLayout.Error = "Subject tidak boleh kosong";
                        return;
                    }

                    // Reached only when the subject is filled, so any earlier error on its layout
                    // is cleared.
                    etSubjectLayout.ErrorEnabled = false;

                    if (description.Text == "")
                    {
                        etDescriptionLayout.Error = "Description tidak boleh kosong";
                        return;
                    }

                    etDescriptionLayout.ErrorEnabled = false;

                    // Disabled before the post so a second click cannot start another worker. It
                    // is enabled again only on failure or when offline.
                    saveButton.Enabled = false;

                    Submit = new BackgroundWorker();

                    // Runs on a thread-pool thread, so the blocking .Result on PostAsync does not
                    // stall the UI. Email, name and creator are encrypted with CryptorHelper
                    // before serialisation. Any exception, including one from reading the Firebase
                    // token, is caught, and the post is then skipped.
                    Submit.DoWork += delegate
                    {
                        try
                        {
                            using (var client = new HttpClient())
                            {
                                var content = new StringContent(JsonConvert.SerializeObject(new PostInputProblem()
                                {
                                    Fk_TipeDataID = "1",
                                    RequestBy_Email = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true),
                                    RequestBy_Name = CryptorHelper.Encrypt(ap.getName(), CryptorHelper.key, true),
                                    Fk_RequestViaID = 4,
                                    ComplainDateTime = DateTime.Now,
                                    Subject = subject.Text,
                                    ProblemDescription = description.Text,
                                    StatusID = 1,
                                    StatusName = "UnCompleted",
                                    CreatedDate = DateTime.Now,
                                    CreatedBy = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true),
                                    ProblemCategoryName = Convert.ToString(kategori.SelectedItem),
                                    FcmToken = FirebaseInstanceId.Instance.Token.ToString(),

                                }), Encoding.UTF8, "application/json");

                                string url = "http://portal.example/api/Complain/PostComplain";

                                result = client.PostAsync(url, content).Result;

                            }
                        }
                        catch (Exception f)
                        {
                            string r = f.Message;
                        }

                    };

                    // Raised on the thread that started the worker, here the UI thread, so it may
                    // touch views.
                    Submit.RunWorkerCompleted += delegate
                    {
                        mDialog.Dismiss();

                        if (result != null && result.IsSuccessStatusCode)
                        {
                            string test = result.Content.ReadAsStringAsync().Result;
                            // Only the last '|' segment is checked: "\"1\"" and "x|\"1\"" both
                            // count as success, and any other last segment is shown as the
                            // message. Either way, a success status code starts a new HomeActivity
                            // and finishes the current one.
                            string[] testResult = test.Split('|');
                            if (testResult.Last() == "\"1\"")
                            {
                                Toast.MakeText(Activity, "Input Berhasil", ToastLength.Long).Show();
                            }
                            else
                            {
                                string msg = testResult.Last();
                                Toast.MakeText(Activity, msg, ToastLength.Long).Show();
                            }

                            home.NoConnectionMessageLayout.Visibility = ViewStates.Gone;

                            Intent i = new Intent(Activity, typeof(HomeActivity));
                            StartActivity(i);

                            Activity.Finish();
                        }
                        else
                        {
                            saveButton.Enabled = true;
                            Toast.MakeText(Activity, "Koneksi terganggu, silahkan coba lagi", ToastLength.Long).Show();
                        }
                    };

                    mDialog.Show();

                    // Connectivity is checked again just before posting. Offline, the dialog
                    // closes, the host shows its no-connection banner and the button is
                    // re-enabled.
                    if (CheckNetworkConnection.isConnectedToInternet())
                    {
                        // RunWorkerAsync is called on the UI thread so that RunWorkerCompleted is
                        // raised there too.
                        Activity.RunOnUiThread(() =>
                        {
                            Submit.RunWorkerAsync();
                        });
                    }
                    else
                    {
                        mDialog.Dismiss();
                        home.NoConnectionMessageLayout.Visibility = ViewStates.Visible;
                        saveButton.Enabled = true;
                    }
                };

                return view;
            }
            catch (Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();

                return view;
            }
        }

        void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
        }
        /// <summary>
        /// Same request-and-parse steps as GetMenu. It is used for the check whether input is
        /// currently allowed.
        /// </summary>
        async Task<JsonValue> GetData(string url)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            using (var webResponse = await webRequest.GetResponseAsync().ConfigureAwait(false))
            using (var stream = webResponse.GetResponseStream())
                return await Task.Run(() => { return JsonValue.Load(stream); }).ConfigureAwait(false);

        }
    }
    }
