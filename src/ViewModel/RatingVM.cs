/*
 * Plain data holder for one row shown for rating; every date and the solving time are carried as
 * preformatted strings, so no parsing happens here.
 */
namespace CyvoNor.ViewModel
{
    public class RatingVM
    {
        public string LogComplainID { get; set; }
        public string RequestBy_Email { get; set; }
        public string RequestBy_Name { get; set; }
        public string Biro { get; set; }
        public string ExtLocation { get; set; }
        public string ComplainDateTime { get; set; }
        public string FollowUpDateTime { get; set; }
        public string CompletedDateTime { get; set; }
        public string SolvingTimeText { get; set; }
        public string ProblemCategoryName { get; set; }
        public string Subject { get; set; }
        public string ProblemDescription { get; set; }
        public string FollowUpBy_Name { get; set; }
        public string CompletedBy_Name { get; set; }
        public string eksternalname { get; set; }

        public string KeyWordAT { get; set; }
        public string ActionTaken { get; set; }
        /// <summary>
        /// Nullable, so a row with no rating yet can be told apart from a rating whose ID is 0.
        /// </summary>
        public int? RatingID { get; set; }


    }
}
