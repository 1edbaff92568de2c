// Stand-in for Mono.Android's Android.App: the application context, activities and their attribute,
// framework fragments, dialogs. Only the members the app calls; the device (Device.cs) runs them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Stub;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        public static Context Context => Device.Current.ApplicationContext;
    }

    public class Activity : Context
    {
        FrameLayout content;
        FragmentManager fragmentManager;

        public Intent Intent { get; set; }
        public ScreenOrientation RequestedOrientation { get; set; }
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this);
        internal FrameLayout Content => content ??= new FrameLayout(this);

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            Content.AddView(Device.Current.Layouts.Inflate(layoutResID, this));
        }

        public View FindViewById(int id) => Content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action) => Device.Current.RunOnUiThread(action);

        public virtual void Finish() => Device.Current.Finish(this);
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity) { Activity = activity; }

        internal Activity Activity { get; }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        internal string Message { get; set; }

        public void Show() => Device.Current.ShowDialog(this);
        public void Dismiss() => Device.Current.HideDialog(this);
        public void Hide() => Device.Current.HideDialog(this);

        internal virtual string Describe() => $"\"{Message}\"";
    }

    public class AlertDialog : Dialog
    {
        internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons =
            new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Message = message;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) =>
            Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));

        internal override string Describe()
        {
            var text = base.Describe();
            foreach (var b in Buttons) text += $" [{b.Key}]";
            return text;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;

            public Builder(Context context) { this.context = context; }
            /// <summary>
            /// The theme id is ignored here; Android styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) { this.context = context; }

            public AlertDialog Create() => new AlertDialog(context);
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// The flag is ignored here; on Android it decides whether the back key or a touch outside
        /// cancels the dialog.
        /// </summary>
        public void SetCancelable(bool flag) { }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly DateTime initial;

        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
            : base(context)
        {
            Listener = listener;
            initial = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        internal IOnDateSetListener Listener { get; }

        internal override string Describe() => $"date picker \"{initial:dd/MM/yyyy}\"";

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    public class DialogFragment : Fragment
    {
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;

        /// <summary>
        /// OnCreate and OnCreateDialog run at once, on the caller's thread, and the tag is dropped,
        /// while Android adds the fragment through a transaction and runs its lifecycle afterwards.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            OnCreate(null);
            OnCreateDialog(null)?.Show();
        }
    }
}
