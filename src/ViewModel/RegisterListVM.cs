/*
 * Plain data holder for one registered-user row, pairing email and employee name with group
 * details and a Status string.
 */
namespace CyvoNor.ViewModel
{
    public class RegisterListVM
    {
        public string email { get; set; }
        public string employee_name { get; set; }
        public string group_id { get; set; }
        public string group_name { get; set; }
        public string group_description { get; set; }
        public string Status { get; set; }

    }
}
