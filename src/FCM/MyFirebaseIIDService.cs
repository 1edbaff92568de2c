using Android.Util;
using Firebase.Iid;

namespace CyvoNor.FCM
{
    /// <summary>
    /// Receives a new Firebase instance-id token. The token is read from FirebaseInstanceId each time
    /// a complaint is posted, so a refresh only has to read it again.
    /// </summary>
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);
        }
    }
}
