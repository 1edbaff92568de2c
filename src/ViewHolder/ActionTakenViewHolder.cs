/*
 * Caches the Keyword, ProblemCategoryName and ActionTaken text views of one RecyclerView row and
 * sends taps on its edit and delete buttons to caller callbacks, each given the row's layout
 * position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;


namespace CyvoNor.ViewHolder
{
    class ActionTakenViewHolder : RecyclerView.ViewHolder
    {
        public TextView Keyword { get; set; }
        public TextView ProblemCategoryName { get; set; }
        public TextView ActionTaken { get; set; }

        public ImageButton txtDelete { get; set; }
        public ImageButton btnEdit { get; set; }
    
        public ActionTakenViewHolder(View itemView, Action<int> editListener, Action<int> deleteListener) : base(itemView)
        {
            
            Keyword = itemView.FindViewById<TextView>(Resource.Id.Keyword);
            ProblemCategoryName = itemView.FindViewById<TextView>(Resource.Id.ProblemCategoryName);
            ActionTaken = itemView.FindViewById<TextView>(Resource.Id.ActionTaken);
         
            txtDelete = itemView.FindViewById<ImageButton>(Resource.Id.txtDelete);
            btnEdit = itemView.FindViewById<ImageButton>(Resource.Id.btnEdit);



            // LayoutPosition is read when the tap happens, so a recycled holder reports the row it
            // currently shows rather than the first one it showed.
            btnEdit.Click += (sender, e) => editListener(base.LayoutPosition);
            txtDelete.Click += (sender, e) => deleteListener(base.LayoutPosition);

        }


    }
}
