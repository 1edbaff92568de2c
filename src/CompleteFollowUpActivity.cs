/*
 * Shows one logged complaint so the user can close it with a keyword and an action taken, or hands
 * it straight to ApprovalActivity when the starting intent names an approval type. Two loads go
 * through DetailScreen.Load: the complaint detail fills the read-only fields, then the first page
 * of the action-taken directory fills a KeywordAdapter whose row taps copy an entry into the two
 * inputs. The Complete button checks the action text, builds a LogVM with the encrypted user name,
 * and DetailScreen.Submit posts it and returns to Home on success.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Widget;
using Newtonsoft.Json;
using CyvoNor.Adapter;
using CyvoNor.Helpers;
using CyvoNor.ViewModel;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CyvoNor
{
    [Activity(Label = "CompleteFollowUpActivity", Theme = "@style/HomeTheme")]
    public class CompleteFollowUpActivity : BaseActivity
    {
        Toolbar mToolbar;
        RecyclerView mKeywordRecyclerView;
        KeywordAdapter mKeywordAdapter;
        List<ActionTakenVM> mKeywordData;
        TextInputEditText txtKeyword, txtActionTaken;
        string LogComplainID, JenisApproval;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The starting intent must carry extras with LogComplainID; a missing JenisApproval
            // gives null, which keeps the user on this screen.
            LogComplainID = Intent.Extras.GetString("LogComplainID");
            JenisApproval = Intent.Extras.GetString("JenisApproval");

            //an approval waits: ApprovalActivity decides it
            if (!String.IsNullOrEmpty(JenisApproval))
            {
                var approval = new Intent(this, typeof(ApprovalActivity));
                approval.PutExtra("LogComplainID", LogComplainID);
                approval.PutExtra("JenisApproval", JenisApproval);
                StartActivity(approval);
                // Finish runs before any layout is set, so this activity never shows and leaves no
                // entry behind ApprovalActivity.
                Finish();
                return;
            }

            SetContentView(Resource.Layout.CompleteFollowUp);

            mToolbar = FindViewById<Toolbar>(Resource.Id.CompleteFollowUpToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetTitle(Resource.String.complete_follow_up);

            TextView txtLogComplainID = FindViewById<TextView>(Resource.Id.txtLogComplainID);
            TextView txtComplainDate = FindViewById<TextView>(Resource.Id.txtComplainDate);
            TextView txtRequestByName = FindViewById<TextView>(Resource.Id.txtRequestByName);
            TextView txtFollowUpName = FindViewById<TextView>(Resource.Id.txtFollowUpName);
            TextView txtProblemCathegory = FindViewById<TextView>(Resource.Id.txtProblemCathegory);
            TextView txtSubject = FindViewById<TextView>(Resource.Id.txtSubject);
            TextView txtProblemDescription = FindViewById<TextView>(Resource.Id.txtProblemDescription);
            txtKeyword = FindViewById<TextInputEditText>(Resource.Id.txtKeyword);
            txtActionTaken = FindViewById<TextInputEditText>(Resource.Id.txtActionTaken);
            TextInputLayout txtActionTakenLayout = FindViewById<TextInputLayout>(Resource.Id.txtActionTakenLayout);
            Button btnComplete = FindViewById<Button>(Resource.Id.btnComplete);
            mKeywordRecyclerView = FindViewById<RecyclerView>(Resource.Id.keywordRecyclerView);

            var json = await DetailScreen.Load(this, "http://logservice.example/api/Log/GetLogComplainDetail?LogComplainID=" + LogComplainID);
            // Load has already toasted the failure; returning here leaves the fields empty and the
            // Complete button without a handler.
            if (json == null) return;
            var log = JsonConvert.DeserializeObject<LogVM>(json.ToString());

            txtLogComplainID.Text = log.LogComplainID;
            // Empty dates and names show as "-" rather than reaching the parse or the decryption.
            txtComplainDate.Text = DetailScreen.ToDisplayDate(log.ComplainDateTime);
            txtRequestByName.Text = DetailScreen.Decrypt(log.RequestBy_Name);
            txtFollowUpName.Text = DetailScreen.Decrypt(log.FollowUpBy_Name);
            txtProblemCathegory.Text = log.ProblemCategoryName ?? "-";
            txtSubject.Text = log.Subject;
            txtProblemDescription.Text = log.ProblemDescription;

            //the action-taken directory's first page
            var keywords = await DetailScreen.Load(this, "http://logservice.example/api/ActionTaken?page=1");
            // A failed directory load still gives an empty list, so the adapter and
            // OnKeywordItemClick always have a list to index.
            mKeywordData = keywords == null ? new List<ActionTakenVM>() : JsonConvert.DeserializeObject<List<ActionTakenVM>>(keywords.ToString());
            mKeywordAdapter = new KeywordAdapter(mKeywordData, this);
            mKeywordRecyclerView.SetAdapter(mKeywordAdapter);
            mKeywordRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            mKeywordAdapter.ItemClick += OnKeywordItemClick;

            btnComplete.Click += async (object c, EventArgs e) =>
            {
                if (String.IsNullOrWhiteSpace(txtActionTaken.Text))
                {
                    txtActionTakenLayout.Error = "Action Taken Tidak Boleh Kosong";
                    return;
                }
                // Clears an error left by an earlier empty attempt once the text is valid.
                txtActionTakenLayout.ErrorEnabled = false;

                var complete = new LogVM
                {
                    LogComplainID = LogComplainID,
                    KeyWordAT = txtKeyword.Text,
                    ActionTaken = txtActionTaken.Text,
                    CompletedBy_Name = CryptorHelper.Encrypt(ap.getName(), CryptorHelper.key, true)
                };
                // On success Submit opens Home and finishes this screen; on any other reply the
                // user stays here and can try again.
                await DetailScreen.Submit(this, "http://logservice.example/api/Log/PutCompleteFollowUp", complete, "Complete Follow Up Berhasil");
            };
        }

        void OnKeywordItemClick(object sender, int position)
        {
            // position indexes mKeywordData, the same list the adapter draws, so the inputs get
            // the tapped row's values; the user can still edit them before completing.
            txtKeyword.Text = mKeywordData[position].Keyword;
            txtActionTaken.Text = mKeywordData[position].ActionTaken;
        }
    }
}
