using Android.App;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Json;
using System.Threading.Tasks;
using Android.Support.V7.App;
using System.Security.Cryptography;
using Android.Widget;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Support.Design.Widget;
using CyvoNor;
using CyvoNor.ViewModel;
using CyvoNor.Helpers;

namespace CyvoNor
{
    /// <summary>
    /// Locked to portrait, and the activity handles size and orientation changes itself, so a
    /// rotation does not recreate it.
    /// </summary>
    [Activity(Label = "BaseActivity", Theme = "@style/HomeTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class BaseActivity : AppCompatActivity
    {
        //return API
        public Context mContext;
        public AppPreferences ap;
        /// <summary>
        /// GETs the url and parses the whole body as one JSON value. A non-success status throws
        /// from GetResponseAsync. ConfigureAwait(false) keeps the network and parse work off the UI
        /// context.
        /// </summary>
        public async Task<JsonValue> GetData(string url)
        {
            // Create an HTTP web request using the URL:
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new System.Uri(url));
            request.ContentType = "application/json";
            request.Method = "GET";

            // Send the request to the server and wait for the response:
            using (WebResponse response = await request.GetResponseAsync().ConfigureAwait(false))
            {
                // Get a stream representation of the HTTP web response:
                using (Stream stream = response.GetResponseStream())
                {
                    // Use this stream to build a JSON document object:
                        JsonValue jsonDoc = await Task.Run(() => JsonValue.Load(stream)).ConfigureAwait(false);

                    // Return the JSON document:
                    return jsonDoc;
                }
            }
        }
        /// <summary>
        /// mContext and ap are set only here, so subclasses must call base.OnCreate before using
        /// them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = ScreenOrientation.Portrait;
            mContext = Application.Context;
            ap = new AppPreferences(mContext);
        }
    }
}
