using System;

namespace CyvoNor.ViewModel
{
    /// <summary>
    /// One holiday: its date and what it is.
    /// </summary>
    public class HariLibur
    {
        public DateTime Tanggal { get; set; }
        public string KeteranganHariLibur { get; set; }
    }
}
