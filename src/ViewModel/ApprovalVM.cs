/*
 * Every field, including the five date and time fields, is a plain string, so any parsing or
 * reformatting is left to the code that displays them.
 */
namespace CyvoNor.ViewModel
{
    /// <summary>
    /// Detail of a complaint waiting for an outstanding or an external approval.
    /// </summary>
    public class ApprovalVM
    {
        public string LogComplainID { get; set; }
        public string RequestBy_Name { get; set; }
        public string Biro { get; set; }
        public string ExtLocation { get; set; }
        public string ComplainDateTime { get; set; }
        public string FollowUpDateTime { get; set; }
        public string CompletedDateTime { get; set; }
        public string ProblemCategoryName { get; set; }
        public string Subject { get; set; }
        public string ProblemDescription { get; set; }
        public string FollowUpBy_Name { get; set; }
        public string TipeLog { get; set; }
        public string AskedBy { get; set; }
        public string TargetDate { get; set; }
        public string ReasonOutstanding { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedDate { get; set; }
    }
}
