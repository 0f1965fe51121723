// Stand-in for the DevExpress RichEdit OpenDocument export (DevExpress is not served): writes the document as an ODF
// text file in its plainest working form: a zip of mimetype, META-INF/manifest.xml, content.xml (the body: paragraphs
// with their character formatting, tables with merged cells, images, fields) and styles.xml (page size and margins,
// the first section's header and footer).
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Ionic.Zip;

namespace DevExpress.XtraRichEdit.API.Native
{
	internal class OdtWriter
	{
		private const string Office = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";
		private const string StyleNs = "urn:oasis:names:tc:opendocument:xmlns:style:1.0";
		private const string TextNs = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";
		private const string TableNs = "urn:oasis:names:tc:opendocument:xmlns:table:1.0";
		private const string DrawNs = "urn:oasis:names:tc:opendocument:xmlns:drawing:1.0";
		private const string FoNs = "urn:oasis:names:tc:opendocument:xmlns:xsl-fo-compatible:1.0";
		private const string XlinkNs = "http://www.w3.org/1999/xlink";
		private const string SvgNs = "urn:oasis:names:tc:opendocument:xmlns:svg-compatible:1.0";
		private const string ManifestNs = "urn:oasis:names:tc:opendocument:xmlns:manifest:1.0";

		private readonly List<(string path, byte[] data)> pictures;
		private readonly Dictionary<string, string> styles = new Dictionary<string, string>();
		private readonly List<Action<XmlWriter>> styleWriters = new List<Action<XmlWriter>>();
		private readonly string prefix;
		private int tableCount;

		private OdtWriter(string prefix, List<(string, byte[])> pictures)
		{
			this.prefix = prefix;
			this.pictures = pictures;
		}

		internal static void Write(Document document, Stream stream)
		{
			var pictures = new List<(string, byte[])>();
			var content = new OdtWriter("", pictures).Content(document);
			var stylesXml = new OdtWriter("M", pictures).Styles(document);
			// mimetype first and stored, as ODF asks
			using (var zip = new ZipFile { EmitTimesInWindowsFormatWhenSaving = false, EmitTimesInUnixFormatWhenSaving = false })
			{
				zip.AddEntry("mimetype", Encoding.ASCII.GetBytes("application/vnd.oasis.opendocument.text")).CompressionMethod = CompressionMethod.None;
				zip.AddEntry("content.xml", content);
				zip.AddEntry("styles.xml", stylesXml);
				foreach (var (path, data) in pictures)
					zip.AddEntry(path, data);
				zip.AddEntry("META-INF/manifest.xml", Manifest(pictures.Select(p => p.Item1)));
				zip.Save(stream);
			}
		}

		private static byte[] Manifest(IEnumerable<string> pictures) => Xml(w =>
		{
			w.WriteStartElement("manifest", "manifest", ManifestNs);
			w.WriteAttributeString("manifest", "version", ManifestNs, "1.2");
			void File(string path, string type)
			{
				w.WriteStartElement("manifest", "file-entry", ManifestNs);
				w.WriteAttributeString("manifest", "full-path", ManifestNs, path);
				w.WriteAttributeString("manifest", "media-type", ManifestNs, type);
				w.WriteEndElement();
			}
			File("/", "application/vnd.oasis.opendocument.text");
			File("content.xml", "text/xml");
			File("styles.xml", "text/xml");
			foreach (var picture in pictures)
				File(picture, "image/png");
			w.WriteEndElement();
		});

