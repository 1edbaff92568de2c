using System;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;

namespace CyvoNor.Fragments
{
    public class RegisterListFragment : Android.Support.V4.App.Fragment
    {
        public SwipeRefreshLayout mSwipeRefreshLayout;

        public void RefreshLayout_Refresh(object sender, EventArgs e)
        {
        }
    }
}
