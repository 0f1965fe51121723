// Stand-in for DevExpress.Pdf (DevExpress is not served): the geometry types the code calls.
namespace DevExpress.Pdf
{
	public class PdfPoint
	{
		public PdfPoint(double x, double y) { X = x; Y = y; }
		public double X { get; }
		public double Y { get; }
	}

	public class PdfRectangle
	{
		public PdfRectangle(double left, double bottom, double right, double top)
		{
			Left = left; Bottom = bottom; Right = right; Top = top;
		}
		public double Left { get; }
		public double Bottom { get; }
		public double Right { get; }
		public double Top { get; }
	}
}
