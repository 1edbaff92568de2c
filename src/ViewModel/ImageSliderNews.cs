using System.Collections.Generic;

namespace CyvoNor.ViewModel
{
    /// <summary>
    /// The home slider's current set: its code and the images' bytes.
    /// </summary>
    public class ImageSliderNews
    {
        public int ImageCode { get; set; }
        public List<byte[]> Images { get; set; }
    }
}
