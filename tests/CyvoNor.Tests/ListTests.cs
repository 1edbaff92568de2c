/*
 * Drives the logged-in app through its list screens (complaint log, rating list, action-taken
 * directory and holidays) by sending text commands and checking both the printed screen and the
 * backend's stored records. Each test logs in as one role, opens a screen by its drawer item,
 * reads a column of row ids with Column, taps buttons in rows by index and answers dialogs.
 * ServerDown(true) wraps a step to check that a failed call ends in a toast and leaves the data as
 * it was. It is switched back off before any step that must succeed. Several tests look up a row's
 * index by complaint id because deletes and paging move rows.
 */
extern alias backend;
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using Xunit;

namespace CyvoNor.Tests
{
    public class ListTests : DeviceTest
    {
        [Fact]
        public void ReporterLogListPagesDeletesAnUnCompletedOneAndRefusesTheOthers()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            Do("nav nav_log");
            // The first load shows one page of 10 rows, and the scroll below appends the rest,
            // making 12 in all.
            Assert.Equal(10, Column("myLogRecyclerView", Resource.Id.LogComplainID).Count);
            Do("scroll myLogRecyclerView");
            Assert.Equal(12, Column("myLogRecyclerView", Resource.Id.LogComplainID).Count);

            // Row 0 here is LOG-0016. Nothing is removed until the confirmation dialog is answered
            // with OK.
            Assert.Contains("dialog: \"Are you sure you want to delete this data?\"", Do("tap myLogRecyclerView 0 txtDelete"));
            Assert.Contains("toast: Data Berhasil Dihapus", Do("dialog OK"));
            Assert.Null(Backend.FindComplaint("LOG-0016"));
            Assert.DoesNotContain("LOG-0016", Column("myLogRecyclerView", Resource.Id.LogComplainID));

            // The index is looked up again after the delete, because removing row 0 shifted every
            // later row up by one.
            int row = Column("myLogRecyclerView", Resource.Id.LogComplainID).IndexOf("LOG-0011");
            // This complaint is refused with a different dialog, and the backend still holds it
            // afterwards.
            Assert.Contains("dialog: \"You can only delete Uncompleted Log\"", Do($"tap myLogRecyclerView {row} txtDelete"));
            Do("dialog OK");
            Assert.NotNull(Backend.FindComplaint("LOG-0011"));
        }

        [Fact]
        public void OperatorLogListPagesAndADeleteKeepsTheOthers()
        {
            LogIn("operator2@cyvonor.example", "opr222");
            Do("nav nav_log");
            // This operator's list begins with the highest ids, LOG-0016 then LOG-0015.
            Assert.Equal(new[] { "LOG-0016", "LOG-0015" }, Column("myLogRecyclerView", Resource.Id.LogComplainID).Take(2));
            ServerDown(true);
            // While the server is down, both the scroll and the delete tap yield a toast instead
            // of a new page or a dialog.
            Assert.Contains("toast: ", Do("scroll myLogRecyclerView"));
            Assert.Contains("toast: ", Do("tap myLogRecyclerView 0 txtDelete"));
            ServerDown(false);
            // The scroll that failed above did not use up the page, so this scroll brings the list
            // to 16 rows.
            Do("scroll myLogRecyclerView");
            Assert.Equal(16, Column("myLogRecyclerView", Resource.Id.LogComplainID).Count);

            Do("tap myLogRecyclerView 0 txtDelete");
            Do("dialog OK");
            // The count after one delete is 10, not 15. After a delete, the list holds only a
            // first page again.
            Assert.Equal(10, Column("myLogRecyclerView", Resource.Id.LogComplainID).Count);
        }

        // The lines of row N in the printed list.
        static string Row(string screen, int n)
        {
            // Each row in the printed screen starts with a "[n]" line. The end marker is searched
            // from start, so the slice covers one row. The row must be printed, because a missing
            // marker leaves start at -1 and the second IndexOf throws.
            int start = screen.IndexOf($"[{n}]\n"), end = screen.IndexOf($"[{n + 1}]\n", start);
            // For the last row there is no "[n+1]" marker, so end is -1 and the slice runs to the
            // end of the screen. For example, start 40 and end 95 give a 55-character slice.
            return screen.Substring(start, (end < 0 ? screen.Length : end) - start);
        }

