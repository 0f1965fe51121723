// Stand-in for DevExpress.XtraRichEdit's RichEditDocumentServer (DevExpress is not served): a plain document of sections
// and paragraphs; .docx files are read and written with DocumentFormat.OpenXml, MERGEFIELDs are filled from a DataTable
// (mail merge), and PDF export hands the paragraphs to the EO.Pdf stand-in's plain HTML renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Drawing.Printing;
using DevExpress.Office;
using DevExpress.XtraRichEdit.API.Native;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace DevExpress.Office
{
	public enum DocumentUnit { Document, Inch, Millimeter, Centimeter, Point }
}

namespace DevExpress.Drawing.Printing
{
	public enum DXPaperKind { Custom = 0, Letter = 1, Legal = 5, A3 = 8, A4 = 9, A5 = 11 }
}

namespace DevExpress.XtraRichEdit
{
	public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml }

	public class RichEditMailMergeOptions
	{
		/// <summary>A DataTable (or DataView) whose rows are merged, one copy of the document each.</summary>
		public object DataSource { get; set; }
	}

	public class RichEditDocumentServerOptions
	{
		public RichEditMailMergeOptions MailMerge { get; } = new RichEditMailMergeOptions();
	}

	public class RichEditDocumentServer : IDisposable
	{
		public Document Document { get; private set; } = new Document();

		public RichEditDocumentServerOptions Options { get; } = new RichEditDocumentServerOptions();

		public void LoadDocument(string fileName)
		{
			string ext = Path.GetExtension(fileName).ToLowerInvariant();
			DocumentFormat format = ext == ".docx" ? DocumentFormat.OpenXml : ext == ".htm" || ext == ".html" ? DocumentFormat.Html : DocumentFormat.PlainText;
			using (var stream = File.OpenRead(fileName))
				LoadDocument(stream, format);
		}

		public void LoadDocument(Stream stream, DocumentFormat format)
		{
			Document = new Document();
			switch (format)
			{
				case DocumentFormat.OpenXml:
					Document.ReadDocx(stream);
					break;
				case DocumentFormat.Html:
					Document.AppendHtmlText(new StreamReader(stream).ReadToEnd());
					break;
				default:
					foreach (var line in new StreamReader(stream).ReadToEnd().Replace("\r\n", "\n").Split('\n'))
						Document.Sections.Last().Paragraphs.Add(new DocumentParagraph { Segments = { new Segment { Text = line } } });
					break;
			}
		}

		public MailMergeOptions CreateMailMergeOptions() => new MailMergeOptions();

		/// <summary>Writes one copy of the document per data row, its MERGEFIELDs filled with the row's columns.</summary>
		public void MailMerge(MailMergeOptions options, Stream targetStream, DocumentFormat format)
		{
			object source = Options.MailMerge.DataSource;
			IEnumerable<DataRow> rows = source is DataTable table ? table.Rows.Cast<DataRow>()
				: source is DataView view ? view.Cast<DataRowView>().Select(v => v.Row)
				: Enumerable.Empty<DataRow>();

			var merged = new Document();
			merged.Sections.Clear();
			foreach (DataRow row in rows)
			{
				foreach (Section section in Document.Sections)
				{
					if (options.MergeMode == MergeMode.NewSection || merged.Sections.Count == 0)
						merged.Sections.Add(section.CopySettings(merged));
					foreach (DocumentParagraph paragraph in section.Paragraphs)
						merged.Sections.Last().Paragraphs.Add(paragraph.Merge(row));
				}
			}
			if (merged.Sections.Count == 0)
				merged.Sections.Add(new Section(merged));

			switch (format)
			{
				case DocumentFormat.OpenXml:
					merged.WriteDocx(targetStream);
					break;
				case DocumentFormat.Html:
					WriteText(targetStream, string.Concat(merged.Sections.Select(s => s.ToHtml())));
					break;
				default:
					WriteText(targetStream, merged.Text);
					break;
			}
		}

		/// <summary>Each section starts on a new page of its own size and margins.</summary>
		public void ExportToPdf(Stream stream)
		{
			var pdf = new EO.Pdf.PdfDocument();
			lock (RenderLock)
			{
				var options = EO.Pdf.HtmlToPdf.Options;
				SizeF pageSize = options.PageSize;
				RectangleF outputArea = options.OutputArea;
				string header = options.HeaderHtmlFormat, footer = options.FooterHtmlFormat;
				try
				{
					options.HeaderHtmlFormat = "";
					options.FooterHtmlFormat = "";
					foreach (Section section in Document.Sections)
					{
						float inch = 72f;
						options.PageSize = new SizeF(section.Page.WidthPt / inch, section.Page.HeightPt / inch);
						options.OutputArea = new RectangleF(section.Margins.LeftPt / inch, section.Margins.TopPt / inch,
							(section.Page.WidthPt - section.Margins.LeftPt - section.Margins.RightPt) / inch,
							(section.Page.HeightPt - section.Margins.TopPt - section.Margins.BottomPt) / inch);
						EO.Pdf.HtmlToPdf.ConvertHtml("<html><body>" + section.ToHtml() + "</body></html>", pdf);
					}
				}
				finally
				{
					options.PageSize = pageSize;
					options.OutputArea = outputArea;
					options.HeaderHtmlFormat = header;
					options.FooterHtmlFormat = footer;
				}
			}
			pdf.Save(stream);
		}

		public void Dispose() { }

		private static readonly object RenderLock = new object();

		private static void WriteText(Stream stream, string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}

namespace DevExpress.XtraRichEdit.API.Native
{
	public enum MergeMode { NewParagraph, NewSection, JoinTables }

	public class MailMergeOptions
	{
		public MergeMode MergeMode { get; set; } = MergeMode.NewParagraph;
	}

	/// <summary>A piece of a paragraph: text, or a merge field named Field.</summary>
	internal class Segment
	{
		public string Text = "";
		public string Field;
	}

	internal class DocumentParagraph
	{
		public List<Segment> Segments = new List<Segment>();
		/// <summary>HTML appended as it is; its text is the paragraph's text.</summary>
		public string Html;

		public string Text => Html != null ? HtmlToText(Html) : string.Concat(Segments.Select(s => s.Field != null ? "«" + s.Field + "»" : s.Text));

		public DocumentParagraph Merge(DataRow row) => new DocumentParagraph
		{
			Html = Html,
			Segments = Segments.Select(s => s.Field == null ? s
				: new Segment { Text = row.Table.Columns.Contains(s.Field) && row[s.Field] != DBNull.Value ? Convert.ToString(row[s.Field]) : "" }).ToList()
		};

		public string ToHtml() => Html ?? "<p>" + (Text.Length == 0 ? "&nbsp;" : WebUtility.HtmlEncode(Text).Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;").Replace("\n", "<br>")) + "</p>";

		internal static string HtmlToText(string html)
		{
			html = Regex.Replace(html ?? "", @"<(head|style|script)\b.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			html = Regex.Replace(html, @"\r?\n", " ");
			html = Regex.Replace(html, @"<br\s*/?>|</p>|</div>|</tr>|</li>|</h\d>", "\n", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, "<[^>]*>", "");
			return WebUtility.HtmlDecode(html).Trim('\n').Replace("\n", "\r\n");
		}
	}

	public partial class Document
	{
		public Document()
		{
			Sections = new SectionCollection();
			Sections.Add(new Section(this));
		}

		public DocumentUnit Unit { get; set; } = DocumentUnit.Document;

		public SectionCollection Sections { get; }

		/// <summary>The paragraphs' text, one line each.</summary>
		public string Text => string.Join("\r\n", Sections.SelectMany(s => s.Paragraphs).Select(p => p.Text));

		public void AppendHtmlText(string htmlText)
		{
			Sections.Last().Paragraphs.Add(new DocumentParagraph { Html = htmlText ?? "" });
		}

		/// <summary>Points per unit of Unit.</summary>
		internal float PointsPerUnit
		{
			get
			{
				switch (Unit)
				{
					case DocumentUnit.Inch: return 72f;
					case DocumentUnit.Millimeter: return 72f / 25.4f;
					case DocumentUnit.Centimeter: return 72f / 2.54f;
					case DocumentUnit.Point: return 1f;
					default: return 72f / 300f;
				}
			}
		}

		private static readonly Regex MergeField = new Regex(@"^\s*MERGEFIELD\s+(?:""([^""]+)""|(\S+))", RegexOptions.IgnoreCase);

		private static string FieldName(string instruction)
		{
			var m = MergeField.Match(instruction ?? "");
			return m.Success ? (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : null;
		}

		internal void ReadDocx(Stream stream)
		{
			Sections.Clear();
			var copy = new MemoryStream();
			stream.CopyTo(copy);
			copy.Position = 0;
			using (var docx = WordprocessingDocument.Open(copy, false))
			{
				W.Body body = docx.MainDocumentPart.Document.Body;
				var section = new Section(this);
				Sections.Add(section);
				foreach (W.Paragraph p in body.Descendants<W.Paragraph>())
				{
					section.Paragraphs.Add(ReadParagraph(p));
					W.SectionProperties breakProperties = p.ParagraphProperties?.SectionProperties;
					if (breakProperties != null)
					{
						section.Read(breakProperties);
						section = new Section(this);
						Sections.Add(section);
					}
				}
				W.SectionProperties last = body.Elements<W.SectionProperties>().LastOrDefault();
				if (last != null)
					section.Read(last);
			}
		}

		private static DocumentParagraph ReadParagraph(W.Paragraph p)
		{
			var paragraph = new DocumentParagraph();
			// complex fields: begin, instruction text, separate, shown result, end
			int depth = 0;
			var instruction = new StringBuilder();
			bool inResult = false, skipResult = false;
			foreach (var element in p.Descendants())
			{
				if (element is W.SimpleField simple)
				{
					string name = FieldName(simple.Instruction?.Value);
					if (name != null)
						paragraph.Segments.Add(new Segment { Field = name });
					else
						paragraph.Segments.Add(new Segment { Text = simple.InnerText });
				}
				else if (element.Ancestors<W.SimpleField>().Any())
				{
					continue;
				}
				else if (element is W.FieldChar fieldChar)
				{
					var type = fieldChar.FieldCharType?.Value;
					if (type == W.FieldCharValues.Begin)
					{
						depth++;
						instruction.Clear();
						inResult = false;
					}
					else if (type == W.FieldCharValues.Separate)
					{
						inResult = true;
						string name = FieldName(instruction.ToString());
						skipResult = name != null;
						if (name != null)
							paragraph.Segments.Add(new Segment { Field = name });
					}
					else if (type == W.FieldCharValues.End)
					{
						if (!inResult)
						{
							string name = FieldName(instruction.ToString());
							if (name != null)
								paragraph.Segments.Add(new Segment { Field = name });
						}
						depth = Math.Max(0, depth - 1);
						inResult = false;
						skipResult = false;
					}
				}
				else if (element is W.FieldCode code)
				{
					instruction.Append(code.Text);
				}
				else if (element is W.Text text)
				{
					if (depth == 0 || (inResult && !skipResult))
						paragraph.Segments.Add(new Segment { Text = text.Text });
				}
				else if (element is W.TabChar)
				{
					if (depth == 0 || (inResult && !skipResult))
						paragraph.Segments.Add(new Segment { Text = "\t" });
				}
				else if (element is W.Break)
				{
					if (depth == 0 || (inResult && !skipResult))
						paragraph.Segments.Add(new Segment { Text = "\n" });
				}
			}
			return paragraph;
		}

		internal void WriteDocx(Stream stream)
		{
			var memory = new MemoryStream();
			using (var docx = WordprocessingDocument.Create(memory, global::DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
			{
				var main = docx.AddMainDocumentPart();
				var body = new W.Body();
				for (int i = 0; i < Sections.Count; i++)
				{
					Section section = Sections[i];
					var paragraphs = section.Paragraphs.Count > 0 ? section.Paragraphs : new List<DocumentParagraph> { new DocumentParagraph() };
					for (int j = 0; j < paragraphs.Count; j++)
					{
						var p = new W.Paragraph();
						if (i < Sections.Count - 1 && j == paragraphs.Count - 1)
							p.Append(new W.ParagraphProperties(section.Write()));
						foreach (Segment segment in paragraphs[j].Html != null ? new List<Segment> { new Segment { Text = paragraphs[j].Text } } : paragraphs[j].Segments)
						{
							var run = new W.Run(new W.Text(segment.Field != null ? "«" + segment.Field + "»" : segment.Text) { Space = global::DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
							if (segment.Field != null)
								p.Append(new W.SimpleField(run) { Instruction = " MERGEFIELD " + segment.Field + " " });
							else
								p.Append(run);
						}
						body.Append(p);
					}
				}
				body.Append(Sections.Last().Write());
				main.Document = new W.Document(body);
			}
			memory.Position = 0;
			memory.CopyTo(stream);
		}
	}

	public class SectionCollection : IEnumerable<Section>
	{
		private readonly List<Section> _sections = new List<Section>();

		public Section this[int index] => _sections[index];

		public int Count => _sections.Count;

		internal void Add(Section section) => _sections.Add(section);

		internal void Clear() => _sections.Clear();

		public IEnumerator<Section> GetEnumerator() => _sections.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Section
	{
		private const float TwipsPerPoint = 20f;

		internal Section(Document document)
		{
			Page = new SectionPage(document);
			Margins = new SectionMargins(document);
		}

		public SectionPage Page { get; }

		public SectionMargins Margins { get; }

		internal List<DocumentParagraph> Paragraphs { get; } = new List<DocumentParagraph>();

		internal string ToHtml() => string.Concat(Paragraphs.Select(p => p.ToHtml()));

		internal Section CopySettings(Document document)
		{
			var copy = new Section(document);
			copy.Page.WidthPt = Page.WidthPt;
			copy.Page.HeightPt = Page.HeightPt;
			copy.Margins.LeftPt = Margins.LeftPt;
			copy.Margins.RightPt = Margins.RightPt;
			copy.Margins.TopPt = Margins.TopPt;
			copy.Margins.BottomPt = Margins.BottomPt;
			return copy;
		}

		internal void Read(W.SectionProperties properties)
		{
			var size = properties.GetFirstChild<W.PageSize>();
			if (size?.Width != null) Page.WidthPt = size.Width.Value / TwipsPerPoint;
			if (size?.Height != null) Page.HeightPt = size.Height.Value / TwipsPerPoint;
			var margin = properties.GetFirstChild<W.PageMargin>();
			if (margin?.Left != null) Margins.LeftPt = margin.Left.Value / TwipsPerPoint;
			if (margin?.Right != null) Margins.RightPt = margin.Right.Value / TwipsPerPoint;
			if (margin?.Top != null) Margins.TopPt = Math.Abs(margin.Top.Value) / TwipsPerPoint;
			if (margin?.Bottom != null) Margins.BottomPt = Math.Abs(margin.Bottom.Value) / TwipsPerPoint;
		}

		internal W.SectionProperties Write() => new W.SectionProperties(
			new W.PageSize { Width = (uint)(Page.WidthPt * TwipsPerPoint), Height = (uint)(Page.HeightPt * TwipsPerPoint) },
			new W.PageMargin
			{
				Left = (uint)(Margins.LeftPt * TwipsPerPoint), Right = (uint)(Margins.RightPt * TwipsPerPoint),
				Top = (int)(Margins.TopPt * TwipsPerPoint), Bottom = (int)(Margins.BottomPt * TwipsPerPoint)
			});
	}

	/// <summary>Sizes in the document's Unit.</summary>
	public class SectionPage
	{
		private readonly Document _document;
		private DXPaperKind _paperKind = DXPaperKind.Letter;

		internal SectionPage(Document document) { _document = document; }

		internal float WidthPt = 612f, HeightPt = 792f;

		public DXPaperKind PaperKind
		{
			get => _paperKind;
			set
			{
				_paperKind = value;
				switch (value)
				{
					case DXPaperKind.A3: WidthPt = 842f; HeightPt = 1191f; break;
					case DXPaperKind.A4: WidthPt = 595f; HeightPt = 842f; break;
					case DXPaperKind.A5: WidthPt = 420f; HeightPt = 595f; break;
					case DXPaperKind.Legal: WidthPt = 612f; HeightPt = 1008f; break;
					case DXPaperKind.Letter: WidthPt = 612f; HeightPt = 792f; break;
				}
			}
		}

		public float Width { get => WidthPt / _document.PointsPerUnit; set { WidthPt = value * _document.PointsPerUnit; _paperKind = DXPaperKind.Custom; } }

		public float Height { get => HeightPt / _document.PointsPerUnit; set { HeightPt = value * _document.PointsPerUnit; _paperKind = DXPaperKind.Custom; } }
	}

	/// <summary>Margins in the document's Unit.</summary>
	public class SectionMargins
	{
		private readonly Document _document;

		internal SectionMargins(Document document) { _document = document; }

		internal float LeftPt = 72f, RightPt = 72f, TopPt = 72f, BottomPt = 72f;

		public float Left { get => LeftPt / _document.PointsPerUnit; set => LeftPt = value * _document.PointsPerUnit; }
		public float Right { get => RightPt / _document.PointsPerUnit; set => RightPt = value * _document.PointsPerUnit; }
		public float Top { get => TopPt / _document.PointsPerUnit; set => TopPt = value * _document.PointsPerUnit; }
		public float Bottom { get => BottomPt / _document.PointsPerUnit; set => BottomPt = value * _document.PointsPerUnit; }
	}
}
