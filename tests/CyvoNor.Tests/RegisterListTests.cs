/*
 * An operator opens the list of pending registrations. Approving one with a chosen group gives
 * that user the group's id, and their next login stores it as the access key. Deleting one removes
 * both the registration and its user record.
 */
extern alias backend;
using System.Linq;
using CyvoNor.Helpers;
using Xunit;

namespace CyvoNor.Tests
{
    /// <summary>The operator's list of registrations waiting for approval (RegisterListFragment).</summary>
    public class RegisterListTests : DeviceTest
    {
        /// <summary>
        /// Computed once, this matches the encrypted Email that backend user records hold.
        /// </summary>
        static readonly string PendingEmail = CryptorHelper.Encrypt("pending@cyvonor.example", CryptorHelper.key, true);

        string OpenRegisterList()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            return Do("nav nav_register");
        }

        [Fact]
        public void ApprovedRegistrationLogsInWithTheChosenGroup()
        {
            string screen = OpenRegisterList();
            Assert.Contains("TextView #email \"pending@cyvonor.example\"", screen);
            Assert.Contains("TextView #employee_name \"Paul Pending\"", screen);

            // The group must be selected before the approve tap. The chosen entry decides the
            // GroupId checked below.
            Do("select AssignGroup SOC 2");
            ServerDown(true);
            // A failed approve ends in a toast and leaves the row, so the second tap approves it.
            Assert.Contains("toast: ", Do("tap rlRecyclerView 0 Button1"));
            ServerDown(false);
            screen = Do("tap rlRecyclerView 0 Button1");
            Assert.Contains("toast: Approve Berhasil", screen);
            Assert.DoesNotContain("pending@cyvonor.example", screen);
            Assert.Empty(Backend.Registrations);
            Assert.Equal("GRP-LCsoc02", Backend.Users.Single(u => u.Email == PendingEmail).GroupId);

            Do("nav nav_logout");
            screen = LogIn("pending@cyvonor.example", "pend123");
            Assert.Contains("== HomeActivity", screen);
            // After approval, the group's id is the access key stored at login.
            Assert.Equal("GRP-LCsoc02", new AppPreferences(Android.App.Application.Context).getAccessKey());
        }

        [Fact]
        public void DeletedRegistrationLeavesTheList()
        {
            Assert.Contains("\"Paul Pending\"", OpenRegisterList());

            string screen = Do("tap rlRecyclerView 0 txtDelete");
            Assert.Contains("toast: Data Berhasil Dihapus", screen);
            Assert.DoesNotContain("Paul Pending", screen);
            Assert.Empty(Backend.Registrations);
            // Deleting the registration also removes its pending user record.
            Assert.DoesNotContain(Backend.Users, u => u.Email == PendingEmail);
        }
    }
}
