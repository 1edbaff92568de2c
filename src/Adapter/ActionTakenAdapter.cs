/*
 * Shows action-taken records in a RecyclerView, one row each with keyword, problem category and
 * action text. The adapter keeps the caller's list itself, not a copy, so the caller can change
 * that list and then refresh the view. Each row holder's edit and delete callbacks come back here
 * and are raised again as adapter events that carry the row position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using CyvoNor.ViewHolder;
using CyvoNor.ViewModel;

namespace CyvoNor.Adapter
{
    class ActionTakenAdapter : RecyclerView.Adapter
    {
        public Context mContext;
        public List<ActionTakenVM> mATData;
        public event EventHandler<int> EditItemClick;
        public event EventHandler<int> DeleteItemClick;

        public ActionTakenAdapter(List<ActionTakenVM> mATData, Context mContext)
        {
            this.mATData = mATData;
            this.mContext = mContext;
        }

        public override int ItemCount => mATData.Count();

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The holder must be the type built by OnCreateViewHolder; the as-cast gives null for
            // any other type, and the next line would then fail.
            ActionTakenViewHolder vh = holder as ActionTakenViewHolder;
            vh.Keyword.Text = mATData[position].Keyword;
            vh.ProblemCategoryName.Text = mATData[position].ProblemCategoryName;
            vh.ActionTaken.Text = mATData[position].ActionTaken;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each new holder is given OnEditClick and OnDeleteClick, so a position it reports
            // reaches subscribers with this adapter as sender; with no subscriber nothing happens.
            return new ActionTakenViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_actiontaken, parent, false), OnEditClick, OnDeleteClick);
        }

        private void OnEditClick(int position)
        {
            EditItemClick?.Invoke(this, position);
        }

        private void OnDeleteClick(int position)
        {
            DeleteItemClick?.Invoke(this, position);
        }
    }
}
