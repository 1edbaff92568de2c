namespace CyvoNor.ViewModel
{
    /// <summary>
    /// Asks for one reporter's complaints: email is encrypted, status optional.
    /// </summary>
    public class GetLogDataVM
    {
        public string email { get; set; }
        public string status { get; set; }
    }
}
