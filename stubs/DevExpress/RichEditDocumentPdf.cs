// Stand-in for the DevExpress RichEdit PDF export (DevExpress is not served): a plain renderer that lays the document
// out page after page with PDFsharp: paragraphs wrapped and aligned, tables with their column widths, merged cells and
// borders, inline images, fields (PAGE, NUMPAGES, DOCVARIABLE) worked out, and each page's header and footer.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.XtraPrinting;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace DevExpress.XtraRichEdit.API.Native
{
	internal static class PdfWriter
	{
		/// <summary>Points per document unit (1/300 inch).</summary>
		internal const double Pt = 72.0 / 300.0;

		internal static void Write(Document document, Stream stream, PdfExportOptions options)
		{
			FontFinder.Install();
			var pages = new Layout(document, 0).Run();
			if (pages.Count > 1)
				pages = new Layout(document, pages.Count).Run();

			var pdf = new PdfDocument();
			pdf.Info.Author = options.DocumentOptions.Author ?? "";
			pdf.Info.Creator = options.DocumentOptions.Producer ?? "";
			pdf.Info.Title = options.DocumentOptions.Title ?? "";
			pdf.Info.Subject = options.DocumentOptions.Subject ?? "";
			pdf.Info.Keywords = options.DocumentOptions.Keywords ?? "";
			foreach (var page in pages)
			{
				var pdfPage = pdf.AddPage();
				pdfPage.Width = XUnit.FromPoint(page.Width);
				pdfPage.Height = XUnit.FromPoint(page.Height);
				using (var g = XGraphics.FromPdfPage(pdfPage))
					foreach (var draw in page.Commands)
						draw(g);
			}
			pdf.Save(stream, false);
		}

		private class Page
		{
			internal double Width, Height;
			internal readonly List<Action<XGraphics>> Commands = new List<Action<XGraphics>>();
		}

		private class Item
		{
			internal string Text;
			internal XFont Font;
			internal XBrush Brush;
			internal XImage Image;
			internal double Width, Height;
		}

		private class Line
		{
			internal readonly List<Item> Items = new List<Item>();
			internal double Width, Height;
		}

		private class Layout
		{
			private readonly Document document;
			private readonly int numPages;
			private readonly XGraphics measure;
			private readonly List<Page> pages = new List<Page>();
			private readonly Dictionary<string, XFont> fonts = new Dictionary<string, XFont>();
			private readonly Dictionary<System.Drawing.Image, XImage> images = new Dictionary<System.Drawing.Image, XImage>();
			private Page page;
			private Section section;
			private double y, top, bottom, left, width;
			private int pageNumber;

			internal Layout(Document document, int numPages)
			{
				this.document = document;
				this.numPages = numPages;
				measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
			}

			internal List<Page> Run()
			{
				Section headerSection = null;
				foreach (var s in document.Sections)
				{
					section = s;
					if (page == null || s.StartType != SectionStartType.Continuous)
						NewPage();
					foreach (var block in s.Content.Blocks)
					{
						if (block is Paragraph paragraph)
							FlowParagraph(paragraph);
						else
							FlowTable((Table)block);
					}
				}
				// headers and footers, now the number of pages is known
				for (int i = 0; i < pages.Count; i++)
				{
					pageNumber = i + 1;
					var p = pages[i];
					headerSection = sectionOfPage[i];
					var header = Part(headerSection, true, firstOfSection[i]);
					var footer = Part(headerSection, false, firstOfSection[i]);
					double contentWidth = (headerSection.Page.Width - headerSection.Margins.Left - headerSection.Margins.Right) * Pt;
					if (header != null)
						Render(header.Content, headerSection.Margins.Left * Pt, headerSection.Margins.HeaderOffset * Pt, contentWidth, p.Commands);
					if (footer != null)
					{
						double h = Render(footer.Content, 0, 0, contentWidth, null);
						Render(footer.Content, headerSection.Margins.Left * Pt, p.Height - headerSection.Margins.FooterOffset * Pt - h, contentWidth, p.Commands);
					}
				}
				return pages;
			}

			private readonly List<Section> sectionOfPage = new List<Section>();
			private readonly List<bool> firstOfSection = new List<bool>();

			/// <summary>The header or footer of a page: of its section, else of the sections before it (linked).</summary>
			private SubDocument Part(Section s, bool header, bool firstPage)
			{
				int index = document.Sections.List.IndexOf(s);
				for (int i = index; i >= 0; i--)
				{
					var parts = header ? document.Sections[i].Headers : document.Sections[i].Footers;
					if (s.DifferentFirstPage && firstPage)
						return parts.TryGetValue(HeaderFooterType.First, out var first) ? first : null;
					if (parts.TryGetValue(HeaderFooterType.Primary, out var primary))
						return primary;
				}
				return null;
			}

			private void NewPage()
			{
				bool first = page == null || sectionOfPage[sectionOfPage.Count - 1] != section;
				page = new Page { Width = section.Page.Width * Pt, Height = section.Page.Height * Pt };
				pages.Add(page);
				sectionOfPage.Add(section);
				firstOfSection.Add(first);
				pageNumber = pages.Count;
				left = section.Margins.Left * Pt;
				width = (section.Page.Width - section.Margins.Left - section.Margins.Right) * Pt;
				top = section.Margins.Top * Pt;
				bottom = page.Height - section.Margins.Bottom * Pt;
				var header = Part(section, true, first);
				if (header != null)
					top = Math.Max(top, section.Margins.HeaderOffset * Pt + Render(header.Content, 0, 0, width, null) + 6);
				var footer = Part(section, false, first);
				if (footer != null)
					bottom = Math.Min(bottom, page.Height - section.Margins.FooterOffset * Pt - Render(footer.Content, 0, 0, width, null) - 6);
				y = top;
			}

			private void FlowParagraph(Paragraph paragraph)
			{
				y += paragraph.SpacingBefore * Pt;
				foreach (var line in Lines(paragraph, width))
				{
					if (y + line.Height > bottom && y > top)
						NewPage();
					DrawLine(line, paragraph.Alignment, left, y, width, page.Commands);
					y += line.Height;
				}
				y += paragraph.SpacingAfter * Pt;
			}

			private void FlowTable(Table table)
			{
				var geometry = Measure(table, width);
				for (int r = 0; r < table.RowList.Count; r++)
				{
					if (y + geometry.heights[r] > bottom && y > top)
						NewPage();
					DrawRow(table, r, geometry, left, y, width, page.Commands);
					y += geometry.heights[r];
				}
			}

			/// <summary>Lays a part out at (x, y) within width; draws it when output is given. Returns its height.</summary>
			private double Render(Container container, double x, double y0, double w, List<Action<XGraphics>> output)
			{
				double yy = y0;
				foreach (var block in container.Blocks)
				{
					if (block is Paragraph paragraph)
					{
						yy += paragraph.SpacingBefore * Pt;
						foreach (var line in Lines(paragraph, w))
						{
							if (output != null)
								DrawLine(line, paragraph.Alignment, x, yy, w, output);
							yy += line.Height;
						}
						yy += paragraph.SpacingAfter * Pt;
					}
					else
					{
						var table = (Table)block;
						var geometry = Measure(table, w);
						for (int r = 0; r < table.RowList.Count; r++)
						{
							if (output != null)
								DrawRow(table, r, geometry, x, yy, w, output);
							yy += geometry.heights[r];
						}
					}
				}
				return yy - y0;
			}

			private (double tableWidth, double[] heights) Measure(Table table, double available)
			{
				double tableWidth = TableWidth(table, available);
				var heights = new double[table.RowList.Count];
				for (int r = 0; r < table.RowList.Count; r++)
				{
					var row = table.RowList[r];
					var widths = CellWidths(row, tableWidth);
					double h = 0;
					for (int c = 0; c < row.CellList.Count; c++)
					{
						var cell = row.CellList[c];
						if (cell.VerticalMerge != VerticalMerge.None) continue;
						h = Math.Max(h, CellHeight(cell, widths[c]));
					}
					if (row.HeightType != HeightType.Auto)
						h = row.HeightType == HeightType.Exact ? row.Height * Pt : Math.Max(h, row.Height * Pt);
					heights[r] = Math.Max(h, 1);
				}
				// a cell merged over rows: the last of its rows grows when its text needs more room
				for (int r = 0; r < table.RowList.Count; r++)
				{
					var row = table.RowList[r];
					var widths = CellWidths(row, tableWidth);
					for (int c = 0; c < row.CellList.Count; c++)
					{
						var cell = row.CellList[c];
						if (cell.VerticalMerge != VerticalMerge.Restart) continue;
						int last = Math.Min(table.RowList.Count - 1, r + cell.RowSpan - 1);
						double spanned = Enumerable.Range(r, last - r + 1).Sum(i => heights[i]);
						double need = CellHeight(cell, widths[c]);
						if (need > spanned)
							heights[last] += need - spanned;
					}
				}
				return (tableWidth, heights);
			}

			private double CellHeight(TableCell cell, double cellWidth) =>
				(cell.TopPadding + cell.BottomPadding) * Pt + Render(cell.Content, 0, 0, Math.Max(1, cellWidth - (cell.LeftPadding + cell.RightPadding) * Pt), null);

			private static double TableWidth(Table table, double available) =>
				table.PreferredWidthType == WidthType.Fixed && table.PreferredWidth > 0 ? Math.Min(table.PreferredWidth * Pt, available) : available;

			/// <summary>Each cell's preferred width, the row scaled to the table's width; cells without one get an even share.</summary>
			private static double[] CellWidths(TableRow row, double tableWidth)
			{
				var cells = row.CellList;
				var set = cells.Where(c => c.PreferredWidth > 0).Select(c => (double)c.PreferredWidth).ToList();
				double even = set.Count > 0 ? set.Average() : 1;
				var widths = cells.Select(c => c.PreferredWidth > 0 ? c.PreferredWidth : even * c.ColumnSpan).ToArray();
				double sum = widths.Sum();
				return widths.Select(w => sum > 0 ? w / sum * tableWidth : tableWidth / cells.Count).ToArray();
			}

			private void DrawRow(Table table, int r, (double tableWidth, double[] heights) geometry, double x0, double y0, double available, List<Action<XGraphics>> output)
			{
				var row = table.RowList[r];
				var widths = CellWidths(row, geometry.tableWidth);
				double x = x0;
				if (table.TableAlignment == TableRowAlignment.Center)
					x += (available - geometry.tableWidth) / 2;
				else if (table.TableAlignment == TableRowAlignment.Right)
					x += available - geometry.tableWidth;
				for (int c = 0; c < row.CellList.Count; c++)
				{
					var cell = row.CellList[c];
					double cw = widths[c], ch = geometry.heights[r];
					if (cell.VerticalMerge == VerticalMerge.Restart)
						ch = Enumerable.Range(r, Math.Min(table.RowList.Count, r + cell.RowSpan) - r).Sum(i => geometry.heights[i]);
					if (cell.VerticalMerge != VerticalMerge.Continue)
					{
						double innerWidth = Math.Max(1, cw - (cell.LeftPadding + cell.RightPadding) * Pt);
						double cy = y0 + cell.TopPadding * Pt;
						if (cell.VerticalAlignment != TableCellVerticalAlignment.Top)
						{
							double free = ch - CellHeight(cell, cw);
							cy += cell.VerticalAlignment == TableCellVerticalAlignment.Center ? free / 2 : free;
						}
						Render(cell.Content, x + cell.LeftPadding * Pt, cy, innerWidth, output);
					}
					double cx = x, top0 = y0, bottom0 = y0 + geometry.heights[r];
					if (cell.Borders.Top.LineStyle != BorderLineStyle.None && cell.VerticalMerge != VerticalMerge.Continue)
						output.Add(g => g.DrawLine(new XPen(XColors.Black, 0.5), cx, top0, cx + cw, top0));
					if (cell.Borders.Bottom.LineStyle != BorderLineStyle.None && (cell.VerticalMerge == VerticalMerge.None || IsLastOfMerge(table, r, c)))
						output.Add(g => g.DrawLine(new XPen(XColors.Black, 0.5), cx, bottom0, cx + cw, bottom0));
					if (cell.Borders.Left.LineStyle != BorderLineStyle.None)
						output.Add(g => g.DrawLine(new XPen(XColors.Black, 0.5), cx, top0, cx, bottom0));
					if (cell.Borders.Right.LineStyle != BorderLineStyle.None)
						output.Add(g => g.DrawLine(new XPen(XColors.Black, 0.5), cx + cw, top0, cx + cw, bottom0));
					x += cw;
				}
			}

			private static bool IsLastOfMerge(Table table, int r, int c)
			{
				if (r + 1 >= table.RowList.Count) return true;
				var below = table.RowList[r + 1].CellList;
				return c >= below.Count || below[c].VerticalMerge != VerticalMerge.Continue;
			}

			private void DrawLine(Line line, ParagraphAlignment alignment, double x, double y0, double w, List<Action<XGraphics>> output)
			{
				if (alignment == ParagraphAlignment.Center)
					x += (w - line.Width) / 2;
				else if (alignment == ParagraphAlignment.Right)
					x += w - line.Width;
				foreach (var item in line.Items)
				{
					double ix = x, iy = y0 + line.Height - item.Height;
					if (item.Image != null)
					{
						var image = item.Image;
						double iw = item.Width, ih = item.Height;
						output.Add(g => g.DrawImage(image, ix, iy, iw, ih));
					}
					else if (item.Text.Trim().Length > 0)
					{
						var text = item.Text;
						var font = item.Font;
						var brush = item.Brush;
						output.Add(g => g.DrawString(text, font, brush, ix, iy, XStringFormats.TopLeft));
					}
					x += item.Width;
				}
			}

			/// <summary>The paragraph broken into lines that fit the width; a field stands in as its result.</summary>
			private List<Line> Lines(Paragraph paragraph, double w)
			{
				var lines = new List<Line>();
				var line = new Line();
				var emptyFont = Font(paragraph.FormatAt(0));
				void Close()
				{
					if (line.Items.Count == 0)
						line.Height = emptyFont.GetHeight();
					lines.Add(line);
					line = new Line();
				}
				void Add(Item item)
				{
					if (line.Items.Count > 0 && line.Width + item.Width > w && (item.Image != null || item.Text.Trim().Length > 0))
						Close();
					if (line.Items.Count == 0 && item.Image == null)
					{
						item.Text = item.Text.TrimStart();
						item.Width = item.Text.Length == 0 ? 0 : measure.MeasureString(item.Text, item.Font).Width;
						// a word wider than the line goes over it character by character
						while (item.Width > w && item.Text.Length > 1)
						{
							int n = item.Text.Length - 1;
							while (n > 1 && measure.MeasureString(item.Text.Substring(0, n), item.Font).Width > w) n--;
							var part = new Item { Text = item.Text.Substring(0, n), Font = item.Font, Brush = item.Brush, Height = item.Height };
							part.Width = measure.MeasureString(part.Text, part.Font).Width;
							line.Items.Add(part);
							line.Width = part.Width;
							line.Height = part.Height;
							Close();
							item.Text = item.Text.Substring(n);
							item.Width = measure.MeasureString(item.Text, item.Font).Width;
						}
					}
					line.Items.Add(item);
					line.Width += item.Width;
					line.Height = Math.Max(line.Height, item.Height);
				}

				var glyphs = paragraph.Glyphs;
				int i = 0;
				while (i < glyphs.Count)
				{
					var glyph = glyphs[i];
					if (glyph.Char == '\n')
					{
						if (line.Items.Count == 0) line.Height = Font(glyph.Format).GetHeight();
						Close();
						i++;
						continue;
					}
					if (glyph.Inline is DocumentImage image)
					{
						Add(new Item { Image = XImageOf(image.Image), Width = image.Size.Width * Pt, Height = image.Size.Height * Pt });
						i++;
						continue;
					}
					string text;
					var format = glyph.Format;
					if (glyph.Inline is Field field)
					{
						text = FieldResult(field.Code);
						i++;
					}
					else
					{
						int j = i;
						while (j < glyphs.Count && glyphs[j].Inline == null && glyphs[j].Char != '\n' && glyphs[j].Format.Key == format.Key) j++;
						text = new string(glyphs.Skip(i).Take(j - i).Select(g => g.Char == '\t' ? ' ' : g.Char).ToArray());
						i = j;
					}
					var font = Font(format);
					var brush = new XSolidBrush(XColor.FromArgb(format.Color.ToArgb()));
					foreach (Match word in Regex.Matches(text, @"\S+\s*|\s+"))
						Add(new Item { Text = word.Value, Font = font, Brush = brush, Width = measure.MeasureString(word.Value, font).Width, Height = font.GetHeight() });
				}
				if (line.Items.Count > 0 || lines.Count == 0)
					Close();
				return lines;
			}

			private string FieldResult(string code)
			{
				var parts = (code ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				switch (parts.Length > 0 ? parts[0].ToUpperInvariant() : "")
				{
					case "PAGE": return pageNumber.ToString();
					case "NUMPAGES": return (numPages > 0 ? numPages : pages.Count).ToString();
					default: return "";
				}
			}

			private XFont Font(CharFormat format)
			{
				if (!fonts.TryGetValue(format.Key, out var font))
				{
					var style = format.Bold && format.Italic ? XFontStyleEx.BoldItalic : format.Bold ? XFontStyleEx.Bold : format.Italic ? XFontStyleEx.Italic : XFontStyleEx.Regular;
					fonts[format.Key] = font = new XFont(format.FontName ?? "Calibri", format.Size > 0 ? format.Size : 11, style);
				}
				return font;
			}

			private XImage XImageOf(System.Drawing.Image image)
			{
				if (!images.TryGetValue(image, out var xImage))
				{
					var png = new MemoryStream();
					image.Save(png, ImageFormat.Png);
					png.Position = 0;
					images[image] = xImage = XImage.FromStream(png);
				}
				return xImage;
			}
		}

		/// <summary>Finds TrueType fonts for PDFsharp where it has none of its own (Linux, Mono): the family itself if
		/// installed, else DejaVu or Liberation Sans, else the Segoe WP fonts that ship with PDFsharp.</summary>
		private class FontFinder : IFontResolver
		{
			private const string Fallback = "*SegoeWP";
			private static readonly object Lock = new object();
			private static bool installed;
			private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			private FontFinder()
			{
				foreach (var folder in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts" }
					.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
					foreach (var file in Directory.EnumerateFiles(folder, "*.ttf", SearchOption.AllDirectories))
						if (!files.ContainsKey(Path.GetFileNameWithoutExtension(file)))
							files.Add(Path.GetFileNameWithoutExtension(file), file);
			}

			internal static void Install()
			{
				lock (Lock)
				{
					if (installed) return;
					installed = true;
					if (GlobalFontSettings.FontResolver == null && GlobalFontSettings.FallbackFontResolver == null)
						GlobalFontSettings.FallbackFontResolver = new FontFinder();
				}
			}

			public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
			{
				string suffix = bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : "";
				string liberation = bold && italic ? "-BoldItalic" : bold ? "-Bold" : italic ? "-Italic" : "-Regular";
				foreach (var name in new[] { (familyName ?? "").Replace(" ", "") + liberation, "DejaVuSans" + suffix, "LiberationSans" + liberation })
					if (files.TryGetValue(name, out var file))
						return new FontResolverInfo(file);
				foreach (var name in new[] { "DejaVuSans", "LiberationSans-Regular" })
					if (files.TryGetValue(name, out var file))
						return new FontResolverInfo(file, bold, italic);
				return new FontResolverInfo(bold ? Fallback + "Bold" : Fallback, false, italic);
			}

			public byte[] GetFont(string faceName)
			{
				if (faceName == Fallback) return PdfSharp.WPFonts.FontDataHelper.SegoeWP;
				if (faceName == Fallback + "Bold") return PdfSharp.WPFonts.FontDataHelper.SegoeWPBold;
				return File.ReadAllBytes(faceName);
			}
		}
	}
}
