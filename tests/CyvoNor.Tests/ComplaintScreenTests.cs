/*
 * Drives the complaint screens with text device commands, then checks both what the screen shows
 * and what the in-process backend store holds afterwards. The helpers read rows, spinner items and
 * texts from the live view tree, while stored complaints are read from the backend store directly,
 * with personal fields compared in encrypted form. Many tests switch ServerDown on around a single
 * action to check that an unreachable backend gives a toast rather than a crash, then repeat the
 * action once the backend is reachable again. Some tests skip navigation and start an activity
 * directly with intent extras.
 */
extern alias backend;
using System.Collections.Generic;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CyvoNor.Helpers;
using Newtonsoft.Json;
using Xunit;
using Complaint = backend::Backend.Complaint;

namespace CyvoNor.Tests
{
    /// <summary>The complaint screens: log search, follow-up, completion, approval, rating, profile.</summary>
    public class ComplaintScreenTests : DeviceTest
    {
        /// <summary>
        /// The backend stores emails and names encrypted, so expected values for those fields are
        /// built with the same key and flag; comparing plain text would never match.
        /// </summary>
        static string Enc(string text) => CryptorHelper.Encrypt(text, CryptorHelper.key, true);

        /// <summary>
        /// Returns null once a complaint has been deleted, which the delete steps rely on.
        /// </summary>
        Complaint Log(string id) => Backend.FindComplaint(id);

        /// <summary>
        /// Reads the LogComplainID text of each row attached to the list, in display order; only
        /// attached children are counted, so a paged list yields only the pages loaded so far.
        /// </summary>
        List<string> Ids(string list)
        {
            var rows = View<RecyclerView>(list);
            return Enumerable.Range(0, rows.ChildCount).Select(i => rows.GetChildAt(i).FindViewById<TextView>(Resource.Id.LogComplainID).Text).ToList();
        }

        /// <summary>
        /// Asserts presence first, so a missing id fails with a readable message instead of sending
        /// row -1 in a tap command.
        /// </summary>
        int Row(string list, string id)
        {
            int row = Ids(list).IndexOf(id);
            Assert.True(row >= 0, id + " is not in #" + list);
            return row;
        }

