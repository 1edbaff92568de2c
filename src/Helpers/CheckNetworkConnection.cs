/*
 * Reports whether any network listed by the device's connectivity service is in the connected
 * state, checking each entry from GetAllNetworkInfo in turn and stopping at the first connected
 * one; a null service or null list gives false.
 */
using Android.App;
using Android.Net;

namespace CyvoNor.Helpers
{
    //cek koneksi
    public class CheckNetworkConnection
    {
        public static bool isConnectedToInternet()
        {

            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService("connectivity");
            if (connectivityManager != null)
            {

                var netInfo = connectivityManager.GetAllNetworkInfo();
                if (netInfo != null)
                {
                    for (int index = 0; index < netInfo.Length; index++)
                    {
                        if (netInfo[index].GetState() == NetworkInfo.State.Connected)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

    }
}
