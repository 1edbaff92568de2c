/*
 * Internal data holder, usable only inside this assembly, for an account record; besides identity
 * and group strings it carries a string exception_Message, a bool is_newpassword, and imei and
 * FcmToken strings.
 */
namespace CyvoNor.ViewModel
{
    class SignUpVM
    {
        public string employee_id { get; set; }
        public string employee_name { get; set; }
        public string phone { get; set; }
        public string extension { get; set; }
        public string biro { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string group_id { get; set; }
        public string group_name { get; set; }

        public string exception_Message { get; set; }
        public bool is_newpassword { get; set; }
        public string imei { get; set; }
        public string FcmToken { get; set; }
    }
}
