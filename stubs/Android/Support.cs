// Stand-in for the Xamarin.Android.Support libraries (v4, v7 AppCompat and RecyclerView, v13, Design):
// support fragments and their transactions, the AppCompat action bar, RecyclerView, SwipeRefreshLayout,
// ViewPager, TextInputLayout, TabLayout, NavigationView. Only the members the app calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Stub;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public Android.Views.View View { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager supportFragmentManager;

        public FragmentManager SupportFragmentManager => supportFragmentManager ??= new FragmentManager(this);
    }

    // A committed transaction runs on the UI thread after the code that committed it, as on Android.
    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly List<Action> pending = new List<Action>();
        internal readonly Dictionary<int, Fragment> Added = new Dictionary<int, Fragment>();

        internal FragmentManager(FragmentActivity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        // The app adds nothing to the back stack: there is nothing to pop.
        public bool PopBackStackImmediate() => false;

        public bool ExecutePendingTransactions()
        {
            Action[] run;
            lock (pending) { run = pending.ToArray(); pending.Clear(); }
            foreach (var action in run) action();
            return run.Length > 0;
        }

        internal void Enqueue(Action action)
        {
            lock (pending) pending.Add(action);
            Device.Current.Post(() => ExecutePendingTransactions());
        }

        internal void Replace(int containerViewId, Fragment fragment)
        {
            var container = (ViewGroup)activity.FindViewById(containerViewId);
            // Only OnPause reaches the replaced fragment here; Android also stops it and destroys
            // its view and the fragment.
            if (Added.TryGetValue(containerViewId, out var replaced)) replaced.OnPause();
            Added[containerViewId] = fragment;
            fragment.Activity = activity;
            fragment.OnCreate(null);
            var view = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
            container.RemoveAllViews();
            if (view != null) container.AddView(view);
            fragment.View = view;
            fragment.OnResume();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> actions = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            actions.Add(() => manager.Replace(containerViewId, fragment));
            return this;
        }

        /// <summary>
        /// A second commit is allowed here, where Android throws; Android also returns a negative
        /// number, not 0, when nothing was added to the back stack.
        /// </summary>
        public int Commit()
        {
            manager.Enqueue(() => actions.ForEach(a => a()));
            return 0;
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }

        public void SetTitle(int resId) => Title = Device.Current.Layouts.Resources.GetString(resId);
        /// <summary>
        /// Ignored here: Title is kept either way.
        /// </summary>
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; } = new ActionBar();

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }

    // NotifyDataSetChanged rebinds on the UI thread: one holder per item, each row a child view.
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        bool rebindPending;
        internal readonly List<OnScrollListener> ScrollListeners = new List<OnScrollListener>();

        public RecyclerView(Context context) : base(context) { }

        public bool HasFixedSize { get; set; }

        public void SetAdapter(Adapter adapter)
        {
            this.adapter?.Owners.Remove(this);
            this.adapter = adapter;
            adapter?.Owners.Add(this);
            ScheduleRebind();
        }

        public Adapter GetAdapter() => adapter;
        /// <summary>
        /// Ignored here; Android lays out no rows without a layout manager.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }
        public void AddOnScrollListener(OnScrollListener listener) => ScrollListeners.Add(listener);

        internal void ScheduleRebind()
        {
            lock (ScrollListeners)
            {
                if (rebindPending) return;
                rebindPending = true;
            }
            Device.Current.Post(Rebind);
        }

        void Rebind()
        {
            lock (ScrollListeners) rebindPending = false;
            RemoveAllViews();
            if (adapter == null) return;
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                // Each rebind makes a fresh holder for every item; Android recycles holders and
                // binds only rows on screen.
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                holder.LayoutPosition = i;
                adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Owners = new List<RecyclerView>();

            public abstract int ItemCount { get; }
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged()
            {
                foreach (var owner in Owners.ToArray()) owner.ScheduleRebind();
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }

            public View ItemView { get; }
            public int LayoutPosition { get; internal set; }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    // Every row is laid out, so the first visible one is always the first.
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }

        /// <summary>
        /// Gives 0 even with no items, where Android gives -1.
        /// </summary>
        public int FindFirstVisibleItemPosition() => 0;
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public bool Refreshing { get; set; }
        public event EventHandler Refresh;

        internal void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Support.V4.View
{
    // Shows the adapter's current item: the view of that item's fragment.
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;

        public ViewPager(Context context) : base(context) { }

        public int CurrentItem { get; private set; }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                if (adapter != null) adapter.Owner = this;
                CurrentItem = 0;
                ShowCurrent();
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            CurrentItem = item;
            ShowCurrent();
        }

        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { }

        internal void ShowCurrent()
        {
            RemoveAllViews();
            int count = adapter?.Count ?? 0;
            CurrentItem = Math.Max(0, Math.Min(CurrentItem, count - 1));
            // Only the current page exists, rebuilt on each call; Android keeps neighbouring pages
            // and consults GetItemPosition before rebuilding.
            if (count > 0) AddView(adapter.InstantiateView(this, CurrentItem));
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public interface IPageTransformer
        {
            void TransformPage(Android.Views.View page, float position);
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionNone = -2;

        internal ViewPager Owner { get; set; }

        public abstract int Count { get; }
        public virtual int GetItemPosition(Java.Lang.Object @object) => -1;
        public void NotifyDataSetChanged() => Owner?.ShowCurrent();

        internal abstract Android.Views.View InstantiateView(ViewGroup container, int position);
    }
}

namespace Android.Support.V13.App
{
    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly Android.App.FragmentManager fragmentManager;

        protected FragmentStatePagerAdapter(Android.App.FragmentManager fm) { fragmentManager = fm; }

        public abstract Android.App.Fragment GetItem(int position);

        internal override View InstantiateView(ViewGroup container, int position)
        {
            // The fragment joins no FragmentManager, gets no OnResume and keeps View unset, unlike
            // on Android.
            var fragment = GetItem(position);
            fragment.Activity = fragmentManager.Activity;
            fragment.OnCreate(null);
            return fragment.OnCreateView(LayoutInflater.From(fragment.Activity), container, null);
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class TextInputLayout : LinearLayout
    {
        string error;

        public TextInputLayout(Context context) : base(context) { }

        public string Error
        {
            get => error;
            // Here null turns ErrorEnabled off and "" turns it on; the design library ignores
            // empty text while errors are off and never disables them on null.
            set { error = value; ErrorEnabled = value != null; }
        }

        public bool ErrorEnabled { get; set; }
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
    }

    public class TabLayout : FrameLayout
    {
        public TabLayout(Context context) : base(context) { }

        internal Android.Support.V4.View.ViewPager Pager { get; private set; }

        /// <summary>
        /// Only remembers the pager; Android also makes one tab per page.
        /// </summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager, bool autoRefresh) => Pager = viewPager;
    }

    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }

        internal readonly Menu Items = new Menu();
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        internal void Select(IMenuItem item) =>
            NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }

            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}

namespace Firebase.Iid
{
    // Stand-in for Xamarin.Firebase.Iid: the device's instance-id token, made once per device.
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance => Device.Current.FirebaseInstanceId;

        /// <summary>
        /// A random value, never refreshed; the Firebase token can be null until generated.
        /// </summary>
        public string Token { get; } = "fcm-" + Guid.NewGuid().ToString("N");
    }

    public class FirebaseInstanceIdService : Java.Lang.Object
    {
        public virtual void OnTokenRefresh() { }
    }
}
