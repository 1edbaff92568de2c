/*
 * Caches the LogComplainID, Subject, RequestBy and Extension text views of one rating row and
 * sends taps on its rating button to a callback with the row's layout position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;


namespace CyvoNor.ViewHolder
{
    class RatingViewHolder : RecyclerView.ViewHolder
    {
        public TextView LogComplainID { get; set; }
        public TextView Subject { get; set; }
        public TextView RequestBy { get; set; }
        public TextView Extension { get; set; }
    
        public Android.Widget.Button btnRating { get; set; }
   
        public RatingViewHolder(View itemView, Action<int> ratingListener) : base(itemView)
        {
            LogComplainID = itemView.FindViewById<TextView>(Resource.Id.LogComplainID);
            Subject = itemView.FindViewById<TextView>(Resource.Id.Subject);
            RequestBy = itemView.FindViewById<TextView>(Resource.Id.RequestBy);
            Extension = itemView.FindViewById<TextView>(Resource.Id.Extension);
   

            btnRating = itemView.FindViewById<Android.Widget.Button>(Resource.Id.btnRating);
            // The position is read at tap time, so the callback sees the row the holder currently
            // shows even after recycling.
            btnRating.Click += (sender, e) => ratingListener(base.LayoutPosition);

        }


    }
}
