// Stand-in for the DevExpress RichEdit document API (DevExpress is not served): a plain document model of sections,
// paragraphs of formatted characters, tables with merged cells, inline images and fields, with headers and footers.
// RichEditDocumentServer writes it to PDF (RichEditDocumentPdf.cs, PDFsharp) and to OpenDocument (RichEditDocumentOdt.cs).
// Positions are live: text inserted at or before a position moves it on, as in DevExpress.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace DevExpress.Drawing.Printing
{
	public enum DXPaperKind { Custom = 0, Letter = 1, Legal = 5, A3 = 8, A4 = 9, A5 = 11 }
}

namespace DevExpress.Office.Utils
{
	/// <summary>Unit conversions; a document unit is 1/300 inch, a twip 1/1440 inch.</summary>
	public static class Units
	{
		public static float CentimetersToDocumentsF(float value) => value / 2.54f * 300f;
		public static float CentimetersToTwipsF(float value) => value / 2.54f * 1440f;
		public static int PointsToPixels(int points, int dpi) => (int)Math.Round(points * dpi / 72.0);
	}
}

namespace DevExpress.Utils.Extensions
{
	public static class CollectionExtensions
	{
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source.ToList())
				action(item);
		}
	}
}

namespace DevExpress.XtraPrinting
{
	public class PdfDocumentOptions
	{
		public string Author { get; set; } = "";
		public string Producer { get; set; } = "";
		public string Title { get; set; } = "";
		public string Subject { get; set; } = "";
		public string Keywords { get; set; } = "";
	}

	public class PdfExportOptions
	{
		public PdfDocumentOptions DocumentOptions { get; } = new PdfDocumentOptions();
	}
}

namespace DevExpress.XtraRichEdit
{
	public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Mht, WordML, OpenDocument, ePub, Doc }

	/// <summary>A document without a user interface: build it through Document, then export it.</summary>
	public partial class RichEditDocumentServer : IDisposable
	{
		public API.Native.Document Document { get; } = new API.Native.Document();

		public void ExportToPdf(Stream stream, XtraPrinting.PdfExportOptions options) => API.Native.PdfWriter.Write(Document, stream, options ?? new XtraPrinting.PdfExportOptions());

		public void ExportToPdf(Stream stream) => ExportToPdf(stream, null);

		public void ExportToPdf(string fileName, XtraPrinting.PdfExportOptions options)
		{
			using (var file = File.Create(fileName))
				ExportToPdf(file, options);
		}

		public void SaveDocument(Stream stream, DocumentFormat format)
		{
			if (format != DocumentFormat.OpenDocument)
				throw new NotSupportedException("This stand-in saves OpenDocument only.");
			API.Native.OdtWriter.Write(Document, stream);
		}

		public void SaveDocument(string fileName, DocumentFormat format)
		{
			using (var file = File.Create(fileName))
				SaveDocument(file, format);
		}

		public void Dispose() { }
	}
}

namespace DevExpress.XtraRichEdit.API.Native
{
	public enum ParagraphAlignment { Left, Right, Center, Justify }
	public enum BorderLineStyle { None, Single, Thick, Double, Dotted, Dashed }
	public enum TableRowAlignment { Left, Center, Right, Both, Distribute }
	public enum TableLayoutType { Fixed, Autofit }
	public enum WidthType { None, Auto, FiftiethsOfPercent, Fixed }
	public enum HeightType { Auto, AtLeast, Exact }
	public enum TableCellVerticalAlignment { Top, Center, Bottom }
	public enum HeaderFooterType { First, Primary, Odd = Primary, Even }
	public enum SectionStartType { NextPage, Continuous, Column, EvenPage, OddPage }

	internal enum VerticalMerge { None, Restart, Continue }

	/// <summary>The formatting of one character; shared between characters, replaced as a whole.</summary>
	internal class CharFormat
	{
		internal static readonly CharFormat Default = new CharFormat();
		internal string FontName = "Calibri";
		internal float Size = 11;
		internal bool Bold, Italic;
		internal Color Color = Color.Black;

