/*
 * Caches the views of one log complaint row in a RecyclerView and wires four caller callbacks: the
 * delete and edit buttons plus taps on the FollowUpBy and RequestBy_Name texts, each passed the
 * row's layout position when tapped. While building the holder it reads the stored access key from
 * app preferences and hides the delete button for one specific key. The call button and phone row
 * start hidden, and the SLA buttons are exposed without handlers.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;


namespace CyvoNor.ViewHolder
{
    class LogViewHolder : RecyclerView.ViewHolder
    {

        /// <summary>
        /// Set to the application context during construction and used only to create the
        /// preferences object; no activity is stored here.
        /// </summary>
        private Context mContext;
        private AppPreferences ap;

        public TextView LogComplainID { get; set; }
        public TextView StatusName { get; set; }
        public TextView RequestDate { get; set; }
        public TextView Subject { get; set; }
        public TextView ProblemCategoryName { get; set; }
        public TextView RequestBy_Name { get; set; }
        public TextView FollowUpBy { get; set; }
        public TextView EksternalBy { get; set; }
        public TextView AssignBy { get; set; }
        public TextView Extension { get; set; }
        public TextView Phone { get; set; }
        public TextView SolvingTimeText { get; set; }
        public TextView StatusApproval { get; set; }
        public ImageButton txtDelete { get; set; }
        public ImageButton btnEdit { get; set; }
        public ImageButton btnResetSLA { get; set; }
        public ImageButton btnResumeSLA { get; set; }
        public ImageButton btnCall { get; set; }

        public RelativeLayout SubjectLayout { get; set; }
        public RelativeLayout CategoryLayout { get; set; }
        public RelativeLayout RequestByLayout { get; set; }
        public RelativeLayout AssignByLayout { get; set; }
        public RelativeLayout ExtensionLayout { get; set; }
        public RelativeLayout StatusApprovalLayout { get; set; }
        public RelativeLayout PhoneLayout { get; set; }


        /// <summary>
        /// Callbacks receive only the adapter position, so callers map it to their own data; every
        /// id below must exist in the row layout, because the results are used for click wiring and
        /// visibility without null checks.
        /// </summary>
        public LogViewHolder(View itemView, Action<int> editListener, Action<int> deleteListener
            , Action<int> profileFollowByListener, Action<int> profileRequestByListener) : base(itemView)
        {
            LogComplainID = itemView.FindViewById<TextView>(Resource.Id.LogComplainID);
            RequestBy_Name = itemView.FindViewById<TextView>(Resource.Id.RequestBy_Name);
            Subject = itemView.FindViewById<TextView>(Resource.Id.Subject);
            StatusName = itemView.FindViewById<TextView>(Resource.Id.StatusName);
            RequestDate = itemView.FindViewById<TextView>(Resource.Id.RequestDate);
            SolvingTimeText = itemView.FindViewById<TextView>(Resource.Id.SolvingTimeText);
            StatusApproval = itemView.FindViewById<TextView>(Resource.Id.StatusApproval);
            ProblemCategoryName = itemView.FindViewById<TextView>(Resource.Id.ProblemCategoryName);
            FollowUpBy = itemView.FindViewById<TextView>(Resource.Id.FollowUpBy);
            EksternalBy = itemView.FindViewById<TextView>(Resource.Id.EksternalBy);
            AssignBy = itemView.FindViewById<TextView>(Resource.Id.AssignBy);
            Extension = itemView.FindViewById<TextView>(Resource.Id.Extension);
            Phone = itemView.FindViewById<TextView>(Resource.Id.Phone);
            SubjectLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.SubjectLayout);
            CategoryLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.CategoryLayout);
            RequestByLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.RequestByLayout);
            AssignByLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.AssignByLayout);
            ExtensionLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.ExtensionLayout);
            StatusApprovalLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.StatusApprovalLayout);
            PhoneLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.PhoneLayout);

            txtDelete = itemView.FindViewById<ImageButton>(Resource.Id.txtDelete);
            // The delete handler is attached before the access check, so hiding the button only
            // stops taps through the interface; the handler itself stays registered.
            txtDelete.Click += (sender, e) => deleteListener(base.LayoutPosition);

            //Untuk CR Transaksi, User SOC cannot delete log complain
            mContext = global::Android.App.Application.Context;
            // A new preferences object is made for each holder, so the access key is read once per
            // holder creation; holders already built keep their delete button state if the key
            // later changes.
            ap = new AppPreferences(mContext);
            // An exact, case-sensitive match against one fixed key; any other value, including
            // null, leaves the delete button visible.
            if (ap.getAccessKey() == "GRP-LCsoc01")
            {
                txtDelete.Visibility = Android.Views.ViewStates.Gone;
            }

            btnEdit = itemView.FindViewById<ImageButton>(Resource.Id.btnEdit);
            btnEdit.Click += (sender, e) => editListener(base.LayoutPosition);

            FollowUpBy.Click += (sender, e) => profileFollowByListener(base.LayoutPosition);
            RequestBy_Name.Click += (sender, e) => profileRequestByListener(base.LayoutPosition);

            // btnResetSLA and btnResumeSLA get no handlers here; binding code decides their
            // visibility and clicks.
            btnResetSLA = itemView.FindViewById<ImageButton>(Resource.Id.btnResetSLA);
            btnResumeSLA = itemView.FindViewById<ImageButton>(Resource.Id.btnResumeSLA);
            btnCall = itemView.FindViewById<ImageButton>(Resource.Id.btnCall);
            // Gone removes the call button and phone row from the layout for every new holder;
            // binding code must restore Visibility to show them, and recycled holders keep their
            // last setting.
            btnCall.Visibility = Android.Views.ViewStates.Gone;
            PhoneLayout.Visibility = Android.Views.ViewStates.Gone;
        }


    }
}
