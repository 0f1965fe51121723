// Stand-in for DevExpress.XtraRichEdit (DevExpress is not served), the members 012 (DocumentManagement) adds to the
// document model of RichEditDocument.cs: loading a .docx (read with DocumentFormat.OpenXml, its MERGEFIELDs kept as
// fields), mail merge from a DataTable (one copy of the document per row, written as .docx), appending HTML, the text.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Office;
using DevExpress.XtraRichEdit.API.Native;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace DevExpress.Office
{
	public enum DocumentUnit { Document, Inch, Millimeter, Centimeter, Point }
}

namespace DevExpress.XtraRichEdit
{
	public class RichEditMailMergeOptions
	{
		/// <summary>A DataTable (or DataView) whose rows are merged, one copy of the document each.</summary>
		public object DataSource { get; set; }
	}

	public class RichEditDocumentServerOptions
	{
		public RichEditMailMergeOptions MailMerge { get; } = new RichEditMailMergeOptions();
	}

	public partial class RichEditDocumentServer
	{
		public RichEditDocumentServerOptions Options { get; } = new RichEditDocumentServerOptions();

		/// <summary>A .docx (OpenXml), .htm(l) or plain text file, by its extension.</summary>
		public void LoadDocument(string fileName)
		{
			string ext = Path.GetExtension(fileName).ToLowerInvariant();
			DocumentFormat format = ext == ".docx" ? DocumentFormat.OpenXml : ext == ".htm" || ext == ".html" ? DocumentFormat.Html : DocumentFormat.PlainText;
			using (var stream = File.OpenRead(fileName))
				LoadDocument(stream, format);
		}

		/// <summary>Replaces the document's content and sections by those of the stream.</summary>
		public void LoadDocument(Stream stream, DocumentFormat format)
		{
			Document.Clear();
			string text;
			switch (format)
			{
				case DocumentFormat.OpenXml:
					Document.ReadDocx(stream);
					break;
				case DocumentFormat.Html:
					text = new StreamReader(stream).ReadToEnd();
					Document.AppendHtmlText(text);
					break;
				default:
					text = new StreamReader(stream).ReadToEnd();
					Document.InsertText(Document.Range.End, text);
					break;
			}
		}

		public MailMergeOptions CreateMailMergeOptions() => new MailMergeOptions();

