/*
 * Plain holder of five settable string properties, with no logic or validation.
 */
namespace _ixsaZo.Views
{
    public class Field
    {
        public string Source { get; set; }
        public string Control { get; set; }
        public string Caption { get; set; }
        public string Name { get; set; }
        public string LimitToList { get; set; }   
    }
}