        /// <summary>
        /// The spinner's choices in adapter order, as strings, so they can be compared with arrays
        /// of expected labels.
        /// </summary>
        List<string> Items(string spinner)
        {
            var adapter = View<Spinner>(spinner).Adapter;
            return Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i).ToString()).ToList();
        }

        string Text(string id) => View<TextView>(id).Text;

        /// <summary>
        /// Opens the search form from the log screen's options menu and checks its title before any
        /// test step uses it.
        /// </summary>
        void OpenLogSearch(string email, string password)
        {
            LogIn(email, password);
            Do("nav nav_log");
            Assert.Contains("== LogSearchActivity \"Search Log\"", Do("menu LogSearch"));
        }

        [Fact]
        public void LogSearchOffersItsChoicesAndShowsMatchesOrTheEmptyView()
        {
            OpenLogSearch("operator1@cyvonor.example", "opr111");
            Assert.Equal(new[] { "Subject", "Request By" }, Items("SearchBy"));
            Assert.Equal(new[] { "All", "UnCompleted", "In Progress", "Completed" }, Items("Status"));
            // The category choices follow the backend's category list in order, after a leading
            // "All".
            Assert.Equal(new[] { "All" }.Concat(Backend.Categories.Select(c => c.Name)), Items("Kategori"));
            Assert.Equal(new[] { "All", "Problem", "Request" }, Items("JenisLog"));

            // The "Request" choice corresponds to TypeId 2, which the expected query below filters
            // on.
            Do("select Status UnCompleted");
            Do("select JenisLog Request");
            Assert.Contains("== LogSearchResultActivity", Do("tap btnSearch"));
            var expected = Backend.Complaints.Where(c => c.StatusName == "UnCompleted" && c.TypeId == 2).Select(c => c.LogComplainID);
            // Results are expected newest id first, hence the descending order.
            Assert.Equal(expected.OrderByDescending(id => id), Ids("log_recyclerview"));
            Assert.Equal(ViewStates.Gone, View<TextView>("empty_view").Visibility);

            // Going back keeps the status and type selections, so this search adds a keyword that
            // matches nothing to them.
            Do("back");
            Do("type Keyword tidak ada yang cocok");
            Do("tap btnSearch");
            Assert.Equal(ViewStates.Visible, View<TextView>("empty_view").Visibility);
            Assert.Equal(ViewStates.Gone, View<RecyclerView>("log_recyclerview").Visibility);
        }

        [Fact]
        public void RequestBySearchLoadsTheNextPageOnScroll()
        {
            OpenLogSearch("operator1@cyvonor.example", "opr111");
            Do("select SearchBy Request By");
            Do("type Keyword reporter@cyvonor.example");
            Do("tap btnSearch");
            // The first page holds 10 rows.
            Assert.Equal(10, Ids("log_recyclerview").Count);
            // A scroll with the backend unreachable must toast, and the following scroll must
            // still fetch the missing page.
            ServerDown(true);
            Assert.Contains("toast: ", Do("scroll log_recyclerview"));
            ServerDown(false);

            Do("scroll log_recyclerview");
            var rina = Backend.Complaints.Where(c => c.RequestBy_Email == Enc("reporter@cyvonor.example")).Select(c => c.LogComplainID);
            // More than 10 matches prove that a second page was loaded; order is ignored because
            // pages are appended.
            Assert.True(rina.Count() > 10);
            Assert.Equal(rina.OrderBy(id => id), Ids("log_recyclerview").OrderBy(id => id));
        }

        [Fact]
        public void SearchResultsOpenTheEditScreenDeleteAndOpenAProfile()
        {
            OpenLogSearch("operator2@cyvonor.example", "opr222");
            Do("tap btnSearch");
            // Row is recomputed before each tap because a deletion shifts the rows.
            Assert.Contains("== FollowUpActivity \"Follow Up\"", Do($"tap log_recyclerview {Row("log_recyclerview", "LOG-0016")} btnEdit"));
            Assert.Equal("LOG-0016", Text("txtLogComplainID"));
            Do("back");
            // The edit button opens a different screen per complaint: the follow-up form for
            // LOG-0016, the completion form for LOG-0011.
            Assert.Contains("== CompleteFollowUpActivity", Do($"tap log_recyclerview {Row("log_recyclerview", "LOG-0011")} btnEdit"));
            Do("back");

            // The delete of LOG-0011 is refused with a dialog, and after OK the complaint is still
            // stored.
            Assert.Contains("You can only delete Uncompleted Log", Do($"tap log_recyclerview {Row("log_recyclerview", "LOG-0011")} txtDelete"));
            Do("dialog OK");
            Assert.NotNull(Log("LOG-0011"));
            ServerDown(true);
            // With the backend unreachable the confirmed delete must not report success; the retry
            // then removes the complaint from both the store and the list.
            Do($"tap log_recyclerview {Row("log_recyclerview", "LOG-0016")} txtDelete");
            Assert.DoesNotContain("Dihapus", Do("dialog OK"));
            ServerDown(false);
            Do($"tap log_recyclerview {Row("log_recyclerview", "LOG-0016")} txtDelete");
            Assert.Contains("toast: Data Berhasil Dihapus", Do("dialog OK"));
            Assert.Null(Log("LOG-0016"));
            Assert.DoesNotContain("LOG-0016", Ids("log_recyclerview"));

            // Tapping the follow-up name opens that operator's profile, showing the name and email
            // decrypted.
            Assert.Contains("== ProfileActivity \"Profile\"", Do($"tap log_recyclerview {Row("log_recyclerview", "LOG-0011")} FollowUpBy"));
            Assert.Equal("Oscar Operator", Text("txtName"));
            Assert.Equal("operator1@cyvonor.example", Text("txtEmail"));
        }

        [Fact]
        public void OperatorFollowsUpAnUnCompletedComplaint()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            // The follow-up form is opened from the home list of UnCompleted complaints.
            Do($"tap home_logUnCompletedList {Row("home_logUnCompletedList", "LOG-0015")} btnEdit");
            Assert.Equal("Aplikasi error saat login", Text("txtSubject"));
            Assert.Equal("Rina Reporter", Text("txtRequestByName"));

            ServerDown(true);
            Assert.Contains("toast: ", Do("tap btnFollowUp"));
            ServerDown(false);
            // A successful follow-up returns home, sets In Progress, records the operator's email
            // and name encrypted, and moves the row from one home list to the other.
            string screen = Do("tap btnFollowUp");
            Assert.Contains("toast: Follow Up Berhasil", screen);
            Assert.Contains("== HomeActivity", screen);
            Assert.Equal("In Progress", Log("LOG-0015").StatusName);
            Assert.Equal(Enc("operator1@cyvonor.example"), Log("LOG-0015").FollowUpBy_Email);
            Assert.Equal(Enc("Oscar Operator"), Log("LOG-0015").FollowUpBy_Name);
            Assert.Contains("LOG-0015", Ids("home_logInProgressList"));
            Assert.DoesNotContain("LOG-0015", Ids("home_logUnCompletedList"));
        }

        [Fact]
        public void OperatorCompletesAComplaintByPickingAKeyword()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            ServerDown(true);
            // Opening the completion form fetches its data, so with the backend down it toasts;
            // back returns home before the retry.
            Assert.Contains("toast: ", Do($"tap home_logInProgressList {Row("home_logInProgressList", "LOG-0009")} btnEdit"));
            ServerDown(false);
            Do("back");
            Assert.Contains("== CompleteFollowUpActivity \"Complete Follow Up\"", Do($"tap home_logInProgressList {Row("home_logInProgressList", "LOG-0009")} btnEdit"));
            Assert.Equal("Jaringan putus-putus", Text("txtSubject"));
            var keywords = View<RecyclerView>("keywordRecyclerView");
            Assert.Equal(10, keywords.ChildCount);

            var entry = Backend.ActionTakens.Single(a => a.Keyword == "Jaringan putus");
            // The row index is the entry's Id minus one, which holds while action-taken ids start
            // at 1 and rows appear in id order. Tapping a row fills both the keyword and
            // action-taken fields.
            Do($"tap keywordRecyclerView {entry.Id - 1} Keyword");
            Assert.Equal(entry.Keyword, Text("txtKeyword"));
            Assert.Equal(entry.ActionTaken, Text("txtActionTaken"));

            // Completion stores the status, keyword, action taken and encrypted completer name,
            // and the complaint then appears on the rating list.
            string screen = Do("tap btnComplete");
            Assert.Contains("toast: Complete Follow Up Berhasil", screen);
            Assert.Contains("== HomeActivity", screen);
            var log = Log("LOG-0009");
            Assert.Equal("Completed", log.StatusName);
            Assert.Equal(entry.Keyword, log.KeyWordAT);
            Assert.Equal(entry.ActionTaken, log.ActionTaken);
            Assert.Equal(Enc("Oscar Operator"), log.CompletedBy_Name);

            Do("nav nav_rating");
            Assert.Contains("LOG-0009", Ids("myRatingRecyclerView"));
        }

        [Fact]
        public void OperatorApprovesAnOutstandingAndRejectsAnEksternalApproval()
        {
            LogIn("operator2@cyvonor.example", "opr222");
            // LOG-0007 waits for an approval, so its edit button opens the approval screen rather
            // than a form.
            Assert.Contains("== ApprovalActivity \"Detail Approval\"", Do($"tap home_logInProgressList {Row("home_logInProgressList", "LOG-0007")} btnEdit"));
            Assert.Equal("LOG-0007", Text("txtLogComplainID"));
            Assert.Equal("Menunggu penambahan memori server", Text("txtTargetReason"));
            Assert.Equal("Oscar Operator", Text("txtAskedBy"));
            // The follow-up time is shown as the TimeOfDay string of the stored value; the
            // completion time reads "-" because the complaint is not completed.
            Assert.Equal(Log("LOG-0007").FollowUpDateTime.Value.TimeOfDay.ToString(), Text("txtFollowUpTime"));
            Assert.Equal("-", Text("txtCompleteTime"));
            Do("type txtApprovalNote Silakan lanjut");
            // Reject is tried while the backend is down, so only the later approve changes the
            // store.
            ServerDown(true);
            Assert.Contains("toast: ", Do("tap btnReject"));
            ServerDown(false);
            string screen = Do("tap btnApprove");
            Assert.Contains("toast: Approve Berhasil", screen);
            Assert.Contains("== HomeActivity", screen);
            // Approving clears JenisApproval and stores the note typed above.
            Assert.Equal("Approved", Log("LOG-0007").StatusApproval);
            Assert.Null(Log("LOG-0007").JenisApproval);
            Assert.Equal("Silakan lanjut", Log("LOG-0007").NoteApproval);

            ServerDown(true);
            Assert.Contains("toast: ", Do($"tap home_logInProgressList {Row("home_logInProgressList", "LOG-0008")} btnEdit"));
            ServerDown(false);
            Do("back");
            Do($"tap home_logInProgressList {Row("home_logInProgressList", "LOG-0008")} btnEdit");
            Assert.Equal("Pengadaan toner", Text("txtSubject"));
            // For this complaint the lnyrKepadaDate layout stays hidden.
            Assert.Equal(ViewStates.Gone, View<LinearLayout>("lnyrKepadaDate").Visibility);
            Do("type txtApprovalNote Vendor terlalu mahal");
            // Rejecting also clears JenisApproval.
            Assert.Contains("toast: Decline Berhasil", Do("tap btnReject"));
            Assert.Equal("Rejected", Log("LOG-0008").StatusApproval);
            Assert.Null(Log("LOG-0008").JenisApproval);

            // no approval waits any more: the edit opens the completion form
            Assert.Contains("== CompleteFollowUpActivity", Do($"tap home_logInProgressList {Row("home_logInProgressList", "LOG-0007")} btnEdit"));
        }

        [Fact]
        public void ReporterRatesACompletedComplaintThenSeesItsRating()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            Do("nav nav_rating");
            Assert.Contains("== RateNowActivity \"Rate Now\"", Do($"tap myRatingRecyclerView {Row("myRatingRecyclerView", "LOG-0004")} btnRating"));
            Assert.Equal("Email tidak terkirim", Text("txtSubject"));
            Assert.Equal("Kotak surat dikosongkan, Outlook dibuka ulang", Text("txtActionTaken"));
            // The rating spinner begins with an empty choice ahead of 1 to 5.
            Assert.Equal(new[] { "", "1", "2", "3", "4", "5" }, Items("spinnerRating"));
            Do("select spinnerRating 4");
            Do("type txtRatingNote Cepat");
            Do("type txtCloseNote Beres");
            string screen = Do("tap btnSubmit");
            Assert.Contains("toast: Rating Berhasil", screen);
            Assert.Contains("== HomeActivity", screen);
            var log = Log("LOG-0004");
            // The chosen "4" is stored as RatingID 4 together with the rater's encrypted email.
            Assert.Equal(4, log.RatingID);
            Assert.Equal(Enc("reporter@cyvonor.example"), log.RatingBy);
            Assert.Equal("Cepat", log.RatingNote);
            Assert.Equal("Beres", log.CloseNote);

            Do("nav nav_log");
            // Reopened from the log list, the rated complaint shows its rating read-only: the
            // input layout is gone and no submit button is rendered.
            screen = Do($"tap myLogRecyclerView {Row("myLogRecyclerView", "LOG-0004")} btnEdit");
            Assert.Contains("== RateNowActivity", screen);
            Assert.Equal("Rating: 4", Text("txtRating"));
            Assert.Contains("LinearLayout #lnyrRatingInput [gone]", screen);
            Assert.DoesNotContain("btnSubmit", screen);
        }

        [Fact]
        public void ALogRowsNameOpensThatPersonsProfile()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            Do("nav nav_log");
            ServerDown(true);
            // Opening a profile loads the user from the backend, so with it down the tap toasts;
            // back returns to the log list before the retry.
            Assert.Contains("toast: ", Do($"tap myLogRecyclerView {Row("myLogRecyclerView", "LOG-0016")} RequestBy_Name"));
            ServerDown(false);
            Do("back");
            Assert.Contains("== ProfileActivity \"Profile\"", Do($"tap myLogRecyclerView {Row("myLogRecyclerView", "LOG-0016")} RequestBy_Name"));
            // The profile shows the requester's stored fields decrypted, including phone,
            // extension and group.
            Assert.Equal("Rina Reporter", Text("txtName"));
            Assert.Equal("reporter@cyvonor.example", Text("txtEmail"));
            Assert.Equal("0811000001", Text("txtPhone"));
            Assert.Equal("101", Text("txtExtension"));
            Assert.Equal("Keuangan", Text("txtBiro"));
            Assert.Equal("Reporter", Text("txtGroupName"));
        }

        [Fact]
        public void AnUnknownProfileIsToasted()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            // The email extra is the encrypted address serialized as a JSON string; an address
            // with no matching user gives the not-found toast.
            string screen = Open(typeof(ProfileActivity), ("email", JsonConvert.SerializeObject(Enc("nobody@cyvonor.example"))));
            Assert.Contains("toast: Data pengguna tidak ditemukan", screen);
        }

        [Fact]
        public void AnEmptyActionTakenIsRefusedOnTheForm()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            // Opened directly with only a complaint id; a keyword is typed, but the action taken
            // is left empty.
            Open(typeof(CompleteFollowUpActivity), ("LogComplainID", "LOG-0010"));
            Do("type txtKeyword Akun");
            Do("tap btnComplete");
            // The form refuses before sending anything, so the complaint stays In Progress.
            Assert.Equal("Action Taken Tidak Boleh Kosong", View<TextInputLayout>("txtActionTakenLayout").Error);
            Assert.Equal("In Progress", Log("LOG-0010").StatusName);
        }

        [Fact]
        public void CompletingWhileAnApprovalWaitsShowsTheBackendsRefusal()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            // The form has an action taken this time, so the refusal comes from the backend: its
            // message is toasted and the form stays open.
            Open(typeof(CompleteFollowUpActivity), ("LogComplainID", "LOG-0007"));
            Do("type txtActionTaken Memori ditambah");
            string screen = Do("tap btnComplete");
            Assert.Contains("toast: Log masih menunggu approval Outstanding", screen);
            Assert.Contains("== CompleteFollowUpActivity", screen);
            Assert.Equal("In Progress", Log("LOG-0007").StatusName);
        }

        [Fact]
        public void ARatingWithoutAValueIsRefusedOnTheForm()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            // IsRated false opens the form in input mode.
            Open(typeof(RateNowActivity), ("LogComplainID", "LOG-0002"), ("IsRated", false));
            Do("tap btnSubmit");
            // With the empty choice still selected, the error is set on the spinner's selected
            // view and no rating is stored.
            Assert.Equal("Rating Tidak Boleh Kosong", ((TextView)View<Spinner>("spinnerRating").SelectedView).Error);
            Assert.Null(Log("LOG-0002").RatingID);
        }
    }
}
