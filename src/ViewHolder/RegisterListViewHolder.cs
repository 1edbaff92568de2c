/*
 * Caches the views of one registered-user row and wires four callbacks: Button1 and the delete
 * button report the row's layout position, a tap on employee_name reports it to the profile
 * callback, and the AssignGroup spinner forwards its raw selection events.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CyvoNor.ViewHolder
{
    class RegisterListViewHolder : RecyclerView.ViewHolder
    {
        public TextView email { get; set; }
        public TextView employee_name { get; set; }
        
        public TextView group_id { get; set; }
        public TextView group_name { get; set; }
        public TextView group_description { get; set; }
        public TextView Status { get; set; }
        public ImageButton txtDelete { get; set; }
        public Spinner AssignGroup { get; set; }
        public Button Button1 { get; set; }

        public RegisterListViewHolder(View itemView, Action<int> listener
            , Action<object, AdapterView.ItemSelectedEventArgs> spinnerItemSelected
            , Action<int> deleteListener, Action<int> profileListener) : base(itemView)
        {
            email = itemView.FindViewById<TextView>(Resource.Id.email);
            employee_name = itemView.FindViewById<TextView>(Resource.Id.employee_name);
            Status = itemView.FindViewById<TextView>(Resource.Id.Status);

            AssignGroup = itemView.FindViewById<Spinner>(Resource.Id.AssignGroup);
            Button1 = itemView.FindViewById<Button>(Resource.Id.Button1);

            Button1.Click += (sender, e) => listener(base.LayoutPosition);
            // Unlike the other callbacks, spinnerItemSelected gets the spinner as sender plus the
            // selection arguments instead of a row position, so the handler must work out for
            // itself which row changed.
            AssignGroup.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinnerItemSelected);
            employee_name.Click += (sender, e) => profileListener(base.LayoutPosition);

            //delete
            txtDelete = itemView.FindViewById<ImageButton>(Resource.Id.txtDelete);
            // Like the other taps, the delete callback reads LayoutPosition when clicked, so it
            // matches the row currently bound to this holder.
            txtDelete.Click += (sender, e) => deleteListener(base.LayoutPosition);
        }


    }
}
