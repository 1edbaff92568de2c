/*
 * Holds the steps that FollowUpActivity and CompleteFollowUpActivity repeat: turning stored values
 * into display text, loading a screen's JSON, and posting a model and acting on the backend's
 * reply. The display helpers turn empty input into "-". Load and Submit catch every exception and
 * show it as a toast, so a caller only has to check Load's result for null.
 */
using System;
using System.Globalization;
using System.Json;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Newtonsoft.Json;

namespace CyvoNor.Helpers
{
    //what the detail screens (follow up, complete follow up, rate now, profile) share
    public static class DetailScreen
    {
        public static string Decrypt(string text)
        {
            // Non-empty text must be Base64 of data encrypted with CryptorHelper.key and hashing
            // on; any other text throws, and nothing here catches it.
            return String.IsNullOrEmpty(text) ? "-" : CryptorHelper.Decrypt(text, CryptorHelper.key, true);
        }

        public static string ToDisplayDate(string date)
        {
            // The input puts the month first, with unpadded fields, seconds and AM/PM. The output
            // puts the day first with two-digit fields and drops the seconds, so a time of 2:05:09
            // PM shows as 02:05 PM. Text in any other shape throws FormatException.
            return String.IsNullOrEmpty(date) ? "-" : DateTime.ParseExact(date, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy hh:mm tt");
        }

        //posts the model; on "1" toasts success and goes back to Home, else toasts the backend's message; a failed request is toasted
        public static async Task Submit(Activity activity, string url, object model, string success)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(url, content);
                    response.EnsureSuccessStatusCode();

                    string result = await response.Content.ReadAsStringAsync();
                    // The success test reads the raw body, quotes included, while the failure
                    // branch first unwraps the body as a JSON string; a body that is not a JSON
                    // string throws there and ends up toasted by the catch.
                    if (result.Split('|').Last() == "\"1\"")
                    {
                        Toast.MakeText(activity, success, ToastLength.Long).Show();
                        activity.StartActivity(new Intent(activity, typeof(HomeActivity)));
                        // Finishing removes the detail screen, so the back button does not return
                        // to an action that is already done.
                        activity.Finish();
                    }
                    else
                    {
                        Toast.MakeText(activity, JsonConvert.DeserializeObject<string>(result).Split('|').Last(), ToastLength.Long).Show();
                    }
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(activity, ex.Message, ToastLength.Long).Show();
            }
        }

        //gets the screen's data; a failed request is toasted and gives null
        public static async Task<JsonValue> Load(BaseActivity activity, string url)
        {
            try
            {
                return await activity.GetData(url);
            }
            catch (Exception ex)
            {
                Toast.MakeText(activity, ex.Message, ToastLength.Long).Show();
                return null;
            }
        }
    }
}
