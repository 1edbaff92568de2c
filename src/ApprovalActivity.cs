/*
 * Shows the details of one complaint log that is waiting for approval, and sends the user's
 * approve or reject decision with a note. OnCreate reads the log id and approval kind from the
 * intent, then awaits one of two fetch methods. Each fetch method fills the shared mApprovalData
 * through BaseActivity.GetData. OnCreate then copies those fields into the views, decrypting the
 * name fields with CryptorHelper. Both button handlers share one PutApprovalVM and one endpoint
 * chosen by the approval kind, and differ only in the Approved flag and the success toast.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System.Json;
using CyvoNor;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CyvoNor
{
    [Activity(Label = "ApprovalActivity", Theme = "@style/HomeTheme")]
    public class ApprovalActivity : BaseActivity
    {
        Context mContext;
        AppPreferences ap;
        /// <summary>
        /// Detail of the log being approved; written by the fetch methods and read by OnCreate when
        /// it fills the views.
        /// </summary>
        ApprovalVM mApprovalData;
        /// <summary>
        /// Holds the last parsed server response; each fetch method replaces it before reading its
        /// keys.
        /// </summary>
        JsonValue json;
        Toolbar mToolbar;
        /// <summary>
        /// Both come from the intent extras; JenisApproval equal to "Outstanding" selects the
        /// outstanding endpoints, and any other value selects the external ones.
        /// </summary>
        string LogComplainID, JenisApproval;
        /// <summary>
        /// The method is async void, so Android does not wait for it: the layout and toolbar are
        /// set up before the first await, and the views are filled in later when the fetch
        /// finishes.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ApprovalDetail);
            // Android's GetString returns null for a missing key, and a null LogComplainID ends up
            // in the query string of the fetch URL.
            LogComplainID = Intent.Extras.GetString("LogComplainID");
            JenisApproval = Intent.Extras.GetString("JenisApproval");
            // This local instance is the one whose getEmail() fills approvedby in the request
            // built below.
            AppPreferences ap = new AppPreferences(Android.App.Application.Context);

            mToolbar = FindViewById<Toolbar>(Resource.Id.toolbarArticles);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.messagemanager_detail_approval);

            LinearLayout lnyrKepadaDate = FindViewById<LinearLayout>(Resource.Id.lnyrKepadaDate);
            TextView txtTargetDate = FindViewById<TextView>(Resource.Id.txtTargetDate);
            TextView txtTargetReason = FindViewById<TextView>(Resource.Id.txtTargetReason);
            TextView txtInputByUser = FindViewById<TextView>(Resource.Id.txtInputByUser);
            TextView txtInputByDate = FindViewById<TextView>(Resource.Id.txtInputByDate);
            //nomor log
            TextView txtLogComplainID = FindViewById<TextView>(Resource.Id.txtLogComplainID);
            //tanggal input
            TextView txtComplainDate = FindViewById<TextView>(Resource.Id.txtComplainDate);
            //nama diinput by
            TextView txtRequestByName = FindViewById<TextView>(Resource.Id.txtRequestByName);
            //instansi
            TextView txtInstansi = FindViewById<TextView>(Resource.Id.txtInstansi);
            //diasign ke
            TextView txtFollowUpName = FindViewById<TextView>(Resource.Id.txtFollowUpName);
            //tanggal plan
            TextView txtFollowUpDate = FindViewById<TextView>(Resource.Id.txtFollowUpDate);
            //jam plan
            TextView txtFollowUpTime = FindViewById<TextView>(Resource.Id.txtFollowUpTime);
            //tanggal selesai
            TextView txtCompleteDate = FindViewById<TextView>(Resource.Id.txtCompleteDate);
            //jam selesai
            TextView txtCompleteTime = FindViewById<TextView>(Resource.Id.txtCompleteTime);
            //kategori
            TextView txtProblemCathegory = FindViewById<TextView>(Resource.Id.txtProblemCathegory);
            //subjek
            TextView txtSubject = FindViewById<TextView>(Resource.Id.txtSubject);
            //deskripsi
            TextView txtProblemDescription = FindViewById<TextView>(Resource.Id.txtProblemDescription);
            //tipe call
            TextView txtCallType = FindViewById<TextView>(Resource.Id.txtCallType);
            //request by
            TextView txtAskedBy = FindViewById<TextView>(Resource.Id.txtAskedBy);
            TextInputEditText txtApprovalNote = FindViewById<TextInputEditText>(Resource.Id.txtApprovalNote);
            Button btnApprove = FindViewById<Button>(Resource.Id.btnApprove);
            Button btnReject = FindViewById<Button>(Resource.Id.btnReject);

            // Fresh objects are created before fetching, so the fetch methods write into an empty
            // view model.
            json = new JsonObject();
            mApprovalData = new ApprovalVM();

            try
            {
                // The comparison is exact and case-sensitive; only this branch fills the target
                // date, reason and created-by views.
                if (JenisApproval == "Outstanding")
                {
                    await AddApprovalOutstandingData();
                    txtTargetDate.Text = mApprovalData.TargetDate;
                    txtTargetReason.Text = mApprovalData.ReasonOutstanding;
                    txtInputByUser.Text = CryptorHelper.Decrypt(mApprovalData.CreatedBy, CryptorHelper.key, true);
                    txtInputByDate.Text = mApprovalData.CreatedDate;
                }
                else
                {
                    await AddApprovalEksternalData();

                    //hide for pengaduan ekternal
                    lnyrKepadaDate.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                // Any fetch, parse or cast failure shows its message and returns before the
                // buttons get handlers, so neither approve nor reject does anything on this
                // screen.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                return;
            }
            // The id from the intent overrides the one returned by the server, so the request
            // targets the log this screen was opened for.
            mApprovalData.LogComplainID = LogComplainID;
            txtLogComplainID.Text = LogComplainID;
            // DateTime.Parse reads the text with the current culture and ToString prints it back
            // in that culture's default format.
            txtComplainDate.Text = DateTime.Parse(mApprovalData.ComplainDateTime).ToString();
            txtRequestByName.Text = CryptorHelper.Decrypt(mApprovalData.RequestBy_Name, CryptorHelper.key, true);
            txtInstansi.Text = mApprovalData.Biro;
            txtFollowUpName.Text = CryptorHelper.Decrypt(mApprovalData.FollowUpBy_Name, CryptorHelper.key, true);
            // The date alone is printed with a midnight time part, because Date keeps the DateTime
            // type.
            txtFollowUpDate.Text = DateTime.Parse(mApprovalData.FollowUpDateTime).Date.ToString();
            // TimeOfDay prints as hours:minutes:seconds, so a value at half past two in the
            // afternoon shows 14:30:00.
            txtFollowUpTime.Text = DateTime.Parse(mApprovalData.FollowUpDateTime).TimeOfDay.ToString();
            //not completed yet: no completion time
            txtCompleteDate.Text = String.IsNullOrEmpty(mApprovalData.CompletedDateTime) ? "-" : DateTime.Parse(mApprovalData.CompletedDateTime).Date.ToString();
            txtCompleteTime.Text = String.IsNullOrEmpty(mApprovalData.CompletedDateTime) ? "-" : DateTime.Parse(mApprovalData.CompletedDateTime).TimeOfDay.ToString();
            txtProblemCathegory.Text = mApprovalData.ProblemCategoryName;
            txtSubject.Text = mApprovalData.Subject;
            txtProblemDescription.Text = mApprovalData.ProblemDescription;
            txtCallType.Text = mApprovalData.TipeLog;
            txtAskedBy.Text = CryptorHelper.Decrypt(mApprovalData.AskedBy, CryptorHelper.key, true);

            // This object is built once and captured by both handlers; approvedby is read now,
            // while the note is re-read on every click.
            var putApproval = new PutApprovalVM
            {
                LogComplainID = mApprovalData.LogComplainID,
                Approved = true,
                approvedby = ap.getEmail(),
                noteapproval = txtApprovalNote.Text
            };

            // The external endpoint is the default, and the outstanding endpoint replaces it only
            // for "Outstanding", matching the fetch that was used.
            string uri = $"http://api.example/api/Approval/PutApprovalEksternal";
            if (JenisApproval == "Outstanding")
            {
                //for approval outstanding
                uri = $"http://api.example/api/Approval/PutApprovalOutstanding";
            }
            btnApprove.Click += async (object c, EventArgs e) =>
            {
                // Approved is set on each click because the reject handler sets it to false on
                // this same object.
                putApproval.Approved = true;
                // The note is read at click time, since the text typed after OnCreate is not in
                // the value captured at construction.
                putApproval.noteapproval = txtApprovalNote.Text;
                try
                {
                    // A new client is created and disposed for each click.
                    using (HttpClient client = new HttpClient())
                    {
                        var content = new StringContent(JsonConvert.SerializeObject(putApproval), Encoding.UTF8, "application/json");
                        HttpResponseMessage response = await client.PostAsync(uri, content);
                        // A non-2xx status throws here and is shown by the catch below as a toast.
                        response.EnsureSuccessStatusCode();

                        string result = await response.Content.ReadAsStringAsync();
                        var test = result;
                        // The reply is split on '|' and its last segment must be exactly "1"
                        // including the double quotes; a body of "1" has no '|', so Split yields
                        // that one segment and the check passes.
                        if (test.Split('|').Last() == "\"1\"")
                        {
                            Toast.MakeText(this, "Approve Berhasil", ToastLength.Long).Show();
                            var i = new Intent(this, typeof(HomeActivity));
                            StartActivity(i);
                            // Finishing after starting HomeActivity removes this screen from the
                            // back stack.
                            Finish();
                        }
                        else
                        {
                            // Any other last segment is shown as is, quotes included, e.g. a reply
                            // of "0" appears as "0".
                            String message = test.Split('|').Last();
                            Toast.MakeText(this, message, ToastLength.Long).Show();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            };

            btnReject.Click += async (object c, EventArgs e) =>
            {
                // Reject posts to the same endpoint as approve, and only the flag and the success
                // text differ.
                putApproval.Approved = false;
                putApproval.noteapproval = txtApprovalNote.Text;
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        var content = new StringContent(JsonConvert.SerializeObject(putApproval), Encoding.UTF8, "application/json");
                        HttpResponseMessage response = await client.PostAsync(uri, content);
                        response.EnsureSuccessStatusCode();

                        string result = await response.Content.ReadAsStringAsync();
                        var test = result;
                        if (test.Split('|').Last() == "\"1\"")
                        {
                            Toast.MakeText(this, "Decline Berhasil", ToastLength.Long).Show();
                            var i = new Intent(this, typeof(HomeActivity));
                            StartActivity(i);
                            Finish();
                        }
                        else
                        {
                            String message = test.Split('|').Last();
                            Toast.MakeText(this, message, ToastLength.Long).Show();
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
        /// Loads the external approval detail for LogComplainID and casts each of its thirteen keys
        /// to string into mApprovalData.
        /// </summary>
        private async Task AddApprovalEksternalData()
        {
            json =
                await GetData($"http://api.example/api/Approval/GetApprovalToEksternalDetail?LogComplainId={LogComplainID}");
            mApprovalData.LogComplainID = (string) json["LogComplainID"];
            mApprovalData.RequestBy_Name = (string) json["RequestBy_Name"];
            mApprovalData.Biro = (string) json["Biro"];
            mApprovalData.ExtLocation = (string) json["ExtLocation"];
            mApprovalData.ComplainDateTime = (string) json["ComplainDateTime"];
            mApprovalData.FollowUpDateTime = (string) json["FollowUpDateTime"];
            mApprovalData.CompletedDateTime = (string) json["CompletedDateTime"];
            mApprovalData.ProblemCategoryName = (string) json["ProblemCategoryName"];
            mApprovalData.Subject = (string) json["Subject"];
            mApprovalData.ProblemDescription = (string) json["ProblemDescription"];
            mApprovalData.FollowUpBy_Name = (string) json["FollowUpBy_Name"];
            mApprovalData.TipeLog = (string) json["TipeLog"];
            mApprovalData.AskedBy = (string) json["AskedBy"];
        }

        /// <summary>
        /// Loads the outstanding approval detail: it reads the same thirteen keys as the external
        /// fetch plus TargetDate, ReasonOutstanding, CreatedBy and CreatedDate, which only the
        /// outstanding branch of OnCreate displays.
        /// </summary>
        private async Task AddApprovalOutstandingData()
        {
            json =
                await GetData($"http://api.example/api/Approval/GetApprovalOutstandingDetail?LogComplainId={LogComplainID}");
            mApprovalData.LogComplainID = (string) json["LogComplainID"];
            mApprovalData.RequestBy_Name = (string) json["RequestBy_Name"];
            mApprovalData.Biro = (string) json["Biro"];
            mApprovalData.ExtLocation = (string) json["ExtLocation"];
            mApprovalData.ComplainDateTime = (string) json["ComplainDateTime"];
            mApprovalData.FollowUpDateTime = (string) json["FollowUpDateTime"];
            mApprovalData.CompletedDateTime = (string) json["CompletedDateTime"];
            mApprovalData.ProblemCategoryName = (string) json["ProblemCategoryName"];
            mApprovalData.Subject = (string) json["Subject"];
            mApprovalData.ProblemDescription = (string) json["ProblemDescription"];
            mApprovalData.FollowUpBy_Name = (string) json["FollowUpBy_Name"];
            mApprovalData.TipeLog = (string) json["TipeLog"];
            mApprovalData.AskedBy = (string) json["AskedBy"];
            mApprovalData.TargetDate = (string) json["TargetDate"];
            mApprovalData.ReasonOutstanding = (string) json["ReasonOutstanding"];
            mApprovalData.CreatedBy = (string) json["CreatedBy"];
            mApprovalData.CreatedDate = (string) json["CreatedDate"];
        }
    }
}
