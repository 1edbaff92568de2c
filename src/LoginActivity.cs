/*
 * Serves as the app's launcher screen: if ap.getAccessKey gives a non-empty key it opens
 * HomeActivity at once, and otherwise it shows the login form. On tap it checks the email and
 * password fields and MD5-hashes the password. It then posts the encrypted email, the hash and the
 * Firebase token as JSON to the Login endpoint. On success it hands the returned group id, the
 * decrypted employee name and the typed email to ap's save methods, then opens either
 * ChangePasswordActivity or HomeActivity.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Widget;
using Firebase.Iid;
using Newtonsoft.Json;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;

namespace CyvoNor
{
    [Activity(Label = "CyvoNor", MainLauncher = true, Theme = "@style/HomeTheme")]
    public class LoginActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A non-empty key skips the form entirely. Finish takes the login screen off the back
            // stack so Back from Home does not return to it, and the early return keeps
            // SetContentView and the click handler from running.
            if (ap.getAccessKey() != "")
            {
                StartActivity(new Intent(this, typeof(HomeActivity)));
                Finish();
                return;
            }

            SetContentView(Resource.Layout.Login);
            TextInputLayout txtEmailLayout = FindViewById<TextInputLayout>(Resource.Id.txtEmailLayout);
            TextInputEditText txtEmail = FindViewById<TextInputEditText>(Resource.Id.txtEmail);
            TextInputLayout txtPasswordLayout = FindViewById<TextInputLayout>(Resource.Id.txtPasswordLayout);
            TextInputEditText txtPassword = FindViewById<TextInputEditText>(Resource.Id.txtPassword);
            Button btnLogin = FindViewById<Button>(Resource.Id.btnLogin);

            btnLogin.Click += async (object c, EventArgs e) =>
            {
                // Checks run in order and stop at the first failure, so only one error shows at a
                // time. The password is not checked until the email passes both the empty and the
                // format test.
                if (txtEmail.Text == "")
                {
                    txtEmailLayout.Error = "Email tidak boleh kosong";
                    return;
                }
                if (!EmailValidity.isValidEmail(txtEmail.Text))
                {
                    txtEmailLayout.Error = "Email tidak valid";
                    return;
                }
                // Reached only once the email is valid, this clears an error left by an earlier
                // tap; the same holds for the password at the next ErrorEnabled line.
                txtEmailLayout.ErrorEnabled = false;
                if (txtPassword.Text == "")
                {
                    txtPasswordLayout.Error = "Password tidak boleh kosong";
                    return;
                }
                txtPasswordLayout.ErrorEnabled = false;

                string password;
                // Only the digest from CryptorHelper.GetMd5Hash goes into the request; the typed
                // password itself is never sent.
                using (MD5 md5Hash = MD5.Create())
                {
                    password = CryptorHelper.GetMd5Hash(md5Hash, txtPassword.Text);
                }

                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        var inputData = new SignUpVM
                        {
                            email = CryptorHelper.Encrypt(txtEmail.Text, CryptorHelper.key, true),
                            password = password,
                            FcmToken = FirebaseInstanceId.Instance.Token
                        };
                        var content = new StringContent(JsonConvert.SerializeObject(inputData), Encoding.UTF8, "application/json");
                        HttpResponseMessage response = await client.PostAsync("http://api.example/api/Data/Login", content);
                        // A non-success status throws here. That exception, like network and JSON
                        // failures, lands in the catch below and is shown as a toast while the
                        // form stays open.
                        response.EnsureSuccessStatusCode();

                        var user = JsonConvert.DeserializeObject<SignUpVM>(await response.Content.ReadAsStringAsync());
                        // A server-side failure comes back as a successful response with
                        // exception_Message set. It is toasted and nothing is saved.
                        if (user.exception_Message != null)
                        {
                            Toast.MakeText(this, user.exception_Message, ToastLength.Long).Show();
                            return;
                        }

                        // The saved group_id is what the access-key check at the top reads on the
                        // next launch. The email is saved as typed, not in the encrypted form that
                        // was sent.
                        ap.saveAccessKey(user.group_id);
                        ap.saveName(CryptorHelper.Decrypt(user.employee_name, CryptorHelper.key, true));
                        ap.saveEmail(txtEmail.Text);
                        // A true is_newpassword sends the user to change the password before
                        // reaching Home.
                        StartActivity(new Intent(this, user.is_newpassword ? typeof(ChangePasswordActivity) : typeof(HomeActivity)));
                        Finish();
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
