/*
 * Lets the signed-in user set a new password. Clicking the button checks the two entries, stopping
 * at the first failing rule and showing its message on the matching input layout. When every check
 * passes, it posts the encrypted email and an MD5 hash of the new password to the server and
 * returns to HomeActivity on success. The email comes from BaseActivity's ap, which base.OnCreate
 * creates, so that call must come first.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Widget;
using System.Json;
using Android.Content.PM;
using CyvoNor;
using Newtonsoft.Json;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;

namespace CyvoNor
{
    [Activity(Label = "ChangePasswordActivity", Theme = "@style/HomeTheme")]
    public class ChangePasswordActivity : BaseActivity
    {
        TextInputEditText txtNewPassword;
        TextInputEditText txtConfirmNewPassword;
        /// <summary>
        /// This class passes its own key to CryptorHelper.Encrypt for the email instead of
        /// CryptorHelper.key.
        /// </summary>
        string key = "YOUR_ENCRYPTION_KEY";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ChangePassword);
            TextInputLayout txtPasswordLayout = FindViewById<TextInputLayout>(Resource.Id.txtPasswordLayout);
            txtNewPassword = FindViewById<TextInputEditText>(Resource.Id.txtNewPassword);
            TextInputLayout txtConfirmPasswordLayout = FindViewById<TextInputLayout>(Resource.Id.txtConfirmPasswordLayout);
            txtConfirmNewPassword = FindViewById<TextInputEditText>(Resource.Id.txtConfirmNewPassword);
            Button btnChangePassword = FindViewById<Button>(Resource.Id.btnChangePassword);
            // Declared outside the handler, so each click overwrites the captured value before it
            // is sent.
            string password;
            btnChangePassword.Click += async (object c, EventArgs e) =>
            {
                // The checks run in this order, so an empty entry is reported before a mismatch,
                // and a mismatch before a bad length.
                if (txtNewPassword.Text == "")
                {
                    txtPasswordLayout.Error = "Password tidak boleh kosong";
                    return;
                }
                if (txtConfirmNewPassword.Text == "")
                {
                    txtConfirmPasswordLayout.Error = "Confirm Password tidak boleh kosong";
                    return;
                }
                if (txtNewPassword.Text != txtConfirmNewPassword.Text)
                {
                    txtConfirmPasswordLayout.Error = "Password tidak sama";
                    return;
                }
                // The length is checked only after both entries match and counts 6 to 8 characters
                // inclusive: 5 is rejected, 8 accepted, 9 rejected.
                if (txtNewPassword.Text.Length < 6 || txtNewPassword.Text.Length > 8)
                {
                    txtPasswordLayout.Error = "Password harus antara 6 - 8 karakter";
                    return;
                }

                // ap here is BaseActivity's field, because this class declares none of its own.
                string email = CryptorHelper.Encrypt(ap.getEmail(), key, true);
                using (MD5 md5Hash = MD5.Create())
                {
                    // Only the hash of the new password is sent, never the typed text; the MD5
                    // instance is disposed right after.
                    password = CryptorHelper.GetMd5Hash(md5Hash, txtNewPassword.Text);
                }

                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // SignUpVM is reused as the request body, with only email and password
                        // filled.
                        var inputData = new SignUpVM
                        {
                            email = email,
                            password = password
                        };
                        var content = new StringContent(JsonConvert.SerializeObject(inputData), Encoding.UTF8, "application/json");
                        string uri = $"http://api.example/api/Data/ChangePassword";
                        HttpResponseMessage response = await client.PostAsync(uri, content);
                        response.EnsureSuccessStatusCode();

                        string result = await response.Content.ReadAsStringAsync();
                        var test = result;
                        // Same reply rule as the approval screen: the last '|' segment must be "1"
                        // with its quotes.
                        if (test.Split('|').Last() == "\"1\"")
                        {
                            Toast.MakeText(this, "Password Changed", ToastLength.Long).Show();
                            var i = new Intent(this, typeof(HomeActivity));
                            StartActivity(i);
                            Finish();
                        }
                        else
                        {
                            // Otherwise the last segment of the reply is shown as the error toast.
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
    }
}
