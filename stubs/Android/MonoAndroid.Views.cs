// Stand-in for Mono.Android's Android.Views and Android.Widget: the view tree the device inflates from
// the app's layouts, click and selection events, menus, toasts. Only the members the app calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Stub;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        internal string IdName { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public float Alpha { get; set; } = 1;
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public float RotationY { get; set; }
        /// <summary>
        /// Always 0 here; on Android these give the size measured by the last layout pass.
        /// </summary>
        public int Width => 0;
        public int Height => 0;

        public event EventHandler Click;
        public bool HasOnClickListeners => Click != null;
        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        public void SetEnabled(bool enabled) => Enabled = enabled;

        public bool Post(Action action) { Device.Current.Post(action); return true; }

        public View FindViewById(int id) => Find(v => v.Id == id && id != -1);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View Find(Predicate<View> match) => match(this) ? this : null;
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        internal IReadOnlyList<View> Children => children;

        /// <summary>
        /// No check for an existing parent here; Android throws IllegalStateException when the
        /// child already has one.
        /// </summary>
        public void AddView(View child) { child.Parent = this; children.Add(child); }

        public void RemoveAllViews()
        {
            foreach (var child in children) child.Parent = null;
            children.Clear();
        }

        internal override View Find(Predicate<View> match)
        {
            if (match(this)) return this;
            foreach (var child in children)
            {
                var found = child.Find(match);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Device.Current.Layouts.Inflate(resource, context);
            if (attachToRoot && root != null)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
    }

    public interface IMenu
    {
        void Clear();
        IMenuItem FindItem(int id);
    }

    sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string idName, string title) { ItemId = id; IdName = idName; Title = title; }

        public int ItemId { get; }
        public string IdName { get; }
        public string Title { get; }
    }

    sealed class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();

        public void Clear() => Items.Clear();
        public IMenuItem FindItem(int id) => Items.Find(i => i.ItemId == id);
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu) => ((Menu)menu).Items.AddRange(Device.Current.Layouts.MenuItems(menuRes));
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; } = "";
        public string Error { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        internal string Image { get; set; }

        public void SetImageResource(int resId) => Image = Device.Current.Layouts.Resources.Name("Drawable", resId);

        public void SetImageBitmap(Android.Graphics.Bitmap bm) => Image = bm == null ? null : $"bitmap {bm.Width}x{bm.Height}";
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
    }

    public class Scroller : Java.Lang.Object
    {
    }

    public interface ISpinnerAdapter
    {
        int Count { get; }
        object GetItem(int position);
    }

    public class ArrayAdapter<T> : Java.Lang.Object, ISpinnerAdapter
    {
        readonly IList<T> objects;

        /// <summary>
        /// The context and item layout id are ignored here; Android builds each item's view from
        /// that layout.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { this.objects = objects; }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) { this.objects = objects; }

        public int Count => objects.Count;
        public T GetItem(int position) => objects[position];
        object ISpinnerAdapter.GetItem(int position) => objects[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        protected void OnItemSelected(View view, int position) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    // The selection starts at the first item when an adapter is set; SetSelection raises ItemSelected.
    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;
        TextView selectedView;

        public Spinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                // Setting an adapter raises no ItemSelected here, while Android reports the
                // initial selection after layout.
                adapter = value;
                SelectedItemPosition = adapter != null && adapter.Count > 0 ? 0 : -1;
                selectedView = null;
            }
        }

        public int SelectedItemPosition { get; private set; } = -1;

        public object SelectedItem => SelectedItemPosition >= 0 && SelectedItemPosition < adapter.Count ? adapter.GetItem(SelectedItemPosition) : null;

        public View SelectedView
        {
            get
            {
                // A new TextView with the item's ToString text, not a view built from the
                // adapter's layout as on Android.
                if (selectedView == null && SelectedItem != null)
                    selectedView = new TextView(Context) { Text = SelectedItem.ToString() };
                return selectedView;
            }
        }

        /// <summary>
        /// Raises ItemSelected at once on every call, even for an unchanged position; Android
        /// notifies only when the selection changes.
        /// </summary>
        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            selectedView = null;
            OnItemSelected(SelectedView, position);
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Device.Current.Print("toast: " + text);
    }
}