		internal CharFormat With(CharacterProperties p)
		{
			var f = (CharFormat)MemberwiseClone();
			if (p.FontName != null) f.FontName = p.FontName;
			if (p.FontSize.HasValue) f.Size = p.FontSize.Value;
			if (p.Bold.HasValue) f.Bold = p.Bold.Value;
			if (p.Italic.HasValue) f.Italic = p.Italic.Value;
			if (p.ForeColor.HasValue) f.Color = p.ForeColor.Value;
			return f;
		}

		internal string Key => $"{FontName}|{Size}|{Bold}|{Italic}|{Color.ToArgb()}";
	}

	/// <summary>One character, or an inline object (image, field) standing in one character's place.</summary>
	internal class Glyph
	{
		internal char Char;
		internal CharFormat Format;
		internal object Inline;
	}

	/// <summary>A run of paragraphs and tables: the body of a section, a header, a footer or a table cell.</summary>
	internal class Container
	{
		internal readonly List<object> Blocks = new List<object>();

		internal Container() { Blocks.Add(new Paragraph(this)); }

		internal Paragraph FirstParagraph => Blocks[0] is Table t ? t.Rows[0].Cells[0].Content.FirstParagraph : (Paragraph)Blocks[0];

		internal Paragraph LastParagraph => Blocks[Blocks.Count - 1] is Table t ? t.LastRow.Cells[t.LastRow.Cells.Count - 1].Content.LastParagraph : (Paragraph)Blocks[Blocks.Count - 1];

		internal DocumentRange Range => new DocumentRange(FirstParagraph.Position(0), LastParagraph.Position(LastParagraph.Glyphs.Count));

		internal bool IsEmpty => Blocks.Count == 1 && Blocks[0] is Paragraph p && p.Glyphs.Count == 0;

		internal void Clear()
		{
			Blocks.Clear();
			Blocks.Add(new Paragraph(this));
		}

		/// <summary>The paragraphs from the one of start to the one of end, with the character span of each.</summary>
		internal static IEnumerable<(Paragraph paragraph, int from, int to)> Span(DocumentRange range)
		{
			var first = range.Start.Paragraph;
			var last = range.End.Paragraph;
			if (first == last)
			{
				yield return (first, range.Start.Offset, range.End.Offset);
				yield break;
			}
			var all = first.Container.AllParagraphs().ToList();
			int a = all.IndexOf(first), b = all.IndexOf(last);
			if (b < a) b = all.Count - 1;
			for (int i = a; i <= b; i++)
				yield return (all[i], i == a ? range.Start.Offset : 0, i == b ? range.End.Offset : all[i].Glyphs.Count);
		}

		internal IEnumerable<Paragraph> AllParagraphs()
		{
			foreach (var block in Blocks)
			{
				if (block is Paragraph p)
					yield return p;
				else
					foreach (var row in ((Table)block).Rows)
						foreach (var cell in row.Cells)
							foreach (var inner in cell.Content.AllParagraphs())
								yield return inner;
			}
		}
	}

	/// <summary>A place in a paragraph; moves on when text is inserted at or before it.</summary>
	public class DocumentPosition
	{
		internal DocumentPosition(Paragraph paragraph, int offset)
		{
			Paragraph = paragraph;
			Offset = offset;
		}

		internal Paragraph Paragraph;
		internal int Offset;

		public int ToInt() => Offset;
	}

	public class DocumentRange
	{
		internal DocumentRange(DocumentPosition start, DocumentPosition end)
		{
			Start = start;
			End = end;
		}

		public DocumentPosition Start { get; }
		public DocumentPosition End { get; }
		public int Length => Start.Paragraph == End.Paragraph ? End.Offset - Start.Offset : Container.Span(this).Sum(s => s.to - s.from);
	}

	public class Paragraph
	{
		internal Paragraph(Container container) { Container = container; }

		internal Container Container;
		internal readonly List<Glyph> Glyphs = new List<Glyph>();
		private readonly List<DocumentPosition> positions = new List<DocumentPosition>();
		internal ParagraphAlignment Alignment = ParagraphAlignment.Left;
		internal float SpacingBefore, SpacingAfter;

		public DocumentRange Range => new DocumentRange(Position(0), Position(Glyphs.Count));

		internal DocumentPosition Position(int offset)
		{
			var position = new DocumentPosition(this, offset);
			positions.Add(position);
			return position;
		}

