/*
 * Caches the views of one in-progress log row in a RecyclerView, found by id once when the holder
 * is built, and forwards taps on the edit button and on the FollowUpBy and RequestBy texts to
 * three caller callbacks, each given the row's layout position at tap time. Several text views,
 * layout rows and the SLA buttons are only looked up here, leaving their content, visibility and
 * clicks to the code that binds the row.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;


namespace CyvoNor.ViewHolder
{
    class LogInProgressViewHolder : RecyclerView.ViewHolder
    {
        public TextView LogComplainID { get; set; }
        public TextView RequestDate { get; set; }
        public TextView Subject { get; set; }
        public TextView RequestBy { get; set; }
        public TextView FollowUpBy { get; set; }
        public TextView EksternalBy { get; set; }
        public TextView AssignBy { get; set; }
        public TextView Extension { get; set; }
        public TextView Phone { get; set; }
        public TextView ReasonToExternal { get; set; }
        
        public ImageButton btnEdit { get; set; }
        public ImageButton btnResetSLA { get; set; }
        public ImageButton btnResumeSLA { get; set; }
        public ImageButton btnCall { get; set; }
        public TextView SolvingTimeText { get; set; }

        public RelativeLayout SubjectLayout{ get; set; }
        public RelativeLayout RequestByLayout{ get; set; }
        public RelativeLayout AssignByLayout{ get; set; }
        public RelativeLayout ExtensionLayout{ get; set; }
        public RelativeLayout ReasonToExternalLayout { get; set; }
        public RelativeLayout PhoneLayout { get; set; }
        public View line { get; set; }

        /// <summary>
        /// Each callback receives only an adapter position, so the caller must map it back to its
        /// own data list; the row layout must contain every id looked up below, since the click
        /// wiring and visibility changes use the results without null checks.
        /// </summary>
        public LogInProgressViewHolder(View itemView, Action<int> editListener
            , Action<int> profileFollowByListener, Action<int> profileRequestByListener) : base(itemView)
        {
            LogComplainID = itemView.FindViewById<TextView>(Resource.Id.LogComplainID);
            RequestDate = itemView.FindViewById<TextView>(Resource.Id.RequestDate);
            Subject = itemView.FindViewById<TextView>(Resource.Id.Subject);
            RequestBy = itemView.FindViewById<TextView>(Resource.Id.RequestBy);
            FollowUpBy = itemView.FindViewById<TextView>(Resource.Id.FollowUpBy);
            EksternalBy = itemView.FindViewById<TextView>(Resource.Id.EksternalBy);
            AssignBy = itemView.FindViewById<TextView>(Resource.Id.AssignBy);
            Extension = itemView.FindViewById<TextView>(Resource.Id.Extension);
            Phone = itemView.FindViewById<TextView>(Resource.Id.Phone);
            ReasonToExternal = itemView.FindViewById<TextView>(Resource.Id.ReasonToExternal);
            SolvingTimeText = itemView.FindViewById<TextView>(Resource.Id.SolvingTimeText);

            SubjectLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.SubjectLayout);
            RequestByLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.RequestByLayout);
            AssignByLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.AssignByLayout);
            ExtensionLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.ExtensionLayout);
            ReasonToExternalLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.ReasonToExternalLayout);
            PhoneLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.PhoneLayout);

            line = itemView.FindViewById<View>(Resource.Id.line);

            btnEdit = itemView.FindViewById<ImageButton>(Resource.Id.btnEdit);
            // LayoutPosition is read inside the lambda, so the value reflects the row the holder
            // shows when tapped, not when it was built.
            btnEdit.Click += (sender, e) => editListener(base.LayoutPosition);

           
            // No click handlers are attached to btnResetSLA or btnResumeSLA here; the holder only
            // exposes them so binding code can wire or show them.
            btnResetSLA = itemView.FindViewById<ImageButton>(Resource.Id.btnResetSLA);
            btnResumeSLA = itemView.FindViewById<ImageButton>(Resource.Id.btnResumeSLA);
            btnCall = itemView.FindViewById<ImageButton>(Resource.Id.btnCall);

           // btnCall and PhoneLayout start hidden for every new holder, with Gone removing them
           // from the layout instead of leaving blank space; binding code must set Visibility back
           // to show them, and a recycled holder keeps whatever visibility it was last given.
           btnCall.Visibility = Android.Views.ViewStates.Gone;
           PhoneLayout.Visibility = Android.Views.ViewStates.Gone;

            FollowUpBy.Click += (sender, e) => profileFollowByListener(base.LayoutPosition);
            RequestBy.Click += (sender, e) => profileRequestByListener(base.LayoutPosition);
        }


    }
}