		/// <summary>
		/// Writes one copy of the document per row of Options.MailMerge.DataSource, its MERGEFIELDs
		/// replaced by the row's columns (empty for a column the row lacks); with NewSection each copy
		/// starts a section (a new page), else it follows on as paragraphs.
		/// </summary>
		public void MailMerge(MailMergeOptions options, Stream targetStream, DocumentFormat format)
		{
			object source = Options.MailMerge.DataSource;
			IEnumerable<DataRow> rows = source is DataTable table ? table.Rows.Cast<DataRow>()
				: source is DataView view ? view.Cast<DataRowView>().Select(v => v.Row)
				: Enumerable.Empty<DataRow>();

			var merged = new Document();
			bool first = true;
			foreach (DataRow row in rows)
			{
				foreach (Section section in Document.Sections)
				{
					Section target = merged.Sections.List.Last();
					if (!first && (options.MergeMode == MergeMode.NewSection || section != Document.Sections.List[0]))
					{
						target = new Section(merged);
						merged.Sections.List.Add(target);
					}
					target.CopyLayoutFrom(section);
					foreach (Paragraph paragraph in section.Content.AllParagraphs())
						merged.AppendCopy(target, paragraph, row);
					first = false;
				}
			}

			switch (format)
			{
				case DocumentFormat.OpenXml:
					merged.WriteDocx(targetStream);
					break;
				default:
					var bytes = Encoding.UTF8.GetBytes(merged.Text);
					targetStream.Write(bytes, 0, bytes.Length);
					break;
			}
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

	public partial class Document
	{
		private const float TwipsPerDocumentUnit = 1440f / 300f;
		private static readonly Regex MergeField = new Regex(@"^\s*MERGEFIELD\s+(?:""([^""]+)""|(\S+))", RegexOptions.IgnoreCase);

		/// <summary>Kept as set; page sizes and margins of this model stay in document units.</summary>
		public DocumentUnit Unit { get; set; } = DocumentUnit.Document;

		/// <summary>The paragraphs' text, one line each.</summary>
		public string Text => string.Join("\r\n", Sections.List.SelectMany(s => s.Content.AllParagraphs()).Select(p => p.Text));

		/// <summary>The HTML's text as paragraphs at the end of the document.</summary>
		public void AppendHtmlText(string htmlText)
		{
			var paragraph = Content.IsEmpty ? Content.FirstParagraph : Paragraphs.Append();
			InsertHtmlText(paragraph.Position(0), htmlText);
		}

		/// <summary>Back to one empty section with the default page.</summary>
		internal void Clear()
		{
			Sections.List.Clear();
			Sections.List.Add(new Section(this));
		}

		private static string FieldName(string code)
		{
			var m = MergeField.Match(code ?? "");
			return m.Success ? (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : null;
		}

		/// <summary>A copy of paragraph at the end of target, its merge fields filled from row.</summary>
		internal void AppendCopy(Section target, Paragraph paragraph, DataRow row)
		{
			// a section starts with one empty paragraph: the first copy goes into it
			var copy = appended.Add(target) ? target.Content.FirstParagraph : AddParagraph(target);
			copy.Alignment = paragraph.Alignment;
			copy.SpacingBefore = paragraph.SpacingBefore;
			copy.SpacingAfter = paragraph.SpacingAfter;
			var glyphs = new List<Glyph>();
			foreach (Glyph glyph in paragraph.Glyphs)
			{
				string name = (glyph.Inline as Field) != null ? FieldName(((Field)glyph.Inline).Code) : null;
				if (name == null)
				{
					glyphs.Add(new Glyph { Char = glyph.Char, Format = glyph.Format, Inline = glyph.Inline });
					continue;
				}
				string value = row.Table.Columns.Contains(name) && row[name] != DBNull.Value ? Convert.ToString(row[name]) : "";
				glyphs.AddRange(value.Select(c => new Glyph { Char = c, Format = glyph.Format }));
			}
			copy.Insert(0, glyphs);
		}

		private readonly HashSet<Section> appended = new HashSet<Section>();

		private static Paragraph AddParagraph(Section section)
		{
			var paragraph = new Paragraph(section.Content);
			section.Content.Blocks.Add(paragraph);
			return paragraph;
		}

		/// <summary>The paragraphs of the .docx (those in tables one by one), with their text, tabs, breaks and MERGEFIELDs, and its sections' pages.</summary>
		internal void ReadDocx(Stream stream)
		{
			var copy = new MemoryStream();
			stream.CopyTo(copy);
			copy.Position = 0;
			using (var docx = WordprocessingDocument.Open(copy, false))
			{
				W.Body body = docx.MainDocumentPart.Document.Body;
				Section section = Sections.List[0];
				bool firstParagraph = true;
				foreach (W.Paragraph p in body.Descendants<W.Paragraph>())
				{
					var paragraph = firstParagraph ? section.Content.FirstParagraph : AddParagraph(section);
					firstParagraph = false;
					ReadParagraph(p, paragraph);
					W.SectionProperties breakProperties = p.ParagraphProperties?.SectionProperties;
					if (breakProperties != null)
					{
						ReadPage(breakProperties, section);
						var next = new Section(this);
						next.CopyLayoutFrom(section);
						Sections.List.Add(next);
						section = next;
						firstParagraph = true;
					}
				}
				W.SectionProperties last = body.Elements<W.SectionProperties>().LastOrDefault();
				if (last != null)
					ReadPage(last, section);
			}
		}

		private void ReadParagraph(W.Paragraph p, Paragraph paragraph)
		{
			// complex fields: begin, instruction, separate, the result shown, end
			int depth = 0;
			var instruction = new StringBuilder();
			bool inResult = false, skipResult = false;
			var text = new StringBuilder();
			void Flush()
			{
				if (text.Length == 0) return;
				InsertText(paragraph.Position(paragraph.Glyphs.Count), text.ToString());
				text.Clear();
			}
			void AddField(string name)
			{
				Flush();
				Fields.Create(paragraph.Position(paragraph.Glyphs.Count), "MERGEFIELD " + name);
			}
			foreach (var element in p.Descendants())
			{
				bool shown = depth == 0 || (inResult && !skipResult);
				if (element is W.SimpleField simple)
				{
					string name = FieldName(simple.Instruction?.Value);
					if (name != null)
						AddField(name);
					else
						text.Append(simple.InnerText);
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
							AddField(name);
					}
					else if (type == W.FieldCharValues.End)
					{
						string name = inResult ? null : FieldName(instruction.ToString());
						if (name != null)
							AddField(name);
						depth = Math.Max(0, depth - 1);
						inResult = false;
						skipResult = false;
					}
				}
				else if (element is W.FieldCode code)
					instruction.Append(code.Text);
				else if (element is W.Text t && shown)
					text.Append(t.Text);
				else if (element is W.TabChar && shown)
					text.Append('\t');
				else if (element is W.Break && shown)
					text.Append('\n');
			}
			Flush();
		}

		private static void ReadPage(W.SectionProperties properties, Section section)
		{
			var size = properties.GetFirstChild<W.PageSize>();
			if (size?.Width != null) section.Page.Width = size.Width.Value / TwipsPerDocumentUnit;
			if (size?.Height != null) section.Page.Height = size.Height.Value / TwipsPerDocumentUnit;
			var margin = properties.GetFirstChild<W.PageMargin>();
			if (margin?.Left != null) section.Margins.Left = margin.Left.Value / TwipsPerDocumentUnit;
			if (margin?.Right != null) section.Margins.Right = margin.Right.Value / TwipsPerDocumentUnit;
			if (margin?.Top != null) section.Margins.Top = Math.Abs(margin.Top.Value) / TwipsPerDocumentUnit;
			if (margin?.Bottom != null) section.Margins.Bottom = Math.Abs(margin.Bottom.Value) / TwipsPerDocumentUnit;
		}

		private static W.SectionProperties WritePage(Section section) => new W.SectionProperties(
			new W.PageSize { Width = (uint)(section.Page.Width * TwipsPerDocumentUnit), Height = (uint)(section.Page.Height * TwipsPerDocumentUnit) },
			new W.PageMargin
			{
				Left = (uint)(section.Margins.Left * TwipsPerDocumentUnit), Right = (uint)(section.Margins.Right * TwipsPerDocumentUnit),
				Top = (int)(section.Margins.Top * TwipsPerDocumentUnit), Bottom = (int)(section.Margins.Bottom * TwipsPerDocumentUnit)
			});

		/// <summary>The sections and the paragraphs' text as .docx; fields that are left keep their code.</summary>
		internal void WriteDocx(Stream stream)
		{
			var memory = new MemoryStream();
			using (var docx = WordprocessingDocument.Create(memory, global::DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
			{
				var main = docx.AddMainDocumentPart();
				var body = new W.Body();
				for (int i = 0; i < Sections.List.Count; i++)
				{
					Section section = Sections.List[i];
					var paragraphs = section.Content.AllParagraphs().ToList();
					for (int j = 0; j < paragraphs.Count; j++)
					{
						var p = new W.Paragraph();
						if (i < Sections.List.Count - 1 && j == paragraphs.Count - 1)
							p.Append(new W.ParagraphProperties(WritePage(section)));
						var text = new StringBuilder();
						void Flush()
						{
							if (text.Length == 0) return;
							p.Append(new W.Run(new W.Text(text.ToString()) { Space = global::DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }));
							text.Clear();
						}
						foreach (Glyph glyph in paragraphs[j].Glyphs)
						{
							if (glyph.Inline is Field field)
							{
								Flush();
								p.Append(new W.SimpleField(new W.Run(new W.Text("«" + (FieldName(field.Code) ?? field.Code) + "»"))) { Instruction = " " + field.Code + " " });
							}
							else if (glyph.Inline == null)
								text.Append(glyph.Char);
						}
						Flush();
						body.Append(p);
					}
				}
				body.Append(WritePage(Sections.List[Sections.List.Count - 1]));
				main.Document = new W.Document(body);
			}
			memory.Position = 0;
			memory.CopyTo(stream);
		}
	}
}
