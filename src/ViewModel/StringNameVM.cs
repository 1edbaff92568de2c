/*
 * Wraps a single string in string_Name so one value can travel as an object.
 */
namespace CyvoNor.ViewModel
{
    public class StringNameVM
    {
        public string string_Name { get; set; }
    }
}
