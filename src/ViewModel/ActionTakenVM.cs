namespace CyvoNor.ViewModel
{
    /// <summary>
    /// One entry of the problem and action-taken directory. Every field travels as a string.
    /// </summary>
    public class ActionTakenVM
    {
        public string Pk_MsDirectoryAT_ID { get; set; }
        public string Keyword { get; set; }
        public string ActionTaken { get; set; }
        public string ProblemCategoryName { get; set; }
        public string CategoryProblem_ID { get; set; }
        public string Fk_TipeDataID { get; set; }
    }
}
