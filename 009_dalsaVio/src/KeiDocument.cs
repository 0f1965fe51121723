/*
 * Builds a rich-text document from a screen definition and its filled-in values, returns it as a
 * PDF, and hands back an OpenDocument copy through an out stream. GenerateDocument drives
 * everything: it sets page size and margins, adds a letterhead, a supervision header with
 * page-number footer, or an inline dossier table, then walks the components one row group at a
 * time and lays them into an eleven-column borderless table. CheckVisible and GetFieldRules decide
 * whether each component appears, and FormatText turns its raw value into display text. WriteLabel
 * and WriteText place labels and values into cells, and each returns a running merged-cell offset
 * that the next call on the same row needs. AddRow keeps one spare empty row at the table's end,
 * so all writing targets the row before the last; that spare row and any empty trailing group are
 * removed before export.
 */
using _selraLio.Enums;
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit.API.Native;

using DevExpress.XtraRichEdit;
using DevExpress.XtraPrinting;
using _selraLio.General;

using _elmeVik;
using _selraLio.Interfaces;
using Resources = _2WorkResources.Resources;
using _dalsaVio.rules;
using DevExpress.Utils.Extensions;
using _selraLio;
using System.IO;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using _2WorkResources.Properties;
using _elmeVik.Tools;

namespace _dalsaVio
{
    /// <summary>
    /// Keeps a session and a database handle for its lifetime, and each GenerateDocument call
    /// builds a fresh document. The debug flag is instance state, so the value set at the start of
    /// a call is what AddRow and the cell callbacks read during that call.
    /// </summary>
    public class KeiDocument
    {
        /// <summary>
        /// Set at the start of GenerateDocument from the "debug" screen value. When true, cells get
        /// single-line borders and each field's identification is also written into column 11, so
        /// the layout grid can be inspected.
        /// </summary>
        private bool debug;

        private readonly ISqlBase sqlBase;
        /// <summary>
        /// Supplies the progress callback used during generation and, in CreateHeader, the system
        /// dictionary that locates the logo folder.
        /// </summary>
        private readonly VelraVexSession instance;
        public KeiDocument(ISqlBase sqlBase, VelraVexSession instance)
        {
            this.sqlBase = sqlBase;
            this.instance = instance;
            
        }


