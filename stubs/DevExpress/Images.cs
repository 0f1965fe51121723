// Stand-in for DevExpress.Images (DevExpress is not served): DevExpress's image gallery is not available, so every lookup finds no image.
using System.Drawing;

namespace DevExpress.Images
{
	public class ImageResourceCache
	{
		public static ImageResourceCache Default { get; } = new ImageResourceCache();

		/// <summary>The gallery image at this path ("images/grid/bestfit_16x16.png"): none here, so null.</summary>
		public Image GetImage(string path) => null;
	}
}
