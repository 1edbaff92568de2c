/*
 * Shows a list of register entries in a RecyclerView. Each row gets a decrypted email and name, a
 * status, and a spinner of group names set to the entry's group. Holders are built with the
 * adapter's private handlers as callbacks, and those handlers pass row clicks, delete taps,
 * profile taps and spinner changes on to the public events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CyvoNor.ViewHolder;
using Android.Util;
using Android.Support.Design.Widget;
using Android.Support.V7.App;

using System.Net.Http;
using System.Json;
using CyvoNor.ViewModel;
using CyvoNor.Helpers;

namespace CyvoNor.Adapter
{
    class RegisterListAdapter : RecyclerView.Adapter
    {
        public Context mContext = null;
        public List<RegisterListVM> mRegisterData;
        public List<string> mAssignGroupData;
        public event EventHandler<int> ItemClick;
        public event EventHandler<AdapterView.ItemSelectedEventArgs> SpinnerItemSelectionChanged;
        public event System.EventHandler<int> DeleteItemClick;
        public event System.EventHandler<int> ProfileItemClick;

        public RegisterListAdapter(List<RegisterListVM> mRegisterData, List<string> mAssignGroupData, Context mContext)
        {
            this.mRegisterData = mRegisterData;
            this.mAssignGroupData = mAssignGroupData;
            this.mContext = mContext;
        }
        /// <summary>
        /// Counts mRegisterData, so that list must be set before the view asks for items.
        /// </summary>
        public override int ItemCount => mRegisterData.Count();

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast only works for holders made by OnCreateViewHolder; any other holder gives
            // null here.
            RegisterListViewHolder vh = holder as RegisterListViewHolder;
            vh.email.Text = CryptorHelper.Decrypt(mRegisterData[position].email, Helpers.CryptorHelper.key, true);
            vh.employee_name.Text = CryptorHelper.Decrypt(mRegisterData[position].employee_name, Helpers.CryptorHelper.key, true);
            vh.Status.Text = mRegisterData[position].Status;

            var spinnerArrayAdapter = new ArrayAdapter<string>(mContext, Android.Resource.Layout.SimpleSpinnerItem, mAssignGroupData);
            // The row position goes in Tag because the spinner event passes on only the sender and
            // args, so subscribers read Tag from the sender to find the row.
            vh.AssignGroup.Tag = position;
            vh.AssignGroup.Adapter = spinnerArrayAdapter;
            // If no group matches, index stays 0 and the first group is shown. With duplicates the
            // last match wins: groups ["A","B","A"] with group_name "A" gives 2.
            int index = 0;
            int counter = 0;

            foreach(var item in mAssignGroupData)
            {
                if(item == mRegisterData[position].group_name)
                {
                    index = counter;
                }
                counter++;
            }
            vh.AssignGroup.SetSelection(index);

        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layoutType = 2130968663;
            View itemView = LayoutInflater.From(parent.Context).Inflate(layoutType, parent, false);

            return new RegisterListViewHolder(itemView, OnClick, spinner_ItemSelected, OnDeleteClick, OnProfileItemClick);
        }
        void OnClick(int position)
        {
            if(ItemClick != null)
            {
                ItemClick(this, position);
            }
        }
        /// <summary>
        /// Passes on the spinner as sender, not the adapter, so the Tag set in OnBindViewHolder
        /// stays reachable.
        /// </summary>
        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            
            if (SpinnerItemSelectionChanged != null)
            {
                SpinnerItemSelectionChanged(sender, e);
            }
        }
        /// <summary>
        /// Like OnClick, nothing happens when there are no subscribers.
        /// </summary>
        void OnDeleteClick(int position)
        {
            if (DeleteItemClick != null)
            {
                DeleteItemClick(this, position);
            }
        }

        void OnProfileItemClick(int position)
        {
            if (ProfileItemClick != null)
            {
                ProfileItemClick(this, position);
            }
        }
    }
}
