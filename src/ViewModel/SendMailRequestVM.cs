/*
 * Plain data holder for a mail request in which every field is a string, including any attachment
 * carried in filecontent together with filename.
 */
using System.Net.Mail;

namespace CyvoNor.ViewModel
{
    public class SendMailRequestVM
    {
        public string recipient { get;set;}
        public string cc { get; set; }
        public string replyto { get; set; }
        public string subject { get; set; }
        public string body { get; set; }
        public string filecontent { get; set; }
        public string filename { get; set; }

    }
}
