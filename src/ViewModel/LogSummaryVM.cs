namespace CyvoNor.ViewModel
{
    /// <summary>
    /// Complaint counts by type (problem, request) and status for the home dashboard.
    /// </summary>
    public class LogSummaryVM
    {
        public int ProbUnCompletedCount { get; set; }
        public int ProbInProgressCount { get; set; }
        public int ProbCompletedCount { get; set; }
        public int ReqUnCompletedCount { get; set; }
        public int ReqInProgressCount { get; set; }
        public int ReqCompletedCount { get; set; }
    }
}