		/// <summary>Inserts glyphs at offset and returns the range they take.</summary>
		internal DocumentRange Insert(int offset, IList<Glyph> glyphs)
		{
			offset = Math.Max(0, Math.Min(offset, Glyphs.Count));
			Glyphs.InsertRange(offset, glyphs);
			foreach (var position in positions)
				if (position.Offset >= offset)
					position.Offset += glyphs.Count;
			return new DocumentRange(Position(offset), Position(offset + glyphs.Count));
		}

		internal void Remove(int from, int to)
		{
			from = Math.Max(0, from);
			to = Math.Min(to, Glyphs.Count);
			if (to <= from) return;
			Glyphs.RemoveRange(from, to - from);
			foreach (var position in positions)
				position.Offset = position.Offset >= to ? position.Offset - (to - from) : Math.Min(position.Offset, from);
		}

		/// <summary>The format new text at offset takes: that of the character before it, else after it.</summary>
		internal CharFormat FormatAt(int offset)
		{
			if (offset > 0 && offset <= Glyphs.Count) return Glyphs[offset - 1].Format;
			if (Glyphs.Count > 0) return Glyphs[0].Format;
			return CharFormat.Default;
		}

		internal string Text => new string(Glyphs.Select(g => g.Char).ToArray());
	}

	public class ParagraphCollection : IEnumerable<Paragraph>
	{
		private readonly SubDocument document;

		internal ParagraphCollection(SubDocument document) { this.document = document; }

		/// <summary>Adds an empty paragraph at the end.</summary>
		public Paragraph Append()
		{
			var container = document.Content;
			var paragraph = new Paragraph(container);
			container.Blocks.Add(paragraph);
			return paragraph;
		}

		public int Count => document.Content.AllParagraphs().Count();
		public Paragraph this[int index] => document.Content.AllParagraphs().ElementAt(index);
		public IEnumerator<Paragraph> GetEnumerator() => document.Content.AllParagraphs().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class CharacterProperties
	{
		internal CharacterProperties(DocumentRange range) { Range = range; }

		internal readonly DocumentRange Range;
		public string FontName { get; set; }
		public float? FontSize { get; set; }
		public bool? Bold { get; set; }
		public bool? Italic { get; set; }
		public Color? ForeColor { get; set; }
	}

	public class ParagraphProperties
	{
		internal ParagraphProperties(DocumentRange range) { Range = range; }

		internal readonly DocumentRange Range;
		public ParagraphAlignment? Alignment { get; set; }
		public float? SpacingBefore { get; set; }
		public float? SpacingAfter { get; set; }
	}

	public class Field
	{
		internal Field(string code) { Code = code; }

		internal string Code;
		internal DocumentRange InlineRange;
		public DocumentRange Range => new DocumentRange(InlineRange.Start.Paragraph.Position(InlineRange.Start.Offset), InlineRange.End.Paragraph.Position(InlineRange.End.Offset));
	}

	public class FieldCollection
	{
		private readonly SubDocument document;

		internal FieldCollection(SubDocument document) { this.document = document; }

		/// <summary>Inserts a field with the given code (PAGE, NUMPAGES, DOCVARIABLE name); its result is worked out on export.</summary>
		public Field Create(DocumentPosition start, string code)
		{
			var field = new Field(code);
			field.InlineRange = document.InsertInline(start, field);
			return field;
		}
	}

	public class DocumentImageSource
	{
		private DocumentImageSource(Image image) { Image = image; }

		internal Image Image;