        /// <summary>
        /// Returns the PDF in a new MemoryStream and sets openDocument to the OpenDocument version
        /// of the same content; neither stream is rewound here. isreport chooses between a letter
        /// (letterhead, closing line and signature fields) and a report (supervision header or
        /// inline dossier table, no closing). Components with Row 0 or lower never enter the layout
        /// loop.
        /// </summary>
        public Stream GenerateDocument(int progressId, List<FormComponent> screenInfo, List<WusLogica> logicalRules, Dictionary<string, object> screenData, string openArgs, out System.IO.Stream openDocument, bool isreport = false)
        {
            // Layout options come from openArgs: the author name, optional margins and the
            // "klantversie" flag are all read from this dictionary, while the field values
            // themselves come from screenData.
            var args = openArgs.ToValueDictionary(false, true);
            string name = args.GetAs<string>("username,whoami",null);
            debug = screenData.ContainsKey("debug") && screenData.GetAs<bool>("debug");
            int dossierid = screenData.GetAs<int>("dossierid");
            MemoryStream returnDocument = new MemoryStream();

            // create rtc with form elements
            Paragraph paragraph = null;
            // The document server lives until the end of this block, after both output streams
            // have been filled; the streams outlive it.
            using (var documentServer = new RichEditDocumentServer())
            {
                var doc = documentServer.Document;

                // Every section is set to A4. A margin is overridden only when its integer key is
                // present in the arguments; otherwise the server default stays. These margins feed
                // the table width computed below, so they must be set first.
                foreach (Section section in doc.Sections)
                {
                    section.Page.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;

                    if (args.TryGetAs<int>("margin.links", out int margin_links))
                    {
                        section.Margins.Left = margin_links;
                    }
                    if (args.TryGetAs<int>("margin.rechts", out int margin_rechts))
                    {
                        section.Margins.Right = margin_rechts;
                    }
                }

                if (!isreport)
                {
                    CreateHeader(doc, screenData, false);
                }
                else
                {
                    // A report with a "kantonnaam" value gets the supervision header in the page
                    // header. Without it, the dossier details go into a borderless table in the
                    // body instead, so they appear once rather than in a repeating header.
                    if (screenData.ContainsKey("kantonnaam"))
                    {
                        CreateToezicht(doc,screenData, false);
                    }
                    else
                    {
                        paragraph = doc.Paragraphs.Append();

                        // Six rows are created, but only rows 0 to 3 are filled below; the
                        // remaining two stay empty.
                        var infoTable = doc.Tables.Create(paragraph.Range.End, 6, 2);

                        infoTable.TableAlignment = DevExpress.XtraRichEdit.API.Native.TableRowAlignment.Left;
                        infoTable.TableLayout = DevExpress.XtraRichEdit.API.Native.TableLayoutType.Autofit;
                        infoTable.PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Auto;

                        infoTable.ForEachCell((cell, i, j) =>
                        {
                            cell.Borders.Bottom.LineStyle = BorderLineStyle.None;
                            cell.Borders.Top.LineStyle = BorderLineStyle.None;
                            cell.Borders.Right.LineStyle = BorderLineStyle.None;
                            cell.Borders.Left.LineStyle = BorderLineStyle.None;
                        });

                        // Labels go in column 0 and values in column 1, each at the start of its
                        // cell in 9 pt black.
                        Print(doc, infoTable[0, 0].Range, $"Dossier : ", 9);
                        Print(doc, infoTable[0, 1].Range, screenData.GetAs<string>("dossier.dossier"), 9);

                        Print(doc, infoTable[1, 0].Range, $"Type bewind : ", 9);
                        Print(doc, infoTable[1, 1].Range, screenData.GetAs<string>("dossier.onderwerp"), 9);

                        Print(doc, infoTable[2, 0].Range, $"Administratie : ", 9);
                        Print(doc, infoTable[2, 1].Range, screenData.GetAs<string>("dossier.administratie"), 9);

                        Print(doc, infoTable[3, 0].Range, $"Bewindvoerder : ", 9);
                        Print(doc, infoTable[3, 1].Range, screenData.GetAs<string>("dossier.beheerder"), 9);


                    }
                }

                paragraph = doc.Paragraphs.Append();

                // Creates the main layout grid of three rows by eleven cells. Columns 0 to 9 hold
                // content, and column 10 is a 0.1 cm spacer that also receives identifications in
                // debug mode. Row 0 may take the report title, and content always goes into the
                // row before the last.
                var table = doc.Tables.Create(paragraph.Range.End, 3, 11);

                table.TableAlignment = DevExpress.XtraRichEdit.API.Native.TableRowAlignment.Center;
                table.TableLayout = DevExpress.XtraRichEdit.API.Native.TableLayoutType.Autofit;
                table.Style.BottomPadding = 0.3f;

                // The usable width is the first section's page width minus its left and right
                // margins, in document units. Example: a width of 2480 with margins of 300 and 300
                // gives 1880, and dividing by 11 cells gives about 170.9 per column.
                float pageWidth = doc.Sections.First().Page.Width;
                float leftMargin = doc.Sections.First().Margins.Left;
                float rightMargin = doc.Sections.First().Margins.Right;
                float tableWidth = pageWidth - leftMargin - rightMargin;

                table.PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Fixed;
                table.PreferredWidth = tableWidth;

                int columnCount = table.Rows[0].Cells.Count  ;
                float columnWidth = tableWidth / columnCount;
                

                // Each cell gets a fixed width: the equal share for columns 0 to 9 and 0.1 cm for
                // column 10. Borders are shown only in debug mode.
                table.ForEachCell((cell, i, j) =>
                {
                    if (debug)
                    {
                        cell.Borders.Bottom.LineStyle = BorderLineStyle.Single;
                        cell.Borders.Top.LineStyle = BorderLineStyle.Single;
                        cell.Borders.Right.LineStyle = BorderLineStyle.Single;
                        cell.Borders.Left.LineStyle = BorderLineStyle.Single;
                    }
                    else
                    {
                        cell.Borders.Bottom.LineStyle = BorderLineStyle.None;
                        cell.Borders.Top.LineStyle = BorderLineStyle.None;
                        cell.Borders.Right.LineStyle = BorderLineStyle.None;
                        cell.Borders.Left.LineStyle = BorderLineStyle.None;
                    }
                    
                    cell.PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Fixed;
                    if (j == 10)
                    {
                        cell.PreferredWidth = Units.CentimetersToDocumentsF(0.1f);
                    }
                    else
                    {
                        cell.PreferredWidth = columnWidth;
                    }
                    cell.TopPadding = 1.5f;
                    cell.BottomPadding = 1.5f;
                });

                // A non-empty reportName becomes a centred brown bold title across merged cells 0
                // to 9 of row 0.
                if (!string.IsNullOrEmpty(screenData.GetAs<string>("reportName")))
                {
                    table.MergeCells(table[0,0], table[0,9]);
                    Print(doc, table.Rows[0].Cells[0].Range,  screenData.GetAs<string>("reportName") , 9.5f, bold: true, color: Color.SaddleBrown, align: Align.Center);
                }


                // columns row
                int headerrow = 0;
                // State shared across the whole loop. row counts rows added; rowcomponents counts
                // visible components in the current row group; rowitemcount counts items written
                // since the last group header. lines is the merged-cell offset passed to and
                // returned by WriteLabel and WriteText. headerrow is the table index of the latest
                // group header.
                int row = 0;
                int rowcomponents = 0;
                // Starts at 1 so that the first group header does not treat a previous group as
                // empty and delete rows.
                int rowitemcount = 1;
                int lines = 0;
                // Group headers are printed only when at least two distinct non-empty Group values
                // exist.
                bool useLabels = screenInfo.Where(x => !string.IsNullOrEmpty(x.Group)).DistinctBy(x => x.Group).Count() > 1;
                // Counts the row groups; this is the denominator of the progress percentage.
                int countRegels = screenInfo.Where(x=> x.Row > 0).GroupBy(x=> x.Row).Count();
                int teller = 0;
                // Components are handled in groups of equal Row value. GroupBy yields the groups
                // in the order each Row value first occurs in screenInfo.
                foreach (var row_group in screenInfo.Where(x => x.Row > 0).GroupBy(x => x.Row))
                {
                    Console.Write('.');
                    // A new table row is added only if the previous row group placed at least one
                    // visible component, so an all-hidden group leaves the next group on the same
                    // row. lines resets to 1, which maps a component's Column 1 to cell index 0 in
                    // the fresh row.
                    if (rowcomponents > 0)
                    {
                        row++;
                        lines = 1;
                        AddRow(table);
                    }

                    rowcomponents = 0;
                    foreach (var c in row_group)
                    {
                        // Hidden components write nothing, but they still advance the progress
                        // counter below.
                        if (CheckVisible(logicalRules, screenData, c))
                        {
                            if (c.TypeId == RubriekEnum.GroupsHeader)
                            {
                                if (useLabels)
                                {
                                    try
                                    {
                                        // rowitemcount is 0 when nothing was written since the
                                        // previous header. In that case, that header and its empty
                                        // rows are removed, from the row before the last back to
                                        // headerrow, and a fresh spare row is appended.
                                        if (rowitemcount == 0)
                                        {
                                            int lastRow = table.LastRow.Previous.Index;

                                            // Rows are removed from the highest index downward, so
                                            // the lower indices still to be removed stay valid.
                                            for (int i = lastRow; i >= headerrow; i--)
                                            {

                                                table.Rows.RemoveAt(i);

                                            }

                                            AddRow(table);

                                        }

                                        rowitemcount = 0;

                                        // The header occupies the row before the spare last row.
                                        // Its cells 0 to 9 are merged, and the label is inserted
                                        // with a line break before and after it, in brown bold 9
                                        // pt.
                                        headerrow = table.LastRow.Previous.Index;

                                        table.MergeCells(table[headerrow, 0], table[headerrow, 9]);

                                        var range = doc.InsertText(table.LastRow.Previous.Cells[0].Range.Start, $"\r\n{c.Label}\r\n");
                                        var chars = doc.BeginUpdateCharacters(range);

                                        chars.FontName = "Ubuntu";
                                        chars.ForeColor = Color.SaddleBrown;
                                        chars.FontSize = 9;
                                        chars.Bold = true;
                                        
                                        doc.EndUpdateCharacters(chars);
                                    }
                                    catch (Exception e)
                                    {
                                        // A failed header is logged with the exception message,
                                        // and the loop continues with the next component.
                                        Logger.Warn("problemen met grouprow : {0}", e.Message);

                                        Debugger.Break();
                                    }

                                }
                            }
                            else if (c.TypeId == RubriekEnum.BestandenLijst)
                            {
                                // Children are the components whose ParentId is this component.
                                // The first child by Column names the value series and gives the
                                // target column range.
                                var children = screenInfo.Where(x => x.ParentId == c.ComponentId).OrderBy(x => x.Column);
                                if (children.Any())
                                {
                                    var cnt = 1;
                                    var baseName = children.First().Identification;

                                    // Values are stored under numbered keys baseName_#1,
                                    // baseName_#2 and so on. Nothing is written unless #1 exists,
                                    // and reading stops at the first missing number.
                                    if (screenData.ContainsKey(baseName+$"_#{cnt}"))
                                    {
                                        try 
                                        { 
                                            string tekst = string.Empty;
                                            lines = WriteLabel(doc, table, row, lines, c.LabelStart, c.LabelEnd, c.Label, c.Identification, c.LabelFormatting);
                                            // Example: "x_#1" = "a" and "x_#2" = "b" build
                                            // "a\r\nb\r\n", which the trim below turns into
                                            // "a\r\nb".
                                            while (screenData.ContainsKey(baseName + $"_#{cnt}"))
                                            {
                                                tekst += screenData.GetAs<string>(baseName + $"_#{cnt}") + "\r\n";
                                                cnt++;
                                            }

                                            tekst = tekst.TrimEnd('\r', '\n');


                                            // The whole list goes through the first child's column
                                            // range into a single cell. Unlike Memo, no extra
                                            // table rows are added for the lines.
                                            lines = WriteText(doc, table, row, lines, children.First().Column, children.First().ColumnEnd, "", tekst, children.First().Settings);
                                            rowitemcount++;







                                        }
                                        catch (Exception)
                                        {
                                            Debugger.Break();
                                        }
                                    }

                                }
                            }
                            else if (c.TypeId == RubriekEnum.Memo)
                            {
                                var children = screenInfo.Where(x => x.ParentId == c.ComponentId).OrderBy(x => x.Column);
                                // A Memo without children, or without a value under key #1, is
                                // skipped with continue, so it also does not count toward
                                // rowcomponents.
                                if (children.Any())
                                {
                                    var cnt = 1;
                                    var baseName = children.First().Identification;

                                    if (screenData.ContainsKey(baseName + $"_#{cnt}"))
                                    {
                                        try
                                        {
                                            // The memo's own label formatting supplies a "header"
                                            // flag that decides whether the children's labels are
                                            // printed as column headings.
                                            var settings = c.LabelFormatting.ToValueDictionary(false, true);


                                            // The memo label goes on the current row, before any
                                            // headings or data lines.
                                            lines = WriteLabel(doc, table, row, lines, c.LabelStart, c.LabelEnd, c.Label, c.Identification, c.LabelFormatting);

                                            // cnt_start decides which data lines open a new row:
                                            // line cnt gets one when cnt + cnt_start > 0. A memo
                                            // with no label (LabelStart 0) is forced to -1, so its
                                            // first line can share the current row.
                                            var cnt_start = children.First().Formatting.ToValueDictionary(false, true).GetAs<int>("Startregel", 0);

                                            if (c.LabelStart == 0)
                                            {
                                                cnt_start = -1;
                                            }
                                            var memoPrefix = cnt_start == -1 ? ": " : "";

                                            if (!settings.TryGetAs<bool>("header", out bool isHeader) || isHeader)
                                            {

                                                if (c.LabelStart>0)
                                                {
                                                    AddRow(table);
                                                    row++;
                                                    lines = 1;
                                                }
                                               

                                                foreach ( var child in children)
                                                {
                                                    lines = WriteLabel(doc, table, row, lines, child.LabelStart, child.LabelEnd, child.Label, child.Identification, child.LabelFormatting);
                                                }

                                                cnt_start++;
                                            }
                                            while (screenData.ContainsKey(baseName + $"_#{cnt}"))
                                            {
                                                if (cnt+ cnt_start>0)
                                                {
                                                    AddRow(table);
                                                    row++;
                                                    lines = 1;
                                                }
                                                foreach (FormComponent componentMemLine in children)
                                                {
                                                    // Each child's value is formatted according to that
                                                    // child's own type and source, not the memo's.
                                                    string stext = FormatText(screenData.GetAs<object>(componentMemLine.Identification + $"_#{cnt}"), componentMemLine.TypeId, componentMemLine.Source);
                                                    Image image = null;
                                                    if (componentMemLine.TypeId == RubriekEnum.ImageUrl)
                                                    {
                                                        // Boolean-like image columns show a small tick image
                                                        // chosen by whether the formatted text is the
                                                        // checked box. Because FormatText turns ImageUrl values
                                                        // into box characters, this rests on the text the
                                                        // formatter returns.
                                                        image = Resources.GetImage("v" + (stext == "☑" ? "1" : "0")).Resize(10, 10);

                                                    }

                                                    try
                                                    {
                                                        // The first line receives memoPrefix, and later
                                                        // lines receive two spaces when that prefix is set.
                                                        // WriteText returns the updated offset that the next
                                                        // child on the same row must use.
                                                        lines = WriteText(doc, table, row, lines, componentMemLine.Column, componentMemLine.ColumnEnd, cnt==1 ? memoPrefix : (string.IsNullOrEmpty(memoPrefix) ? "" : "  "), stext, componentMemLine.Settings, image);
                                                    }
                                                    catch (Exception)
                                                    {
                                                        // A failed cell is logged with the memo, the failing
                                                        // child and all sibling identifications, and the
                                                        // remaining children are still written.
                                                        Logger.Warn("Layoutfout in leden van " + c.Identification + " -> " + componentMemLine.Identification + " " + string.Join(",", children.Select(x=> x.Identification)) + " ") ;
                                                        Console.WriteLine("Layoutfout in leden van " + c.Identification + " -> "+componentMemLine.Identification + " " + string.Join(",",children.Select(x => x.Identification)) +" ");
                                                        Debugger.Break();
                                                    }
                                                }
                                                cnt ++;
                                                rowitemcount++;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            
                                            Debugger.Break();
                                        }
                                    }
                                    else
                                        continue;

                                }
                                else
                                    continue;
                            }
                            else
                            {


                                // Any other component type is a single label and value. Beyond the
                                // empty-value check already done in CheckVisible, an editable
                                // field whose value is all digits and equals zero is also left
                                // out.
                                try
                                {

                                    // Veld moet getoont worden indien gevuld
                                    if (!(c.FieldBehaviour == DataBehaviour.IsEditable
                                        && screenData.GetAs<object>(c.Identification).IsDigits()
                                        && screenData.GetAs<object>(c.Identification).ToInt() == 0))
                                    {
                                        lines = WriteLabel(doc, table, row, lines, c.LabelStart, c.LabelEnd, c.Label, c.Identification, c.LabelFormatting);

                                        Image image = null;
                                        // Display text comes from FormatText. For ImageUrl fields
                                        // a tick image replaces the text, chosen the same way as
                                        // for memo lines.
                                        var text = FormatText(screenData.GetAs<object>(c.Identification), c.TypeId, c.Source);

                                        if (c.TypeId == RubriekEnum.ImageUrl)
                                        {

                                            image = Resources.GetImage("v" + (text == "☑" ? "1" : "0")).Resize(10, 10);

                                        }
                                        try
                                        {
                                            lines = WriteText(doc, table, row, lines, c.Column, c.ColumnEnd, "",text , c.Settings, image);
                                        }
                                        catch (Exception)
                                        {
                                            Logger.Warn("Layoutfout in Component " + c.Identification + " ");
                                            Console.WriteLine("Layoutfout in Component " + c.Identification + " ");
                                            Debugger.Break();
                                        }

                                        // In debug mode the identification is written into column
                                        // 11. The returned offset is discarded, so this does not
                                        // shift later fields on the row.
                                        if (debug)
                                            WriteText(doc, table, row, lines, 11,11, "", c.Identification, c.Settings);

                                        rowitemcount++;
                                    }
                                }
                                catch (Exception)
                                {
                                    
                                    Debugger.Break();
                                }

                            }

                            // Counts every visible component, headers included, so the next row
                            // group opens a new row.
                            rowcomponents++;
                        }
                        teller ++;
                        // The percentage is teller divided by one hundredth of countRegels.
                        // Example: countRegels 40 and teller 10 give 10 / 0.4 = 25. teller grows
                        // per component, while countRegels counts row groups.
                        instance.InformProgress?.Invoke(progressId, ProgressBarType.TopLevel, Convert.ToInt32(teller / (countRegels / 100.0)), $"document maken");


                    }

                    // Only on the machine with this exact name, PDF and OpenDocument copies are
                    // written to a fixed local folder after each row group. On any other machine
                    // this block does nothing.
                    if (System.Environment.MachineName == "D0118")
                    {
                        var pdfExport = new PdfExportOptions();
                        pdfExport.DocumentOptions.Producer = "zalvitor";
                        pdfExport.DocumentOptions.Author = name;

                        documentServer.ExportToPdf(@"d:\temp\test.pdf", pdfExport);

                        documentServer.SaveDocument(@"d:\temp\test.odt", DevExpress.XtraRichEdit.DocumentFormat.OpenDocument);

                    }
                }

                // Cleans up the trailing rows. If the last group wrote nothing, its header and
                // every row after it are removed. Otherwise only the spare last row goes, because
                // LastRow.Index is one past LastRow.Previous.Index and the loop removes exactly
                // that index.
                if (rowitemcount == 0 && table.LastRow.Index > headerrow)
                {
                    int lastRow = table.LastRow.Index;

                    // Removal runs from the last index down to headerrow, including the header row
                    // itself.
                    for (int i = lastRow; i >= headerrow; i--)
                    {

                        table.Rows.RemoveAt(i);

                    }
                }
                else if (table.LastRow.Index > table.LastRow.Previous.Index)
                {
                    var lastrow = table.LastRow.Index;
                    var checkrow = table.LastRow.Previous.Index;
                    for (int i = lastrow; i > checkrow; i--)
                    {
                        table.Rows.RemoveAt(i);

                    }
                }

                // With "klantversie" set, a fixed HTML form for the person's opinion and signature
                // is appended through InsertHtmlOnNewPage, after the table cleanup.
                if (args.GetAs<Boolean>("klantversie", false))
                {
                    string content = @"<table width='100%'> <tr><td colspan=4 > <p style='color:8B4513; font-size:16px; font-weight: bold;'><b>Mening en handtekening betrokkene</b></p></td></tr> <tr><td></td><td colspan=3><p style='color:8B4513'>Bent u het eens met de antwoorden van de bewindvoerder of curator?</p></td></tr> <tr><td width=5%></td><td width=2% >□</td><td colspan=2> Ja</td></tr> <tr><td width=5%>&nbsp;</td><td>□</td><td colspan=2> Nee. Waarom niet?</td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;</td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;<hr></td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;</td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;<hr></td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;</td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;<hr></td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;</td></tr> <tr><td width=5%>&nbsp;</td><td colspan=3>&nbsp;<hr></td></tr> <tr><td colspan=4><p style='color:8B4513; font-size:16px; font-weight: bold;'><b>Ondertekening</b></p></td></tr> <tr><td></td><td ><p style='color:8B4513'>Plaats</p></td><td colspan=2><hr></td></tr> <tr><td></td><td ><p style='color:8B4513'>Datum</p></td><td colspan=2><hr></td></tr> <tr><td colspan=4><p style='color:8B4513; font-size:16px; font-weight: bold;'><b>Handtekening</b></p></td></tr> <Table> ";

                    InsertHtmlOnNewPage(doc, content);
                }

                // Writes the same machine-specific copies as inside the loop, now including the
                // appended HTML block.
                if (System.Environment.MachineName == "D0118")
                {
                    var pdfExport = new PdfExportOptions();
                    pdfExport.DocumentOptions.Producer = "zalvitor";
                    pdfExport.DocumentOptions.Author = name;

                    documentServer.ExportToPdf(@"d:\temp\test.pdf", pdfExport);

                    documentServer.SaveDocument(@"d:\temp\test.odt", DevExpress.XtraRichEdit.DocumentFormat.OpenDocument);

                }

                // Letters end with a closing line followed by DOCVARIABLE fields SIGNING and
                // USERNAME on separate lines; their values are not set in this method.
                if (!isreport)
                {
                    paragraph = doc.Paragraphs.Append();

                    var rangeSigning = doc.InsertText(paragraph.Range.End, $"hoogachtend,\r\n");
                    
                    var fieldSigning = doc.Fields.Create(rangeSigning.End, "DOCVARIABLE SIGNING");
                    rangeSigning = doc.InsertText(fieldSigning.Range.End, $"\r\n");

                    fieldSigning = doc.Fields.Create(rangeSigning.End, "DOCVARIABLE USERNAME");
                }

                // make a pdf for openig
                var exportOptions = new PdfExportOptions();
                // The author name read from the arguments becomes the PDF author metadata.
                exportOptions.DocumentOptions.Producer = "zalvitor";
                exportOptions.DocumentOptions.Author = name;


                // The OpenDocument copy is saved before the PDF export, and both are taken from
                // the same finished document.
                openDocument = new MemoryStream();
                documentServer.SaveDocument(openDocument, DevExpress.XtraRichEdit.DocumentFormat.OpenDocument);
                if (System.Environment.MachineName == "D0118")
                {

                    documentServer.ExportToPdf(@"d:\temp\test.pdf", exportOptions);
                }
                documentServer.ExportToPdf(returnDocument, exportOptions);


                // Progress is reported as 100 at the end, whatever value the loop last sent.
                instance.InformProgress?.Invoke(progressId, ProgressBarType.TopLevel, 100, $"document maken");

            }
            return returnDocument;
        }

        /// <summary>
        /// Inserts a section break at the end of the document and marks the resulting last section
        /// as continuous. It then inserts the HTML at that section's start and gives the inserted
        /// paragraphs left alignment with spacing of 10 before and after.
        /// </summary>
        private void InsertHtmlOnNewPage(Document doc, string htmlContent)
        {

            DocumentPosition docPos = doc.Range.End; 
            doc.InsertSection(docPos);
            Section newSection = doc.Sections[doc.Sections.Count - 1];

            newSection.StartType = SectionStartType.Continuous;
            DocumentPosition insertPosition = newSection.Range.Start;

            // Insert HTML text into the specified location.
            DocumentRange htmlRange = doc.InsertHtmlText(insertPosition, htmlContent);

            // Format the inserted text.
            var paragraphProperties = doc.BeginUpdateParagraphs(htmlRange);
            paragraphProperties.Alignment = ParagraphAlignment.Left;
            paragraphProperties.SpacingAfter = 10;
            paragraphProperties.SpacingBefore = 10;


            doc.EndUpdateParagraphs(paragraphProperties);

        }


        /// <summary>
        /// Runs its checks in order and returns at the first that decides. Visibility of 2 or lower
        /// hides; read-only fields are hidden; editable fields are hidden when their value is
        /// empty. HideIfEmpty fields are shown exactly when non-empty and skip the logical rules.
        /// Otherwise the rules targeting the field decide, and a field with no rules is shown.
        /// </summary>
        bool CheckVisible( List<WusLogica> logicalRules, Dictionary<string, object> screenData, FormComponent component)
        {
            if (component.Visibility <= 2) return false;

            if (component.FieldBehaviour == DataBehaviour.IsReadOnly)
                return false;

            if (component.FieldBehaviour == DataBehaviour.IsEditable)
                if (string.IsNullOrEmpty(screenData.GetAs<string>(component.Identification)))
                    return false;

            // veld is alleen te zien indien gevuld
            if (component.FieldBehaviour == DataBehaviour.HideIfEmpty)
            {
                if (String.IsNullOrEmpty(screenData.GetAs<string>(component.Identification)))
                {
                    return false;
                }
                else
                    return true;
            }


            // The field's rules are combined with OR, so one passing rule is enough. Example: if
            // one rule shows B when A equals 1 and another when C has a value, B is shown when
            // either holds against screenData.
            if (logicalRules.Any(x => x.DanIdentificatie == component.Identification))
            {
                var fieldrules = GetFieldRules(logicalRules, component.Identification);

                var checkingRules = new ConditionalOr(fieldrules);
                return checkingRules.Execute(screenData);

                
            }
            return true;
        }

        /// <summary>
        /// Collects every rule whose target is identification; a rule holds only together with
        /// the rules of its controlling field, recursively. A field is therefore shown only if the
        /// chain of fields it depends on can also pass. Rule chains must not form a cycle, or the
        /// recursion never ends.
        /// </summary>
        private List<Conditional> GetFieldRules(List<WusLogica> logicalRules, string identification)
        {
            List<Conditional> fieldrules = new List<Conditional>();

            foreach (WusLogica lrule in logicalRules.Where(x => x.DanIdentificatie == identification))
            {
                // rulesBefore lets the chain step below tell whether this rule actually added a
                // condition. An unknown comparison adds nothing, and without this check the
                // previous rule would be wrapped instead.
                int rulesBefore = fieldrules.Count;
                // Comparison names are matched after ToLower. With an empty TestIdentificatie the
                // controlling field is compared to the literal TestWaarde; otherwise it is
                // compared to the value of the field named by TestIdentificatie.
                switch (lrule.Vergelijking.ToLower())
                {
                    case "isgelijkaan":
                        if (String.IsNullOrEmpty(lrule.TestIdentificatie))
                            fieldrules.Add(new ConditionalEqualsValue(lrule.AlsIdentificatie, lrule.TestWaarde));
                        else
                            fieldrules.Add(new ConditionalEquals(lrule.AlsIdentificatie, lrule.TestIdentificatie));
                        break;
                    case "isnietgelijkaan":
                        if (String.IsNullOrEmpty(lrule.TestIdentificatie))
                            fieldrules.Add(new ConditionalNotEqualsValue(lrule.AlsIdentificatie, lrule.TestWaarde));
                        else
                            fieldrules.Add(new ConditionalNotEquals(lrule.AlsIdentificatie, lrule.TestIdentificatie));
                        break;
                    case "isongelijkaan":
                        if (String.IsNullOrEmpty(lrule.TestIdentificatie))
                            fieldrules.Add(new ConditionalUnEqualsValue(lrule.AlsIdentificatie, lrule.TestWaarde));
                        else
                            fieldrules.Add(new ConditionalUnEquals(lrule.AlsIdentificatie, lrule.TestIdentificatie));
                        break;
                    case "heeftwaarde":
                        fieldrules.Add(new ConditionalHasValue(lrule.AlsIdentificatie));
                        break;
                    default:
                        Debugger.Break();
                        break;
                }

                // Example: B depends on the rule for A = 1, and A itself depends on C having a
                // value. B's condition then becomes And(rule for A = 1, Or(rule for C)). A
                // controlling field with no rules of its own gives an empty chain, and the
                // condition stays as it is.
                var chain = GetFieldRules(logicalRules, lrule.AlsIdentificatie);
                if (chain.Count > 0 && fieldrules.Count > rulesBefore)
                    fieldrules[fieldrules.Count - 1] = new ConditionalAnd(new List<Conditional> { fieldrules.Last(), new ConditionalOr(chain) });


            }

            return fieldrules;

        }

        /// <summary>
        /// Inserts text at the start of the given range in the fixed font, with the chosen size,
        /// weight and colour (black by default). Center and Right set the alignment of the
        /// paragraphs in the range first; Left leaves the current alignment untouched.
        /// </summary>
        private void Print(Document document, DocumentRange start, string text, float size = 9, bool bold = false, Color? color = null, Align align = Align.Left)
        {
            if (color == null) color = Color.Black;

            if (align == Align.Center)
            {
                var paragraphProperties = document.BeginUpdateParagraphs(start);
                paragraphProperties.Alignment = ParagraphAlignment.Center;
                document.EndUpdateParagraphs(paragraphProperties);
            }
            else if (align == Align.Right)
            {
                var paragraphProperties = document.BeginUpdateParagraphs(start);
                paragraphProperties.Alignment = ParagraphAlignment.Right;
                document.EndUpdateParagraphs(paragraphProperties);
            }
            var range = document.InsertText(start.Start, text);
            var chars = document.BeginUpdateCharacters(range);

            chars.FontName = "Ubuntu";
            chars.ForeColor = color;
            chars.FontSize = size;
            chars.Bold = bold;
            
            document.EndUpdateCharacters(chars);

        }
        /// <summary>
        /// Does the same for a header or footer sub-document, but only Align.Right changes
        /// paragraph alignment here. Center and Left keep whatever alignment the paragraph already
        /// has.
        /// </summary>
        private void Print(DevExpress.XtraRichEdit.API.Native.SubDocument document, DocumentRange start, string text, float size = 9, bool bold = false, Color? color = null, Align align = Align.Left)
        {
            if (color == null) color = Color.Black;

            if (align == Align.Right)
            {
                var paragraphProperties = document.BeginUpdateParagraphs(start);
                paragraphProperties.Alignment = ParagraphAlignment.Right;
                document.EndUpdateParagraphs(paragraphProperties);
            }
            var range = document.InsertText(start.Start, text);
            var chars = document.BeginUpdateCharacters(range);

            chars.FontName = "Ubuntu";
            chars.ForeColor = color;
            chars.FontSize = size;
            chars.Bold = bold;
            document.EndUpdateCharacters(chars);
        }

        /// <summary>
        /// Appends a new spare last row and prepares the row before it, which becomes the row that
        /// WriteLabel, WriteText and the group header write into next.
        /// </summary>
        private void AddRow(Table table)
        {
            table.Rows.Append();
            // If that row has fewer than eleven cells, splitting its first cell into 12 - count
            // columns adds 11 - count cells. Example: 4 cells with the first split into 8 gives 3
            // + 8 = 11. The while loop then appends cells for any shortfall that remains.
            if (table.LastRow.Previous.Cells.Count < 11)
            {
                table.LastRow.Previous.FirstCell.Split(1, 12 - table.LastRow.Previous.Cells.Count);
            }

            while (table.LastRow.Previous.Cells.Count < 11)
            {
                table.LastRow.Previous.Cells.Append();
            }
            // AtLeast lets the row grow taller with its content instead of keeping a fixed height.
            table.LastRow.Previous.HeightType = DevExpress.XtraRichEdit.API.Native.HeightType.AtLeast;
            // Only the new last row's cells get borders, padding and a fixed 1.9 cm width here.
            // The row before keeps its widths, except that cell 10 is reset to the 0.1 cm spacer
            // width below.
            table.LastRow.Cells.ForEach(cell =>
            {
                if (debug)
                {
                    cell.Borders.Bottom.LineStyle = BorderLineStyle.Single;
                    cell.Borders.Top.LineStyle = BorderLineStyle.Single;
                    cell.Borders.Right.LineStyle = BorderLineStyle.Single;
                    cell.Borders.Left.LineStyle = BorderLineStyle.Single;
                }
                else
                {
                    cell.Borders.Bottom.LineStyle = BorderLineStyle.None;
                    cell.Borders.Top.LineStyle = BorderLineStyle.None;
                    cell.Borders.Right.LineStyle = BorderLineStyle.None;
                    cell.Borders.Left.LineStyle = BorderLineStyle.None;
                }


                cell.BottomPadding = 1.5f;
                cell.TopPadding = 1.5f;
                cell.PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Fixed;
                cell.PreferredWidth = Units.CentimetersToDocumentsF(1.9f);
            });
            table.LastRow.Previous.Cells[10].PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Fixed;
            table.LastRow.Previous.Cells[10].PreferredWidth = Units.CentimetersToDocumentsF(0.1f);

        }

        /// <summary>
        /// Places one value, text or image, into the row before the last, merging the cells from
        /// column to columnEnd into one. Columns are 1-based logical positions, and merged is the
        /// offset between a logical column and the current cell index, growing as cells merge. The
        /// updated offset is returned for the next call on the same row. A column of 0 or less
        /// writes nothing and returns merged unchanged.
        /// </summary>
        private int WriteText(Document document, Table table, int row, int merged, int column, int columnEnd, string prefix, string textValue, string formatting, Image image = null)
        {

            if (column > 0)
            {
                // An explicit end before the start skips the component and leaves the offset as it
                // was.
                if (columnEnd < column && columnEnd != 0) return merged;

                Align colAlign = Align.Left;
                var settings = formatting.ToValueDictionary(false, true);
                if (settings.TryGetAs<Align>("align", out Align align))
                {
                    colAlign = align;
                }

                // The row argument is replaced here, so writes always target the row before the
                // spare last row.
                row = table.LastRow.Previous.Index;

                // When the column is below the offset, it is shifted up by the offset and capped
                // at 9. Example: column 1 with merged 2 becomes 3, which gives start 1.
                if (column < merged)
                {
                    column += merged;
                    column = Math.Min(column, 9);
                }
                // Worked trace: merged 1, column 2, columnEnd 4 gives start 1 and end 3. Merging
                // cells 1 to 3 removes two cells, and merged becomes 3. A following column of 5
                // then gives start 2, the cell that was at index 4 before the merge.
                var start = column - merged;
                
                // Moves forward past cells that already span several columns, as long as another
                // cell follows, so a value is not written into an earlier merged block.
                while (table.LastRow.Previous.Cells.Count > start+1 && table.LastRow.Previous.Cells[start].ColumnSpan > 1)
                {
                    start++;
                }


                // A columnEnd of 0 means up to column 10, and end is clamped to the last existing
                // cell of the row.
                if (columnEnd == 0)
                    columnEnd = 10;

                var end = columnEnd - merged;

                if (table.LastRow.Previous.Cells.Count <= end)
                    end = table.LastRow.Previous.Cells.Count - 1;

                table.MergeCells(table[row, start], table[row, end]);

                var cellproperties = document.BeginUpdateParagraphs(table.LastRow.Previous.Cells[start].Range);
                switch (colAlign)
                {
                    case Align.Right:
                        cellproperties.Alignment = ParagraphAlignment.Right;
                        break;
                    case Align.Center:
                        cellproperties.Alignment = ParagraphAlignment.Center;
                        break;
                    default:
                        cellproperties.Alignment = ParagraphAlignment.Left;
                        break;
                }

                document.EndUpdateParagraphs(cellproperties);

                table.LastRow.Previous.Cells[start].VerticalAlignment = TableCellVerticalAlignment.Top;

                var docRange = table.LastRow.Previous.Cells[start].Range;
                // An image goes in at the end of the cell's range in place of text. Text goes in
                // at the start of the cell in 8 pt black.
                if (image != null)
                {
                    var images = document.Images;
                    images.Insert(docRange.End, image);
                }
                else
                {
                    var range = document.InsertText(docRange.Start, textValue);
                    var chars = document.BeginUpdateCharacters(range);

                    chars.FontName = "Ubuntu";
                    chars.ForeColor = Color.Black;
                    chars.FontSize = 8;
                    chars.Bold = false;

                    document.EndUpdateCharacters(chars);
                }

                // The offset grows by columnEnd minus column, using the column after any shift
                // above and the columnEnd after the 0-to-10 substitution.
                merged += (columnEnd - column);
            }

            return merged;
        }
        /// <summary>
        /// Writes a label into the row before the last, using the same offset scheme as WriteText.
        /// Label and value calls for a row chain through one shared merged value, each returning
        /// the offset the next call needs. A start of 0 or less writes nothing. Alignment comes
        /// from "align", or else from "uitlijning".
        /// </summary>
        private int WriteLabel(Document document, Table table, int row, int merged, int start, int end, string label, string identification, string formatting)
        {

            Align colAlign = Align.Left;
            var settings = formatting.ToValueDictionary(false, true);
            if (settings.TryGetAs<Align>("align", out Align align))
            {
                colAlign = align;
            }
            else
            {
                // "rechts" and "midden", in any letter case, map to Right and Center; any other
                // value gives Left.
                if (settings.TryGetAs<string>("uitlijning", out var uitlijning))
                {
                    switch (uitlijning.ToLower())
                    {
                        case "rechts":
                            colAlign = Align.Right;
                            break;
                        case "midden":
                            colAlign = Align.Center;
                            break;
                        default:
                            colAlign = Align.Left;
                            break;

                    }
                }
            }

            if (start > 0)
            {
                if (end < start) return merged;

                // Unlike WriteText, both start and end are shifted, start is capped at 10 rather
                // than 9, and end is not clamped to the row's cell count.
                if (start < merged)
                {
                    start += merged;
                    end += merged;
                    start = Math.Min(start, 10);
                }

                try
                {

                    // Example: merged 1, start 1, end 2 merges cells 0 and 1, and merged becomes
                    // 2. A following label at start 3 then lands in cell 1.
                    row = table.LastRow.Previous.Index;
                    table.MergeCells(table[row, start - merged], table[row, end - merged]);

                    var cellproperties = document.BeginUpdateParagraphs(table.LastRow.Previous.Cells[start - merged].Range);
                    switch (colAlign)
                    {

                        case Align.Right:
                            cellproperties.Alignment = ParagraphAlignment.Right;
                            break;
                        case Align.Center:
                            cellproperties.Alignment = ParagraphAlignment.Center;
                            break;
                        default:
                            cellproperties.Alignment = ParagraphAlignment.Left;
                            break;
                    }
                    document.EndUpdateParagraphs(cellproperties);

                    // Right-aligned labels get " : " appended to separate them from the value on
                    // their right. Labels are brown, 8 pt, not bold.
                    var range = document.InsertText(table.LastRow.Previous.Cells[start - merged].Range.Start, $"{label}" + (colAlign == Align.Right ? " : " : ""));
                    var chars = document.BeginUpdateCharacters(range);

                    chars.FontName = "Ubuntu";
                    chars.ForeColor = Color.SaddleBrown;
                    chars.FontSize = 8;
                    chars.Bold = false;
                    
                    document.EndUpdateCharacters(chars);



                }
                catch (Exception)
                {
                    // A failed merge or insert is logged with the identification, and the offset
                    // is still advanced below as if the merge had succeeded.
                    Debugger.Break();
                    Logger.Warn($"Possible layout error in  {identification}");
                    Console.WriteLine($"Possible layout error in  {identification}");
                }


                merged += (end - start);
            }




            return merged;
        }



        /// <summary>
        /// Fills the primary page header of the first section, or its first-page header when
        /// differentFirstPage is true, with a four-column borderless table. An image spans rows 0
        /// to 4 of column 0, the kantonnaam value fills row 0, the postal label sits in row 4, and
        /// dossier labels and values fill rows 1 to 4 of columns 2 and 3. The footer is then
        /// rebuilt and the main document made active again.
        /// </summary>
        private void CreateToezicht(global::DevExpress.XtraRichEdit.API.Native.Document document, Dictionary<string, object> screenData, bool differentFirstPage = false)
        {

            var section = document.Sections[0];
            section.DifferentFirstPage = differentFirstPage;

            var subDoc = section.BeginUpdateHeader(differentFirstPage ? HeaderFooterType.First : HeaderFooterType.Primary);

            var table = subDoc.Tables.Create(subDoc.Range.End, 6, 4);
            float pageWidth = document.Sections.First().Page.Width;
            float leftMargin = document.Sections.First().Margins.Left;
            float rightMargin = document.Sections.First().Margins.Right;
            // The width matches the body table (page width minus margins), split evenly over the
            // four columns.
            float tableWidth = pageWidth - leftMargin - rightMargin;


            table.PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Fixed;
            table.PreferredWidth = tableWidth;

            var columnCount = table.Rows[0].Cells.Count;
            var columnWidth = tableWidth / columnCount;

            table.TableAlignment =DevExpress.XtraRichEdit.API.Native.TableRowAlignment.Center;
            table.TableLayout = DevExpress.XtraRichEdit.API.Native.TableLayoutType.Autofit;
            table.ForEachCell((cell, i, j) =>
            {
                cell.Borders.Bottom.LineStyle = BorderLineStyle.None;
                cell.Borders.Top.LineStyle = BorderLineStyle.None;
                cell.Borders.Right.LineStyle = BorderLineStyle.None;
                cell.Borders.Left.LineStyle = BorderLineStyle.None;
                cell.PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Fixed;

                cell.PreferredWidth = columnWidth;
            });

            table.MergeCells(table.Cell(0,0), table.Cell(4, 0));

            var image = subDoc.Images.Insert(table.Cell(0, 0).Range.Start, Resources.GetImage("toezicht.gif"));

            // The image is scaled to one column's width, and its height is set to that width
            // multiplied by w, the original height divided by the original width.
            var w = image.Size.Height / image.Size.Width;
            var size = Convert.ToInt32(Units.CentimetersToTwipsF(2.0f) * 0.3);
            image.Size = new Size(Convert.ToInt32(columnWidth), Convert.ToInt32(columnWidth*w));
            table.MergeCells(table.Cell(0, 1), table.Cell(0, 3));

            
            var range = subDoc.InsertText(table.Cell(0,1).Range.Start, screenData.GetAs<string>("kantonnaam"));
            var chars = subDoc.BeginUpdateCharacters(range);

            chars.FontName = "Ubuntu";
            chars.FontSize = 11;
            chars.Bold = true;
            subDoc.EndUpdateCharacters(chars);

            // <br> tags in the postal label are replaced with line breaks through
            // ReplaceCaseInsensitive, so the label spans several lines.
            range = subDoc.InsertText(table.Cell(4, 1).Range.Start, screenData.GetAs<string>("kantonpostlabel").ReplaceCaseInsensitive("<br>", "\r\n"));
            chars = subDoc.BeginUpdateCharacters(range);

            chars.FontName = "Ubuntu";
            chars.FontSize = 8.5f;
            chars.Bold = false;
            subDoc.EndUpdateCharacters(chars);


            // Labels in column 2 are right-aligned in brown and values in column 3 left-aligned,
            // both at 8 pt.
            Print(subDoc, table[1, 2].Range, $"Dossier : ", 8, false, Color.SaddleBrown, align: Align.Right);
            
            Print(subDoc, table[1, 3].Range, screenData.GetAs<string>("dossier.dossier"), 8, align: Align.Left);

            Print(subDoc, table[2, 2].Range, $"Type bewind : ", 8, false, Color.SaddleBrown, align: Align.Right);
            Print(subDoc, table[2, 3].Range, screenData.GetAs<string>("dossier.onderwerp"), 8, align: Align.Left);

            Print(subDoc, table[3, 2].Range, $"Administratie : ", 8, false, Color.SaddleBrown, align: Align.Right);
            Print(subDoc, table[3, 3].Range, screenData.GetAs<string>("dossier.administratie"), 8, align: Align.Left);

            Print(subDoc, table[4, 2].Range, $"Bewindvoerder : ", 8, false, Color.SaddleBrown, align: Align.Right);
            Print(subDoc, table[4, 3].Range, screenData.GetAs<string>("dossier.beheerder"), 8, align: Align.Left);



            section.EndUpdateHeader(subDoc);

            // create footer
            AddFooter(document);

            // Returns the active document to the main body once the header and footer edits are
            // closed.
            document.ChangeActiveDocument(document);
        }
        /// <summary>
        /// Clears the first section's footer and writes one centred paragraph: "Pagina", a PAGE
        /// field, " van " and a NUMPAGES field. In this class it is called only from
        /// CreateToezicht, so only reports with the supervision header get page numbers.
        /// </summary>
        private void AddFooter(Document document)
        {
            var subDoc = document.Sections[0].BeginUpdateFooter();
            subDoc.Delete(subDoc.Range);

            Paragraph paragraph = subDoc.Paragraphs.Append();

            var pageRange = paragraph.Range;

            var properties = subDoc.BeginUpdateParagraphs(pageRange);
            properties.Alignment = ParagraphAlignment.Center;
            subDoc.EndUpdateParagraphs(properties);


            subDoc.InsertText(pageRange.Start, "Pagina ");
            subDoc.Fields.Create(pageRange.End, "PAGE");
            subDoc.InsertText(subDoc.Range.End, " van ");
            subDoc.Fields.Create(subDoc.Range.End, "NUMPAGES");


            document.Sections[0].EndUpdateFooter(subDoc);

        }
        /// <summary>
        /// Builds the letterhead in the primary (or first-page) header of section 0 as a borderless
        /// two-column table 19 cm wide. A logo file is merged over rows 0 to 4 of column 0, fixed
        /// name and address lines fill column 1, and a small italic registration line spans row 5.
        /// </summary>
        private void CreateHeader(global::DevExpress.XtraRichEdit.API.Native.Document document, Dictionary<string, object> screenData, bool differentFirstPage = false)
        {

            var section = document.Sections[0];
            section.DifferentFirstPage = differentFirstPage;

            var subDoc = section.BeginUpdateHeader(differentFirstPage ? HeaderFooterType.First : HeaderFooterType.Primary);

            var table = subDoc.Tables.Create(subDoc.Range.End, 6, 2);

            table.TableAlignment = DevExpress.XtraRichEdit.API.Native.TableRowAlignment.Center;
            table.TableLayout = DevExpress.XtraRichEdit.API.Native.TableLayoutType.Autofit;

            table.PreferredWidthType = DevExpress.XtraRichEdit.API.Native.WidthType.Fixed;
            table.PreferredWidth = Units.CentimetersToDocumentsF(19.0f);



            
            table.ForEachCell((cell, i, j) =>
            {
                cell.Borders.Bottom.LineStyle = BorderLineStyle.None;
                cell.Borders.Top.LineStyle = BorderLineStyle.None;
                cell.Borders.Right.LineStyle = BorderLineStyle.None;
                cell.Borders.Left.LineStyle = BorderLineStyle.None;

            });


            // The logo is read from a Logo subfolder of the folder stored under "bestanden" in the
            // session's system dictionary.
            var logoUrl = Path.Combine(instance.SystemDictionary.GetAs<string>("bestanden"), "Logo", "judge.gif");

            table.MergeCells(table.Cell(0,0), table.Cell(4, 0));

            var image = subDoc.Images.Insert(table.Cell(0, 0).Range.Start, DocumentImageSource.FromFile(logoUrl));

            // Example: 2 cm is about 1134 twips, and 0.2 of that rounds to 227, which is used for
            // both width and height.
            var size = Convert.ToInt32(Units.CentimetersToTwipsF(2.0f) * 0.2);
            image.Size = new Size(size, size);

            // The name line is bold 18 pt; the two address lines in rows 2 and 3 keep default
            // formatting.
            var range = subDoc.InsertText(table.Cell(0,1).Range.Start, "Voorbeeld Software b.v.");
            var chars = subDoc.BeginUpdateCharacters(range);

            chars.FontName = "Ubuntu";
            chars.FontSize = 18;
            chars.Bold = true;
            subDoc.EndUpdateCharacters(chars);

            subDoc.InsertText(table.Cell(2, 1).Range.Start, "Voorbeeldstraat 1");
            subDoc.InsertText(table.Cell(3, 1).Range.Start, "1234 AB Voorbeeldstad");

            // Row 5 is merged across both columns for the registration line in 7 pt italic.
            table.MergeCells(table.Cell(5, 0), table.Cell(5, 1));
            range = subDoc.InsertText(table.Cell(5, 0).Range.Start, "kvk:00000000");
            chars = subDoc.BeginUpdateCharacters(range);

            chars.FontName = "Ubuntu";
            chars.FontSize = 7;
            chars.Bold = false;
            chars.Italic = true;
            subDoc.EndUpdateCharacters(chars);

            subDoc.Paragraphs.Append();



            
            section.EndUpdateHeader(subDoc);



            document.ChangeActiveDocument(document);

            

        }
        /// <summary>
        /// Turns a raw screen value into display text according to the field type. Null gives an
        /// empty string for every type except CheckBox, which continues to its own handling. Types
        /// without a case fall back to ToString.
        /// </summary>
        private string FormatText(object value, RubriekEnum typeId, string source)
        {
            if (typeId != RubriekEnum.CheckBox && value == null )
                return string.Empty;

            // The Dutch culture is used only for the fallback parse. The output formats below use
            // the thread's current culture, so month names and separators follow it.
            CultureInfo culture = new CultureInfo("nl-NL");
            DateTime datetime = new DateTime();
            switch (typeId)
            {
                case RubriekEnum.Datum:
                    // DetermineDateTime is tried first. If it throws, the value is parsed exactly
                    // as "dd-MM-yy HH:mm:ss"; if that also fails, the result is an invalid-date
                    // message containing the raw value.
                    try { datetime = value.DetermineDateTime().Value; }
                    catch (Exception)
                    {
						Debugger.Break();
						try { datetime = DateTime.ParseExact(value.ToString(), "dd-MM-yy HH:mm:ss", culture); }
						catch (Exception)
						{
							return $"ongeldige datum : {value}";
						}
                    }
                    return datetime.ToString("dd MMMM yyyy");

                case RubriekEnum.Tijd:
                    try { datetime = value.DetermineDateTime().Value; }
                    catch (Exception)
                    {
						Debugger.Break();
						try { datetime = DateTime.ParseExact(value.ToString(), "dd-MM-yy HH:mm:ss", culture); }
						catch (Exception)
						{
							return $"ongeldige datum : {value}";
						}
					}
                    // "f" is the current culture's full date with short time pattern.
                    return datetime.ToString("f");

                case RubriekEnum.Bedrag:
                    // The value is parsed with the current culture and shown with thousands
                    // grouping and two decimals. Example: 1234.5 shows as 1,234.50 under
                    // invariant-style separators. Text that does not parse shows "0".
                    if (decimal.TryParse(value.ToString(), out decimal dvalue))
                        return dvalue.ToString("#,##0.00");

                    return "0";
                case RubriekEnum.Telfilter:
                    // Semicolon-separated entries become separate lines in the cell.
                    return value.ToString().Replace(";", "\r\n");

                case RubriekEnum.OptionList:
                case RubriekEnum.CheckBox:
                    // With a source list, an int found among the keys, or any numeric string, is
                    // looked up as a key. Otherwise a value equal to one of the list's entries is
                    // returned as it is, and anything else yields an empty string.
                    if (!string.IsNullOrEmpty(source))
                    {
                        Dictionary<string, object> sourceValues = source.SplitSemicolonToDictionary();
                        if (value is int && sourceValues.ContainsKey(((int)value).ToString()))
                            return sourceValues.GetAs<string>(((int)value).ToString());

                        if (value is string svalue && svalue.IsInt())
                            return sourceValues.GetAs<string>(svalue);


                        if (sourceValues.Any(x => x.Value.ToString().Equals(value.ToString())))
                            return value.ToString();

                        Debugger.Break();
                        return "";
                    }

                    // Without a source, int and short values map 0 to "Nee" and anything else to
                    // "Ja", and numeric strings do the same. Other strings pass through, and any
                    // remaining value is unboxed as a nullable bool, so null gives "Nee". Example:
                    // "0" gives "Nee" and "2" gives "Ja".
                    if (value is int ivalue)
                    {
                        return ivalue == 0 ? "Nee" : "Ja";
                    }

                    if (value is short svalue16)
                    {
                        return svalue16 == 0 ? "Nee" : "Ja";
                    }

                    if (value is string svalue2)
                    {
                        if (svalue2.IsInt())
                        {
                            int zvalue = int.Parse(svalue2);
                            return zvalue == 0 ? "Nee" : "Ja";
                        }
                        return svalue2;
                    }
                    return ((bool?)value).GetValueOrDefault() ? "Ja" : "Nee";

                    
                case RubriekEnum.ImageUrl:
                    // Only "true" in any letter case or exactly "1" gives the checked box; values
                    // such as "false", "0" or "yes" give the empty box.
                    if (value.ToString().Equals("true", StringComparison.OrdinalIgnoreCase) || value.ToString() == "1")
                        return "☑";
                    return "☐";
            }
            return value?.ToString() ?? "";

        }
    }
}
