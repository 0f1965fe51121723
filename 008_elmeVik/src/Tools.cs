using System.Drawing;

namespace _elmeVik.Tools
{
    /// <summary>
    /// Image helpers.
    /// </summary>
    public static class ImageTools
    {
        /// <summary>
        /// A copy of the image scaled to width x height pixels.
        /// </summary>
        public static Image Resize(this Image image, int width, int height)
        {
            return new Bitmap(image, width, height);
        }
    }
}