		public static DocumentImageSource FromFile(string fileName) => new DocumentImageSource(Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))));
		public static DocumentImageSource FromImage(Image image) => new DocumentImageSource(image);
		public static DocumentImageSource FromStream(Stream stream) => new DocumentImageSource(Image.FromStream(stream));
	}

	public class DocumentImage
	{
		internal DocumentImage(Image image)
		{
			Image = image;
			// the image's size at its own resolution, in document units
			float dpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96, dpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 96;
			Size = new SizeF(image.Width / dpiX * 300f, image.Height / dpiY * 300f);
		}

		internal Image Image;

		/// <summary>Document units.</summary>
		public SizeF Size { get; set; }
	}

	public class DocumentImageCollection
	{
		private readonly SubDocument document;

		internal DocumentImageCollection(SubDocument document) { this.document = document; }

		public DocumentImage Insert(DocumentPosition pos, Image image) => Insert(pos, DocumentImageSource.FromImage(image));

		public DocumentImage Insert(DocumentPosition pos, DocumentImageSource imageSource)
		{
			var image = new DocumentImage(imageSource.Image);
			document.InsertInline(pos, image);
			return image;
		}
	}

	public class TableCollection : IEnumerable<Table>
	{
		private readonly SubDocument document;

		internal TableCollection(SubDocument document) { this.document = document; }

		/// <summary>A table of rows x columns after the paragraph of pos; a paragraph always follows a table.</summary>
		public Table Create(DocumentPosition pos, int rowCount, int columnCount)
		{
			var container = pos.Paragraph.Container;
			var table = new Table(container, rowCount, columnCount);
			int index = container.Blocks.IndexOf(pos.Paragraph);
			container.Blocks.Insert(index + 1, table);
			if (index + 2 >= container.Blocks.Count)
				container.Blocks.Add(new Paragraph(container));
			return table;
		}

		private IEnumerable<Table> All() => document.Content.Blocks.OfType<Table>();
		public int Count => All().Count();
		public Table this[int index] => All().ElementAt(index);
		public IEnumerator<Table> GetEnumerator() => All().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public delegate void TableCellProcessorDelegate(TableCell cell, int rowIndex, int cellIndex);

	public class TableStyle
	{
		public float TopPadding { get; set; }
		public float BottomPadding { get; set; }
		public float LeftPadding { get; set; } = 15f;
		public float RightPadding { get; set; } = 15f;
	}

	public class Table
	{
		internal Table(Container container, int rowCount, int columnCount)
		{
			Container = container;
			Rows = new TableRowCollection(this);
			for (int r = 0; r < rowCount; r++)
			{
				var row = new TableRow(this);
				for (int c = 0; c < columnCount; c++)
					row.CellList.Add(new TableCell(row));
				RowList.Add(row);
			}
		}

		internal Container Container;
		internal readonly List<TableRow> RowList = new List<TableRow>();

		public TableRowCollection Rows { get; }
		public TableRow FirstRow => RowList[0];
		public TableRow LastRow => RowList[RowList.Count - 1];
		public TableCell this[int row, int column] => RowList[row].Cells[column];
		public TableCell Cell(int row, int column) => this[row, column];
		public TableRowAlignment TableAlignment { get; set; } = TableRowAlignment.Left;
		public TableLayoutType TableLayout { get; set; } = TableLayoutType.Autofit;
		public WidthType PreferredWidthType { get; set; } = WidthType.Auto;
		public float PreferredWidth { get; set; }
		public TableStyle Style { get; set; } = new TableStyle();
		public DocumentRange Range => new DocumentRange(FirstRow.Cells[0].Content.FirstParagraph.Position(0), LastRow.Cells[LastRow.Cells.Count - 1].Content.Range.End);

		public void ForEachCell(TableCellProcessorDelegate cellProcessor)
		{
			for (int r = 0; r < RowList.Count; r++)
				for (int c = 0; c < RowList[r].CellList.Count; c++)
					cellProcessor(RowList[r].CellList[c], r, c);
		}

		/// <summary>Merges the cells from the first to the last: within each row into one cell spanning their columns,
		/// over several rows into one cell spanning the rows. The text of the merged cells goes into the first.</summary>
		public void MergeCells(TableCell mergeFrom, TableCell mergeTo)
		{
			int r1 = Math.Min(mergeFrom.Row.Index, mergeTo.Row.Index), r2 = Math.Max(mergeFrom.Row.Index, mergeTo.Row.Index);
			int c1 = Math.Min(mergeFrom.Index, mergeTo.Index), c2 = Math.Max(mergeFrom.Index, mergeTo.Index);
			for (int r = r1; r <= r2; r++)
			{
				var cells = RowList[r].CellList;
				if (c1 >= cells.Count) continue;
				var first = cells[c1];
				for (int c = Math.Min(c2, cells.Count - 1); c > c1; c--)
				{
					var cell = cells[c];
					first.ColumnSpan += cell.ColumnSpan;
					first.PreferredWidth += cell.PreferredWidth;
					first.MoveContentFrom(cell, false);
					cells.RemoveAt(c);
				}
			}
			if (r2 > r1)
			{
				var top = RowList[r1].CellList[c1];
				top.VerticalMerge = VerticalMerge.Restart;
				top.RowSpan = r2 - r1 + 1;
				for (int r = r1 + 1; r <= r2; r++)
				{
					if (c1 >= RowList[r].CellList.Count) continue;
					var cell = RowList[r].CellList[c1];
					cell.VerticalMerge = VerticalMerge.Continue;
					top.MoveContentFrom(cell, true);
				}
			}
		}
	}

	public class TableRowCollection : IEnumerable<TableRow>
	{
		private readonly Table table;

		internal TableRowCollection(Table table) { this.table = table; }

		public int Count => table.RowList.Count;
		public TableRow this[int index] => table.RowList[index];
		public TableRow First => table.FirstRow;
		public TableRow Last => table.LastRow;

		/// <summary>Adds a row at the bottom with the cells (count, spans and widths) of the last row, empty.</summary>
		public TableRow Append()
		{
			var last = table.LastRow;
			var row = new TableRow(table) { HeightType = last.HeightType, Height = last.Height };
			foreach (var cell in last.CellList)
				row.CellList.Add(cell.CopyEmpty(row));
			table.RowList.Add(row);
			return row;
		}

		public void RemoveAt(int index) => table.RowList.RemoveAt(index);

		public IEnumerator<TableRow> GetEnumerator() => table.RowList.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class TableRow
	{
		internal TableRow(Table table)
		{
			Table = table;
			Cells = new TableCellCollection(this);
		}

		internal readonly List<TableCell> CellList = new List<TableCell>();

		public Table Table { get; }
		public TableCellCollection Cells { get; }
		public int Index => Table.RowList.IndexOf(this);
		public bool IsFirst => Index == 0;
		public bool IsLast => Index == Table.RowList.Count - 1;
		public TableRow Previous => Index > 0 ? Table.RowList[Index - 1] : null;
		public TableRow Next => IsLast ? null : Table.RowList[Index + 1];
		public TableCell FirstCell => CellList[0];
		public TableCell LastCell => CellList[CellList.Count - 1];
		public HeightType HeightType { get; set; } = HeightType.Auto;
		public float Height { get; set; }
		public DocumentRange Range => new DocumentRange(FirstCell.Content.FirstParagraph.Position(0), LastCell.Content.Range.End);
	}

	public class TableCellCollection : IEnumerable<TableCell>
	{
		private readonly TableRow row;

		internal TableCellCollection(TableRow row) { this.row = row; }

		public int Count => row.CellList.Count;
		public TableCell this[int index] => row.CellList[index];
		public TableCell First => row.FirstCell;
		public TableCell Last => row.LastCell;

		/// <summary>Adds a cell at the end of the row, like the last one, empty.</summary>
		public TableCell Append()
		{
			var cell = row.CellList.Count > 0 ? row.LastCell.CopyEmpty(row) : new TableCell(row);
			cell.ColumnSpan = 1;
			row.CellList.Add(cell);
			return cell;
		}

		public IEnumerator<TableCell> GetEnumerator() => row.CellList.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class TableCellBorder
	{
		public BorderLineStyle LineStyle { get; set; } = BorderLineStyle.Single;
		public float LineThickness { get; set; } = 1f;
		public Color LineColor { get; set; } = Color.Black;
	}

	public class TableCellBorders
	{
		public TableCellBorder Top { get; } = new TableCellBorder();
		public TableCellBorder Bottom { get; } = new TableCellBorder();
		public TableCellBorder Left { get; } = new TableCellBorder();
		public TableCellBorder Right { get; } = new TableCellBorder();

		internal void CopyTo(TableCellBorders other)
		{
			other.Top.LineStyle = Top.LineStyle;
			other.Bottom.LineStyle = Bottom.LineStyle;
			other.Left.LineStyle = Left.LineStyle;
			other.Right.LineStyle = Right.LineStyle;
		}
	}

	public class TableCell
	{
		internal TableCell(TableRow row)
		{
			Row = row;
			Content = new Container();
		}

		internal readonly Container Content;
		internal VerticalMerge VerticalMerge;
		internal int RowSpan = 1;

		public TableRow Row { get; private set; }
		public Table Table => Row.Table;
		public int Index => Row.CellList.IndexOf(this);
		public DocumentRange Range => Content.Range;
		public TableCellBorders Borders { get; } = new TableCellBorders();
		public WidthType PreferredWidthType { get; set; } = WidthType.Auto;
		public float PreferredWidth { get; set; }
		public float TopPadding { get; set; }
		public float BottomPadding { get; set; }
		public float LeftPadding { get; set; } = 15f;
		public float RightPadding { get; set; } = 15f;
		public int ColumnSpan { get; internal set; } = 1;
		public TableCellVerticalAlignment VerticalAlignment { get; set; } = TableCellVerticalAlignment.Top;
		public float Height { get; set; }
		public HeightType HeightType { get; set; } = HeightType.Auto;
		public TableCell Previous => Index > 0 ? Row.CellList[Index - 1] : null;
		public TableCell Next => Index < Row.CellList.Count - 1 ? Row.CellList[Index + 1] : null;

		/// <summary>Splits the cell into columns cells side by side (rows is taken as 1); the text stays in the first.</summary>
		public void Split(int rows, int columns)
		{
			if (columns < 2) return;
			float width = PreferredWidth / columns;
			PreferredWidth = width;
			ColumnSpan = 1;
			int index = Index;
			for (int i = 1; i < columns; i++)
			{
				var cell = CopyEmpty(Row);
				cell.ColumnSpan = 1;
				Row.CellList.Insert(index + i, cell);
			}
		}

		internal TableCell CopyEmpty(TableRow row)
		{
			var cell = new TableCell(row)
			{
				PreferredWidthType = PreferredWidthType, PreferredWidth = PreferredWidth, TopPadding = TopPadding, BottomPadding = BottomPadding,
				LeftPadding = LeftPadding, RightPadding = RightPadding, ColumnSpan = ColumnSpan, VerticalAlignment = VerticalAlignment
			};
			Borders.CopyTo(cell.Borders);
			return cell;
		}

		internal void MoveContentFrom(TableCell other, bool keepCell)
		{
			if (!other.Content.IsEmpty)
			{
				if (Content.IsEmpty)
					Content.Blocks.Clear();
				foreach (var block in other.Content.Blocks)
				{
					if (block is Paragraph p) p.Container = Content;
					else ((Table)block).Container = Content;
					Content.Blocks.Add(block);
				}
			}
			if (keepCell)
				other.Content.Clear();
		}
	}

	public class SectionPage
	{
		private DevExpress.Drawing.Printing.DXPaperKind paperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;

		/// <summary>Document units.</summary>
		public float Width { get; set; } = 2480.3f;
		public float Height { get; set; } = 3507.9f;
		public bool Landscape { get; set; }

		public DevExpress.Drawing.Printing.DXPaperKind PaperKind
		{
			get => paperKind;
			set
			{
				paperKind = value;
				switch (value)
				{
					case DevExpress.Drawing.Printing.DXPaperKind.Letter: Width = 2550f; Height = 3300f; break;
					case DevExpress.Drawing.Printing.DXPaperKind.Legal: Width = 2550f; Height = 4200f; break;
					case DevExpress.Drawing.Printing.DXPaperKind.A3: Width = 3507.9f; Height = 4960.6f; break;
					case DevExpress.Drawing.Printing.DXPaperKind.A5: Width = 1748.0f; Height = 2480.3f; break;
					case DevExpress.Drawing.Printing.DXPaperKind.A4: Width = 2480.3f; Height = 3507.9f; break;
				}
			}
		}
	}

	/// <summary>Document units.</summary>
	public class SectionMargins
	{
		public float Left { get; set; } = 300f;
		public float Right { get; set; } = 300f;
		public float Top { get; set; } = 300f;
		public float Bottom { get; set; } = 300f;
		public float HeaderOffset { get; set; } = 150f;
		public float FooterOffset { get; set; } = 150f;
	}

	public class Section
	{
		internal Section(Document document)
		{
			this.document = document;
		}

		private readonly Document document;
		internal readonly Container Content = new Container();
		internal readonly Dictionary<HeaderFooterType, SubDocument> Headers = new Dictionary<HeaderFooterType, SubDocument>();
		internal readonly Dictionary<HeaderFooterType, SubDocument> Footers = new Dictionary<HeaderFooterType, SubDocument>();

		public SectionPage Page { get; } = new SectionPage();
		public SectionMargins Margins { get; } = new SectionMargins();
		public bool DifferentFirstPage { get; set; }
		public SectionStartType StartType { get; set; } = SectionStartType.NextPage;
		public DocumentRange Range => Content.Range;

		public SubDocument BeginUpdateHeader(HeaderFooterType type = HeaderFooterType.Primary) => Get(Headers, type);
		public void EndUpdateHeader(SubDocument document) { }
		public SubDocument BeginUpdateFooter(HeaderFooterType type = HeaderFooterType.Primary) => Get(Footers, type);
		public void EndUpdateFooter(SubDocument document) { }
		public bool HasHeader(HeaderFooterType type) => Headers.ContainsKey(type);
		public bool HasFooter(HeaderFooterType type) => Footers.ContainsKey(type);

		private static SubDocument Get(Dictionary<HeaderFooterType, SubDocument> parts, HeaderFooterType type)
		{
			if (!parts.TryGetValue(type, out var part))
				parts[type] = part = new SubDocument();
			return part;
		}

		internal void CopyLayoutFrom(Section other)
		{
			Page.Width = other.Page.Width;
			Page.Height = other.Page.Height;
			Margins.Left = other.Margins.Left;
			Margins.Right = other.Margins.Right;
			Margins.Top = other.Margins.Top;
			Margins.Bottom = other.Margins.Bottom;
		}
	}

	public class SectionCollection : IEnumerable<Section>
	{
		internal readonly List<Section> List = new List<Section>();

		public int Count => List.Count;
		public Section this[int index] => List[index];
		public IEnumerator<Section> GetEnumerator() => List.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>A part of a document with its own text: a header, a footer, or (as Document) the main body.</summary>
	public class SubDocument
	{
		private readonly Container content;

		internal SubDocument() : this(new Container()) { }

		internal SubDocument(Container content)
		{
			this.content = content;
			Paragraphs = new ParagraphCollection(this);
			Tables = new TableCollection(this);
			Fields = new FieldCollection(this);
			Images = new DocumentImageCollection(this);
		}

		/// <summary>Where appended paragraphs go.</summary>
		internal virtual Container Content => content;

		public ParagraphCollection Paragraphs { get; }
		public TableCollection Tables { get; }
		public FieldCollection Fields { get; }
		public DocumentImageCollection Images { get; }
		public virtual DocumentRange Range => Content.Range;

		public DocumentRange InsertText(DocumentPosition pos, string text)
		{
			var format = pos.Paragraph.FormatAt(pos.Offset);
			var glyphs = (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Select(c => new Glyph { Char = c, Format = format }).ToList();
			return pos.Paragraph.Insert(pos.Offset, glyphs);
		}

		internal DocumentRange InsertInline(DocumentPosition pos, object inline)
		{
			var glyph = new Glyph { Char = '\uFFFC', Format = pos.Paragraph.FormatAt(pos.Offset), Inline = inline };
			return pos.Paragraph.Insert(pos.Offset, new[] { glyph });
		}

		/// <summary>The HTML's text: blocks, table rows and line breaks as paragraphs, cells side by side, a rule as a line.</summary>
		public DocumentRange InsertHtmlText(DocumentPosition pos, string htmlText)
		{
			var html = Regex.Replace(htmlText ?? "", @"<(head|style|script)\b.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			html = Regex.Replace(html, @"\s+", " ");
			html = Regex.Replace(html, @"<hr\b[^>]*>", "________________________________________\n", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, @"<br\s*/?>|</p>|</div>|</tr>|</li>|</h\d>", "\n", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, @"</td>|</th>", " ", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, "<[^>]*>", "");
			var lines = WebUtility.HtmlDecode(html).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();

			var paragraph = pos.Paragraph;
			var container = paragraph.Container;
			var start = InsertText(pos, lines.FirstOrDefault() ?? "").Start;
			var end = paragraph.Position(paragraph.Glyphs.Count);
			int index = container.Blocks.IndexOf(paragraph);
			foreach (var line in lines.Skip(1))
			{
				var next = new Paragraph(container);
				container.Blocks.Insert(++index, next);
				end = InsertText(next.Position(0), line).End;
			}
			return new DocumentRange(start, end);
		}

		public CharacterProperties BeginUpdateCharacters(DocumentRange range) => new CharacterProperties(range);

		public void EndUpdateCharacters(CharacterProperties properties)
		{
			var changed = new Dictionary<CharFormat, CharFormat>();
			foreach (var (paragraph, from, to) in Container.Span(properties.Range))
				for (int i = from; i < to && i < paragraph.Glyphs.Count; i++)
				{
					var format = paragraph.Glyphs[i].Format;
					if (!changed.TryGetValue(format, out var with))
						changed[format] = with = format.With(properties);
					paragraph.Glyphs[i].Format = with;
				}
		}

		public ParagraphProperties BeginUpdateParagraphs(DocumentRange range) => new ParagraphProperties(range);

		public void EndUpdateParagraphs(ParagraphProperties properties)
		{
			foreach (var (paragraph, _, _) in Container.Span(properties.Range))
			{
				if (properties.Alignment.HasValue) paragraph.Alignment = properties.Alignment.Value;
				if (properties.SpacingBefore.HasValue) paragraph.SpacingBefore = properties.SpacingBefore.Value;
				if (properties.SpacingAfter.HasValue) paragraph.SpacingAfter = properties.SpacingAfter.Value;
			}
		}

		/// <summary>Deletes the text of the range; the whole of this part leaves one empty paragraph.</summary>
		public void Delete(DocumentRange range)
		{
			var container = range.Start.Paragraph.Container;
			if (range.Start.Paragraph == container.FirstParagraph && range.Start.Offset == 0
				&& range.End.Paragraph == container.LastParagraph && range.End.Offset >= container.LastParagraph.Glyphs.Count)
			{
				container.Clear();
				return;
			}
			foreach (var (paragraph, from, to) in Container.Span(range).ToList())
				paragraph.Remove(from, to);
		}
	}

	/// <summary>The main document: its sections, each with a body, a header and a footer.</summary>
	public partial class Document : SubDocument
	{
		public Document() : base(null)
		{
			var section = new Section(this);
			Sections.List.Add(section);
		}

		public SectionCollection Sections { get; } = new SectionCollection();

		internal override Container Content => Sections.List[Sections.List.Count - 1].Content;

		public override DocumentRange Range => new DocumentRange(Sections.List[0].Content.FirstParagraph.Position(0), Content.Range.End);

		/// <summary>Starts a new section at pos: what follows pos moves into it.</summary>
		public Section InsertSection(DocumentPosition pos)
		{
			var paragraph = pos.Paragraph;
			var current = Sections.List.FirstOrDefault(s => s.Content.Blocks.Contains(paragraph)) ?? Sections.List[Sections.List.Count - 1];
			var section = new Section(this);
			section.CopyLayoutFrom(current);
			Sections.List.Insert(Sections.List.IndexOf(current) + 1, section);

			var first = section.Content.FirstParagraph;
			int index = current.Content.Blocks.IndexOf(paragraph);
			if (index >= 0)
			{
				var moved = paragraph.Glyphs.Skip(pos.Offset).ToList();
				paragraph.Remove(pos.Offset, paragraph.Glyphs.Count);
				first.Insert(0, moved);
				first.Alignment = paragraph.Alignment;
				foreach (var block in current.Content.Blocks.Skip(index + 1).ToList())
				{
					current.Content.Blocks.Remove(block);
					if (block is Paragraph p) p.Container = section.Content;
					else ((Table)block).Container = section.Content;
					section.Content.Blocks.Add(block);
				}
			}
			return section;
		}

		public void ChangeActiveDocument(SubDocument document) { }
	}
}
