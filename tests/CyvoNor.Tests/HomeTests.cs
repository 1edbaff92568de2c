/*
 * Checks the home dashboard and the problem and request input forms against the backend store,
 * which each test starts from fresh. Dashboard counts are recomputed from the store with TypeId 1
 * for problems and 2 for requests, and list lengths are compared with the number of stored
 * complaints of each status. Backend outages are simulated with ServerDown and lost connectivity
 * with the device's network command; each is switched back right after the action under test. A
 * holiday stored for today makes the app refuse new input.
 */
extern alias backend;
using System;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using CyvoNor.Helpers;
using Xunit;
using Holiday = backend::Backend.Holiday;

namespace CyvoNor.Tests
{
    public class HomeTests : DeviceTest
    {
        /// <summary>
        /// Counts stored complaints of one type and status; type 1 is a problem and type 2 a
        /// request, matching the dashboard labels.
        /// </summary>
        int Count(int type, string status) => Backend.Complaints.Count(c => c.TypeId == type && c.StatusName == status);

        [Fact]
        public void DashboardShowsCountsListsAndSlidesAndACountOpensItsComplaints()
        {
            string screen = LogIn("operator2@cyvonor.example", "opr222");
            Assert.Equal($"You have {Count(1, "UnCompleted")} Problem(UnCompleted)", View<TextView>("probUnCompletedCount").Text);
            Assert.Equal($"You have {Count(2, "In Progress")} Request(In Progress)", View<TextView>("reqInProgressCount").Text);
            Assert.Equal($"You have {Count(2, "Completed")} Request(Completed)", View<TextView>("reqCompletedCount").Text);
            // Each home list's length equals the number of all stored complaints with that status.
            Assert.Equal(Backend.Complaints.Count(c => c.StatusName == "In Progress"), Column("home_logInProgressList", Resource.Id.LogComplainID).Count);
            Assert.Equal(Backend.Complaints.Count(c => c.StatusName == "UnCompleted"), Column("home_logUnCompletedList", Resource.Id.LogComplainID).Count);
            // The slide pager starts on the first of two pages and shows a loaded bitmap.
            Assert.Contains("ViewPager #viewPager page 1 of 2", screen);
            Assert.Contains("image: bitmap 640x320", screen);
            // Logging in records LastAccessDate on the user, who is looked up by encrypted email.
            Assert.NotNull(Backend.Users.Single(u => u.Email == CryptorHelper.Encrypt("operator2@cyvonor.example", CryptorHelper.key, true)).LastAccessDate);

            // A refresh and a menu navigation both toast while the backend is down, and in between
            // the list still opens the completion form.
            ServerDown(true);
            Assert.Contains("toast: ", Do("refresh home_swipeRefreshLayout"));
            ServerDown(false);
            Assert.Contains("== CompleteFollowUpActivity", Do("tap home_logInProgressList 0 btnEdit"));
            Do("back");
            ServerDown(true);
            Assert.Contains("toast: ", Do("nav nav_home"));
            ServerDown(false);
            // After a working refresh the UnCompleted list matches the store again.
            Do("refresh home_swipeRefreshLayout");
            Assert.Equal(Backend.Complaints.Count(c => c.StatusName == "UnCompleted"), Column("home_logUnCompletedList", Resource.Id.LogComplainID).Count);

            // Tapping the Problem UnCompleted count opens search results holding exactly those
            // complaints, compared without regard to order.
            Assert.Contains("== LogSearchResultActivity", Do("tap probUnCompletedCount"));
            var expected = Backend.Complaints.Where(c => c.TypeId == 1 && c.StatusName == "UnCompleted").Select(c => c.LogComplainID);
            Assert.Equal(expected.OrderBy(id => id), Column("log_recyclerview", Resource.Id.LogComplainID).OrderBy(id => id));
        }

        [Fact]
        public void FirstOperatorGroupDoesNotSeeTheCompletedCounts()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            // This operator sees the in-progress count but not the completed count.
            Assert.Equal(ViewStates.Gone, View<TextView>("probCompletedCount").Visibility);
            Assert.Equal(ViewStates.Visible, View<TextView>("probInProgressCount").Visibility);
        }

