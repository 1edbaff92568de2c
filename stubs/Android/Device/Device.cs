// The device runtime of the Android stand-in: the phone itself. It starts the app's MainLauncher
// activity, keeps the activity stack, the dialogs, the preferences and the network switch, takes the
// commands of design.md and prints what happened and the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Android.Stub
{
    public sealed class Device
    {
        static readonly TimeSpan IdleTimeout = TimeSpan.FromSeconds(30);

        readonly UiLoop loop;
        readonly List<Activity> stack = new List<Activity>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly List<string> printed = new List<string>();

        Device(Assembly app, string resourcesFolder)
        {
            Layouts = new LayoutInflation(new ResourceTable(app, resourcesFolder));
            loop = new UiLoop(e => { lock (printed) Crashes.Add(e.ToString()); Print("crash: " + e); });
        }

        public static Device Current { get; private set; }

        public bool Network { get; private set; } = true;
        public List<string> Crashes { get; } = new List<string>();
        public Activity Top { get { lock (stack) return stack.LastOrDefault(); } }

        internal LayoutInflation Layouts { get; }
        internal ISharedPreferences Preferences { get; } = new SharedPreferences();
        internal Context ApplicationContext { get; } = new Application();
        internal Firebase.Iid.FirebaseInstanceId FirebaseInstanceId { get; } = new Firebase.Iid.FirebaseInstanceId();

        /// <summary>A new device running the app's MainLauncher activity, once it is idle.</summary>
        public static Device Start(Assembly app, string resourcesFolder = null)
        {
            Current?.Stop();
            var device = Current = new Device(app, resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"));
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            device.StartActivity(new Intent(device.ApplicationContext, launcher));
            device.loop.WaitIdle(IdleTimeout);
            return device;
        }

        public void Stop() => loop.Stop();

        // ---- what the app's stand-in calls ----

        internal void Post(Action action) => loop.Enqueue(action);

        internal void RunOnUiThread(Action action)
        {
            if (loop.OnUiThread) action();
            else loop.Enqueue(action);
        }

        internal void Print(string line) { lock (printed) printed.Add(line); }

        internal void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                // An intent with no component class is only printed in this stub. Android would
                // instead resolve it to a matching activity, or throw ActivityNotFoundException
                // when none matches.
                Print($"intent: {intent.Action} {intent.Data}");
                return;
            }
            Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                lock (stack) stack.Add(activity);
                activity.PerformCreate(null);
            });
        }

        internal void Finish(Activity activity)
        {
            lock (stack) stack.Remove(activity);
            lock (dialogs) dialogs.RemoveAll(d => d.Context == activity);
        }

        internal void ShowDialog(Dialog dialog) { lock (dialogs) if (!dialogs.Contains(dialog)) dialogs.Add(dialog); }
        internal void HideDialog(Dialog dialog) { lock (dialogs) dialogs.Remove(dialog); }

        Dialog TopDialog { get { lock (dialogs) return dialogs.LastOrDefault(); } }

        // ---- the commands ----

        public string Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            string[] words = rest.Split(' ', 2);
            switch (parts[0])
            {
                case "show": return Show();
                case "type": return Type(words[0], words.Length > 1 ? words[1] : "");
                case "tap":
                    var tap = rest.Split(' ');
                    return tap.Length == 3 ? Tap(tap[0], int.Parse(tap[1]), tap[2]) : Tap(rest);
                case "select": return Select(words[0], words.Length > 1 ? words[1] : "");
                case "refresh": return Refresh(rest);
                case "scroll": return Scroll(rest);
                case "menu": return Menu(rest);
                case "nav": return Nav(rest);
                case "dialog": return PressDialog(rest);
                case "date": return PickDate(rest);
                case "back": return Back();
                case "network": return SetNetwork(rest == "on");
                default: throw new DeviceException($"unknown command '{parts[0]}'");
            }
        }

        public string Show() => Report();

        public string Type(string id, string text) => Do(() => Shown<TextView>(id).Text = text);

        public string Tap(string id) => Do(() => Click(Shown<View>(id)));

        public string Tap(string list, int row, string id) => Do(() =>
        {
            var item = Shown<RecyclerView>(list).GetChildAt(row) ?? throw new DeviceException($"#{list} has no row {row}");
            var view = Find(item, id) ?? throw new DeviceException($"row {row} of #{list} has no #{id}");
            if (!IsShown(view)) throw new DeviceException($"#{id} in row {row} is not shown");
            Click(view);
        });

        public string Select(string id, string item) => Do(() =>
        {
            var spinner = Shown<Spinner>(id);
            var items = Enumerable.Range(0, spinner.Adapter?.Count ?? 0).Select(i => spinner.Adapter.GetItem(i)?.ToString()).ToList();
            int position = items.IndexOf(item);
            if (position < 0 && (!int.TryParse(item, out position) || position < 0 || position >= items.Count))
                throw new DeviceException($"#{id} has no item '{item}'");
            spinner.SetSelection(position);
        });

        public string Refresh(string id) => Do(() =>
        {
            var layout = Shown<SwipeRefreshLayout>(id);
            if (!layout.Enabled) throw new DeviceException($"#{id} is disabled");
            layout.PerformRefresh();
        });

        public string Scroll(string id) => Do(() =>
        {
            var list = Shown<RecyclerView>(id);
            // This stub only tells the listeners of a 100-pixel downward scroll; no row moves. A
            // real RecyclerView moves its rows before calling OnScrolled.
            foreach (var listener in list.ScrollListeners.ToArray()) listener.OnScrolled(list, 0, 100);
        });

        public string Menu(string id) => Do(() =>
        {
            var activity = TopActivity();
            var item = OptionsMenu(activity).Items.Find(i => i.IdName == id) ?? throw new DeviceException($"the menu has no item #{id}");
            if (activity.OnOptionsItemSelected(item)) return;
            foreach (var fragment in Fragments(activity))
                if (fragment.OnOptionsItemSelected(item)) return;
        });

        public string Nav(string id) => Do(() =>
        {
            var nav = (NavigationView)Find(TopActivity().Content, v => v is NavigationView) ?? throw new DeviceException("no navigation view");
            nav.Select(nav.Items.Items.Find(i => i.IdName == id) ?? throw new DeviceException($"the navigation has no item #{id}"));
        });

        public string PressDialog(string text) => Do(() =>
        {
            var dialog = TopDialog as AlertDialog ?? throw new DeviceException("no dialog with buttons shows");
            var button = dialog.Buttons.FirstOrDefault(b => b.Key == text);
            if (button.Key == null) throw new DeviceException($"the dialog has no button '{text}'");
            // Every button reports -1 here, the value Android gives only for the positive button.
            // On Android the negative and neutral buttons report -2 and -3.
            button.Value?.Invoke(dialog, new DialogClickEventArgs(-1));
            HideDialog(dialog);
        });

        public string PickDate(string date) => Do(() =>
        {
            var picker = TopDialog as DatePickerDialog ?? throw new DeviceException("no date picker shows");
            var day = DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            HideDialog(picker);
            picker.Listener.OnDateSet(new DatePicker(picker.Context), day.Year, day.Month - 1, day.Day);
        });

        public string Back() => Do(() =>
        {
            var dialog = TopDialog;
            if (dialog != null) HideDialog(dialog);
            else TopActivity().OnBackPressed();
        });

        public string SetNetwork(bool on) => Do(() => Network = on);

        /// <summary>The first view with that id on the top activity's screen, shown or not.</summary>
        public T Find<T>(string id) where T : View => (T)Find(TopActivity().Content, id);

        string Do(Action action)
        {
            loop.Invoke(action);
            return Report();
        }

        string Report()
        {
            bool idle = loop.WaitIdle(IdleTimeout);
            var text = new StringBuilder();
            lock (printed)
            {
                printed.ForEach(l => text.AppendLine(l));
                printed.Clear();
            }
            if (!idle) text.AppendLine("(still busy after 30 s)");
            loop.Invoke(() => Screen(text));
            return text.ToString();
        }

        // ---- finding and clicking ----

        Activity TopActivity() => Top ?? throw new DeviceException("no activity shows");

        T Shown<T>(string id) where T : View
        {
            var view = Find(TopActivity().Content, id) ?? throw new DeviceException($"no view #{id} on the screen");
            if (!(view is T found)) throw new DeviceException($"#{id} is a {view.GetType().Name}, not a {typeof(T).Name}");
            if (!IsShown(view)) throw new DeviceException($"#{id} is not shown");
            return found;
        }

        static View Find(View root, string id) => Find(root, v => v.IdName == id);
        static View Find(View root, Predicate<View> match) => root.Find(match);

        static bool IsShown(View view)
        {
            for (var v = view; v != null; v = v.Parent)
                if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        static void Click(View view)
        {
            if (!view.Enabled) throw new DeviceException($"#{view.IdName} is disabled");
            view.PerformClick();
        }

        static IEnumerable<Android.Support.V4.App.Fragment> Fragments(Activity activity) =>
            activity is Android.Support.V4.App.FragmentActivity host
                ? host.SupportFragmentManager.Added.Values.Where(f => f.View != null).ToList()
                : Enumerable.Empty<Android.Support.V4.App.Fragment>();

        // The activity's items first, then those of its fragments that have an options menu.
        static Menu OptionsMenu(Activity activity)
        {
            var menu = new Menu();
            // The menu is rebuilt on every call by running OnCreateOptionsMenu again. Android
            // builds it once, until it is invalidated, and calls OnPrepareOptionsMenu before later
            // showings.
            activity.OnCreateOptionsMenu(menu);
            foreach (var fragment in Fragments(activity).Where(f => f.HasOptionsMenu))
                fragment.OnCreateOptionsMenu(menu, activity.MenuInflater);
            return menu;
        }

        // ---- the screen ----

        void Screen(StringBuilder text)
        {
            var activity = Top;
            if (activity == null)
            {
                text.AppendLine("== (no activity)");
                return;
            }
            var title = (activity as AppCompatActivity)?.SupportActionBar.Title
                ?? activity.GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
            text.AppendLine($"== {activity.GetType().Name} \"{title}\"");
            var dialog = TopDialog;
            if (dialog != null) text.AppendLine("dialog: " + dialog.Describe());
            var menu = OptionsMenu(activity);
            if (menu.Items.Count > 0)
                text.AppendLine("menu: " + string.Join(", ", menu.Items.Select(i => $"#{i.IdName} \"{i.Title}\"")));
            foreach (var view in activity.Content.Children) Dump(view, 0, text);
        }

        static void Dump(View view, int depth, StringBuilder text)
        {
            var line = new StringBuilder(new string(' ', depth * 2)).Append(view.GetType().Name);
            if (view.IdName != null) line.Append(" #").Append(view.IdName);
            switch (view)
            {
                case TextView t:
                    if (!string.IsNullOrEmpty(t.Text)) line.Append($" \"{t.Text.Replace("\n", "\\n")}\"");
                    if (t.Error != null) line.Append(" error: ").Append(t.Error);
                    break;
                case Spinner s:
                    if (s.SelectedItem != null) line.Append($" \"{s.SelectedItem}\"");
                    if (s.SelectedItem != null && ((TextView)s.SelectedView).Error != null) line.Append(" error: ").Append(((TextView)s.SelectedView).Error);
                    break;
                case TextInputLayout l when l.ErrorEnabled && l.Error != null:
                    line.Append(" error: ").Append(l.Error);
                    break;
                case ImageView i when i.Image != null:
                    line.Append(" image: ").Append(i.Image);
                    break;
                case ViewPager p:
                    line.Append($" page {p.CurrentItem + 1} of {p.Adapter?.Count ?? 0}");
                    break;
                case TabLayout tabs:
                    line.Append($" {tabs.Pager?.Adapter?.Count ?? 0} tabs");
                    break;
                case SwipeRefreshLayout r when r.Refreshing:
                    line.Append(" [refreshing]");
                    break;
            }
            if (view.Visibility == ViewStates.Gone) line.Append(" [gone]");
            if (view.Visibility == ViewStates.Invisible) line.Append(" [invisible]");
            if (!view.Enabled) line.Append(" [disabled]");
            text.AppendLine(line.ToString());
            if (view.Visibility == ViewStates.Gone) return;
            if (view is NavigationView nav)
                foreach (var item in nav.Items.Items)
                    text.AppendLine($"{new string(' ', depth * 2 + 2)}item #{item.IdName} \"{item.Title}\"");
            if (!(view is ViewGroup group)) return;
            bool rows = view is RecyclerView;
            for (int i = 0; i < group.ChildCount; i++)
            {
                if (rows) text.AppendLine($"{new string(' ', depth * 2 + 2)}[{i}]");
                Dump(group.GetChildAt(i), depth + (rows ? 2 : 1), text);
            }
        }
    }
}
