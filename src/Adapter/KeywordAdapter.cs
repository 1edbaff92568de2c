/*
 * Lists ActionTakenVM entries as pickable rows that show keyword and action text. A tapped row's
 * position is raised through ItemClick, so the owning screen can read the entry from the same list
 * it passed in, as CompleteFollowUpActivity does to fill its form.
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
    class KeywordAdapter : RecyclerView.Adapter
    {
        public Context mContext;
        public List<ActionTakenVM> mKeywordData;
        public event EventHandler<int> ItemClick;

        public KeywordAdapter(List<ActionTakenVM> mKeywordData, Context mContext)
        {
            this.mKeywordData = mKeywordData;
            this.mContext = mContext;
        }

        public override int ItemCount => mKeywordData.Count();

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            KeywordViewHolder vh = holder as KeywordViewHolder;
            vh.Keyword.Text = mKeywordData[position].Keyword;
            vh.ActionTaken.Text = mKeywordData[position].ActionTaken;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The holder is given OnClick; the position it passes on is forwarded unchanged, and
            // nothing happens when no one has subscribed.
            return new KeywordViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_keyword, parent, false), OnClick);
        }

        private void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
    }
}