        [Fact]
        public void ReporterRowsShowEditIconSlaAndCallByStatusAndPhone()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            string screen = Do("nav nav_log");
            var ids = Column("myLogRecyclerView", Resource.Id.LogComplainID);
            // Rows are chosen by id rather than fixed index, so the checks follow each complaint
            // wherever it is printed.
            string inProgress = Row(screen, ids.IndexOf("LOG-0011")), noPhone = Row(screen, ids.IndexOf("LOG-0014")), completed = Row(screen, ids.IndexOf("LOG-0005"));
            // A "#name\n" line means the view is shown with nothing else, and "[gone]" means it is
            // hidden. For this reporter, LOG-0011 shows edit_berwarna, the pause button and the
            // call button, but not resume.
            Assert.Contains("#btnEdit image: edit_berwarna", inProgress);
            Assert.Contains("#btnResetSLA\n", inProgress);
            Assert.Contains("#btnResumeSLA [gone]", inProgress);
            Assert.Contains("#btnCall\n", inProgress);
            // LOG-0014 is used as the row whose call button is hidden.
            Assert.Contains("#btnCall [gone]", noPhone);
            // LOG-0005 shows edit_abu and hides its RequestByLayout.
            Assert.Contains("#btnEdit image: edit_abu", completed);
            Assert.Contains("#RequestByLayout [gone]", completed);
        }

        [Fact]
        public void FirstOperatorGroupRowsHideDeleteAndSlaAndColourCompletedEdits()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            string screen = Do("nav nav_log");
            var ids = Column("myLogRecyclerView", Resource.Id.LogComplainID);
            string inProgress = Row(screen, ids.IndexOf("LOG-0011"));
            // For the first operator group, delete and both SLA buttons are hidden on LOG-0011,
            // and its edit icon is edit_abu, which is the reverse of the reporter's icon.
            Assert.Contains("#txtDelete [gone]", inProgress);
            Assert.Contains("#btnResetSLA [gone]", inProgress);
            Assert.Contains("#btnResumeSLA [gone]", inProgress);
            Assert.Contains("#btnEdit image: edit_abu", inProgress);
            screen = Do("scroll myLogRecyclerView");
            // LOG-0005 only appears after the scroll, so its index is read from the column as it
            // stands after paging.
            Assert.Contains("#btnEdit image: edit_berwarna", Row(screen, Column("myLogRecyclerView", Resource.Id.LogComplainID).IndexOf("LOG-0005")));
        }

        [Fact]
        public void EditOpensTheScreenTheStatusNames()
        {
            // The record is changed before logging in, so the list loads it already approved. That
            // is what sends its edit tap to RateNowActivity with IsRated set.
            Backend.FindComplaint("LOG-0006").StatusApproval = "Approved";
            LogIn("operator2@cyvonor.example", "opr222");
            Do("nav nav_log");
            Assert.Contains("== FollowUpActivity", Do("tap myLogRecyclerView 0 btnEdit"));
            // Back returns to the list before the next row is tapped.
            Do("back");
            Assert.Contains("== CompleteFollowUpActivity", Do("tap myLogRecyclerView 5 btnEdit"));
            Do("back");
            Do("scroll myLogRecyclerView");
            ServerDown(true);
            // With the server down, the edit tap on row 10 gives a toast and no screen, so this
            // edit calls the server before it opens anything.
            Assert.Contains("toast: ", Do("tap myLogRecyclerView 10 btnEdit"));
            ServerDown(false);
            Assert.Contains("== RateNowActivity", Do("tap myLogRecyclerView 10 btnEdit"));
            // device.Top is the activity just opened, and its intent carries the complaint id and
            // rating flag.
            Assert.Equal("LOG-0006", device.Top.Intent.Extras.GetString("LogComplainID"));
            Assert.True(device.Top.Intent.Extras.GetBoolean("IsRated"));
        }

        [Fact]
        public void ReporterPausesAndResumesTheSlaAndCalls()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            Do("nav nav_log");
            int row = Column("myLogRecyclerView", Resource.Id.LogComplainID).IndexOf("LOG-0011");
            // The pause asks for confirmation first. Only after OK does the backend record
            // PAUSE_SLA.
            Assert.Contains("Pause waktu pengerjaan", Do($"tap myLogRecyclerView {row} btnResetSLA"));
            Assert.Contains("toast: ", Do("dialog OK"));
            Assert.Equal("PAUSE_SLA", Backend.FindComplaint("LOG-0011").PauseOrResume);
            Assert.Contains("Resume waktu pengerjaan", Do($"tap myLogRecyclerView {row} btnResumeSLA"));
            Do("dialog OK");
            Assert.Equal("RESUME_SLA", Backend.FindComplaint("LOG-0011").PauseOrResume);

            ServerDown(true);
            // A failed pause still shows its dialog. The toast comes only after OK, so the screen
            // is captured before the server is restored.
            Do($"tap myLogRecyclerView {row} btnResetSLA");
            string screen = Do("dialog OK");
            ServerDown(false);
            Assert.Contains("toast: ", screen);
            // After the failure, the pause button stays visible and the backend keeps RESUME_SLA
            // from the step before.
            Assert.Contains("#btnResetSLA\n", Row(screen, row));
            Assert.Equal("RESUME_SLA", Backend.FindComplaint("LOG-0011").PauseOrResume);

            // The call uses the phone number of the complaint in row 0, which is LOG-0016, and
            // sends it as a tel: CALL intent.
            Assert.Contains("intent: android.intent.action.CALL tel:" + Backend.FindComplaint("LOG-0016").Phone, Do("tap myLogRecyclerView 0 btnCall"));
        }

        [Fact]
        public void RatingListShowsCompletedUnratedComplaintsAndOpensRateNow()
        {
            LogIn("reporter@cyvonor.example", "rep123");
            Do("nav nav_rating");
            // The reporter's rating list holds exactly these two complaints, in this order.
            Assert.Equal(new[] { "LOG-0004", "LOG-0002" }, Column("myRatingRecyclerView", Resource.Id.LogComplainID));
            ServerDown(true);
            Assert.Contains("toast: ", Do("scroll myRatingRecyclerView"));
            ServerDown(false);
            Assert.Contains("== RateNowActivity", Do("tap myRatingRecyclerView 0 btnRating"));
            Assert.Equal("LOG-0004", device.Top.Intent.Extras.GetString("LogComplainID"));
            // Opening from the rating list passes IsRated false, whereas the edit path above
            // passes true.
            Assert.False(device.Top.Intent.Extras.GetBoolean("IsRated"));
        }

        [Fact]
        public void FirstOperatorGroupSeesEveryUnratedComplaintAsDetails()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            Do("nav nav_rating");
            // The first operator group also sees LOG-0003, and its row button reads "Details"
            // instead of offering a rating.
            Assert.Equal(new[] { "LOG-0004", "LOG-0003", "LOG-0002" }, Column("myRatingRecyclerView", Resource.Id.LogComplainID));
            Assert.Equal("Details", Column("myRatingRecyclerView", Resource.Id.btnRating)[0]);
        }

        [Fact]
        public void ActionTakenDirectoryPagesDeletesEditsAndSearches()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            Do("nav nav_action_taken");
            Assert.Equal(10, Column("prRecyclerView", Resource.Id.Keyword).Count);
            ServerDown(true);
            Assert.Contains("toast: ", Do("scroll prRecyclerView"));
            ServerDown(false);
            Do("scroll prRecyclerView");
            // The failed scroll did not add rows. One good scroll then takes the 10 rows to 12.
            Assert.Equal(12, Column("prRecyclerView", Resource.Id.Keyword).Count);

            ServerDown(true);
            Do("tap prRecyclerView 0 txtDelete");
            // A failed delete shows the dialog but only a toast after OK, and row 0 keeps its
            // keyword, which is read next.
            Assert.Contains("toast: ", Do("dialog OK"));
            ServerDown(false);
            string deleted = Column("prRecyclerView", Resource.Id.Keyword)[0];
            Do("tap prRecyclerView 0 txtDelete");
            Assert.Contains("toast: Data Berhasil Dihapus", Do("dialog OK"));
            Assert.DoesNotContain(Backend.ActionTakens, a => a.Keyword == deleted);

            // The backend record is captured before the edit, so the check after submit sees the
            // same object's Keyword change.
            var edited = Backend.ActionTakens.Single(a => a.Keyword == Column("prRecyclerView", Resource.Id.Keyword)[0]);
            Assert.Contains("== ActionTakenEditActivity", Do("tap prRecyclerView 0 btnEdit"));
            Assert.Equal(edited.Keyword, View<EditText>("ATEKeyword").Text);
            Do("type ATEKeyword Kabel LAN longgar");
            Assert.Contains("toast: Edit Berhasil", Do("tap ATEBtnSubmitEdit"));
            Assert.Equal("Kabel LAN longgar", edited.Keyword);
            ServerDown(true);
            // With the server down, submitting, opening an edit and opening search each end in a
            // toast.
            Assert.Contains("toast: ", Do("tap ATEBtnSubmitEdit"));
            Do("back");
            Assert.Contains("toast: ", Do("tap prRecyclerView 0 btnEdit"));
            Do("back");
            Assert.Contains("toast: ", Do("menu atSearch"));
            ServerDown(false);

            Do("back");
            Do("menu atSearch");
            Do("select SearchBy Keyword");
            Do("type SearchKeyword LAN");
            Assert.Contains("== ActionTakenSearchResultActivity", Do("tap btnSearch"));
            Assert.Contains("Kabel LAN longgar", Column("ATRecyclerView", Resource.Id.Keyword));
            // The search runs on keyword "LAN", and every result must contain it, including the
            // keyword edited above.
            Assert.All(Column("ATRecyclerView", Resource.Id.Keyword), k => Assert.Contains("LAN", k));
            ServerDown(true);
            Assert.Contains("toast: ", Do("scroll ATRecyclerView"));
            Do("tap ATRecyclerView 0 txtDelete");
            // With the server down, OK on the delete dialog does not report success.
            Assert.DoesNotContain("Dihapus", Do("dialog OK"));
            ServerDown(false);

            deleted = Column("ATRecyclerView", Resource.Id.Keyword)[0];
            Assert.Contains("dialog: \"Are you sure you want to delete this data?\"", Do("tap ATRecyclerView 0 txtDelete"));
            Assert.Contains("toast: Data Berhasil Dihapus", Do("dialog OK"));
            // A delete from the search results removes the record from the backend and from the
            // results list.
            Assert.DoesNotContain(Backend.ActionTakens, a => a.Keyword == deleted);
            Assert.DoesNotContain(deleted, Column("ATRecyclerView", Resource.Id.Keyword));
        }

        [Fact]
        public void HolidayIsAddedWithTheDatePickerAndATakenDateIsRefused()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            Do("nav nav_hari_libur");
            Assert.Equal(2, Column("hlRecyclerView", Resource.Id.Tanggal).Count);
            ServerDown(true);
            Assert.Contains("toast: ", Do("scroll hlRecyclerView"));
            ServerDown(false);
            Do("menu hlAdd");
            // The date is checked before the description, so each empty field is refused in turn.
            Assert.Contains("toast: Tanggal libur belum diisi", Do("tap btnAddHariLibur"));
            // This is the same format the date picker writes into AddHariLiburTanggal, so both the
            // text check and the list check compare equal strings.
            string day = DateTime.Today.AddDays(30).ToString("dd/MM/yyyy");
            Assert.Contains("dialog: date picker", Do("tap btnAddHariLiburTanggal"));
            Do("date " + day);
            Assert.Equal(day, View<TextView>("AddHariLiburTanggal").Text);
            Assert.Contains("toast: Deskripsi libur belum diisi", Do("tap btnAddHariLibur"));
            Do("type AddHariLiburKeterangan Cuti bersama");
            Assert.Contains("toast: Berhasil menambahkan hari libur", Do("tap btnAddHariLibur"));
            // The stored Date is compared with Today.AddDays(30), which needs the time part to be
            // midnight.
            Assert.Contains(Backend.Holidays, h => h.Date == DateTime.Today.AddDays(30) && h.Description == "Cuti bersama");

            // The list shows the new date only after a pull-to-refresh.
            Do("refresh hlSwipeRefreshLayout");
            Assert.Contains(day, Column("hlRecyclerView", Resource.Id.Tanggal));
            Do("menu hlAdd");
            Do("tap btnAddHariLiburTanggal");
            Do("date " + day);
            Do("type AddHariLiburKeterangan Lagi");
            // Adding the same date again is refused by the backend, so the count stays at 3.
            Assert.Contains("toast: Tanggal libur sudah terdaftar", Do("tap btnAddHariLibur"));
            Assert.Equal(3, Backend.Holidays.Count);
        }
    }
}
