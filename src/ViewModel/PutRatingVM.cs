/*
 * Plain data holder for a rating keyed by LogComplainID, with an integer RatingID and free-text
 * notes.
 */
namespace CyvoNor.ViewModel
{
    public class PutRatingVM
    {
        public string LogComplainID { get; set; }
        public int RatingID { get; set; }
        public string RatingBy { get; set; }
        public string RatingNote { get; set; }
        public string CloseNote { get; set; }
    }
}
