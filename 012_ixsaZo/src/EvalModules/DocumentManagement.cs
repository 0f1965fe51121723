/*
 * Turns HTML text, mail-merge templates and configured queries into PDF documents and registers
 * each one in the dmbestand, dmzinhoud and dmdocument tables. The PDFs are written into
 * password-protected archive files. SaveAsDmBestand is the single writer of those rows.
 * MakePaperclipFile and Make2ShowDocuments build its column dictionaries and call it, and
 * MakePaperClips drives MakePaperclipFile per paperclip row, also running Make2ShowDocuments for
 * the "templates" selection. GetCode and GetCodeNumber build document numbers from token patterns
 * and per-year counters kept in incode. The class keeps no state of its own between calls:
 * everything passes through the database, the base-class members and the session instance.
 */
using _elmeVik;
using _ixsaZo.Helpers;
using _ixsaZo.Modules;
using _selraLio;
using _selraLio.Dossiers;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;
using DevExpress.Office;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace _ixsaZo.EvalModules
{
    [EvalClass]
    public class DocumentManagement : EvalBaseClass, IDocumentManagement
   {

        #region Constructor
        /// <summary>
        /// Hands every dependency to the base class; all later database, layout and session access
        /// goes through the members it sets up.
        /// </summary>
        public DocumentManagement(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities) 
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities) { }
        #endregion

        #region IDocumentManagement Members
        /// <summary>
        /// Returns (bestandid, docid), or (0, 0) with errorDescription set to an HTML table row
        /// when an insert fails. docid is 0 when cdVeldenDmDocument is empty, because then no
        /// dmdocument row is written.
        /// </summary>
        public Tuple<int,int> SaveAsDmBestand(int bestandid, string referentie, int bron, string identificatie, DateTime docDatum, string inArchief, Dictionary<string, object> cdVeldenDmBestand, Dictionary<string, object> cdVeldenDmDocument, out string errorDescription,
                                              string content="", string aansturing = "", bool getAndSaveOCR = false, string documentTemplate = null, DataTable mergeData = null)
        {

            errorDescription = string.Empty;

            int newBestandId;
            // A bestandid of 0 asks for a new dmbestand key; any other value is used as given, so
            // the caller must ensure it is not already taken.
            if (bestandid == 0)
            {
                newBestandId = sqlBase.GetPrimaryKey("dmbestand", 0);
            }
            else
            {
                newBestandId = bestandid;
            }

            string tmpId;
            // With an external source (bron > 0), or with an identificatie and no content to
            // render, identificatie is taken as an existing location and no file is written.
            if (bron > 0)
            {
                tmpId = identificatie;
            }
            else if (!string.IsNullOrEmpty(identificatie) && bron == 0 && string.IsNullOrEmpty(content))
            {
                tmpId = identificatie;
            }
            else
            {
                // Otherwise the file goes into a year-week subfolder of the configured archiefmap,
                // which is created if missing (CreateDirectory does nothing when it exists).
                string jaarweekdir = Path.Combine(Instance.SystemDictionary.GetAs<string>("archiefmap"), docDatum.YearWeek());
                Directory.CreateDirectory(jaarweekdir);
                if (string.IsNullOrEmpty(identificatie))
                {
                    tmpId = Path.Combine(jaarweekdir, string.Format("{0}.2wk", newBestandId));
                }
                else
                {
                    // Dots and slashes are stripped so identificatie becomes one plain file name,
                    // e.g. "A/B.1" gives "AB1.2wk".
                    tmpId = Path.Combine(jaarweekdir , (identificatie.RemoveChars(new char[] {'.','/','\\'}) + ".2wk"));
                }


                // If neither content nor a template with merge data is given, nothing is written,
                // but tmpId still holds the computed archive path.
                if (!string.IsNullOrEmpty(content))
                {
                    // Content is treated as HTML and laid out on an A4 page with 15 mm margins on
                    // every side; the unit is set to millimetres first so the margin values are
                    // read as millimetres.
                    RichEditDocumentServer reds = new RichEditDocumentServer();
                    reds.Document.Unit = DocumentUnit.Millimeter;
                    reds.Document.Sections[0].Page.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
                    reds.Document.Sections[0].Margins.Left = 15;
                    reds.Document.Sections[0].Margins.Right = 15;
                    reds.Document.Sections[0].Margins.Top = 15;
                    reds.Document.Sections[0].Margins.Bottom = 15;
                    reds.Document.AppendHtmlText(content);
                    Stream stream = new MemoryStream();

                    reds.ExportToPdf(stream);
                    // The PDF is stored in the archive at tmpId under an entry named after
                    // identificatie, or after referentie when identificatie is empty.
                    ZipArchiveSecure.WriteToFile(stream, tmpId, (!string.IsNullOrEmpty(identificatie) ? identificatie : referentie) + ".pdf", Instance.SystemDictionary.GetAs<string>("ZwkPassWord"));

                    // From here on content holds the rendered plain text rather than the HTML, so
                    // the keyword index built below sees words without markup.
                    content = reds.Document.Text;
                }
                else if (!string.IsNullOrEmpty(documentTemplate) && mergeData != null)
                {
                    Stream stream = new MemoryStream();

                    stream = MergeDocument(documentTemplate, mergeData);

                    ZipArchiveSecure.WriteToFile(stream, tmpId, (!string.IsNullOrEmpty(identificatie) ? identificatie : referentie) + ".pdf", Instance.SystemDictionary.GetAs<string>("ZwkPassWord"));
                }
            }
            
            // An empty identificatie falls back to the archive path built above, so the stored
            // path is the one that was written.
            if (string.IsNullOrEmpty(identificatie))
            {
                identificatie = tmpId;
            }

            // Configured root folders are replaced case-insensitively by tokens such as
            // [&docudir], so the row stores a path relative to the configured folder. The order is
            // docudir, testdir, filedir, so if one root contains another, the first match wins.
            if (!string.IsNullOrEmpty(Instance.SystemDictionary.GetAs<string>("docudir")))
            {
                identificatie = identificatie.ReplaceCaseInsensitive(Instance.SystemDictionary.GetAs<string>("docudir"), "[&docudir]");
            }
            if (!string.IsNullOrEmpty(Instance.SystemDictionary.GetAs<string>("testdir")))
            {
                identificatie = identificatie.ReplaceCaseInsensitive(Instance.SystemDictionary.GetAs<string>("testdir"), "[&testdir]");
            }
            if (!string.IsNullOrEmpty(Instance.SystemDictionary.GetAs<string>("filedir")))
            {
                identificatie = identificatie.ReplaceCaseInsensitive(Instance.SystemDictionary.GetAs<string>("filedir"), "[&filedir]");
            }


            Logger.Trace(string.Format("SaveAsDmBestand {0}", newBestandId));

            //Make OCR
            if (getAndSaveOCR)
            {



                // Empty or whitespace content becomes an empty string, giving an empty keyword
                // list.
                if (string.IsNullOrWhiteSpace(content))
                {
                    var html = new StringBuilder();
                    content = html.ToString();
                }


                // Each run of characters other than ASCII letters, digits, commas and hyphens
                // becomes one space. Letters outside that ASCII range also split words.
                content = Regex.Replace(content, "[^0-9a-zA-Z,-]+", " ");



                // Worked example: "Brief, aan Jan-Piet; brief!" becomes the words brief, aan,
                // jan-piet and brief after lower-casing and trimming commas. Stop words are
                // dropped, and the distinct step below leaves "brief aan jan-piet" if aan is not a
                // stop word.
                List<string> words = content.ToLower().Split(new[] { " ", "\r", "\r\n", "\n", "\n\r" }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim(new char[] { ',', '.' })).Where(w => !string.IsNullOrWhiteSpace(w) && !Instance.StopWords.Contains(w)).ToList();
                content = string.Join(" ", words.DistinctBy(y => y));
            }

            // Extra columns come from cdVeldenDmBestand. Dictionary Keys and Values enumerate in
            // matching order, so the column list and the quoted value list line up. actueel is
            // fixed at 1 and tijdstempel is set by the server.
            string inserter = String.Format(@"INSERT INTO {0}dmbestand
                            (bestandid, referentie, bron, identificatie, op, door, datum, jaar, maand, week, actueel, tijdstempel,  archief
                                {1})
                            VALUES
                            ({2}, {3}, {4}, {5}, {6},
                                {7}, {8}, {9}, {10}, {11},
                                1, getdate(),  {12}
                                {13})",
                   Instance.DataDb,
                   cdVeldenDmBestand.Count > 0 ? ", " + string.Join(", ", cdVeldenDmBestand.Keys) : "",
                   newBestandId,
                   referentie.Quote(),
                   bron,
                   identificatie.Quote(),
                   Instance.WorkDate.Werkmoment().Quote(null, 1),
                   Instance.UserDictionary.GetAs<int>("whoami"),
                   docDatum.Quote(),
                   docDatum.Year,
                   docDatum.Month,
                   docDatum.Date2Week(),
                   !string.IsNullOrEmpty(inArchief) ? inArchief.Quote() : "''",
                   cdVeldenDmBestand.Count > 0 ? ", " + string.Join(", ", cdVeldenDmBestand.Values.Select(v => v.Quote())) : "");

            // On failure the raw error is logged and wrapped as one table row; callers such as
            // MakePaperClips concatenate these rows into an HTML error table.
            sqlBase.ExecuteQuery(inserter, out errorDescription);
            if (!string.IsNullOrWhiteSpace(errorDescription)) {
                Logger.Error(string.Format("SaveAsDMBestand {0} {1}", newBestandId, errorDescription));
                errorDescription = "<tr><td>Insert into dmbestand</td><td>" + errorDescription + "</td></tr>";
                return new Tuple<int, int>(0, 0); ;
            }

            //Inhoud opslaan in dmzinhoud
            sqlBase.ExecuteQuery(String.Format("INSERT INTO {0}dmzinhoud(bestandid, trefwoorden) values ({1}, {2} collate Latin1_General_BIN)", Instance.DataDb, newBestandId,content.Quote()  ), out errorDescription);

            int docid = 0;

            if ( cdVeldenDmDocument.Count > 0)
            {

                // A caller-supplied docid is taken out of the dictionary, so it is not also
                // emitted as an extra column next to the fixed docid column.
                if (cdVeldenDmDocument.ContainsKey("docid"))
                {
                    docid = cdVeldenDmDocument.GetAs<int>("docid");
                    cdVeldenDmDocument.Remove("docid");
                }
                else
                {
                    docid = sqlBase.GetPrimaryKey("dmdocument", 0);
                }

                // Unless the caller supplies klant/dossierid, a display name is derived. A dossier
                // without a client of its own gives its dossier name. A known client, given
                // directly or through the dossier, gives the relation name. For example, dossierid
                // 7 with klantid 0, where dossier 7 has klantid 3, stores relation 3's name.
                if (!cdVeldenDmDocument.ContainsKey("klant/dossierid"))
                {
                    var klantId = cdVeldenDmDocument.GetAs<int>("klantid");
                    var dossierId = cdVeldenDmDocument.GetAs<int>("dossierid");
                    string klantOfDossier = string.Empty;

                    if (dossierId > 0 && klantId == 0)
                    {
                        Dossier dos = Instance.Dossiers.FirstOrDefault(d => d.dossierid == dossierId);
                        if (dos != null)
                        {
                            if (dos.klantid > 0)
                                klantId = dos.klantid;
                            else
                                klantOfDossier = Instance.Dossiers.FirstOrDefault(d => d.dossierid == dossierId)?.dossier ?? "";
                        }
                    }                   
                    if(klantId > 0)
                    {
                        klantOfDossier = Instance.Relations.FirstOrDefault(d => d.relatieid == klantId)?.relatie ?? "";
                    }
                    if (!string.IsNullOrWhiteSpace(klantOfDossier))
                    {
                        cdVeldenDmDocument.Set("[klant/dossier]",klantOfDossier);
                    }
                }


                string query = string.Format(@"INSERT INTO {0}dmdocument
                                (docid, bestandid, {1})
                            VALUES
                                ({2}, {3}, {4})",
                    Instance.DataDb,
                    string.Join(", ", cdVeldenDmDocument.Keys),
                    docid,
                    newBestandId,
                    string.Join(", ", cdVeldenDmDocument.Values.Select(v => v.Quote())));
                // Identity insert is switched on around the statement so SQL Server accepts the
                // explicit docid in the identity column of dmdocument.
                query = "set identity_insert dmdocument on" + Environment.NewLine + " " + query + " set identity_insert dmdocument off" + Environment.NewLine;

                sqlBase.ExecuteQuery(query, out errorDescription);
                if (!string.IsNullOrWhiteSpace(errorDescription))
                {
                    Logger.Error(string.Format("SaveAsDMBestand {0}/{1} {2}", newBestandId, docid, errorDescription));
                    errorDescription = "<tr><td>Insert into dmdocument</td><td>" + errorDescription + "</td></tr>";
                    return new Tuple<int, int>(0, 0);

                }
                else if (cdVeldenDmDocument.ContainsKey("actueel") && cdVeldenDmDocument.GetAs<int>("actueel").NullDefaultInt() == 1)
                    sqlBase.ExecuteQuery(string.Format(@"update dmdocument set actueel=0 where docid<>{0}
                                                                              and dmsoortid={1}
                                                                              and koppelid={2}", docid, cdVeldenDmDocument["dmsoortid"], cdVeldenDmDocument["koppelid"]));
                
            }

             return new Tuple<int, int>(newBestandId,docid); 
        }


        /// <summary>
        /// Reads appointments that have a report, builds one HTML page per appointment and returns
        /// how many rows completed without an exception.
        /// </summary>
        public int maakafspraakverslagen(int taskId, string settings, Action<int?, string, int, string> updateQueueStatus)
        {
            // Settings arrive as a key/value string. Missing keys fall back to the defaults given
            // on the lines below: administratie 1, and fixed database prefix and image folder
            // values.
            Dictionary<string,object> dicSettings = settings.ToValueDictionary();
            StringBuilder sb = new StringBuilder();
            int administratie = dicSettings.GetAs<int>("administratie",1);

            string dbo = dicSettings.GetAs<string>("dbo", "[sql\\negentien].zalrivo.dbo.");

            // The Where setting is appended after "verslag > ''", so it must begin with a
            // connective such as "and".
            string sqlWhere = dicSettings.GetAs<string>("Where","");
            string clientdir = dicSettings.GetAs<string>("clientdir", "d:\\2workxk\\images\\");

           
            
            int count = 0;

            // The dos CTE joins all dossier references of an appointment with <br>, and ds keeps
            // the lowest one. met2 collects participant names per role status, and met turns those
            // into HTML table rows per appointment. Only appointments with a non-empty verslag are
            // returned, ordered by start date.
            DataTable dt = sqlBase.RetrieveDataTable($@"with dos as (select afspraakid, min(referentie) as ds, string_agg(referentie,'<br>') as dossier from {dbo}tkagenda inner join {dbo}dossier on tkagenda.dossierid=dossier.dossierid group by afspraakid) 
                     , met2 as (select b.afspraakid, c.inhoud, string_agg(convert(nvarchar(max), naam),',')  as metregels 
                     from {dbo}tkbetrokken b inner join {dbo}a4combo c on c.cid=b.statusid and c.comboid='afspraakrolstatus' 
                     where afspraakid>0 group by b.afspraakid, c.inhoud) 
                    , met as (select afspraakid, string_agg('<tr><td>' + trim(inhoud) + '</td><td>:&nbsp;</td><td>' +  metregels + '</td></tr>','') as metregels from met2 group by afspraakid) 
                    select tkafspraak.*, met.metregels, dos.dossier, dos.ds from {dbo}tkafspraak left join dos on tkafspraak.afspraakid=dos.afspraakid 
                    left join met on tkafspraak.afspraakid=met.afspraakid where verslag > '' {sqlWhere} order by tkafspraak.startdatum", out _);
            string stijl = sqlBase.RetrieveScalar<string>($"select stijl from iladministratie where administratieId = {administratie}");

            int maximum = dt.Rows.Count;
            // The callback first reports "Gestart" at 0 percent, then "voortgang" every 50
            // completed rows.
            updateQueueStatus(taskId, "Gestart", 0, "queue");

            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    int afspraakid = row.Field<int>("afspraakid");
                    sb.Clear();
                    sb.AppendLine("<!DOCTYPE html>");
                    sb.AppendLine("<html>");
                    sb.AppendLine("  <head>");
                    sb.AppendLine($"    <link rel='stylesheet' href='{clientdir}2workxp.css'>");
                    sb.AppendLine("  </ head > ");
                    sb.AppendLine("  <body>");
                    sb.AppendLine($"<img style='position:absolute;top:0px;left:785px;height:55px;' src='{clientdir}zalvitor.jpg'>");
                    // Each row is rendered into the same builder, cleared first, so nothing from a
                    // previous row carries over.
                    sb.AppendLine($"<table class='brief' width=100%><h1>Bezoekverslag #{row.Field<int>("afspraakid")}</h1>");
                    // Plain fields are fully HTML-encoded. metregels and verslag go through
                    // Convert, which keeps their tags.
                    sb.AppendLine($"<tr><td>Afspraak</td><td>:&nbsp;</td><td>{WebUtilityWrapper.HtmlEncode(row.Field<string>("afspraak"))}</td></tr>");
                    sb.AppendLine($"<tr><td>Moment</td><td>:&nbsp;</td><td>{row.Field<DateTime>("startdatum"):d MMMM yyyy} {row.Field<DateTime>("starttijd"):HH:mm}-{row.Field<DateTime>("eindtijd"):HH:mm}</td></tr>");
                   sb.AppendLine($"<tr><td>Soort afspraak</td><td>:&nbsp;</td><td>{row.Field<string>("soortafspraak")}</td></tr>");
                    if (!string.IsNullOrEmpty(row.Field<string>("dossier")))
                    {
                        sb.AppendLine($"<tr><td>Dossier</td><td>:&nbsp;</td><td>{WebUtilityWrapper.HtmlEncode(row.Field<string>("dossier"))}</td></tr>");
                    };
                    if (!string.IsNullOrEmpty(row.Field<string>("metregels")))
                    {
                        sb.AppendLine(Convert(row.Field<string>("metregels")));
                    };

                        sb.AppendLine("<tr><td colspan=3><hr></td></tr>");
                    sb.AppendLine($"<tr><td colspan=3>{Convert(row.Field<string>("verslag"))}</td></tr>");
                    sb.AppendLine("<tr><td colspan=3><hr></td></tr></table>");
                    sb.AppendLine("</body>");
                    sb.AppendLine("</html>");

                    var jaar = row.Field<DateTime>("startdatum").Year;
                    count++;
                    if (count % 50 == 0)
                    {
                        // The percentage uses integer division, e.g. 150 of 400 rows gives 37.
                        // maximum is at least 1 inside the loop, so this never divides by zero.
                        updateQueueStatus(taskId, "voortgang", count * 100 / maximum, "queue");
                        Logger.Info("{0} documenten gemaakt van de {1}", count, maximum);
                        System.Console.WriteLine("{0} documenten gemaakt van de {1}", count, maximum);
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine();
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.StackTrace);
                    Logger.Error(ex);
                }
            }

            return count;
        }

        /// <summary>
        /// Same flow as the appointment reports, but for phone calls that have a report. The inner
        /// joins limit it to calls with a known dossier and a known user.
        /// </summary>
        public int MaakTelefoonVerslagen(int taskId, string settings, Action<int?, string, int, string> updateQueueStatus)
        {
            Dictionary<string,object> dicSettings = settings.ToValueDictionary();

            StringBuilder sb = new StringBuilder();
            int administratie = dicSettings.GetAs<int>("administratie",1);
            string dbo = dicSettings.GetAs<string>("dbo", "[sql\\negentien].zalrivo.dbo.");

           string clientdir = dicSettings.GetAs<string>("clientdir", "d:\\2workxk\\images\\");

            int count = 0;


            // titel is built in SQL from the call id. The call's dossier reference, relation and
            // user name are aliased to dossier, met and door for the HTML below.
            DataTable dt = sqlBase.RetrieveDataTable($@"select 'Telefoongesprek #' +  ltrim(telefoonid) as titel, telefoonid, d.referentie as dossier, op, nummer, relatie as met, gebruiker as door
                , verslag
                from {dbo}tktelefoon t
                inner join {dbo}dossier d on t.dossierid=d.dossierid 
                inner join {dbo}ilgebruiker g on t.door=g.gebruikerid
                where isnull(t.verslag,'') > '' 
                order by op", out _);
            string stijl = sqlBase.RetrieveScalar<string>($"select stijl from iladministratie where administratieId = {administratie}");

            int maximum = dt.Rows.Count;
            updateQueueStatus(taskId, "Gestart", 0, "queue");

            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    int id = row.Field<int>("telefoonid");
                    sb.Clear();
                    sb.AppendLine("<!DOCTYPE html>");
                    sb.AppendLine("<html>");
                    sb.AppendLine("  <head>");
                    sb.AppendLine($"    <link rel='stylesheet' href='{clientdir}2workxp.css'>");
                    sb.AppendLine("  </ head > ");
                    sb.AppendLine("  <body>");
                    sb.AppendLine($"<img style='position:absolute;top:0px;left:785px;height:55px;' src='{clientdir}zalvitor.jpg'>");
                    sb.AppendLine($"<table class='brief' width=100%><h1>{row.Field<string>("titel")}</h1>");
                    // Date and time of the call come from the single op column, which also orders
                    // the rows.
                    sb.AppendLine($"<tr><td>Moment</td><td>:&nbsp;</td><td>{row.Field<DateTime>("op"):d MMMM yyyy  HH:mm} </td></tr>");
                    sb.AppendLine($"<tr><td>Met</td><td>:&nbsp;</td><td>{Convert(row.Field<string>("met"))}</td></tr>");
                    sb.AppendLine($"<tr><td>Telefoonnummer</td><td>:&nbsp;</td><td>{row.Field<string>("nummer")}</td></tr>");
                    sb.AppendLine($"<tr><td>Door</td><td>:&nbsp;</td><td>{Convert(row.Field<string>("door"))}</td></tr>");
                    if (!string.IsNullOrEmpty(row.Field<string>("dossier")))
                    {
                        sb.AppendLine($"<tr><td>Dossier</td><td>:&nbsp;</td><td>{Convert(row.Field<string>("dossier"))}</td></tr>");
                    }
                    sb.AppendLine("<tr><td colspan=3><hr></td></tr>");
                    sb.AppendLine($"<tr><td colspan=3>{Convert(row.Field<string>("verslag"))}</td></tr>");
                    sb.AppendLine("<tr><td colspan=3><hr></td></tr></table>");
                    sb.AppendLine("</body>");
                    sb.AppendLine("</html>");
                    var jaar = row.Field<DateTime>("op").Year;
                     count++;
                    if (count % 50 == 0)
                    {
                        updateQueueStatus(taskId, "voortgang", count * 100 / maximum, "queue");
                        Logger.Info("{0} documenten gemaakt van de {1}", count, maximum);
                        System.Console.WriteLine("{0} documenten gemaakt van de {1}", count, maximum);
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine();
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.StackTrace);
                    Logger.Error(ex);
                }
            }

            return count;
        }
        /// <summary>
        /// HTML-encodes text while keeping its markup. Angle brackets and &amp;nbsp; are swapped
        /// for placeholders, the rest is encoded, and then the placeholders are restored. For
        /// example "a &amp; &lt;b&gt;x&lt;/b&gt;" becomes "a &amp;amp; &lt;b&gt;x&lt;/b&gt;". A
        /// null text throws NullReferenceException.
        /// </summary>
        private string Convert(string text)
        {
            var test = text.Replace("<", "**!**").Replace(">", "**?**").Replace("&nbsp;", "**S**");
            var resultSnippet = WebUtilityWrapper.HtmlEncode(test);
            resultSnippet = resultSnippet.Replace("**!**", "<").Replace("**?**", ">").Replace("**S**", "&nbsp;");
            return resultSnippet;
        }

        /// <summary>
        /// Wraps one set of merge values as a one-row DataTable: one column per key, with values
        /// added in the same dictionary order. The file is then merged through the DataTable
        /// overload.
        /// </summary>
        public MemoryStream MergeDocument(string documentFilePath, Dictionary<string,object> mergeFieldDictionary)
        {
            DataTable dt = new DataTable();
            foreach (var item in mergeFieldDictionary)
            {
                dt.Columns.Add(item.Key);
            }
            dt.Rows.Add(mergeFieldDictionary.Values.ToArray());

            return MergeDocument(documentFilePath, dt);
        }
       /// <summary>
       /// Loads the template file, merges every data row into its own section, and returns the
       /// result as PDF.
       /// </summary>
       public MemoryStream MergeDocument(string documentFilePath, DataTable mergeData)
        {
            RichEditDocumentServer richEditDocumentServer = new RichEditDocumentServer();
            richEditDocumentServer.LoadDocument(documentFilePath);

            MailMergeOptions mailMergeOptions = richEditDocumentServer.CreateMailMergeOptions();
            mailMergeOptions.MergeMode = MergeMode.NewSection;
            richEditDocumentServer.Options.MailMerge.DataSource = mergeData;

            MemoryStream memStream = new MemoryStream();
            // The merge is written as OpenXml into memory. It is rewound and loaded back into the
            // same server because the merge result goes to the stream rather than into the loaded
            // document, and only then is it exported.
            richEditDocumentServer.MailMerge(mailMergeOptions, memStream, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);

            memStream.Seek(0, SeekOrigin.Begin);
            richEditDocumentServer.LoadDocument(memStream, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
            MemoryStream streamPdf = new MemoryStream();
            richEditDocumentServer.ExportToPdf(streamPdf);
            // The PDF stream is rewound so the caller, e.g. the archive writer in SaveAsDmBestand,
            // reads it from the start.
            streamPdf.Seek(0, SeekOrigin.Begin);

            return streamPdf;
        }

        /// <summary>
        /// Recognised selections are "all", "templates", a single id, or a comma list of ids.
        /// Returns "" on success, or "error:" followed by HTML rows of failed inserts.
        /// </summary>
        [EvalMethod()]
        public string MakePaperClips(string paperClipIds)
        {
            string qry = "";
            string errorDescription = "";
            StringBuilder sbErrors = new StringBuilder();
            int i = 0;
            int templateCount = 0;
            // "templates" selects all paperclips as well. The template count is added to the
            // progress total, and one extra progress step is taken when the paperclip templates
            // run at the end.
            if (paperClipIds=="templates")
            {
                templateCount = sqlBase.RetrieveScalar<int>("select count(*) as templates from " + Instance.DesignDb + "codoctemplate where paperclipclause > ''", 0);
            }
            if (int.TryParse(paperClipIds, out int paperClipId))
            {
                qry = $" where paperclipid = {paperClipId}";
            }
            else if (paperClipIds != "templates" && paperClipIds != "all")
            {
                // Non-numeric entries are dropped, e.g. "3, x, 5" gives "where paperclipid in
                // (3,5)".
                qry = " where paperclipid in (" + string.Join(",", paperClipIds.Split(',').Select(id => id.Trim()).Where(id => int.TryParse(id, out _))) + ")";
            }
            int pid = 208;

            DataTable dt = sqlBase.RetrieveDataTable("select * from " + Instance.DesignDb + "copaperclip " + qry);
            // The same progress id is used for showing, incrementing and removing, so all three
            // act on one progress bar.
            Instance.SetProgress?.Invoke(pid, ProgressBarType.Show, dt.Rows.Count + templateCount, "MakePaperClips", false);
            foreach (DataRow row in dt.Rows)
            {
                Instance.IncrementProgress?.Invoke(pid, ProgressBarType.Show);

                // The columns are cast directly, so a NULL in any of them throws
                // InvalidCastException and stops the whole loop.
                MakePaperclipFile((int)row["paperclipid"], out errorDescription, (string)row["referentie"], (DateTime)row["datum"], (string)row["inhoud"], (string)row["aansturing"], (string)row["sql"]);

                if (!string.IsNullOrWhiteSpace(errorDescription))
                {
                    sbErrors.Append("<tr><td>Insert into dmbestand</td><td>" + errorDescription + "</td></tr>");
                }
                i++;
            }

            if (paperClipIds == "templates")
            {
                Instance.IncrementProgress?.Invoke(pid, ProgressBarType.Show);
                // Builds documents from every non-concept template that has a paperclip clause,
                // without a row limit and without the learning fields.
                Make2ShowDocuments(0, false, "paperclips",false,false);
            }
            Instance.ClearProgress?.Invoke(pid, ProgressBarType.Remove);

            return sbErrors.Length > 0 ? "error:" + sbErrors : "";
        }


        /// <summary>
        /// Turns one paperclip into an archived PDF and links the new docid back to the paperclip.
        /// Returns the new bestandid, or 0 when the paperclip is not found exactly once or saving
        /// fails.
        /// </summary>
        int MakePaperclipFile(int paperclipid, out string errorDescription, string referentie = "", DateTime? datum = null, string content = "", string sleutels = "", string sql = "")
        {
            errorDescription = string.Empty;
            // Without a referentie, all values are reloaded from the paperclip row, so callers may
            // pass only the id.
            if (string.IsNullOrWhiteSpace(referentie))
            {
                DataTable dt = sqlBase.RetrieveDataTable($"select * from {Instance.DesignDb}copaperclip where paperclipid={paperclipid}");
                if (dt.Rows.Count != 1)
                    return 0;
                referentie = (string)dt.Rows[0]["referentie"];
                datum = (DateTime)dt.Rows[0]["datum"];
                content = (string)dt.Rows[0]["inhoud"];
                sleutels= (string)dt.Rows[0]["aansturing"];
                sql = (string)dt.Rows[0]["sql"];
            }

            // aansturing holds key/value settings that fill the dmbestand and dmdocument columns
            // below.
            Dictionary<string, object> cdWordSleutels = sleutels.ToValueDictionary();
            Dictionary<string, object> cdVeldenDmBestand = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, object> cdVeldenDmDocument = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);

            int klantId = cdWordSleutels.GetAs<int>("relatieid");
            string relatieNaam = string.Empty;
            cdVeldenDmBestand.Add("relatieid", klantId);

            // relatie comes from an explicit setting, else from the relation name for relatieid,
            // else is empty. If relatieid is set but no relation with that id exists, no relatie
            // column is added at all.
            if (cdWordSleutels.ContainsKey("relatie"))
            {
                cdVeldenDmBestand.Add("relatie", cdWordSleutels.GetAs<string>("relatie", ""));
            }
            else if (klantId > 0)
            {
                relatieNaam = Instance.Relations.FirstOrDefault(r => r.relatieid == klantId)?.relatie??"";
                if(!string.IsNullOrWhiteSpace(relatieNaam))
                    cdVeldenDmBestand.Add("relatie", relatieNaam);
            }
            else
            {
                cdVeldenDmBestand.Add("relatie", "");
            }
            cdVeldenDmBestand.Add("extensie", "pdf");
            // volume is the content length in characters, taken before wrapping; grootte is the
            // same number formatted as a size.
            cdVeldenDmBestand.Add("volume", content.Length);
            cdVeldenDmBestand.Add("grootte", utility.FormatFileSize(content.Length));

            int briefpapierId = cdWordSleutels.GetAs<int>("briefpapier");
            // Without an explicit briefpapier, the letterhead linked to the relation is looked up.
            if (klantId > 0 && briefpapierId == 0)
            {
                briefpapierId = sqlBase.RetrieveScalar<int>($"select briefpapierid from {Instance.DesignDb}isbriefpapier where relatieid={klantId}");
            }

            if (cdWordSleutels.ContainsKey("bedrijfsdossierid"))
            {
                cdVeldenDmBestand.Add("bedrijfsdossierid", cdWordSleutels.GetAs<int>("bedrijfsdossierid"));
            }

            // The docid is reserved here and passed in the document fields, so SaveAsDmBestand
            // uses it and the paperclip can be linked to it afterwards.
            int docId = sqlBase.GetPrimaryKey("dmdocument", 0);
            cdVeldenDmDocument.Add("docid", docId);
            // actueel defaults to 1, so saving marks older documents with the same dmsoortid
            // (default 2) and koppelid (default 0) as no longer current.
            cdVeldenDmDocument.Add("actueel", cdWordSleutels.GetAs<int>("actueel", 1));
            cdVeldenDmDocument.Add("rubriekid", cdWordSleutels.GetAs<int>("rubriekid", 0));
            cdVeldenDmDocument.Add("dmsoortid", cdWordSleutels.GetAs<int>("dmsoortid", 2));
            cdVeldenDmDocument.Add("koppelid", cdWordSleutels.GetAs<int>("koppelid", 0));
            // Unlike relatieid above, the document's klantid comes from the klantid setting,
            // falling back to the client of the given dossier.
            klantId = cdWordSleutels.GetAs<int>("klantid");
            var dossierId = cdWordSleutels.GetAs<int>("dossierid");

            if (dossierId > 0 && klantId == 0)
            {
                klantId = Instance.Dossiers.FirstOrDefault(d => d.dossierid == dossierId)?.klantid ?? 0;
            }
            cdVeldenDmDocument.Add("klantid", klantId);
            cdVeldenDmDocument.Add("dossierid", dossierId);

            if (cdWordSleutels.ContainsKey("periodevan"))
            {
                cdVeldenDmBestand.Add("periodevan", cdWordSleutels.GetAs<DateTime>("periodevan"));
            }

            if (cdWordSleutels.ContainsKey("periodetot"))
            {
                cdVeldenDmBestand.Add("periodetot", cdWordSleutels.GetAs<DateTime>("periodetot"));
            }

            // The optional e, l, t, d and dt settings are copied only when present, converted to
            // decimal, int, string and DateTime respectively.
            if (cdWordSleutels.ContainsKey("e1"))
            {
                cdVeldenDmBestand.Add("e1", cdWordSleutels.GetAs<decimal>("e1",0));
            }

            if (cdWordSleutels.ContainsKey("e2"))
            {
                cdVeldenDmBestand.Add("e2", cdWordSleutels.GetAs<decimal>("e2", 0));
            }

            if (cdWordSleutels.ContainsKey("l1"))
            {
                cdVeldenDmBestand.Add("l1", cdWordSleutels.GetAs<int>("l1", 0));
            }

            if (cdWordSleutels.ContainsKey("l2"))
            {
                cdVeldenDmBestand.Add("l2", cdWordSleutels.GetAs<int>("l2", 0));
            }

            if (cdWordSleutels.ContainsKey("l3"))
            {
                cdVeldenDmBestand.Add("l3", cdWordSleutels.GetAs<int>("l3", 0));
            }

            if (cdWordSleutels.ContainsKey("t1"))
            {
                cdVeldenDmBestand.Add("t1", cdWordSleutels.GetAs<string>("t1"));
            }
            if (cdWordSleutels.ContainsKey("t2"))
            {
                cdVeldenDmBestand.Add("t2", cdWordSleutels.GetAs<string>("t2"));
            }
            if (cdWordSleutels.ContainsKey("d1"))
            {
                cdVeldenDmBestand.Add("d1", cdWordSleutels.GetAs<DateTime>("d1"));
            }
            if (cdWordSleutels.ContainsKey("d2"))
            {
                cdVeldenDmBestand.Add("d2", cdWordSleutels.GetAs<DateTime>("d2"));
            }

            if (cdWordSleutels.ContainsKey("dt1"))
            {
                cdVeldenDmBestand.Add("dt1", cdWordSleutels.GetAs<DateTime>("dt1"));
            }

                // bestandid 0, bron 0 and an empty identificatie send the content through the
                // HTML-to-PDF branch of SaveAsDmBestand, with OCR keywords. datum must be set
                // whenever referentie is passed in, because the cast throws on null.
                var result = SaveAsDmBestand(0, referentie, 0, "", (DateTime)datum, "", cdVeldenDmBestand, cdVeldenDmDocument, out errorDescription, utility.Wrap(content, 0), briefpapierId != 0 ? $"briefpapier={briefpapierId}" : "", true);
            var bestandId = result.Item1;

            if (bestandId > 0)
            {
                sqlBase.ExecuteQuery($"update {Instance.DesignDb}copaperclip set docid = {docId} where paperclipid = {paperclipid}");
            }
            return bestandId;
        }

        /// <summary>
        /// Get a number from kenmerk
        /// </summary>
        /// <param name="id">A number for further identification repl [&id]</param>
        /// <param name="kenmerk">[&...] will be replaced by settings from datatable incode, resctricted to be related to a company (see iladministratie: recNr)</param>
        /// <param name="date">If given this date is uesed for date replacements els value uses current workdate</param>
        /// <param name="test">value will be incremented without updating the incode table</param>
        /// <returns>Incremented number from incode for the given kenmerk</returns>
        public string GetCode(int id, string kenmerk, int companyId, object date = null, bool test = false)
        {
            string s = kenmerk;
            s = s.Replace("[&id]", id.ToString("00000"));

            DateTime today;
            if (date == null)
                today = Instance.SystemDictionary.GetAs<DateTime>("werkdatum");
            else
                today = (DateTime)date;

            s = s.Replace("[&jr]", today.ToString("yy"));
            s = s.Replace("[&jaar]", today.ToString("yyyy"));
            s = s.Replace("[&mnd]", today.ToString("MM"));
            s = s.Replace("[&maand]", today.ToString("MMM"));
            // [&afk] is replaced by the letter abbreviation of the current user.
            if (s.Contains("[&afk]"))
                s = s.Replace("[&afk]", sqlBase.RetrieveScalar<string>($"SELECT briefafkorting FROM ilgebruiker WHERE gebruikerid = {Instance.UserDictionary.GetAs<int>("whoami")}"));
            // Any remaining [& token is matched against counter names in incode. Counters with a
            // year are numbered per year of the date; counters without one use year 0. All
            // occurrences of one name receive the same number, drawn once.
            if (s.Contains("[&"))
            {
                List<Dictionary<string, object>> data = sqlBase.RetrieveData("SELECT codenaam, jaar FROM incode");
                foreach (Dictionary<string, object> row in data)
                {
                    if (s.Contains("[&" + row.GetAs<string>("codenaam") + "]"))
                    {
                        if (row["jaar"].NullDefaultInt() == 0)
                            s = s.Replace("[&" + row.GetAs<string>("codenaam") + "]", GetCodeNumber(row.GetAs<string>("codenaam"), 0, companyId, test));
                        else
                            s = s.Replace("[&" + row.GetAs<string>("codenaam") + "]", GetCodeNumber(row.GetAs<string>("codenaam"), today.Year, companyId, test));
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// Returns the next number of counter name for the year as formatted text. The counter may
        /// belong to the company or be shared (no administratieid). Unless test is set, the new
        /// value is stored. With lastgiven, the stored number is returned without incrementing.
        /// </summary>
        string GetCodeNumber(string name, int year, int companyId, bool test, bool lastgiven = false)
        {

            Dictionary<string, object> row = sqlBase.RetrieveData($"SELECT * FROM incode WHERE codenaam = {name.Quote()} AND jaar = {year} AND (administratieid={companyId} OR isnull(Administratieid,0)=0)").FirstOrDefault();
            int count = row?.Count ?? 0;
            string code;
            int number;
            // A counter seen for the first time in this year takes its format from any existing
            // row of that name and starts at 1.
            if (count == 0)
            {
                //  Als er nog geen code voor is, dan moet deze aangemaakt worden.
                code = sqlBase.RetrieveScalar<string>($"SELECT codeformaat FROM incode WHERE codenaam = {name.Quote()}", out _, "null");
                if (!test)
                    sqlBase.ExecuteQuery($@"INSERT INTO incode(codeid, codenaam, laatste, jaar, codeformaat, administratieid) VALUES (
                                        {sqlBase.GetPrimaryKey("incode", 0)},{name.Quote()},1,
                                        {year},{code.Quote()},{companyId})");
                number = 1;
            }
            else
            {
                code = row.GetAs<string>("codeformaat", "");
                // A format containing [&id is returned as it stands, with no number drawn.
                if (code.Contains("[&id"))
                    return code;
                number = row.GetAs<int>("laatste");

                if (!lastgiven)
                    number++;
                // For a shared counter, companyId is set to 0 so the update hits that shared row
                // and not a company-specific one.
                if (row.GetAs<int>("administratieid") == 0)
                    companyId = 0;
            
                if (!test)
                    sqlBase.ExecuteQuery($"UPDATE incode SET laatste={number} WHERE codenaam={name.Quote()} AND jaar = {year} AND isnull(administratieid,0)={companyId}");
            }
            string yearText;
            // A leading YYYY or YY, in either case, is replaced by the year in front of the
            // number. The rest of the format is a .NET numeric format, e.g. "YY0000" with number 7
            // gives the year's last two digits followed by "0007".
            if (code.Length > 3 && code.ToUpper().Substring(0, 4) == "YYYY")
            {
                code = code.Substring(4);
                yearText = year.ToString();
            }
            else if (code.Length > 1 && code.ToUpper().Substring(0, 2) == "YY")
            {
                code = code.Substring(2);
                yearText = year.ToString().Substring(2);
            }
            else
                yearText = "";

            // Dots are swapped for '|' before formatting so they print as literal separators, not
            // as a decimal point: "0000.00" with 7 gives "0000.07" instead of "0007.00".
            code = code.Replace(".", "|");
            string documentCode;
            if (test && !lastgiven)
                 documentCode = yearText + number.ToString(code) + "-voorlopig";
            else
                 documentCode = yearText + number.ToString(code);

            documentCode = documentCode.Replace("|", ".");
            return documentCode;
        }

        /// <summary>
        /// Exposed as an eval method; it returns an empty string for any input.
        /// </summary>
        [EvalMethod("Make2showDocuments", null, null, false, 0, 0)]
        public string Make2showDocuments(string marked, string OpenArgs)
        {
            string returnString = string.Empty;
  
            return returnString;
        }

        /// <summary>
        /// Builds documents from non-concept templates: each template's query yields rows, and
        /// every row becomes one archived document. Returns accumulated error text, or "" when
        /// there were none.
        /// </summary>
        public string Make2ShowDocuments(int breakAfter=0, bool leren = false, string ids = "", bool deel=true, bool altijdsynchroon = false)
        {
            Dictionary<string, object> _bestand;
            StringBuilder errors = new StringBuilder();
            string message;

            _bestand = new Dictionary<string, object>();
            // "paperclips" selects templates with a paperclip clause. Any other text is a comma
            // list of cursusid values, with non-numeric entries dropped.
            if (ids == "paperclips")
            {
                ids = " and isnull(paperclipclause,'') > ''";
            }
            else if (!String.IsNullOrWhiteSpace(ids))
            {
                ids = " and cursusid in (" + string.Join(",", ids.Split(',').Select(id => id.Trim()).Where(id => int.TryParse(id, out _))) + ")";
            }

            // The token starts as the default, which is never cancelled. From the first template
            // with rows it holds the token returned by SetProgress, and it is checked before each
            // template and each row.
            CancellationToken cancellationToken = default(CancellationToken);
            DataTable dt = sqlBase.RetrieveDataTable("select * from " + Instance.DesignDb + "codoctemplate where concept = 0 " + ids );

            foreach (DataRow codoctemplateRow in dt.Rows)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    errors.AppendLine("error: Cancelled");
                    break;
                }

                message = string.Empty;
                string sOldDesign = (string)codoctemplateRow["sjabloon"];
                int dmsoortid = (int)codoctemplateRow["dmsoortid"];
                int curBriefpapierid = (int)codoctemplateRow["briefpapierid"];
              
                // When deel is false, the template's leerclause is appended to its query.
                string sql = (string)codoctemplateRow["querie"] + (deel ? "" : " " + (string)codoctemplateRow["leerclause"]);

                sql = Instance.ReplaceVerbs(sql, parent.hWnd, false, false);
                DataTable documentRows = sqlBase.RetrieveDataTable(sql,out message);
                // A failing definition query adds an error row showing the SQL and skips only this
                // template.
                if (!string.IsNullOrEmpty(message)) {
                    errors.Append($"<tr><td>Definitie sql in #{codoctemplateRow["cursusid"]}</td><td>{message}<br><span class=kl>{sql}</span></td></tr>");
                    continue;
                }
                if (documentRows.Rows.Count > 0)
                {
                    cancellationToken = Instance.SetProgress?.Invoke(Task.CurrentId, ProgressBarType.Show, documentRows.Rows.Count, sOldDesign,true) ?? default(CancellationToken);
                    string newDoc = (string)codoctemplateRow["html"];
                    string leervelden = string.Empty;
                    if (leren)
                        leervelden = (string)codoctemplateRow["leervelden"];
                   
                    bool hasprog = documentRows.Columns.Contains("prognoseid") && documentRows.Columns.Contains("statusid");
         
                    bool inPrognose = false;
                    int documentCount = 0;
                    foreach (DataRow documentRow in documentRows.Rows)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            errors.AppendLine("error: Cancelled");
                            break;
                        }
                        Instance.IncrementProgress?.Invoke(Task.CurrentId, ProgressBarType.Show);

                        // breakAfter limits documents per template. With 3, rows 0 to 2 are
                        // processed, and the fourth row breaks because 3 <= 3 after the
                        // post-increment. 0 means no limit.
                        if (breakAfter > 0)
                        {
                            if (breakAfter <= documentCount++)
                                break;
                        }
                        // The row's columns become the variables for the template HTML and
                        // referentie.
                        _bestand = documentRow.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => documentRow[c]);

                        Logger.Trace("start new document " + ((string)codoctemplateRow["referentie"]).ReplaceVariables(_bestand));
                        if (newDoc.Contains("[&randomzin]"))
                            _bestand.Add("randomzin", "ditiseenrandomzin");

                        // The template HTML is filled from the row and then its verbs are
                        // expanded. The result is either the document HTML or a "razor=" settings
                        // string.
                        string key = Instance.ReplaceVerbs(newDoc.ReplaceVariables(_bestand), parent.hWnd, false, false);
                        string documentReferentie = (((string)codoctemplateRow["referentie"])).ReplaceVariables(_bestand); ;
                        string documentContent = string.Empty;
                        // A "razor=" result is parsed as settings, laid over the template row's
                        // values, and used to render a Razor report. A report error is recorded
                        // and the row is skipped.
                        if (key.Left(6).ToLower() == "razor=")
                        {
                            Razor.ClearCache();
                            ReportPlugin reportPlugin = new ReportPlugin(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, Instance, utility);
                            Dictionary<string, object> zaakVars = new Dictionary<string, object>();
                            zaakVars = GenericExtensionMethods.ToDictionary(codoctemplateRow,"");
                            zaakVars.AddRange(key.ToValueDictionary());
                            documentContent = reportPlugin.MakeRazorReport(zaakVars.GetAs<int>("razor",0), "zaakid=" + zaakVars.GetAs<string>("zaakid") + "&zaakidentificatie=" + zaakVars.GetAs<string>("zaakidentificatie") + $"&bedrijfid={zaakVars.GetAs<int>("bedrijfid", 0)}&kantonid={zaakVars.GetAs<int>("kantonid", 0)}&briefpapier=-2&wusdocumentid={zaakVars.GetAs<int>("wusdocumentid", 0)}", out _, out   message);
                            if (!string.IsNullOrEmpty(message))
                            {
                                errors.AppendLine(key + ": " + message);
                                continue;
                            }


                        }
                        else
                        {
                            documentContent = key;
                            // Rows with prognose and status columns whose statusid is below 20 are
                            // left out.
                            inPrognose = hasprog && (int)documentRow["statusid"] < 20;
                        }

                        if (!inPrognose)
                        {
                            Dictionary<string, object> _dmst = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
                            // certificaat holds the row's date when that column exists, else
                            // "Iedereen".
                            if (documentRows.Columns.Contains("certificaat"))
                                _dmst.Add("certificaat", (DateTime)documentRow["certificaat"]);
                            else
                                _dmst.Add("certificaat", "Iedereen");
                            _dmst.Add("relatieid", _bestand.GetAs<int>("relatieid", 0));
                            if (_bestand.ContainsKey("bedrijfsdossierid"))
                                _dmst.Add("bedrijfsdossierid", _bestand.GetAs<int>("bedrijfsdossierid"));
                            if (_bestand.ContainsKey("relatie"))
                                _dmst.Add("relatie", _bestand.GetAs<string>("relatie"));
                            // The document fields always include dmsoortid, so SaveAsDmBestand
                            // always writes a dmdocument row, allocating the docid itself. No
                            // actueel field is passed, so older documents stay current.
                            Dictionary<string, object> _dmdo = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
                            _dmdo.Add("dmsoortid", dmsoortid);
                            if (_bestand.ContainsKey("periodevan"))
                                _dmdo.Add("periodevan", _bestand.GetAs<DateTime>("periodevan"));
                            if (_bestand.ContainsKey("periodetot"))
                                _dmdo.Add("periodetot", _bestand.GetAs<DateTime>("periodetot"));
                            if (_bestand.ContainsKey("klantid"))
                                _dmdo.Add("klantid", _bestand.GetAs<int>("klantid"));
                            if (_bestand.ContainsKey("dossierid"))
                                _dmdo.Add("dossierid", _bestand.GetAs<int>("dossierid"));
                            if (_bestand.ContainsKey("koppelid"))
                                _dmdo.Add("koppelid", _bestand.GetAs<int>("koppelid"));
                            if (_bestand.ContainsKey("rubriekid"))
                                _dmdo.Add("rubriekid", _bestand.GetAs<int>("rubriekid"));

                            // The row's briefpapier overrides the template's letterhead.
                            int briefpapierid;
                            if (_bestand.ContainsKey("briefpapier"))
                                briefpapierid = _bestand.GetAs<int>("briefpapier");
                            else
                                briefpapierid = curBriefpapierid;

                            int bestandid;
                            // With learning fields, no document is saved; only a dmbestand key is
                            // drawn.
                            if (string.IsNullOrWhiteSpace(leervelden))
                            {
                                var bestandTup = SaveAsDmBestand(0, documentReferentie, 0, "", _bestand.GetAs<DateTime>("datum"), "", _dmst, _dmdo, out message, utility.Wrap(documentContent, 0), $"briefpapier={briefpapierid}", true);

                                bestandid = bestandTup.Item1;
                            }
                            else
                            {
                                bestandid = sqlBase.GetPrimaryKey("dmbestand", 0);
                            }
                        }
                   }
                    // The progress bar is removed once per template after its rows are processed,
                    // including after a cancellation.
                    Instance.ClearProgress?.Invoke(Task.CurrentId, ProgressBarType.Remove);
                }

            }
            string returnString;
            if (errors.Length > 0)
                returnString = errors.ToString();
            else
                returnString = "";
            
            return returnString;
        }

        #endregion
    }
}
