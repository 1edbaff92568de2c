/*
 * Shows the detail of one completed complaint and lets the user rate it. The LogComplainID and
 * IsRated extras are read first; the ID builds the GetRatingDetail URL, and the detail fills the
 * read-only views. When IsRated is true, only the stored rating is shown. Otherwise a spinner of
 * ratings 1 to 5 and the submit button are set up, and the tap sends a PutRatingVM through
 * DetailScreen.Submit.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CyvoNor
{
    [Activity(Label = "RateNowActivity", Theme = "@style/HomeTheme")]
    public class RateNowActivity : BaseActivity
    {
        Toolbar mToolbar;
        /// <summary>
        /// Read from the extras before any view work. It is used both in the detail URL and in the
        /// rating that is submitted.
        /// </summary>
        string LogComplainID;
        /// <summary>
        /// Chooses between showing the existing rating and offering the rating form.
        /// </summary>
        bool IsRated;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RateNow);
            // Bundle.GetBoolean gives false for a missing key, so an intent without IsRated shows
            // the rating form.
            LogComplainID = Intent.Extras.GetString("LogComplainID");
            IsRated = Intent.Extras.GetBoolean("IsRated");

            mToolbar = FindViewById<Toolbar>(Resource.Id.RateNowToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.rate_now);

            TextView txtLogComplainID = FindViewById<TextView>(Resource.Id.txtLogComplainID);
            TextView txtComplainDate = FindViewById<TextView>(Resource.Id.txtComplainDate);
            TextView txtRequestByName = FindViewById<TextView>(Resource.Id.txtRequestByName);
            TextView txtProblemCathegory = FindViewById<TextView>(Resource.Id.txtProblemCathegory);
            TextView txtSubject = FindViewById<TextView>(Resource.Id.txtSubject);
            TextView txtProblemDescription = FindViewById<TextView>(Resource.Id.txtProblemDescription);
            TextView txtFollowUpName = FindViewById<TextView>(Resource.Id.txtFollowUpName);
            TextView txtCompletedByName = FindViewById<TextView>(Resource.Id.txtCompletedByName);
            TextView txtCompleteDate = FindViewById<TextView>(Resource.Id.txtCompleteDate);
            TextView txtSolvingTime = FindViewById<TextView>(Resource.Id.txtSolvingTime);
            TextView txtKeyword = FindViewById<TextView>(Resource.Id.txtKeyword);
            TextView txtActionTaken = FindViewById<TextView>(Resource.Id.txtActionTaken);
            TextView txtRating = FindViewById<TextView>(Resource.Id.txtRating);
            LinearLayout lnyrRatingInput = FindViewById<LinearLayout>(Resource.Id.lnyrRatingInput);
            Spinner spinnerRating = FindViewById<Spinner>(Resource.Id.spinnerRating);
            TextInputEditText txtRatingNote = FindViewById<TextInputEditText>(Resource.Id.txtRatingNote);
            TextInputEditText txtCloseNote = FindViewById<TextInputEditText>(Resource.Id.txtCloseNote);
            Button btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);

            // When DetailScreen.Load yields null, OnCreate ends here with the detail views empty,
            // the rating form still visible and no handler on btnSubmit.
            var json = await DetailScreen.Load(this, "http://logservice.example/api/Rating/GetRatingDetail?LogComplainID=" + LogComplainID);
            if (json == null) return;
            var rating = JsonConvert.DeserializeObject<RatingVM>(json.ToString());

            txtLogComplainID.Text = rating.LogComplainID;
            txtComplainDate.Text = DetailScreen.ToDisplayDate(rating.ComplainDateTime);
            txtRequestByName.Text = DetailScreen.Decrypt(rating.RequestBy_Name);
            // Only the category has a fallback: a null ProblemCategoryName shows "-", while other
            // null fields show blank.
            txtProblemCathegory.Text = rating.ProblemCategoryName ?? "-";
            txtSubject.Text = rating.Subject;
            txtProblemDescription.Text = rating.ProblemDescription;
            txtFollowUpName.Text = DetailScreen.Decrypt(rating.FollowUpBy_Name);
            txtCompletedByName.Text = DetailScreen.Decrypt(rating.CompletedBy_Name);
            txtCompleteDate.Text = DetailScreen.ToDisplayDate(rating.CompletedDateTime);
            txtSolvingTime.Text = rating.SolvingTimeText;
            txtKeyword.Text = rating.KeyWordAT;
            txtActionTaken.Text = rating.ActionTaken;

            // An already rated complaint shows "Rating: " plus its RatingID, e.g. "Rating: 4". The
            // whole input block is hidden, and the return leaves the spinner without items and
            // btnSubmit without a handler.
            if (IsRated)
            {
                txtRating.Text = "Rating: " + rating.RatingID;
                lnyrRatingInput.Visibility = ViewStates.Gone;
                return;
            }

            txtRating.Visibility = ViewStates.Gone;
            // The leading empty item is selected first and marks "no rating chosen"; positions 1
            // to 5 hold the ratings "1" to "5".
            spinnerRating.Adapter = new ArrayAdapter<string>(
                this,
                Android.Resource.Layout.SimpleSpinnerDropDownItem,
                new List<string> { "", "1", "2", "3", "4", "5" });

            btnSubmit.Click += async (object c, EventArgs e) =>
            {
                // The error is set on the selected row's view, which the SimpleSpinnerDropDownItem
                // layout makes a TextView, so the cast holds for this adapter.
                if (spinnerRating.SelectedItem.ToString() == "")
                {
                    ((TextView)spinnerRating.SelectedView).Error = "Rating Tidak Boleh Kosong";
                    return;
                }

                // Only "1" to "5" reach this point, so int.Parse cannot fail: choosing "3" sends
                // RatingID 3. RatingBy is the email from ap.getEmail, encrypted with the same key
                // and flag the login uses. Both notes may be empty strings.
                var putRating = new PutRatingVM
                {
                    LogComplainID = LogComplainID,
                    RatingID = int.Parse(spinnerRating.SelectedItem.ToString()),
                    RatingBy = CryptorHelper.Encrypt(ap.getEmail(), CryptorHelper.key, true),
                    RatingNote = txtRatingNote.Text,
                    CloseNote = txtCloseNote.Text
                };
                // The URL, the body and the message to show on success are all passed to
                // DetailScreen.Submit, which handles the request and its outcome.
                await DetailScreen.Submit(this, "http://logservice.example/api/Rating/PutRating", putRating, "Rating Berhasil");
            };
        }
    }
}
