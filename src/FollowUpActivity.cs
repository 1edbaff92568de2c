using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using Android.App;
using Android.Content;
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

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FollowUp);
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

            var json = GetData("http://logservice.example/api/Log/GetLogComplainDetail?LogComplainID=" + LogComplainID).Result;
            var log = JsonConvert.DeserializeObject<LogVM>(json.ToString());

            txtLogComplainID.Text = log.LogComplainID;
            txtComplainDate.Text = DateTime.ParseExact(log.ComplainDateTime, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy hh:mm tt");
            txtRequestByName.Text = String.IsNullOrEmpty(log.RequestBy_Name) ? "-" : CryptorHelper.Decrypt(log.RequestBy_Name, CryptorHelper.key, true);
            txtStatusName.Text = log.StatusName;
            txtProblemCathegory.Text = log.ProblemCategoryName ?? "-";
            txtSubject.Text = log.Subject;
            txtProblemDescription.Text = log.ProblemDescription;

            btnFollowUp.Click += async (object c, EventArgs e) =>
            {
                var followUp = new LogVM
                {
                    LogComplainID = LogComplainID,
                    FollowUpBy_Email = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true),
                    FollowUpBy_Name = CryptorHelper.Encrypt(ap.getName(), CryptorHelper.key, true)
                };
                using (HttpClient client = new HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(followUp), Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync("http://logservice.example/api/Log/PutFollowUp", content);
                    response.EnsureSuccessStatusCode();

                    string result = await response.Content.ReadAsStringAsync();
                    if (result.Split('|').Last() == "\"1\"")
                    {
                        Toast.MakeText(this, "Follow Up Berhasil", ToastLength.Long).Show();
                        StartActivity(new Intent(this, typeof(HomeActivity)));
                        Finish();
                    }
                    else
                    {
                        Toast.MakeText(this, JsonConvert.DeserializeObject<string>(result).Split('|').Last(), ToastLength.Long).Show();
                    }
                }
            };
        }
    }
}
