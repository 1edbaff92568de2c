namespace CyvoNor.ViewModel
{
    /// <summary>
    /// One complaint as the log lists, the search results and the complaint screens show it.
    /// ComplainDateTime arrives as M/d/yyyy h:mm:ss tt; names and e-mails arrive encrypted.
    /// </summary>
    public class LogVM
    {
        public string LogComplainID { get; set; }
        public string RequestBy_Email { get; set; }
        public string RequestBy_Name { get; set; }
        public string Subject { get; set; }
        public string ProblemDescription { get; set; }
        public string StatusName { get; set; }
        public string ComplainDateTime { get; set; }
        public string FollowUpDateTime { get; set; }
        public string CompletedDateTime { get; set; }
        public string SolvingTimeText { get; set; }
        public string StatusApproval { get; set; }
        public string JenisApproval { get; set; }
        public string ProblemCategoryName { get; set; }
        public string FollowUpBy_Email { get; set; }
        public string FollowUpBy_Name { get; set; }
        public string AssignBy_Email { get; set; }
        public string CompletedBy_Name { get; set; }
        public string KeyWordAT { get; set; }
        public string ActionTaken { get; set; }
        public string eksternalname { get; set; }
        public string ExtLocation { get; set; }
        public string Phone { get; set; }
        public string PauseOrResume { get; set; }
    }
}
