/*
 * Shows one user's profile. It takes an email from the intent extras, posts it to the GetProfile
 * endpoint and fills six text views from the reply. Only the name and email pass through
 * DetailScreen.Decrypt; phone, extension, biro and group name are shown as received.
 */
using System;
using System.Net.Http;
using System.Text;
using Android.App;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CyvoNor
{
    [Activity(Label = "ProfileActivity", Theme = "@style/HomeTheme")]
    public class ProfileActivity : BaseActivity
    {
        Toolbar mToolbar;

        /// <summary>
        /// Being async void, OnCreate returns to Android at the first await, and the views are
        /// filled when the reply arrives. Failures after that point are caught and toasted.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Profile);
            string email = JsonConvert.DeserializeObject<string>(Intent.Extras.GetString("email"));

            mToolbar = FindViewById<Toolbar>(Resource.Id.ProfileToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.profile);

            TextView txtName = FindViewById<TextView>(Resource.Id.txtName);
            TextView txtEmail = FindViewById<TextView>(Resource.Id.txtEmail);
            TextView txtPhone = FindViewById<TextView>(Resource.Id.txtPhone);
            TextView txtExtension = FindViewById<TextView>(Resource.Id.txtExtension);
            TextView txtBiro = FindViewById<TextView>(Resource.Id.txtBiro);
            TextView txtGroupName = FindViewById<TextView>(Resource.Id.txtGroupName);

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The email travels in the string_Name field of StringNameVM, unencrypted as
                    // it came from the extra.
                    var content = new StringContent(JsonConvert.SerializeObject(new StringNameVM { string_Name = email }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("http://api.example/api/Data/GetProfile", content);
                    response.EnsureSuccessStatusCode();

                    var profile = JsonConvert.DeserializeObject<SignUpVM>(await response.Content.ReadAsStringAsync());
                    // A server error arrives as a successful reply with exception_Message set. The
                    // toast shows it and every field stays empty.
                    if (profile.exception_Message != null)
                    {
                        Toast.MakeText(this, profile.exception_Message, ToastLength.Long).Show();
                        return;
                    }

                    txtName.Text = DetailScreen.Decrypt(profile.employee_name);
                    txtEmail.Text = DetailScreen.Decrypt(profile.email);
                    txtPhone.Text = profile.phone;
                    txtExtension.Text = profile.extension;
                    txtBiro.Text = profile.biro;
                    txtGroupName.Text = profile.group_name;
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
