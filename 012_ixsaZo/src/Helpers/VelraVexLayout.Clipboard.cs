/*
 * Adds clipboard, reporting and screen-interaction members to the partial layout class. Issue rows
 * are fetched with a SQL filter built from a setting and a layout id, and EchoResponse reports a
 * result either as an alert or as a clipboard report. AddToClipboard is the shared path. It writes
 * generated content to Instance.ClipboardMap or keeps it in memory, then purges expired entries in
 * Instance.Clipboards, then updates or adds a ClipboardItem, and can open the file in the
 * following document viewer. SendToClipboard and EchoResponse both feed AddToClipboard. The
 * remaining members capture or highlight screen areas, drive the mouse, and forward command lines
 * to the full ProcessCommand overload.
 */
using _selraLio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Drawing = System.Drawing;
using Mouse = _selraLio.MouseOperations;
using  _selraLio.Document;
using  _ixsaZo;
using  _selraLio.Enums;
using  _selraLio.Interfaces;
using  _selraLio.General;
using  _selraLio.ExtensionMethods;
using System.Threading;
using _zalviTorGeneral;
using Process = System.Diagnostics.Process;
using Application = System.Windows.Forms.Application;

namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {
        #region layout_issuemanagement

        public List<IssueObject> SetIssues(int issueSetting, int hwnd, int layoutId = 0)
        {
            // The WHERE clause opens two parentheses here. The inner one is closed right after the
            // optional layout condition, and the outer one only at the end, so every later
            // condition stays inside one group.
            var filter = "where ((kindid not in (6,7) ";
            // A layoutId of 0 or below adds no layout condition, so issues of all layouts are
            // matched.
            if (layoutId > 0)
                filter += $" and layoutid = {layoutId}";
            filter += ")";

            // Settings other than 1, 2 and 3 add nothing. For example, issueSetting 3 with
            // layoutId 5 gives "where ((kindid not in (6,7)  and layoutid = 5) and accepted is not
            // null)".
            switch (issueSetting)
            {
                case 1:
                        // Keeps issues that are not accepted or were accepted at most one day ago,
                        // as counted by DATEDIFF in days.
                        filter +=" and (accepted is null or DATEDIFF(D, accepted, getdate()) <=1)";
                    break;
                case 2:
                        // Keeps only unaccepted issues whose week is set and not zero; a NULL week
                        // counts as 0 through isnull.
                        filter +=" and accepted is null and isnull(week,0) >0";
                    break;
                case 3:
                        filter +=" and accepted is not null";
                    break;
            }
            // For these two layout ids an OR branch is appended inside the outer parenthesis.
            // Because AND binds tighter than OR in SQL, rows matched by this branch are returned
            // whatever the layout and issueSetting conditions say. The [&rootid] placeholder text
            // is passed through Instance.ReplaceVerbs with the window handle before it is
            // appended.
            switch (layoutId)
            {
                case 2293:
                    filter +=
                        Instance.ReplaceVerbs(
                            " or (kindid = 6 and rootid in (select scenarioid from design.dbo.coscenario where themaid=[&rootid])) ", hwnd,
                            false, false);
                    break;
                case 2290:
                    filter +=
                        Instance.ReplaceVerbs(
                            " or (kindid in (6,7) and rootid in (select scenarioid from design.dbo.coscenario where themaid=[&rootid])) ", hwnd,
                            false, false);
                    break;
            }
            // Closes the outer parenthesis opened at the start of the filter, so the OR branch
            // stays grouped with the rest of the condition.
            filter += ")";

            // The left join only matches issues of kind 6 or 7, so other issues get a NULL
            // scenarioid and keep their plain title. inscrum is 2 when accepted, 0 when week is 0,
            // and 1 otherwise, including a NULL week.
            var result = sqlBase.RetrieveObjects<IssueObject>("select case when isnull(s.scenarioid,0) = 0 then i.issue else s.scenario + ': ' + i.issue end as title, \r\n" +
                                          "i.*, case when accepted is not null then 2 else case when week=0 then 0 else 1 end end as inscrum \r\n" +
                                          "from " + Instance.InternDb + "a7issue i left join " + Instance.DesignDb +
                                          "coscenario s on s.scenarioid=i.rootid and i.kindid in (6,7)\r\n" +
                                          "" + filter, false, "", true);
            return result;

        }

        public void EchoResponse(int hwnd, string what, string report, string title, int done, bool onlySoundAsGood = false)
        {
            // A non-blank report is taken as failure: a warning alert points the user to the
            // clipboard, and the report text becomes a clipboard item.
            if (!string.IsNullOrWhiteSpace(report))
            {
                Utility.AlertShow("Er zijn fouten opgetreden, lees klembord", title ?? "",alertKind:"warning");
                // The item name is the title followed by the minutes and seconds, so "Import" at
                // 14:05:09 becomes "Import0509". It is made visible with scope 2 and is pinned
                // unless onlySoundAsGood is set.
                AddToClipboard(hwnd, what, $"{title}{DateTime.Now:mmss}",
                    "zichtbaar=1&scope=2&pinnen=" + (onlySoundAsGood ? "0" : "1"), report);
            }
            else
            {
                // With an empty report, onlySoundAsGood plays only the notify sound. Otherwise a
                // status alert shows the count, such as "1 is gedaan" or "3 zijn gedaan".
                if (onlySoundAsGood)
                {
                    _2WorkResources.Resources.PlaySound("notify");
                }
                else
                {
                    Utility.AlertShow($"{done} {(done == 1 ? "is" : "zijn")} gedaan", title ?? "",alertKind:"status",audio:"notify");
                }
            }
        }
        #endregion

        /// <summary>
        /// Add to clipboard
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="what">clipboardmap|fileclip|file|aspdf|ashtml|astxt|scriptclip|asgrid|ascsv|baseclip|paperclip|form</param>
        /// <param name="fileName"></param>
        /// <param name="settings">zichtbaar, pinnen, scope, titel</param>
        /// <param name="extratext"></param>
        /// <returns></returns>
        public string AddToClipboard(int hwnd, string what, string fileName = "", string settings = "", string extratext = "")
        {
            // Works in four steps. The switch fills the name parts, extension and viewer mode, and
            // writes a file into ClipboardMap or fills an in-memory stream. Expired items are then
            // purged, and an item with the same file, folder and name is updated, otherwise a new
            // one is added. Finally the file is opened in a viewer when requested. The return
            // value is the KlembordId of the updated or new item, not the file name passed in.
            var completeFileName = string.Empty;
            var txt = string.Empty;
            var extension = string.Empty;
            var varFileName = string.Empty;
            var filename = string.Empty;
            var fullfilename = string.Empty;
            var filemap = string.Empty;
            // -1 stays the viewer mode for cases that do not set one, such as external files,
            // found documents and forms.
            var viewer = -1;
            var subViewer = 0;
            int? pages = null;
            // The settings string is read later for zichtbaar, pinnen (with houdt as fallback),
            // Scope and, for scriptclip, titel.
            var valueDictionary = settings.ToValueDictionary(false, true);
            // ms and memoryFile carry content that is never written to disk (found or failed
            // documents, forms). They are stored on the clipboard item as they are.
            Stream ms = null;
            ComInMemoryFile memoryFile = null;
            switch (what)
            {
                    // ClipboardMap is joined to the name without a separator, so it is expected to
                    // end with one. Both fullfilename and completeFileName carry the .pdf
                    // extension.
                    case "aspdf":     //automatic generated pdf file
                    extension = ".pdf";
                    filename = fileName;
                    filemap = Instance.ClipboardMap;
                    fullfilename = $"{filename}{extension}";
                    completeFileName = $"{filemap}{filename}{extension}";
                    viewer = -1;
                    // the PDF's bytes, one character each (Latin-1), as SendToClipboard reads them
                    File.WriteAllText(completeFileName, extratext, Encoding.GetEncoding(28591));
                    break;
                    case "ashtml": //automatic generated html file
                    extension = ".html";
                    filename = fileName;
                    filemap = Instance.ClipboardMap;
                    fullfilename = filename;
                    // fullfilename gets .html only when it lacks it, but completeFileName drops
                    // any extension first. For example, "a.b" gives fullfilename "a.b.html" and
                    // the file ClipboardMap + "a.html".
                    if (!filename.ToLower().EndsWith(".html"))
                        fullfilename = $"{filename}.html";
                    viewer = (int)DocumentViewerMode.Internet;
                    completeFileName = $"{filemap}{Path.GetFileNameWithoutExtension(filename)}.html";
                    File.WriteAllText(completeFileName,Utility.Wrap(extratext));
                    break;
                    case "astxt": //automatic generated txt file
                    extension = ".txt";
                    filename = fileName;
                    filemap = Instance.ClipboardMap;
                    fullfilename = filename;
                    // Same naming rule as for html. For example, "notes.log" gives fullfilename
                    // "notes.log.txt" and writes ClipboardMap + "notes.txt".
                    if (!filename.ToLower().EndsWith(".txt"))
                        fullfilename = $"{filename}.txt";
                    viewer = (int)DocumentViewerMode.RichEdit;
                    completeFileName = $"{filemap}{Path.GetFileNameWithoutExtension(filename)}.txt";
                    File.WriteAllText(completeFileName,extratext);
                    break;
                    case "asgrid":  //automatic generated grid
                case "ascsv":   //automatic generated csv
                    extension = ".csv";
                    filename = fileName;
                    // Both kinds write the same csv file and differ only in the viewer mode:
                    // GridView for asgrid, Excel for ascsv.
                    viewer = what == "asgrid" ? (int)DocumentViewerMode.GridView : (int)DocumentViewerMode.Excel;
                    filemap = Instance.ClipboardMap;
                    fullfilename = $"{ filename}.csv";
                    completeFileName = $"{filemap}{filename}{extension}";
                    File.WriteAllText(completeFileName,extratext);
                    break;
                // Here fileName is script code, not a name. It is run through evalManager, and the
                // returned string is wrapped into the html file. The script text still ends up in
                // the item's Bron.
                case "scriptclip": //automatic generated html file from scriptcode
                    extension = ".html";
                    filename = valueDictionary.ContainsKey("titel") ? valueDictionary.GetAs<string>("titel") : "ScriptClip";
                    // The name comes from the titel setting or defaults to "ScriptClip", with '@'
                    // and ':' turned into '_'. For example, "Run:1@x" becomes "Run_1_x.html".
                    filename = filename.Replace('@', '_').Replace(':', '_');
                    filemap = Instance.ClipboardMap;
                    fullfilename = $"{filename}.html";
                    completeFileName = $"{filemap}{filename}.html";
                    viewer = (int)DocumentViewerMode.Internet;
                    var result = (string)evalManager.Execute(0, fileName);
                    File.WriteAllText(completeFileName,Utility.Wrap(result));
                    break;
                case "baseclip":  //opnemen van base document
                case "paperclip": //opnemen van geindexeerd document
                    // fileName must be a numeric document id. An empty fileName skips the lookup
                    // entirely, so the item is added with empty name, file and extension.
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        DataTable dt = null;

                        if (long.TryParse(fileName, NumberStyles.Integer, CultureInfo.InvariantCulture, out var documentId))
                        {
                            // paperclip looks up a document by docid joined to its file record.
                            // baseclip looks up the file record itself by bestandid, taking the
                            // absolute value in SQL, so -42 and 42 find the same row.
                            if (what == "paperclip")
                            {
                                dt = sqlBase.RetrieveDataTable("select relatie, [klant/dossier], referentie, identificatie, bron, certificaat, annotaties, klantid from " + Instance.DataDb + "dmbestand b inner join " + Instance.DataDb + "dmdocument d on d.bestandid=b.bestandid where d.docid=" + documentId.ToString(CultureInfo.InvariantCulture), 40, "", true);
                            }
                            else
                            {
                                dt = sqlBase.RetrieveDataTable("SELECT relatie, '' as 'klant/dossier', referentie, identificatie, bron, certificaat, '' as annotaties FROM "+Instance.DataDb+"dmbestand b WHERE b.bestandid=abs(" + documentId.ToString(CultureInfo.InvariantCulture) + ")", 40, "", true);
                            }
                        }

                        // A non-numeric id leaves dt null. A missing row, or more than one, turns
                        // the item into a red html message instead of a document.
                        if (dt == null || dt.Rows.Count != 1)
                        {
                            fullfilename = "baseclip" + fileName + ".html";
                            extension = ".html";
                            txt = "<p style='margin:1cm;color:red'>Document niet meer aanwezig/vindbaar</p>";
                            viewer = (int)DocumentViewerMode.Internet;
                        }
                        else
                        {
                            // A NULL certificate column falls back to "Iedereen", and the value
                            // goes through ReplaceVerbs. The result must appear in the user's
                            // "certificates" list, otherwise a message naming the missing
                            // certificate is shown instead.
                            varFileName = Instance.ReplaceVerbs(dt.Rows[0]["certificaat"].NullDefaultString("Iedereen"), hwnd, false, false);
                            if (!Instance.UserDictionary.GetAs<List<string>>("certificates", null).Contains(varFileName))
                            {
                                fullfilename = "baseclip" + fileName + ".html";
                                extension = ".html";
                                txt = "<p style='margin:1cm;color:red'> Je mist het certificaat <b>" + varFileName + "</b> om dit document in te zien.</p>";
                            }
                            else
                            {
                                // referentie becomes the item name and identificatie, after
                                // ReplaceVerbs, is the archive path. The archive is unpacked into
                                // memory with the password from SystemDictionary, and the item's
                                // extension is taken from the unpacked file.
                                filename = (string)dt.Rows[0]["referentie"];
                                fullfilename = Instance.ReplaceVerbs((string)dt.Rows[0]["identificatie"], hwnd, false, false);
                                try
                                {
                                    memoryFile = Utility.ReadZipArchiveToMemory(fullfilename, Instance.SystemDictionary.GetAs<string>("ZwkPassWord"));
                                    extension = memoryFile.Extension;
                                }
                                catch (Exception e)
                                {
                                    // Any failure while reading the archive is turned into a red
                                    // html message holding the exception text, so the item is
                                    // still added.
                                    fullfilename = "baseclip" + fileName + ".html";
                                    extension = ".html";
                                    txt = "<p style='margin:1cm;color:red'>" + e.Message + "</p>";

                                }
                            }
                        }

                        // Only the message branches fill txt, so a successfully read document
                        // keeps ms null and relies on memoryFile.
                        if (!string.IsNullOrWhiteSpace(txt))
                        {
                            ms = new MemoryStream();

                            // Closing the writer flushes the text into ms using UTF-8 and closes
                            // ms as well. A closed MemoryStream still gives its bytes through
                            // ToArray or GetBuffer, but not through Read or Seek.
                            using (StreamWriter writer = new StreamWriter(ms))
                            {
                                writer.Write(txt);
                                writer.Close();
                            }
                        }
                    }
                    break;
                case "clipboardmap": //opnemen van extern document        
                case "fileclip": //opnemen van extern document
                case "file": //opnemen van extern document
                    // The path is split into extension, bare name, file name and folder.
                    // completeFileName stays the original path, so the viewer opens the original
                    // even when a copy is made.
                    extension = Path.GetExtension(fileName);
                    filename = Path.GetFileNameWithoutExtension(fileName);
                    fullfilename = Path.GetFileName(fileName);
                    filemap = Path.GetDirectoryName(fileName);
                    completeFileName = fileName;
                    var documentViewer = Instance.DocumentViewers.FirstOrDefault(dv => dv.Follow);
                    // When a following viewer has a different FilesLocation, the file is copied
                    // there, and that location becomes the item's Map.
                    if (documentViewer != null && filemap != documentViewer.FilesLocation)
                    {
                        filemap = documentViewer.FilesLocation;
                        var seq = 1;
                        // Suffixes are added after the full file name until the name is free. For
                        // example, when "report.pdf" exists, the copy becomes "report.pdf_1", then
                        // "report.pdf_2", and so on.
                        while (File.Exists(filemap + fullfilename))
                        {
                            fullfilename = $"{Path.GetFileName(fileName)}_{seq++}";
                        }

                        File.Copy(fileName, filemap + fullfilename);
                    }
                    break;
                case "form":  //opnemen van een form
                    // A form is kept only as its text in memory. No name, folder or extension is
                    // set, so the viewer step is skipped.
                    ms = new MemoryStream();

                    using (StreamWriter writer = new StreamWriter(ms))
                    {
                        writer.Write(extratext);
                        writer.Close();
                    }
                    break;
            }

            // Only items that are neither pinned nor visible can expire. Among those, baseclip
            // items always go. Other items are kept only when their Map differs from ClipboardMap,
            // they have a Naam, and they are not fieldclip or paperclip or else have a Map. For
            // example, a named file item in another folder is kept, while the same item in
            // ClipboardMap is removed.
            var expiredClips = Instance.Clipboards.Where(c => c.Pinnen == 0 && c.Zichtbaar == 0 && (!(c.Map != Instance.ClipboardMap && (c.Wat != "fieldclip" && c.Wat != "paperclip" || !string.IsNullOrWhiteSpace(c.Map)) && !string.IsNullOrWhiteSpace(c.Naam)) || c.Wat == "baseclip")).ToList();
            // The expired items were copied into a list first, so removing them from
            // Instance.Clipboards inside this loop does not change the sequence being walked.
            foreach (var clip in expiredClips)
            {
                // The copy in ClipboardMap is found by the bare name of Bestand plus Extensie.
                // Only when that copy does not exist is the file at Bestand itself deleted,
                // wherever it lies.
                if (!string.IsNullOrEmpty(clip.Bestand) &&
                    File.Exists(Instance.ClipboardMap + Path.GetFileNameWithoutExtension(clip.Bestand) + clip.Extensie))
                {
                    File.Delete(Instance.ClipboardMap + Path.GetFileNameWithoutExtension(clip.Bestand) + clip.Extensie);
                }
                else
                {
                    if (!string.IsNullOrEmpty(clip.Bestand) && File.Exists(clip.Bestand))
                    {
                        File.Delete(clip.Bestand);
                    }
                }
                Instance.Clipboards.Remove(clip);
            }

            // Matching uses the same Bestand value that is stored (completeFileName when set, else
            // fullfilename), together with Map and Naam. Adding the same generated file again
            // therefore updates the existing item instead of creating a second one.
            var existingClip =
                Instance.Clipboards.FirstOrDefault(
                    cb =>
                        cb.Bestand == (string.IsNullOrEmpty(completeFileName) ? fullfilename : completeFileName) &&
                        cb.Map == filemap && cb.Naam == filename);

            // The update keeps KlembordId, Sequence, Zichtbaar, Pinnen, Scope, Viewer and Volume
            // from the first add. Only OpenArgs takes the new settings string, without reparsing
            // it into those fields.
            if (existingClip != null)
            {
                existingClip.Betreft = what;
                existingClip.GebruikerId = Instance.UserId;
                existingClip.Naam = filename;
                existingClip.Wat = what;
                existingClip.Bron = fileName;
                existingClip.Map = filemap;
                existingClip.Bestand = string.IsNullOrEmpty(completeFileName) ? fullfilename : completeFileName;
                existingClip.Extensie = extension;
                existingClip.OpenArgs = settings;
                existingClip.Content = ms;
                existingClip.MemoryFile = memoryFile;
                // The same object is written back at its own index; fileName now holds its id for
                // the return value.
                var x = Instance.Clipboards.IndexOf(existingClip);
                fileName = existingClip.KlembordId;
                Instance.Clipboards[x] = existingClip;
            }
            else
            {
                var klembordId = Guid.NewGuid().ToString();

                var volume = (long)0;
                // The size is read from filemap + fullfilename when that file exists. In-memory
                // content gives 0, which Utility.FormatFileSize then formats.
                if (File.Exists(filemap + fullfilename))
                {
                    volume = new FileInfo(filemap + fullfilename).Length;
                }

                // Sequence is the current maximum plus 4, or 1 for an empty list. For example,
                // items up to sequence 9 give the new one 13.
                Instance.Clipboards.Add(new ClipboardItem
                {
                    KlembordId = klembordId,
                    Betreft = what,
                    GebruikerId = Instance.UserId,
                    Naam = filename,
                    Wat = what,
                    Bron = fileName,
                    Map = filemap,
                    Bestand = string.IsNullOrEmpty(completeFileName) ? fullfilename : completeFileName,
                    Extensie = extension,
                    Zichtbaar = valueDictionary.GetAs<int>("zichtbaar"),
                    Pinnen = valueDictionary.GetAs<int>("pinnen", valueDictionary.GetAs<int>("houdt")),
                    Scope = valueDictionary.GetAs<int>("Scope"),
                    Viewer = viewer,
                    SubViewer = subViewer,
                    OpenArgs = settings,
                    Volume = volume,
                    Grootte = Utility.FormatFileSize(volume),
                    Paginas = pages,
                    MemoryFile = memoryFile,
                    Sequence = Instance.Clipboards.Any() ? Instance.Clipboards.Max(c => c.Sequence) + 4 : 1  //hoger dan horzscrollbar en dan selecteren (+2) => dan in paperview activerenminstens een reeks van 4
                });
                fileName = klembordId;
            }

            // Only file-backed items get here: generated files and external files. Found documents
            // and forms have no completeFileName, so they are never opened from this method.
            if (!string.IsNullOrEmpty(completeFileName))
            {
                if (File.Exists(completeFileName))
                {
                    // The file is opened when the settings ask for zichtbaar=1 or the document
                    // viewer status is on.
                    if (valueDictionary.GetAs<int>("zichtbaar") == 1 || Instance.DocumentViewerStatus)
                    {
                        var myViewer = Instance.DocumentViewers.FirstOrDefault(x => x.Follow);
                        var exists = true;
                        // Without a following viewer, a new one is opened through the parent
                        // window of hwnd, and the item's settings are passed along.
                        if (myViewer == null)
                        {
                            myViewer = Instance.Parents[hwnd].OpenDocumentViewer(settings, hwnd);
                            exists = false;
                        }
                        ((Control)myViewer).InvokeIfNeeded(() =>
                        {
                            // OpenFile runs on the viewer control's UI thread through
                            // InvokeIfNeeded, because this method may run on another thread.
                            myViewer.OpenFile(completeFileName, viewer);
                        });
                        if (!exists) //when new show wich sets focus to viewer, this is not allow when extisting is it disturbs user
                            ((IExtraForm)myViewer).Show(null);
                    }
                }
            }

            return fileName;
        }

        public string ToHtmlTable<T>(List<T> source) where T : new()
        {
            var table = new StringBuilder();

            // An empty list gives a single paragraph and no table, so callers always get some
            // html.
            if (source.Count == 0)
            {
                table.Append("<p>Er zitten geen gegevens in deze lijst</p>");
            }
            else
            {
                // Column headers come from the first item's public, instance, declared-only
                // properties as read by Tools.ClassToDictionary. Inherited properties are left
                // out.
                var properties = Tools.ClassToDictionary(source.First(), BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                table.Append("<table>\r\n<tr>");
                foreach (var pair in properties)
                {
                    table.Append("<th>" + pair.Key + "</th>");
                }

                table.Append("</tr>\r\n");
                foreach (var item in source)
                {
                    table.Append("<tr>");
                    // Each row reads its own item's properties again and relies on the same order
                    // as the header. A property named tag, in any case, is written as JSON; other
                    // values are written as their string form.
                    var prop = Tools.ClassToDictionary(item, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                    foreach (var pair in prop)
                    {
                        table.Append($"<td>{(pair.Key.ToLower() == "tag" ? pair.Value.ToJson() : pair.Value)}</td>\r\n");
                    }

                    table.Append("</tr>\r\n");
                }

                table.Append("</table>");
            }

            return table.ToString();

        }


        public UserFormBase GetManagementForm(UserPanelBase userControlBase, string openArgs, int hWnd, string panel, Form portal, VelraVexInfo velravexInfo, IZWorkHandler privateHandler = null)
        {
            IManagementForm managementForm = null;

            return (UserFormBase)managementForm;
        }

        /// <summary>
        /// send a voor een geselecteerd grid lijst van rijen naar klembord
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="gridControl"></param>
        /// <param name="destination"></param>
        public void SendToClipboard(int hWnd, I2WorkGridControl gridControl, int destination)
        {
            // Exports the grid to memory and hands the text to AddToClipboard. Destination 1
            // becomes asgrid, 2 astxt, 3 ascsv and 4 aspdf. Any other value leaves what empty, so
            // AddToClipboard writes no file.
            var ms = new MemoryStream();

            //bepaal wat je gebruikt
            if (gridControl.SelectedRowList.Count() > 1)
            {
                // With more than one selected row only the selection is exported; with one or none
                // the whole view is exported.
                gridControl.GridView.OptionsPrint.PrintSelectedRowsOnly = true;
            }
            else
            {
                gridControl.GridView.OptionsPrint.PrintSelectedRowsOnly = false;
            }

            // Only destination 4 exports as Pdf; every other destination, including txt and csv,
            // exports in the XlsX format.
            TextFormat format = TextFormat.XlsX;

            if (destination == 4)
                format = TextFormat.Pdf;

            var what = "";
            switch (destination)
            {
                case 1:
                    what = "asgrid";
                    break;
                case 2:
                    what = "astxt";
                    break;
                case 3:
                    what = "ascsv";
                    break;
                case 4:
                    what = "aspdf";
                    break;
            }

            gridControl.ExportToStream(ms, format);
            // The stream is rewound after the export so that ReadToEnd reads the whole export and
            // not from its end; a PDF is read a byte to a character, so that aspdf writes it back whole.
            ms.Seek(0, SeekOrigin.Begin);
            // Non-PDF output is read with the StreamReader default encoding, UTF-8.
            var sr = destination == 4 ? new StreamReader(ms, Encoding.GetEncoding(28591)) : new StreamReader(ms);
            // The name has minute resolution. Two exports of the same kind within one minute give
            // the same file, folder and name, so the second overwrites the file and updates the
            // existing clipboard item.
            AddToClipboard(hWnd, what, $"Grid_{DateTime.Now:yyyyMMdd_HHmm}", "zichtbaar=1", sr.ReadToEnd());
        }


        #region eigen screens/controls


        public string GetFrame(int taskId, string Instruction)
        {
            // The instruction is a query-style string. x, y, w and h preset the selection
            // rectangle and default to 200, 200, 400 and 100.
            var dict = Instruction.ToValueDictionary(false);
            var x = dict.GetAs("x", 200);
            var y = dict.GetAs("y", 200);
            var width = dict.GetAs("w", 400);
            var height = dict.GetAs("h", 100);
            var rect = new Rectangle();
            var actualWidth = 0;
            var actualHeight = 0;
            var settings = "";
            var filename = dict.GetAs<string>("bestand");

            using (var Select = new SelectArea(x, y, width, height))
            {
                // A cancelled dialog or a zero-width capture returns an empty string. Otherwise
                // the result looks like "x=10&y=20&w=300&h=150".
                if (Select.ShowDialog() == DialogResult.OK)
                {
                    rect = new Rectangle(Select.CaptureLeft, Select.CaptureTop,Select.CaptureWidth,Select.CaptureHeight);
                    actualWidth = Select.CaptureWidth;
                    actualHeight = Select.CaptureHeight;
                    if (actualWidth != 0)
                    {
                        settings = $"x={Select.CaptureLeft}&y={Select.CaptureTop}&w={Select.CaptureWidth}&h={Select.CaptureHeight}";
                    }

                    // A screenshot is taken only when a capture exists and bestand names a target.
                    // That screen area is copied into a 32-bit ARGB bitmap and saved as PNG, and
                    // the quoted file name is appended to the settings.
                    if (actualWidth != 0 && !string.IsNullOrEmpty(filename))
                    {
                        var bitmap = new Drawing.Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb);
                        var g = Drawing.Graphics.FromImage(bitmap);
                        g.CopyFromScreen(rect.Left, rect.Top, 0, 0, new Drawing.Size(actualWidth, actualHeight),
                            CopyPixelOperation.SourceCopy);
                        bitmap.Save(filename, ImageFormat.Png);
                        settings += $"&bestand={filename.Quote()}";
                    }
                }
            }

            return settings;
        }

        public string Frame(int taskId, string Instruction)
        {
            var dict = Instruction.ToValueDictionary(false);
            // The cursor aims at the horizontal centre and two thirds down the frame. The division
            // is integer and happens before the multiplication: fx=100, fw=200, fy=50, fh=100
            // gives x=200 and y=50+33*2=116.
            var x = dict.GetAs("fx", 0) + dict.GetAs("fw", 0) / 2;
            var y = dict.GetAs("fy", 0) + dict.GetAs("fh", 0) / 3 * 2;

            Mouse.MoveCursorTo(new Point(x, y), dict.GetAs("speed", 0) == 1);
            var showArea = new ShowArea(dict.GetAs("fx", 0), dict.GetAs("fy", 0), dict.GetAs("fw", 0), dict.GetAs("fh", 0),5);
            // The area is shown before speaking, stays for 1600 ms of blocking sleep on the
            // calling thread, and is then removed. The method always returns "ok".
            showArea.Show();
            showArea.TopMost = true;

            var say = dict.GetAs<string>("tekst");
            var fast = dict.GetAs("fast", false);

            if (!string.IsNullOrEmpty(say))
            {
                Utility.Speak(say.RemoveHtml(), fast);
            }
            Thread.Sleep(1600);
            showArea?.Remove();
            return "ok";
        }


        public string MouseAction(int taskId, string Instruction)
        {
            var result = "ok";
            var dict = Instruction.ToValueDictionary(false);
            // The cursor position is read once here. It is the default for xcoor/ycoor and for
            // x2/y2, and it is what "get" returns, even after the cursor has moved.
            var mouse = Mouse.GetCursorPosition();
            var x = dict.GetAs("xcoor", mouse.X);
            var y = dict.GetAs("ycoor", mouse.Y);
            var say = dict.GetAs<string>("tekst");
            var fast = dict.GetAs("fast", false);

            if (!string.IsNullOrEmpty(say))
            {
                Utility.Speak(say.RemoveHtml(), fast);
            }

            // An unknown or missing action does nothing with the cursor, but the indicator and the
            // second step below still run.
            switch (dict.GetAs<string>("action", "").ToLower())
            {
                case "set":
                    Mouse.SetCursorPosition(x, y);
                    break;
                case "get":
                    result = $"xcoor={mouse.X}&ycoor={mouse.Y}";
                    break;
                case "press":
                case "move":
                    Mouse.MoveCursorTo(new Point(x, y), dict.GetAs("speed", 0) == 1);
                    break;
            }

            // The indicator only shows an icon at the target point; clicks happen only for the
            // press action below.
            switch (dict.GetAs<string>("indicator", "").ToLower())
            {
                case "left":
                case "leftleft":
                    Mouse.ShowActivityIndicator(new Point(x, y), "muislinks");
                    break;
                case "right":
                case "rightleft":
                    Mouse.ShowActivityIndicator(new Point(x, y), "muisrechts");
                    break;
                case "pointer":
                    Mouse.ShowActivityIndicator(new Point(x, y), "muisaanwijs");
                    break;
                case "key":
                    Mouse.ShowActivityIndicator(new Point(x, y), "muistoets");
                    break;
                case "double":
                case "leftdouble":
                    Mouse.ShowActivityIndicator(new Point(x, y), "muislinksdubbel");
                    break;
            }

            if (dict.GetAs<string>("action", "").ToLower() == "press")
            {
                var point = new Point(x, y);
                // press clicks left for left/leftleft, right for right/rightleft, and twice left
                // for leftdouble. The double and other indicators click nothing.
                switch (dict.GetAs<string>("indicator", "").ToLower())
                {
                    case "left":
                    case "leftleft":
                        Mouse.MouseEvent(point.X, point.Y, Mouse.MouseEventFlags.LeftDown | Mouse.MouseEventFlags.LeftUp);
                        break;
                    case "right":
                    case "rightleft":
                        Mouse.MouseEvent(point.X, point.Y, Mouse.MouseEventFlags.RightDown | Mouse.MouseEventFlags.RightUp);
                        break;
                    case "leftdouble":
                        Mouse.MouseEvent(point.X, point.Y, Mouse.MouseEventFlags.LeftDown | Mouse.MouseEventFlags.LeftUp);
                        Mouse.MouseEvent(point.X, point.Y, Mouse.MouseEventFlags.LeftDown | Mouse.MouseEventFlags.LeftUp);
                        break;
                }


            }

            // leftleft and rightleft add a second step whatever the action is. After 2 seconds,
            // optional second speech and a move to x2/y2, and 2 more seconds, a left click follows
            // in both cases.
            if (dict.GetAs<string>("indicator", "").ToLower() == "leftleft" ||
                dict.GetAs<string>("indicator", "").ToLower() == "rightleft")
            {
                Thread.Sleep(2000);
                var secondText = dict.GetAs<string>("tekst2");
                x = dict.GetAs("x2", mouse.X);
                y = dict.GetAs("y2", mouse.Y);
                if (!string.IsNullOrEmpty(secondText))
                {
                    Utility.Speak(secondText.RemoveHtml(), fast);
                }

                var point = new Point(x, y);
                Mouse.MoveCursorTo(new Point(point.X, point.Y), dict.GetAs("speed", 0) == 1);
                Thread.Sleep(2000);

                Mouse.MouseEvent(point.X, point.Y, Mouse.MouseEventFlags.LeftDown | Mouse.MouseEventFlags.LeftUp);
            }
            return result;
        }

        #endregion

        public bool ProcessCommand(string commandLine, out string errors, int hWnd = 0, string panel = "", object senderObject = null, params object[] extraParams)
        {
            // The trace always reports hWnd 0 and an empty panel, whatever was passed in.
            velraVexHandler.TriggerOntrace(new VelraVexInfo { hWnd = 0, Panel = "" }, "{\"commandLine\"= \"" + commandLine + " \" }");
            var parameters = new Dictionary<string, string>();
            Dictionary<string, object> valueDictionary;
            // A fresh parameter dictionary is passed by ref, so values the full overload writes
            // into it are not returned. The errors text is read from the StringBuilder stored
            // under "errors" in the returned value dictionary.
            var result = this.ProcessCommand(hWnd, panel, commandLine, ref parameters, out valueDictionary, null, DesktopKinds.unknown, senderObject, default, extraParams);
            errors = valueDictionary.GetAs<StringBuilder>("errors").ToString();
            return result;
        }

        /// <summary>
        /// Runs a command without returning its error text. It uses the same fresh parameter set
        /// up as the overload above.
        /// </summary>
        public bool ProcessCommand(int hWnd, string panel, string commandLine, MenuObject menuItem = null, DesktopKinds kindId = DesktopKinds.unknown, object senderObject = null, params object[] extraParams)
        {
            var parameters = new Dictionary<string, string>();
            // The value dictionary is discarded through out _, and so are any parameters the full
            // overload writes back.
            return this.ProcessCommand(hWnd, panel, commandLine, ref parameters, out _, menuItem, kindId, senderObject, default, extraParams);
        }
    }
}
