using System.Drawing;

namespace _selraLio.Objects
{
    /// <summary>
    /// Contains info about an opened form
    /// </summary>
    public class OpenFormInfo
    {
        /// <summary>
        /// Name of the opened form
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This Tag is a string, so a control's object Tag must be turned into text before it is
        /// stored here.
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Type of the opened form
        /// </summary>
        public string FormType { get; set; }

        /// <summary>
        /// Position of the opened form
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// Size of the opened form
        /// </summary>
        public Size Size { get; set; }
    }
}
