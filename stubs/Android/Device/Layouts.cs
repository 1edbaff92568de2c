// The device runtime of the Android stand-in: the app's resources. Ids and names come from the app's
// Resource class (Resource.designer.cs); layouts, menus and strings from the XML files that travel
// with the app (Resources/...). Views are built by tag, with their ids, text, visibility and images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Stub
{
    sealed class ResourceTable
    {
        readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public ResourceTable(Assembly app, string folder)
        {
            var resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            foreach (var kind in resource.GetNestedTypes())
                ids[kind.Name] = kind.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Where(f => f.FieldType == typeof(int)).ToDictionary(f => f.Name, f => (int)f.GetValue(null));
            Folder = folder;
            var values = Path.Combine(folder, "values", "strings.xml");
            if (File.Exists(values))
                foreach (var s in XDocument.Load(values).Root.Elements("string"))
                    strings[(string)s.Attribute("name")] = s.Value;
        }

        public string Folder { get; }

        public int Id(string kind, string name) =>
            ids.TryGetValue(kind, out var names) && names.TryGetValue(name, out var id) ? id : -1;

        public string Name(string kind, int id) =>
            ids.TryGetValue(kind, out var names) ? names.FirstOrDefault(p => p.Value == id).Key : null;

        /// <summary>
        /// An id with no String entry gives null here, while Android's Resources.getString throws
        /// Resources.NotFoundException.
        /// </summary>
        public string GetString(int id) => strings.TryGetValue(Name("String", id) ?? "", out var s) ? s : null;

        public string Text(string value) =>
            value != null && value.StartsWith("@string/") && strings.TryGetValue(value.Substring(8), out var s) ? s : value;
    }

    sealed class LayoutInflation
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace app = "http://schemas.android.com/apk/res-auto";

        static readonly Dictionary<string, Func<Context, View>> tags = new Dictionary<string, Func<Context, View>>
        {
            ["View"] = c => new View(c),
            ["LinearLayout"] = c => new LinearLayout(c),
            ["RelativeLayout"] = c => new RelativeLayout(c),
            ["FrameLayout"] = c => new FrameLayout(c),
            ["ScrollView"] = c => new ScrollView(c),
            ["TextView"] = c => new TextView(c),
            ["EditText"] = c => new EditText(c),
            ["Button"] = c => new Button(c),
            ["ImageView"] = c => new ImageView(c),
            ["ImageButton"] = c => new ImageButton(c),
            ["Spinner"] = c => new Spinner(c),
            ["android.support.design.widget.TextInputLayout"] = c => new Android.Support.Design.Widget.TextInputLayout(c),
            ["android.support.design.widget.TextInputEditText"] = c => new Android.Support.Design.Widget.TextInputEditText(c),
            ["android.support.design.widget.TabLayout"] = c => new Android.Support.Design.Widget.TabLayout(c),
            ["android.support.design.widget.NavigationView"] = c => new Android.Support.Design.Widget.NavigationView(c),
            ["android.support.v7.widget.RecyclerView"] = c => new Android.Support.V7.Widget.RecyclerView(c),
            ["android.support.v7.widget.Toolbar"] = c => new Android.Support.V7.Widget.Toolbar(c),
            ["android.support.v4.widget.SwipeRefreshLayout"] = c => new Android.Support.V4.Widget.SwipeRefreshLayout(c),
            ["android.support.v4.view.ViewPager"] = c => new Android.Support.V4.View.ViewPager(c),
        };

        readonly Dictionary<string, XElement> files = new Dictionary<string, XElement>();

        public LayoutInflation(ResourceTable resources) { Resources = resources; }

        public ResourceTable Resources { get; }

        public View Inflate(int layoutId, Context context)
        {
            var name = Resources.Name("Layout", layoutId) ?? throw new InvalidOperationException($"no layout with id {layoutId}");
            return Build(Load("layout", name), context);
        }

        public IEnumerable<MenuItem> MenuItems(int menuId)
        {
            var name = Resources.Name("Menu", menuId) ?? throw new InvalidOperationException($"no menu with id {menuId}");
            return Load("menu", name).Elements("item").Select(item =>
            {
                var id = IdName(item);
                return new MenuItem(Resources.Id("Id", id), id, Resources.Text((string)item.Attribute(android + "title")));
            }).ToList();
        }

        XElement Load(string folder, string name)
        {
            var key = folder + "/" + name;
            lock (files)
                if (!files.TryGetValue(key, out var root))
                    files[key] = root = XDocument.Load(Path.Combine(Resources.Folder, folder, name + ".xml")).Root;
            return files[key];
        }

        static string IdName(XElement e)
        {
            var id = (string)e.Attribute(android + "id");
            return id?.Substring(id.IndexOf('/') + 1);
        }

        View Build(XElement e, Context context)
        {
            // Only the tags in this table are built, so <include>, <merge> or any other view class
            // throws here, while Android's LayoutInflater handles include and merge and builds any
            // view class it can load by name.
            if (!tags.TryGetValue(e.Name.LocalName, out var make))
                throw new InvalidOperationException($"the device has no view for tag <{e.Name.LocalName}>");
            var view = make(context);
            view.IdName = IdName(e);
            if (view.IdName != null) view.Id = Resources.Id("Id", view.IdName);
            // Only id, visibility, text, src and app:menu are read; Android's inflater also
            // applies layout parameters and every other attribute the view supports.
            switch ((string)e.Attribute(android + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            // Only "@string/" references are resolved; any other reference, such as
            // "@android:string/...", stays as literal text, unlike on Android.
            if (view is TextView text) text.Text = Resources.Text((string)e.Attribute(android + "text")) ?? "";
            var src = (string)e.Attribute(android + "src");
            if (view is ImageView image && src != null) image.Image = src.Substring(src.IndexOf('/') + 1);
            var menu = (string)e.Attribute(app + "menu");
            if (view is Android.Support.Design.Widget.NavigationView nav && menu != null)
                nav.Items.Items.AddRange(MenuItems(Resources.Id("Menu", menu.Substring(menu.IndexOf('/') + 1))));
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                    group.AddView(Build(child, context));
            return view;
        }
    }
}
