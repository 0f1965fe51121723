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
			return PdfPageRenderer.Render(document.GetPage(pageNumber), largestEdgeLength / Math.Max(box.Width, box.Height));
		}

		public void CloseDocument()
		{
			document?.Dispose();
			document = null;
			Document = null;
		}

		public void Dispose() => CloseDocument();
	}

	/// <summary>A plain page renderer: white paper, the page's images where System.Drawing can decode them, and its text in a plain font.</summary>
	internal static class PdfPageRenderer
	{
		public static Bitmap Render(Pig.Content.Page page, double scale)
		{
			var box = page.MediaBox.Bounds;
			int width = Math.Max(1, (int)Math.Ceiling(box.Width * scale));
			int height = Math.Max(1, (int)Math.Ceiling(box.Height * scale));
			Func<double, float> px = x => (float)((x - box.Left) * scale);
			Func<double, float> py = y => (float)((box.Top - y) * scale);

			var bitmap = new Bitmap(width, height);
			using (var g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				foreach (var image in page.GetImages())
				{
					byte[] bytes;
					if (!image.TryGetPng(out bytes))
						bytes = image.RawBytes.ToArray();
					try
					{
						using (var ms = new MemoryStream(bytes))
						using (var img = Image.FromStream(ms))
						{
							var r = image.Bounds;
							g.DrawImage(img, px(r.Left), py(r.Top), (float)(r.Width * scale), (float)(r.Height * scale));
						}
					}
					catch (ArgumentException)
					{
						// an image in a form System.Drawing can't decode is left out
					}
				}
				foreach (var letter in page.Letters)
				{
					if (string.IsNullOrWhiteSpace(letter.Value))
						continue;
					float size = (float)Math.Max(1, letter.PointSize * scale);
					using (var font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
						g.DrawString(letter.Value, font, Brushes.Black, px(letter.StartBaseLine.X), py(letter.StartBaseLine.Y) - size);
				}
			}
			return bitmap;
		}
	}
}
