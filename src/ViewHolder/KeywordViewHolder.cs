/*
 * Caches the Keyword and ActionTaken text views of one RecyclerView row and reports taps on the
 * Keyword text to a caller callback with the row's layout position at tap time.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;


namespace CyvoNor.ViewHolder
{
    class KeywordViewHolder : RecyclerView.ViewHolder
    {
        public TextView Keyword { get; set; }
        public TextView ActionTaken { get; set; }
    
        public KeywordViewHolder(View itemView, Action<int> Listener) : base(itemView)
        {
            
            Keyword = itemView.FindViewById<TextView>(Resource.Id.Keyword);
            ActionTaken = itemView.FindViewById<TextView>(Resource.Id.ActionTaken);

            Keyword.Click += (sender, e) => Listener(base.LayoutPosition);

        }


    }
}