		private static byte[] Xml(Action<XmlWriter> write)
		{
			var buffer = new MemoryStream();
			using (var w = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
			{
				w.WriteStartDocument();
				write(w);
				w.WriteEndDocument();
			}
			return buffer.ToArray();
		}

		private static void Namespaces(XmlWriter w)
		{
			w.WriteAttributeString("xmlns", "office", null, Office);
			w.WriteAttributeString("xmlns", "style", null, StyleNs);
			w.WriteAttributeString("xmlns", "text", null, TextNs);
			w.WriteAttributeString("xmlns", "table", null, TableNs);
			w.WriteAttributeString("xmlns", "draw", null, DrawNs);
			w.WriteAttributeString("xmlns", "fo", null, FoNs);
			w.WriteAttributeString("xmlns", "xlink", null, XlinkNs);
			w.WriteAttributeString("xmlns", "svg", null, SvgNs);
			w.WriteAttributeString("office", "version", Office, "1.2");
		}

		private byte[] Content(Document document)
		{
			// the body first, so that its automatic styles are known
			var body = Xml(w =>
			{
				w.WriteStartElement("office", "document-content", Office);
				Namespaces(w);
				w.WriteStartElement("office", "body", Office);
				w.WriteStartElement("office", "text", Office);
				UserFieldDeclarations(w, document);
				bool firstSection = true;
				foreach (var section in document.Sections)
				{
					Blocks(w, section.Content, !firstSection && section.StartType != SectionStartType.Continuous);
					firstSection = false;
				}
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
			});
			return InsertStyles(body, "office:body");
		}

		private byte[] Styles(Document document)
		{
			var section = document.Sections[0];
			var master = Xml(w =>
			{
				w.WriteStartElement("office", "document-styles", Office);
				Namespaces(w);
				w.WriteStartElement("office", "master-styles", Office);
				w.WriteStartElement("style", "master-page", StyleNs);
				w.WriteAttributeString("style", "name", StyleNs, "Standard");
				w.WriteAttributeString("style", "page-layout-name", StyleNs, "pm1");
				if (section.Headers.TryGetValue(HeaderFooterType.Primary, out var header))
				{
					w.WriteStartElement("style", "header", StyleNs);
					Blocks(w, header.Content, false);
					w.WriteEndElement();
				}
				if (section.Footers.TryGetValue(HeaderFooterType.Primary, out var footer))
				{
					w.WriteStartElement("style", "footer", StyleNs);
					Blocks(w, footer.Content, false);
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
			});
			styleWriters.Insert(0, w =>
			{
				w.WriteStartElement("style", "page-layout", StyleNs);
				w.WriteAttributeString("style", "name", StyleNs, "pm1");
				w.WriteStartElement("style", "page-layout-properties", StyleNs);
				w.WriteAttributeString("fo", "page-width", FoNs, Cm(section.Page.Width));
				w.WriteAttributeString("fo", "page-height", FoNs, Cm(section.Page.Height));
				w.WriteAttributeString("fo", "margin-left", FoNs, Cm(section.Margins.Left));
				w.WriteAttributeString("fo", "margin-right", FoNs, Cm(section.Margins.Right));
				w.WriteAttributeString("fo", "margin-top", FoNs, Cm(section.Margins.HeaderOffset));
				w.WriteAttributeString("fo", "margin-bottom", FoNs, Cm(section.Margins.FooterOffset));
				w.WriteEndElement();
				w.WriteEndElement();
			});
			return InsertStyles(master, "office:master-styles");
		}

		/// <summary>Puts office:automatic-styles, collected while writing, before the given element.</summary>
		private byte[] InsertStyles(byte[] xml, string before)
		{
			var doc = new XmlDocument();
			doc.Load(new MemoryStream(xml));
			var automatic = Xml(w =>
			{
				w.WriteStartElement("office", "automatic-styles", Office);
				foreach (var write in styleWriters)
					write(w);
				w.WriteEndElement();
			});
			var fragment = new XmlDocument();
			fragment.Load(new MemoryStream(automatic));
			var ns = new XmlNamespaceManager(doc.NameTable);
			ns.AddNamespace("office", Office);
			var target = doc.DocumentElement.SelectSingleNode(before, ns);
			doc.DocumentElement.InsertBefore(doc.ImportNode(fragment.DocumentElement, true), target);
			var output = new MemoryStream();
			using (var w = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
				doc.Save(w);
			return output.ToArray();
		}

		private static void UserFieldDeclarations(XmlWriter w, Document document)
		{
			var names = document.Sections.SelectMany(s => s.Content.AllParagraphs()).SelectMany(p => p.Glyphs)
				.Select(g => g.Inline).OfType<Field>().Select(f => VariableName(f.Code)).Where(n => n != null).Distinct().ToList();
			if (names.Count == 0) return;
			w.WriteStartElement("text", "user-field-decls", TextNs);
			foreach (var name in names)
			{
				w.WriteStartElement("text", "user-field-decl", TextNs);
				w.WriteAttributeString("office", "value-type", Office, "string");
				w.WriteAttributeString("office", "string-value", Office, "");
				w.WriteAttributeString("text", "name", TextNs, name);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		private static string VariableName(string code)
		{
			var parts = (code ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return parts.Length > 1 && parts[0].Equals("DOCVARIABLE", StringComparison.OrdinalIgnoreCase) ? parts[1] : null;
		}

		private static string Cm(double documentUnits) => (documentUnits / 300.0 * 2.54).ToString("0.###", CultureInfo.InvariantCulture) + "cm";

		private void Blocks(XmlWriter w, Container container, bool pageBreakBefore)
		{
			foreach (var block in container.Blocks)
			{
				if (block is Paragraph paragraph)
					WriteParagraph(w, paragraph, pageBreakBefore);
				else
					WriteTable(w, (Table)block);
				pageBreakBefore = false;
			}
		}

		private string Style(string family, string key, Action<XmlWriter> properties)
		{
			if (!styles.TryGetValue(family + key, out var name))
			{
				name = prefix + family.Substring(0, 1).ToUpperInvariant() + family.Substring(1, 2) + (styles.Count + 1);
				styles[family + key] = name;
				styleWriters.Add(w =>
				{
					w.WriteStartElement("style", "style", StyleNs);
					w.WriteAttributeString("style", "name", StyleNs, name);
					w.WriteAttributeString("style", "family", StyleNs, family);
					properties(w);
					w.WriteEndElement();
				});
			}
			return name;
		}

		private void WriteParagraph(XmlWriter w, Paragraph paragraph, bool pageBreakBefore)
		{
			var align = paragraph.Alignment == ParagraphAlignment.Center ? "center" : paragraph.Alignment == ParagraphAlignment.Right ? "end"
				: paragraph.Alignment == ParagraphAlignment.Justify ? "justify" : "start";
			var style = Style("paragraph", $"{align}|{paragraph.SpacingBefore}|{paragraph.SpacingAfter}|{pageBreakBefore}", sw =>
			{
				sw.WriteStartElement("style", "paragraph-properties", StyleNs);
				sw.WriteAttributeString("fo", "text-align", FoNs, align);
				sw.WriteAttributeString("fo", "margin-top", FoNs, Cm(paragraph.SpacingBefore));
				sw.WriteAttributeString("fo", "margin-bottom", FoNs, Cm(paragraph.SpacingAfter));
				if (pageBreakBefore)
					sw.WriteAttributeString("fo", "break-before", FoNs, "page");
				sw.WriteEndElement();
			});
			w.WriteStartElement("text", "p", TextNs);
			w.WriteAttributeString("text", "style-name", TextNs, style);
			var glyphs = paragraph.Glyphs;
			int i = 0;
			while (i < glyphs.Count)
			{
				var format = glyphs[i].Format;
				int j = i;
				while (j < glyphs.Count && glyphs[j].Format.Key == format.Key) j++;
				w.WriteStartElement("text", "span", TextNs);
				w.WriteAttributeString("text", "style-name", TextNs, TextStyle(format));
				int spaces = 0;
				for (int k = i; k < j; k++)
				{
					var glyph = glyphs[k];
					if (glyph.Char == ' ' && glyph.Inline == null)
					{
						spaces++;
						continue;
					}
					Spaces(w, ref spaces);
					if (glyph.Inline is Field field) WriteField(w, field);
					else if (glyph.Inline is DocumentImage image) WriteImage(w, image);
					else if (glyph.Char == '\n') w.WriteElementString("text", "line-break", TextNs, null);
					else if (glyph.Char == '\t') w.WriteElementString("text", "tab", TextNs, null);
					else w.WriteString(glyph.Char.ToString());
				}
				Spaces(w, ref spaces);
				w.WriteEndElement();
				i = j;
			}
			w.WriteEndElement();
		}

		/// <summary>One space as it is; more in a row as text:s, which ODF does not collapse.</summary>
		private static void Spaces(XmlWriter w, ref int spaces)
		{
			if (spaces == 0) return;
			w.WriteString(" ");
			if (spaces > 1)
			{
				w.WriteStartElement("text", "s", TextNs);
				w.WriteAttributeString("text", "c", TextNs, (spaces - 1).ToString(CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			spaces = 0;
		}

		private string TextStyle(CharFormat format) => Style("text", format.Key, w =>
		{
			w.WriteStartElement("style", "text-properties", StyleNs);
			w.WriteAttributeString("fo", "font-family", FoNs, format.FontName);
			w.WriteAttributeString("fo", "font-size", FoNs, format.Size.ToString("0.##", CultureInfo.InvariantCulture) + "pt");
			w.WriteAttributeString("fo", "color", FoNs, "#" + (format.Color.ToArgb() & 0xFFFFFF).ToString("x6"));
			if (format.Bold) w.WriteAttributeString("fo", "font-weight", FoNs, "bold");
			if (format.Italic) w.WriteAttributeString("fo", "font-style", FoNs, "italic");
			w.WriteEndElement();
		});

		private static void WriteField(XmlWriter w, Field field)
		{
			var code = (field.Code ?? "").Trim();
			var name = VariableName(code);
			if (code.Equals("PAGE", StringComparison.OrdinalIgnoreCase))
			{
				w.WriteStartElement("text", "page-number", TextNs);
				w.WriteAttributeString("text", "select-page", TextNs, "current");
				w.WriteString("1");
				w.WriteEndElement();
			}
			else if (code.Equals("NUMPAGES", StringComparison.OrdinalIgnoreCase))
			{
				w.WriteStartElement("text", "page-count", TextNs);
				w.WriteString("1");
				w.WriteEndElement();
			}
			else if (name != null)
			{
				w.WriteStartElement("text", "user-field-get", TextNs);
				w.WriteAttributeString("text", "name", TextNs, name);
				w.WriteEndElement();
			}
		}

		private void WriteImage(XmlWriter w, DocumentImage image)
		{
			var png = new MemoryStream();
			image.Image.Save(png, ImageFormat.Png);
			var path = "Pictures/image" + (pictures.Count + 1) + ".png";
			pictures.Add((path, png.ToArray()));
			w.WriteStartElement("draw", "frame", DrawNs);
			w.WriteAttributeString("draw", "name", DrawNs, "Image" + pictures.Count);
			w.WriteAttributeString("text", "anchor-type", TextNs, "as-char");
			w.WriteAttributeString("svg", "width", SvgNs, Cm(image.Size.Width));
			w.WriteAttributeString("svg", "height", SvgNs, Cm(image.Size.Height));
			w.WriteStartElement("draw", "image", DrawNs);
			w.WriteAttributeString("xlink", "href", XlinkNs, path);
			w.WriteAttributeString("xlink", "type", XlinkNs, "simple");
			w.WriteAttributeString("xlink", "show", XlinkNs, "embed");
			w.WriteAttributeString("xlink", "actuate", XlinkNs, "onLoad");
			w.WriteEndElement();
			w.WriteEndElement();
		}

		private void WriteTable(XmlWriter w, Table table)
		{
			int columns = table.RowList.Max(r => r.CellList.Sum(c => c.ColumnSpan));
			var tableStyle = Style("table", $"{table.PreferredWidthType}|{table.PreferredWidth}|{table.TableAlignment}", sw =>
			{
				sw.WriteStartElement("style", "table-properties", StyleNs);
				if (table.PreferredWidthType == WidthType.Fixed && table.PreferredWidth > 0)
					sw.WriteAttributeString("style", "width", StyleNs, Cm(table.PreferredWidth));
				sw.WriteAttributeString("table", "align", TableNs, table.TableAlignment == TableRowAlignment.Center ? "center" : table.TableAlignment == TableRowAlignment.Right ? "right" : "left");
				sw.WriteEndElement();
			});
			w.WriteStartElement("table", "table", TableNs);
			w.WriteAttributeString("table", "name", TableNs, prefix + "Table" + (++tableCount));
			w.WriteAttributeString("table", "style-name", TableNs, tableStyle);
			w.WriteStartElement("table", "table-column", TableNs);
			w.WriteAttributeString("table", "number-columns-repeated", TableNs, columns.ToString(CultureInfo.InvariantCulture));
			w.WriteEndElement();
			foreach (var row in table.RowList)
			{
				w.WriteStartElement("table", "table-row", TableNs);
				int used = 0;
				foreach (var cell in row.CellList)
				{
					if (cell.VerticalMerge == VerticalMerge.Continue)
					{
						for (int k = 0; k < cell.ColumnSpan; k++)
							w.WriteElementString("table", "covered-table-cell", TableNs, null);
						used += cell.ColumnSpan;
						continue;
					}
					w.WriteStartElement("table", "table-cell", TableNs);
					w.WriteAttributeString("table", "style-name", TableNs, CellStyle(cell));
					if (cell.ColumnSpan > 1)
						w.WriteAttributeString("table", "number-columns-spanned", TableNs, cell.ColumnSpan.ToString(CultureInfo.InvariantCulture));
					if (cell.VerticalMerge == VerticalMerge.Restart && cell.RowSpan > 1)
						w.WriteAttributeString("table", "number-rows-spanned", TableNs, cell.RowSpan.ToString(CultureInfo.InvariantCulture));
					w.WriteAttributeString("office", "value-type", Office, "string");
					Blocks(w, cell.Content, false);
					w.WriteEndElement();
					for (int k = 1; k < cell.ColumnSpan; k++)
						w.WriteElementString("table", "covered-table-cell", TableNs, null);
					used += cell.ColumnSpan;
				}
				for (; used < columns; used++)
				{
					w.WriteStartElement("table", "table-cell", TableNs);
					w.WriteElementString("text", "p", TextNs, "");
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		private string CellStyle(TableCell cell)
		{
			string Border(TableCellBorder border) => border.LineStyle == BorderLineStyle.None ? "none" : "0.5pt solid #000000";
			var b = cell.Borders;
			var key = $"{Border(b.Top)}|{Border(b.Bottom)}|{Border(b.Left)}|{Border(b.Right)}|{cell.VerticalAlignment}";
			return Style("table-cell", key, w =>
			{
				w.WriteStartElement("style", "table-cell-properties", StyleNs);
				w.WriteAttributeString("fo", "border-top", FoNs, Border(b.Top));
				w.WriteAttributeString("fo", "border-bottom", FoNs, Border(b.Bottom));
				w.WriteAttributeString("fo", "border-left", FoNs, Border(b.Left));
				w.WriteAttributeString("fo", "border-right", FoNs, Border(b.Right));
				w.WriteAttributeString("style", "vertical-align", StyleNs, cell.VerticalAlignment == TableCellVerticalAlignment.Center ? "middle" : cell.VerticalAlignment == TableCellVerticalAlignment.Bottom ? "bottom" : "top");
				w.WriteEndElement();
			});
		}
	}
}
