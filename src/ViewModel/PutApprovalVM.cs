/*
 * Plain data holder for an approval update keyed by LogComplainID; approveddate is nullable, so an
 * unset date stays null instead of DateTime.MinValue.
 */
using System;

namespace CyvoNor.ViewModel
{
    public class PutApprovalVM
    {
        public string LogComplainID { get; set; }
        public bool Approved { get; set; }
        public string TipeLog { get; set; }
        public string StatusName { get; set; }

        public string StatusApproval { get; set; }

        public string approvedby { get; set; }
        public DateTime? approveddate { get; set; }
        public string noteapproval { get; set; }
    }
}
