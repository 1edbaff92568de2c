/*
 * Shows one complaint's detail and lets the user take it over for follow-up. OnCreate loads the
 * detail through DetailScreen.Load and fills the read-only fields, and only then wires the button,
 * which posts a LogVM with the complaint id and the encrypted values of ap.getEmail() and
 * ap.getName() through DetailScreen.Submit.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CyvoNor
{
    [Activity(Label = "FollowUpActivity", Theme = "@style/HomeTheme")]
    public class FollowUpActivity : BaseActivity
    {
        Toolbar mToolbar;
        string LogComplainID;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FollowUp);
            // The starting intent must carry extras; a missing LogComplainID gives null, which
            // adds nothing to the request text below.
            LogComplainID = Intent.Extras.GetString("LogComplainID");

            mToolbar = FindViewById<Toolbar>(Resource.Id.FollowUpToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.follow_up);

            TextView txtLogComplainID = FindViewById<TextView>(Resource.Id.txtLogComplainID);
            TextView txtComplainDate = FindViewById<TextView>(Resource.Id.txtComplainDate);
            TextView txtRequestByName = FindViewById<TextView>(Resource.Id.txtRequestByName);
            TextView txtStatusName = FindViewById<TextView>(Resource.Id.txtStatusName);
            TextView txtProblemCathegory = FindViewById<TextView>(Resource.Id.txtProblemCathegory);
            TextView txtSubject = FindViewById<TextView>(Resource.Id.txtSubject);
            TextView txtProblemDescription = FindViewById<TextView>(Resource.Id.txtProblemDescription);
            Button btnFollowUp = FindViewById<Button>(Resource.Id.btnFollowUp);

            var json = await DetailScreen.Load(this, "http://logservice.example/api/Log/GetLogComplainDetail?LogComplainID=" + LogComplainID);
            // After a failed load the screen keeps empty fields and gets no button handler,
            // because the wiring below is skipped.
            if (json == null) return;
            var log = JsonConvert.DeserializeObject<LogVM>(json.ToString());

            txtLogComplainID.Text = log.LogComplainID;
            txtComplainDate.Text = DetailScreen.ToDisplayDate(log.ComplainDateTime);
            txtRequestByName.Text = DetailScreen.Decrypt(log.RequestBy_Name);
            txtStatusName.Text = log.StatusName;
            // ProblemCategoryName may be null; it then shows as "-".
            txtProblemCathegory.Text = log.ProblemCategoryName ?? "-";
            txtSubject.Text = log.Subject;
            txtProblemDescription.Text = log.ProblemDescription;

            btnFollowUp.Click += async (object c, EventArgs e) =>
            {
                // Only the id and the two follow-up fields are set; every other LogVM member goes
                // into the JSON at its default. Encryption with hashing on gives the same text for
                // the same input each time.
                var followUp = new LogVM
                {
                    LogComplainID = LogComplainID,
                    FollowUpBy_Email = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true),
                    FollowUpBy_Name = CryptorHelper.Encrypt(ap.getName(), CryptorHelper.key, true)
                };
                await DetailScreen.Submit(this, "http://logservice.example/api/Log/PutFollowUp", followUp, "Follow Up Berhasil");
            };
        }
    }
}
