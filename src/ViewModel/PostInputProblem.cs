/*
 * Unlike the other view models it lives in the CyvoNor namespace. Its two date fields are DateTime
 * rather than strings, so Json.NET serializes them in its own date format instead of passing
 * preformatted text.
 */
using System;

namespace CyvoNor
{
    /// <summary>
    /// A new problem (Fk_TipeDataID "1") or request ("2") as the input forms post it.
    /// </summary>
    public class PostInputProblem
    {
        public string Fk_TipeDataID { get; set; }
        public string RequestBy_Email { get; set; }
        public string RequestBy_Name { get; set; }
        public int Fk_RequestViaID { get; set; }
        public DateTime ComplainDateTime { get; set; }
        public string Subject { get; set; }
        public string ProblemDescription { get; set; }
        public int StatusID { get; set; }
        public string StatusName { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public string ProblemCategoryName { get; set; }
        public string FcmToken { get; set; }
    }
}
