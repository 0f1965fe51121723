// Stand-in for DevExpress.Pdf (DevExpress is not served): reading a PDF's pages is handed on to PdfPig;
// page bitmaps come from a plain renderer (the page's images and its text drawn with System.Drawing).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using Pig = UglyToad.PdfPig;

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
		public double Width => Right - Left;
		public double Height => Top - Bottom;
	}

	public class PdfPage
	{
		internal PdfPage(Pig.Content.Page page)
		{
			var box = page.MediaBox.Bounds;
			MediaBox = new PdfRectangle(box.Left, box.Bottom, box.Right, box.Top);
		}

		public PdfRectangle MediaBox { get; }
	}

	public class PdfDocument
	{
		internal PdfDocument(Pig.PdfDocument document)
		{
			Pages = document.GetPages().Select(p => new PdfPage(p)).ToList();
		}

		public IList<PdfPage> Pages { get; }
	}

	public class PdfDocumentProcessor : IDisposable
	{
		private Pig.PdfDocument document;

		public PdfDocument Document { get; private set; }

		public void LoadDocument(Stream stream)
		{
			var ms = new MemoryStream();
			stream.CopyTo(ms);
			CloseDocument();
			document = Pig.PdfDocument.Open(ms.ToArray());
			Document = new PdfDocument(document);
		}

		public void LoadDocument(string path)
		{
			using (var f = File.OpenRead(path))
				LoadDocument(f);
		}

		/// <summary>The page (counted from 1) as a bitmap whose longer side is largestEdgeLength pixels.</summary>
		public Bitmap CreateBitmap(int pageNumber, int largestEdgeLength)
		{
			var box = document.GetPage(pageNumber).MediaBox.Bounds;
			return PdfPigRendering.PdfPageRenderer.Render(document.GetPage(pageNumber), largestEdgeLength / Math.Max(box.Width, box.Height));
		}

		public void CloseDocument()
		{
			document?.Dispose();
			document = null;
			Document = null;
		}

		public void Dispose() => CloseDocument();
	}
}
