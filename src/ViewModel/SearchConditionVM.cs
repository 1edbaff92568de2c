/*
 * Plain search filter; Helper.CheckComplainStatus sends it as JSON with only Keyword set.
 */
namespace CyvoNor.ViewModel
{
    public class SearchConditionVM
    {
        public string SearchBy { get; set; }
        public string Keyword { get; set; }
        public string Status { get; set; }
        public string Kategori { get; set; }
        public string JenisLog { get; set; }
    }
}
