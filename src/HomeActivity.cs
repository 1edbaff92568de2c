/*
 * Hosts the app's drawer navigation: one content frame into which each menu choice swaps a new
 * fragment, and a no-connection banner that fragments show or hide through the public field.
 * FirstLoad loads the list fragments right after they are shown and needs their views to exist, so
 * ShowFragment runs each transaction at once. Change password opens a screen on top of this one;
 * logout calls ap.resetPreferences() and replaces Home with the login screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using CyvoNor.Fragments;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using V4Fragment = Android.Support.V4.App.Fragment;

namespace CyvoNor
{
    [Activity(Label = "HomeActivity", Theme = "@style/HomeTheme")]
    public class HomeActivity : BaseActivity
    {
        public View NoConnectionMessageLayout;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Home);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.homeToolbar));
            NoConnectionMessageLayout = FindViewById(Resource.Id.NoConnectionMessageLayout);
            // The banner starts hidden; fragments show it only after a connectivity check fails.
            NoConnectionMessageLayout.Visibility = ViewStates.Gone;
            FindViewById<NavigationView>(Resource.Id.nav_view).NavigationItemSelected += NavigationView_NavigationItemSelected;

            var home = new HomeFragment();
            ShowFragment(home);
            try
            {
                // The first HomeFragment is kept so the last-login call runs on it once its view
                // exists; any exception is toasted and the screen stays usable.
                await home.SendLastLoginDate();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            switch (e.MenuItem.ItemId)
            {
                // Each choice builds a new fragment, so nothing from an earlier visit is kept;
                // menu ids not listed here do nothing.
                case Resource.Id.nav_home:
                    ShowFragment(new HomeFragment());
                    break;
                case Resource.Id.nav_input_problem:
                    ShowFragment(new InputProblemFragment());
                    break;
                case Resource.Id.nav_input_request:
                    ShowFragment(new InputRequestFragment());
                    break;
                case Resource.Id.nav_log:
                    var log = new LogFragment();
                    ShowFragment(log);
                    // Only the list fragments get FirstLoad. Each passes its own refresh layout
                    // and handler, read after ShowFragment so that they are already assigned.
                    FirstLoad(log.mLogSwipeRefreshLayout, log.RefreshLayout_Refresh);
                    break;
                case Resource.Id.nav_rating:
                    var rating = new RatingFragment();
                    ShowFragment(rating);
                    FirstLoad(rating.mSwipeRefreshLayout, rating.RefreshLayout_Refresh);
                    break;
                case Resource.Id.nav_action_taken:
                    var actionTaken = new ActionTakenFragment();
                    ShowFragment(actionTaken);
                    FirstLoad(actionTaken.mATSwipeRefreshLayout, actionTaken.ATRefreshLayout_Refresh);
                    break;
                case Resource.Id.nav_hari_libur:
                    var hariLibur = new HariLiburFragment();
                    ShowFragment(hariLibur);
                    FirstLoad(hariLibur.mSwipeRefreshLayout, hariLibur.RefreshLayout_Refresh);
                    break;
                case Resource.Id.nav_register:
                    var register = new RegisterListFragment();
                    ShowFragment(register);
                    FirstLoad(register.mSwipeRefreshLayout, register.RefreshLayout_Refresh);
                    break;
                case Resource.Id.nav_change_password:
                    StartActivity(new Intent(this, typeof(ChangePasswordActivity)));
                    break;
                case Resource.Id.nav_logout:
                    ap.resetPreferences();
                    StartActivity(new Intent(this, typeof(LoginActivity)));
                    // Finish drops Home, so the back button on the login screen does not open it
                    // again.
                    Finish();
                    break;
            }
        }

        // The fragment's view exists when this returns.
        void ShowFragment(V4Fragment fragment)
        {
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
            // Without this the commit would run later, and FirstLoad would read the fragment's
            // refresh layout before OnCreateView assigns it.
            SupportFragmentManager.ExecutePendingTransactions();
        }

        // The list fragments load on pull-to-refresh: their first load starts the way HomeFragment starts its own.
        void FirstLoad(SwipeRefreshLayout swipeRefreshLayout, EventHandler refresh)
        {
            // Post queues the start to run after the current drawer event. The indicator is
            // switched on here because the handler is called directly; RegisterListFragment's
            // completion handler switches it off again.
            swipeRefreshLayout.Post(() =>
            {
                swipeRefreshLayout.Refreshing = true;
                refresh(swipeRefreshLayout, new EventArgs());
            });
        }
    }
}
