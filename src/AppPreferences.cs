/*
 * Stores and reads three string values in the app's default shared preferences. The constructor
 * creates one editor that every save reuses. Each save commits at once, so the getters return the
 * new value as soon as the save returns.
 */
using System.Text;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Preferences;

using static Android.Preferences.PreferenceManager;

using static Android.Content.Context;


namespace CyvoNor
{
    public class AppPreferences
    {
        ISharedPreferences nameSharedPrefs;
        ISharedPreferencesEditor namePrefsEditor;
        private static string PREFERENCE_ACCESS_KEY = "a";
        public static string NAME = "c";
        private static string Email = "d";
        private Context mContext;

        public AppPreferences(Context context)
        {
            this.mContext = context;
            nameSharedPrefs = GetDefaultSharedPreferences(mContext);
            namePrefsEditor = nameSharedPrefs.Edit();


        }
        /// <summary>
        /// Clears every entry in the default shared preferences, not only the three keys this class
        /// writes.
        /// </summary>
        public void resetPreferences()
        {
            namePrefsEditor.Clear();
            namePrefsEditor.Commit();
        }

        public void saveAccessKey(string key)
        {
            namePrefsEditor.PutString(PREFERENCE_ACCESS_KEY, key);
            namePrefsEditor.Commit();

        }

        public void saveName(string value)
        {
            namePrefsEditor.PutString(NAME, value);
            namePrefsEditor.Commit();
        }
        public void saveEmail(string value)
        {
            namePrefsEditor.PutString(Email, value);
            namePrefsEditor.Commit();
        }
        /// <summary>
        /// Returns "" when nothing has been saved under the key, so a caller cannot tell an unsaved
        /// value from a saved empty one. The other getters behave the same way.
        /// </summary>
        public string getAccessKey()
        {
            return nameSharedPrefs.GetString(PREFERENCE_ACCESS_KEY, "");
        }

        public string getName()
        {
            return nameSharedPrefs.GetString(NAME, "");
        }
        public string getEmail()
        {
            return nameSharedPrefs.GetString(Email, "");
        }
       
    }
}
