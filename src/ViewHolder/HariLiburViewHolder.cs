/*
 * Caches the Tanggal and KeteranganLibur text views of one RecyclerView row, found once by id so
 * binding code can fill them; no clicks are wired.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CyvoNor.ViewHolder
{
    class HariLiburViewHolder : RecyclerView.ViewHolder
    {
        public TextView Tanggal { get; set; }
        public TextView KeteranganLibur { get; set; }
    
        public HariLiburViewHolder(View itemView) : base(itemView)
        {
            Tanggal = itemView.FindViewById<TextView>(Resource.Id.Tanggal);
            KeteranganLibur = itemView.FindViewById<TextView>(Resource.Id.KeteranganLibur);
         
        }


    }
}
