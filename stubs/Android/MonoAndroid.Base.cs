// Stand-in for Mono.Android (Xamarin.Android's binding of the Android framework): Java.Lang.Object,
// JNIEnv, Bundle, Intent, Context, SharedPreferences, connectivity, Uri, Patterns, Log, Bitmap and the
// framework's own resource ids. Only the members the app calls; they act on the device in Device.cs.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Stub;

namespace Java.Lang
{
    public class Object
    {
        /// <summary>
        /// Always zero here, as no Java object stands behind it, while Mono.Android gives the JNI
        /// handle of the peer object.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
    }
}

namespace Java.Util.Regex
{
    public sealed class Pattern : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex regex;

        Pattern(string pattern) { regex = new System.Text.RegularExpressions.Regex("^(?:" + pattern + ")$"); }

        public static Pattern Compile(string pattern) => new Pattern(pattern);

        public Matcher Matcher(string input) => new Matcher(regex, input ?? throw new NullReferenceException("input"));
    }

    public sealed class Matcher : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex regex;
        readonly string input;

        internal Matcher(System.Text.RegularExpressions.Regex regex, string input) { this.regex = regex; this.input = input; }

        public bool Matches() => regex.IsMatch(input);
    }
}

namespace Android
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.Runtime
{
    // No JVM stands behind the stand-in: field look-ups answer nothing and writes do nothing.
    public static class JNIEnv
    {
        public static IntPtr FindClass(string className) => IntPtr.Zero;
        public static IntPtr GetFieldID(IntPtr type, string name, string signature) => IntPtr.Zero;
        public static void SetField(IntPtr instance, IntPtr fieldId, IntPtr value) { }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
        public bool GetBoolean(string key, bool defaultValue = false) => values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";

        /// <summary>
        /// Only the connectivity service is answered and every other name gives null, while Android
        /// returns a manager for each system service it knows.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;

        public virtual void StartActivity(Intent intent) => Device.Current.StartActivity(intent);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionCall = "android.intent.action.CALL";
        Android.OS.Bundle extras;

        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public Android.OS.Bundle Extras => extras;

        public Intent PutExtra(string name, string value) { (extras ??= new Android.OS.Bundle()).PutString(name, value); return this; }
        public Intent PutExtra(string name, bool value) { (extras ??= new Android.OS.Bundle()).PutBoolean(name, value); return this; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Clear();
        bool Commit();
    }

    // In memory, one store per device. An editor keeps its changes until Commit, as on Android.
    sealed class SharedPreferences : ISharedPreferences
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string GetString(string key, string defValue) { lock (values) return values.TryGetValue(key, out var v) ? v : defValue; }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, string> puts = new Dictionary<string, string>();
            bool clear;

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutString(string key, string value) { puts[key] = value; return this; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }

            public bool Commit()
            {
                lock (prefs.values)
                {
                    if (clear) prefs.values.Clear();
                    foreach (var p in puts) prefs.values[p.Key] = p.Value;
                }
                clear = false;
                puts.Clear();
                // Always true, as the in-memory store has no write that can fail, while Android
                // returns false when the file write fails.
                return true;
            }
        }
    }
}

namespace Android.Preferences
{
    public class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Device.Current.Preferences;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Always one entry, Connected or Disconnected by the device's network flag, while Android
        /// lists one entry per network interface with its own state.
        /// </summary>
        public NetworkInfo[] GetAllNetworkInfo() =>
            new[] { new NetworkInfo(Device.Current.Network ? NetworkInfo.State.Connected : NetworkInfo.State.Disconnected) };
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public enum State { Connecting, Connected, Suspended, Disconnecting, Disconnected, Unknown }

        readonly State state;

        internal NetworkInfo(State state) { this.state = state; }

        public State GetState() => state;
    }
}

namespace Android.Util
{
    public static class Patterns
    {
        // Android's own e-mail pattern (android.util.Patterns.EMAIL_ADDRESS).
        public static readonly Java.Util.Regex.Pattern EmailAddress = Java.Util.Regex.Pattern.Compile(
            "[a-zA-Z0-9+._%\\-]{1,256}\\@[a-zA-Z0-9][a-zA-Z0-9\\-]{0,64}(\\.[a-zA-Z0-9][a-zA-Z0-9\\-]{0,25})+");
    }

    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

    // Logcat is not shown on the device.
    public static class Log
    {
        public static int WriteLine(LogPriority priority, string tag, string msg) => 0;
        public static int Debug(string tag, string msg) => 0;
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
    }

    // Reads a PNG's size from its header; no pixels are decoded.
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(data, offset, length, null);

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            byte[] data;
            try { data = File.ReadAllBytes(pathName); }
            catch (Exception) { return null; }
            return Decode(data, 0, data.Length, opts);
        }

        static Bitmap Decode(byte[] data, int offset, int length, Options opts)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            // Only PNG data gives a bitmap, and anything else gives null, while Android's
            // BitmapFactory also decodes JPEG, GIF, WebP and BMP.
            if (data == null || length < 24) return null;
            for (int i = 0; i < 8; i++)
                if (data[offset + i] != signature[i]) return null;
            if (data[offset + 12] != 'I' || data[offset + 13] != 'H' || data[offset + 14] != 'D' || data[offset + 15] != 'R') return null;
            int width = ReadInt(data, offset + 16), height = ReadInt(data, offset + 20);
            // The sample size divides the size exactly, so 3 turns a 300-pixel width into 100,
            // while Android rounds InSampleSize down to a power of two, making the width 150.
            int sample = Math.Max(1, opts?.InSampleSize ?? 1);
            if (opts != null && opts.InJustDecodeBounds)
            {
                // Bounds only: the image's own size, before any sampling.
                opts.OutWidth = width;
                opts.OutHeight = height;
                return null;
            }
            if (opts != null)
            {
                opts.OutWidth = width / sample;
                opts.OutHeight = height / sample;
            }
            return new Bitmap(width / sample, height / sample);
        }

        static int ReadInt(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }
}
