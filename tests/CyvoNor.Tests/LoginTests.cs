/*
 * Covers logging in, routing at start, logging out and a forced password change. A good login
 * stores the access key, name and email in Preferences. With those stored, opening LoginActivity
 * goes straight to HomeActivity. After logout the access key is empty and LoginActivity shows its
 * form.
 */
extern alias backend;
using System.Linq;
using System.Security.Cryptography;
using Android.Support.Design.Widget;
using CyvoNor.Helpers;
using Xunit;

namespace CyvoNor.Tests
{
    public class LoginTests : DeviceTest
    {
        [Fact]
        public void ReporterLogsInAndTheStartThenOpensHome()
        {
            Assert.Contains("== HomeActivity", LogIn("reporter@cyvonor.example", "rep123"));
            // The stored access key has the group-id form whose assignment RegisterListTests
            // checks.
            Assert.Equal("GRP-OI5ded59d983e20ad4", Preferences.getAccessKey());
            Assert.Equal("Rina Reporter", Preferences.getName());
            Assert.Equal("reporter@cyvonor.example", Preferences.getEmail());

            // While an access key is stored, opening the login screen lands on HomeActivity.
            Assert.Contains("== HomeActivity", Open(typeof(LoginActivity)));
        }

        [Fact]
        public void FormAndBackendRefuseTheLogIn()
        {
            Do("tap btnLogin");
            // The form checks run in order: empty email, then an email without a domain suffix,
            // then an empty password.
            Assert.Equal("Email tidak boleh kosong", View<TextInputLayout>("txtEmailLayout").Error);
            Do("type txtEmail reporter@cyvonor");
            Do("tap btnLogin");
            Assert.Equal("Email tidak valid", View<TextInputLayout>("txtEmailLayout").Error);
            Do("type txtEmail reporter@cyvonor.example");
            Do("tap btnLogin");
            Assert.Equal("Password tidak boleh kosong", View<TextInputLayout>("txtPasswordLayout").Error);

            string screen = LogIn("reporter@cyvonor.example", "wrong1");
            Assert.Contains("toast: ", screen);
            Assert.Contains("== LoginActivity", screen);
            // A wrong password leaves the access key as an empty string and keeps LoginActivity on
            // top.
            Assert.Equal("", Preferences.getAccessKey());

            ServerDown(true);
            Assert.Contains("toast: ", LogIn("reporter@cyvonor.example", "rep123"));
            ServerDown(false);

            // A registration that is still pending is refused with a toast.
            screen = LogIn("pending@cyvonor.example", "pend123");
            Assert.Contains("toast: ", screen);
            Assert.Contains("== LoginActivity", screen);
        }

        [Fact]
        public void NewUserChangesThePasswordAndLogsInWithIt()
        {
            // A user flagged with IsNewPassword is sent to ChangePasswordActivity instead of home.
            Assert.Contains("== ChangePasswordActivity", LogIn("newuser@cyvonor.example", "new123"));
            Do("tap btnChangePassword");
            Assert.Equal("Password tidak boleh kosong", View<TextInputLayout>("txtPasswordLayout").Error);
            Do("type txtNewPassword abc12");
            Do("type txtConfirmNewPassword abc13");
            Do("tap btnChangePassword");
            Assert.Equal("Password tidak sama", View<TextInputLayout>("txtConfirmPasswordLayout").Error);
            Do("type txtConfirmNewPassword abc12");
            Do("tap btnChangePassword");
            // The length rule, 6 to 8 characters, is checked only after the two passwords match.
            // "abc12" has 5 characters.
            Assert.Equal("Password harus antara 6 - 8 karakter", View<TextInputLayout>("txtPasswordLayout").Error);

            Do("type txtNewPassword abc123");
            Do("type txtConfirmNewPassword abc123");
            ServerDown(true);
            string screen = Do("tap btnChangePassword");
            Assert.Contains("toast: ", screen);
            Assert.Contains("== ChangePasswordActivity", screen);
            ServerDown(false);
            screen = Do("tap btnChangePassword");
            Assert.Contains("toast: Password Changed", screen);
            Assert.Contains("== HomeActivity", screen);
            // The backend stores emails encrypted with CryptorHelper, so the lookup encrypts the
            // address the same way.
            var user = Backend.Users.Single(u => u.Email == CryptorHelper.Encrypt("newuser@cyvonor.example", CryptorHelper.key, true));
            // The new password is stored as its MD5 hash, and IsNewPassword is cleared.
            Assert.Equal(CryptorHelper.GetMd5Hash(MD5.Create(), "abc123"), user.PasswordHash);
            Assert.False(user.IsNewPassword);

            Assert.Contains("== LoginActivity", Do("nav nav_logout"));
            Assert.Contains("== HomeActivity", LogIn("newuser@cyvonor.example", "abc123"));
        }

        [Fact]
        public void LogOutForgetsTheUserAndTheStartShowsTheLogIn()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            Assert.Contains("== LoginActivity", Do("nav nav_logout"));
            Assert.Equal("", Preferences.getAccessKey());
            Assert.Contains("#btnLogin", Open(typeof(LoginActivity)));
        }
    }
}
