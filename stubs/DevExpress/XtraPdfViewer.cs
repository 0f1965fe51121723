// Stand-in for DevExpress.XtraPdfViewer (DevExpress is not served): the PDF viewer shows the pages drawn by the plain page renderer
// of DevExpress.Pdf (PdfPig for reading), one under the other in a scrolling document view; its text comes from PdfPig.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pig = UglyToad.PdfPig;

namespace DevExpress.DocumentView.Controls
{
	/// <summary>What the document view draws with.</summary>
	public class PrintControlInfo
	{
		private Font textFont = new Font(FontFamily.GenericSansSerif, 9f);

		internal Font TextFont => textFont;
	}

	/// <summary>The document view: the page images one under the other, each with its page number, on the preview background.</summary>
	public class DocumentViewerBase : ScrollableControl
	{
		private const int Gap = 10;

		internal List<Image> Pages { get; } = new List<Image>();

		protected PrintControlInfo ControlInfo { get; } = new PrintControlInfo();

		public DocumentViewerBase()
		{
			AutoScroll = true;
			DoubleBuffered = true;
			DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += (s, e) => Invalidate();
		}

		internal void SetPages(IEnumerable<Image> pages)
		{
			Pages.ForEach(p => p.Dispose());
			Pages.Clear();
			Pages.AddRange(pages);
			AutoScrollMinSize = new Size(Pages.Select(p => p.Width).DefaultIfEmpty(0).Max() + 2 * Gap, Pages.Sum(p => p.Height + ControlInfo.TextFont.Height + 2 * Gap));
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var back = DevExpress.Skins.SkinManager.GetSkinElement(DevExpress.Skins.SkinProductId.Printing, DevExpress.LookAndFeel.UserLookAndFeel.Default, "PreviewBackground").Color.BackColor;
			e.Graphics.Clear(back.IsEmpty ? SystemColors.AppWorkspace : back);
			e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			int y = Gap;
			for (int i = 0; i < Pages.Count; i++)
			{
				e.Graphics.DrawImage(Pages[i], Gap, y, Pages[i].Width, Pages[i].Height);
				y += Pages[i].Height;
				TextRenderer.DrawText(e.Graphics, (i + 1) + " / " + Pages.Count, ControlInfo.TextFont, new Point(Gap, y), Color.Black);
				y += ControlInfo.TextFont.Height + Gap;
			}
			base.OnPaint(e);
		}
	}
}

namespace DevExpress.XtraPdfViewer
{
	public class PdfSelectionContent
	{
		internal PdfSelectionContent(string text) { Text = text; }
		public string Text { get; }
	}

	public class PdfViewer : UserControl
	{
		private const int ScreenDpi = 96;
		private byte[] document;
		private bool allSelected;

		public PdfViewer()
		{
			Controls.Add(new DocumentView.Controls.DocumentViewerBase { Name = "PrintControl", Dock = DockStyle.Fill });
		}

		private DocumentView.Controls.DocumentViewerBase PrintControl => (DocumentView.Controls.DocumentViewerBase)Controls["PrintControl"];

		public int PageCount { get; private set; }

		public void LoadDocument(Stream stream)
		{
			var ms = new MemoryStream();
			stream.CopyTo(ms);
			document = ms.ToArray();
			allSelected = false;
			using (var pdf = Pig.PdfDocument.Open(document))
			{
				PageCount = pdf.NumberOfPages;
				PrintControl.SetPages(pdf.GetPages().Select(p => (Image)PdfPigRendering.PdfPageRenderer.Render(p, ScreenDpi / 72.0)).ToList());
			}
		}

		public void LoadDocument(string path)
		{
			using (var f = File.OpenRead(path))
				LoadDocument(f);
		}

		public void CloseDocument()
		{
			document = null;
			PageCount = 0;
			PrintControl.SetPages(new Image[0]);
		}

		public void SelectAllText() => allSelected = document != null;

		public PdfSelectionContent GetSelectionContent()
		{
			if (!allSelected)
				return new PdfSelectionContent("");
			using (var pdf = Pig.PdfDocument.Open(document))
				return new PdfSelectionContent(string.Join(Environment.NewLine, pdf.GetPages().Select(p => p.Text)));
		}

		/// <summary>All pages as one multi-page TIFF (uncompressed RGB), each page drawn pageWidthInPixels wide.</summary>
		public void CreateTiff(Stream stream, int pageWidthInPixels)
		{
			using (var pdf = Pig.PdfDocument.Open(document))
			{
				var pages = pdf.GetPages().Select(p => PdfPigRendering.PdfPageRenderer.Render(p, pageWidthInPixels / p.MediaBox.Bounds.Width)).ToList();
				try
				{
					WriteTiff(stream, pages);
				}
				finally
				{
					pages.ForEach(p => p.Dispose());
				}
			}
		}

		/// <summary>A baseline TIFF with one image file directory per page (System.Drawing under Mono cannot add frames to a TIFF).</summary>
		private static void WriteTiff(Stream stream, List<Bitmap> pages)
		{
			var w = new BinaryWriter(stream);
			long start = stream.Position;
			w.Write((byte)'I'); w.Write((byte)'I'); w.Write((short)42);
			long nextIfdPointer = stream.Position;
			w.Write(0);
			foreach (var page in pages)
			{
				int width = page.Width, height = page.Height;
				var pixels = new byte[width * height * 3];
				var data = page.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				var row = new byte[data.Stride];
				for (int y = 0; y < height; y++)
				{
					System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, data.Stride);
					for (int x = 0; x < width; x++)
					{
						pixels[(y * width + x) * 3] = row[x * 3 + 2];
						pixels[(y * width + x) * 3 + 1] = row[x * 3 + 1];
						pixels[(y * width + x) * 3 + 2] = row[x * 3];
					}
				}
				page.UnlockBits(data);

				long pixelOffset = stream.Position;
				w.Write(pixels);
				long bitsPerSampleOffset = stream.Position;
				w.Write((short)8); w.Write((short)8); w.Write((short)8);
				if (stream.Position % 2 == 1) w.Write((byte)0);

				long ifd = stream.Position;
				stream.Position = nextIfdPointer;
				w.Write((int)(ifd - start));
				stream.Position = ifd;
				var entries = new (short tag, short type, int count, int value)[]
				{
					(256, 4, 1, width), (257, 4, 1, height), (258, 3, 3, (int)(bitsPerSampleOffset - start)), (259, 3, 1, 1), (262, 3, 1, 2),
					(273, 4, 1, (int)(pixelOffset - start)), (277, 3, 1, 3), (278, 4, 1, height), (279, 4, 1, pixels.Length), (284, 3, 1, 1),
				};
				w.Write((short)entries.Length);
				foreach (var e in entries)
				{
					w.Write(e.tag); w.Write(e.type); w.Write(e.count);
					if (e.type == 3 && e.count == 1) { w.Write((short)e.value); w.Write((short)0); }
					else w.Write(e.value);
				}
				nextIfdPointer = stream.Position;
				w.Write(0);
			}
			w.Flush();
		}
	}
}
