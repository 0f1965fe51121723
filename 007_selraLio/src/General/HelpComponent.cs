/*
 * Holds a component id, its label and its help text.
 */
namespace _selraLio.General
{
    public class HelpComponent
    {
        public int ComponentId { get; set; }

        public string Label { get; set; }
        public string HelpDescription { get; set; }
    }

}