        [Fact]
        public void ReporterInputsAProblem()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            // The input screen is opened while the network is off and used after it is back on.
            Do("network off");
            Do("nav nav_input_problem");
            Do("network on");
            // The problem form hides the category spinner.
            Assert.Equal(ViewStates.Gone, View<Spinner>("kategoriSpinner").Visibility);
            ServerDown(true);
            Assert.Contains("toast: ", Do("tap submitBtn"));
            ServerDown(false);
            // An empty subject is refused on the form itself, with the error shown on its layout.
            Do("tap submitBtn");
            Assert.Equal("Subject tidak boleh kosong", View<TextInputLayout>("etSubjectLayout").Error);

            Do("type etSubject Monitor berkedip");
            Do("type etDescription Layar berkedip sejak pagi");
            // A saved problem gets TypeId 1, UnCompleted and the encrypted requester email, and
            // shows up on the home UnCompleted list.
            string screen = Do("tap submitBtn");
            Assert.Contains("toast: Input Berhasil", screen);
            var added = Backend.Complaints.Single(c => c.Subject == "Monitor berkedip");
            Assert.Equal(1, added.TypeId);
            Assert.Equal("UnCompleted", added.StatusName);
            Assert.Equal(CryptorHelper.Encrypt("reporter@cyvonor.example", CryptorHelper.key, true), added.RequestBy_Email);
            Assert.Contains(added.LogComplainID, Column("home_logUnCompletedList", Resource.Id.LogComplainID));
        }

        [Fact]
        public void OperatorInputsARequestWithItsCategory()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            Do("network off");
            Do("nav nav_input_request");
            Do("network on");
            Do("type etSubject Akses printer lantai 3");
            Do("type etDescription Printer baru di lantai 3");
            ServerDown(true);
            Assert.Contains("toast: ", Do("tap submitBtn"));
            ServerDown(false);
            // On the form opened offline, a missing category is reported by toast; after the form
            // is reopened online, the same refusal appears as an error on the spinner's selected
            // view.
            Assert.Contains("toast: Kategori Tidak Boleh Kosong", Do("tap submitBtn"));
            Do("nav nav_input_request");
            Do("type etSubject Akses printer lantai 3");
            Do("type etDescription Printer baru di lantai 3");
            Do("tap submitBtn");
            Assert.Equal("Kategori Tidak Boleh Kosong", ((TextView)View<Spinner>("kategoriSpinner").SelectedView).Error);

            // Once a category is chosen the request goes through and is stored as TypeId 2 with
            // the category's name.
            Do("select kategoriSpinner Access");
            Assert.Contains("toast: Input Berhasil", Do("tap submitBtn"));
            var added = Backend.Complaints.Single(c => c.Subject == "Akses printer lantai 3");
            Assert.Equal(2, added.TypeId);
            Assert.Equal("Access", added.ProblemCategoryName);
            Assert.Contains(added.LogComplainID, Column("home_logUnCompletedList", Resource.Id.LogComplainID));
        }

        [Fact]
        public void InputIsRefusedOnAHoliday()
        {
            // The holiday for today is stored before login, and both input forms then refuse with
            // the same toast.
            Backend.Holidays.Add(new Holiday { Date = DateTime.Today, Description = "Libur" });
            LogIn("reporter@cyvonor.example", "rep123");
            // Counted after login, so only the two refused attempts could change it.
            int before = Backend.Complaints.Count;
            Do("nav nav_input_problem");
            Do("type etSubject Mouse rusak");
            Do("type etDescription Tidak bisa klik");
            Assert.Contains("toast: Tidak bisa input diluar jam kerja", Do("tap submitBtn"));
            Do("nav nav_input_request");
            Do("type etSubject Mouse baru");
            Do("type etDescription Pengganti");
            Assert.Contains("toast: Tidak bisa input diluar jam kerja", Do("tap submitBtn"));
            // Neither refused input added a complaint.
            Assert.Equal(before, Backend.Complaints.Count);
        }

        [Fact]
        public void WithoutNetworkAListRefreshShowsTheNoConnectionMessage()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            Do("nav nav_rating");
            Do("network off");
            // A refresh without network shows the no-connection layout, and a refresh with network
            // hides it again.
            Do("refresh swipeRefreshLayout");
            Assert.Equal(ViewStates.Visible, View<View>("NoConnectionMessageLayout").Visibility);
            Do("network on");
            Do("refresh swipeRefreshLayout");
            Assert.Equal(ViewStates.Gone, View<View>("NoConnectionMessageLayout").Visibility);
        }
    }
}
