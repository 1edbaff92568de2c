/*
 * Shows HariLibur records in a RecyclerView, each row with its Tanggal as a date string and its
 * KeteranganHariLibur text. Rows raise no click events. The adapter reads the caller's list
 * directly, so edits to that list appear once the caller notifies the adapter.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using CyvoNor.ViewHolder;
using CyvoNor.ViewModel;

namespace CyvoNor.Adapter
{
    class HariLiburAdapter : RecyclerView.Adapter
    {
        public Context mContext;
        public List<HariLibur> mData;

        public HariLiburAdapter(List<HariLibur> mData, Context mContext)
        {
            this.mData = mData;
            this.mContext = mContext;
        }

        public override int ItemCount => mData.Count();

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            HariLiburViewHolder vh = holder as HariLiburViewHolder;
            // dd/MM/yyyy puts the day first, pads day and month to two digits and writes the year
            // in four, whatever date order the device uses.
            vh.Tanggal.Text = mData[position].Tanggal.ToString("dd/MM/yyyy");
            vh.KeteranganLibur.Text = mData[position].KeteranganHariLibur;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new HariLiburViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_harilibur, parent, false));
        }
    }
}
