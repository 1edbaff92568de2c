/*
 * Checks an email string against Android's built-in email address pattern.
 */
using Android.Util;

namespace CyvoNor.Helpers
{
    class EmailValidity
    {
        public static bool isValidEmail(string email)
        {
            return Patterns.EmailAddress.Matcher(email).Matches();
        }


    }
}
