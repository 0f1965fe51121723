/*
 * Loads a form's stored values, its template's components and its logic rules from the database,
 * and renders them into a PDF or ODT file. CollectReportData builds one row per latest stored
 * value, and CollectReportScreenData folds those rows into an identification-to-value dictionary.
 * CollectWusReport and CollectLogicRules load the layout and rules for a template id.
 * GenerateWUSFormulier ties these together: it loads components and rules, fills in a default
 * report name, hands everything to the KeiDocument built in the constructor, and copies either the
 * returned document or the out stream to disk. GatherElements and DetermimeRubriek turn raw
 * template rows into FormComponent rows typed with RubriekEnum.
 */
using _elmeVik;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using DevExpress.XtraRichEdit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Authentication;

namespace _dalsaVio
{
    /// <summary>
    /// Holds one database access object and one session for its lifetime, and every generation call
    /// goes through the same KeiDocument.
    /// </summary>
    public class DocumentGenerator
    {

        private readonly ISqlBase sqlBase;
        private readonly VelraVexSession instance;
        /// <summary>
        /// Created once in the constructor from the same sqlBase and session, so renderer and
        /// queries share one connection object.
        /// </summary>
        private readonly KeiDocument keiDocument;

        public DocumentGenerator(ISqlBase sqlBase, VelraVexSession instance)
        {
            this.sqlBase = sqlBase;
            this.instance = instance;
            this.keiDocument = new KeiDocument(sqlBase, instance);
        }
        /// <summary>
        /// Returns one dictionary per stored value of form formId that matches an item of template
        /// sjabloonId, with its display text in "waarde" and its section name and order in "sectie"
        /// and "sectieorder".
        /// </summary>
        public List<Dictionary<string, object>> CollectReportData(int formId, int sjabloonId, bool includeReadOnly)
        {
            // latestrow numbers each form's values per identificatie by descending waardeid, so
            // rn=1 keeps only the newest, e.g. of waardeid 10 and 12 only 12 survives. The first
            // 32 characters of the stored identificatie must equal the template item's
            // identificatie. Display text: null becomes '', an Optie value is looked up as cid in
            // wusoptiesastable of the item's aansturing, a JaNee value 'False' becomes 'nee' and
            // any other becomes 'ja', and all else passes through.
            var query = $@"with latestrow as ( select *, row_number() over (partition by formulierid, identificatie order by waardeid desc) as rn   from wuswaarden  ), w as " +
                $@"   (select w.formulierid, w.waardeid, w.waarde as org, w.identificatie, substring(w.identificatie, 1, 32) as orgidentificatie from latestrow w  where rn=1 and formulierid = {formId}) " +
                $@"    select w.*, case when w.org is null then '' else case when g.tiepe = 'Optie' then  o.inhoud else case when g.tiepe = 'JaNee' then case when w.org = 'False' then 'nee' else 'ja' end else w.org end end end as waarde, g.gegevenid, g.identificatie, g.tiepe, g.referentie, g.parentgegevenid,   se.referentie as sectie, se.volgnummer as sectieorder   from w   inner join wusgegeven g on ISNULL(g.identificatie, '') <> '' and g.identificatie = w.orgidentificatie   inner join wusgegeven se on g.parentgegevenid = se.gegevenid and se.sjabloonid = g.sjabloonid  outer apply(select* from wusoptiesastable(g.aansturing) where cid = w.org) o " +
                $@"   where g.sjabloonid ={sjabloonId}" + (includeReadOnly ? "" : " and g.alleenlezen = 0 ");


            var retval = sqlBase.RetrieveData(query);
            return retval;

        }

        /// <summary>
        /// Returns form values keyed by identificatie with the display text as value, ready to pass
        /// to GenerateWUSFormulier as formData.
        /// </summary>
        public Dictionary<string, object> CollectReportScreenData(int formId, int sjabloonId, IEnumerable<string> collectAttachments, bool includeReadOnly)
        {
            var reportData = CollectReportData(formId, sjabloonId, includeReadOnly);
            // ToDictionary throws if two rows carry the same identificatie; a row without "waarde"
            // maps to null.
            var formData = reportData.ToDictionary(k => k.GetAs<string>("identificatie"), v => v.GetAs<object>("waarde", null));

            foreach (var identification in collectAttachments)
            {
                var query = $@"select * from wusbijlagen where formulierid = {formId} and identificatie = {identification.Quote()}";
                var attachments = sqlBase.RetrieveData(query);
                Console.WriteLine(" save wusattachments???");

            }



            return formData;
        }
        /// <summary>
        /// Resolves the template id from its identificatie and version number, then delegates to
        /// the id-based overload.
        /// </summary>
        public List<FormComponent> CollectWusReport(string sjabloonIdentificatie, int sjabloonversion, bool clientVersion, bool IncludeReadonly)
        {
            int sjabloonId = sqlBase.RetrieveScalar<int>("select sjabloonid from wussjabloon where sjabloonidentificatie = " + sjabloonIdentificatie.Quote() + " and versiemodel = " + sjabloonversion);

            return CollectWusReport(sjabloonId, clientVersion, IncludeReadonly);
        }

        /// <summary>
        /// Returns every wuslogica row of the template as WusLogica objects; GenerateWUSFormulier
        /// passes them unchanged to the renderer.
        /// </summary>
        public List<WusLogica> CollectLogicRules(int sjabloonId)
        {
            var query = $@"select * from wuslogica where sjabloonid = {sjabloonId}";
            var retval = sqlBase.RetrieveObjects<WusLogica>(query, false);
            return retval;
        }

        /// <summary>
        /// Keeps the length and replaces each character from Path.GetInvalidFileNameChars with '_';
        /// on Windows "a/b:c.pdf" becomes "a_b_c.pdf". Path separators are replaced too, so pass
        /// only a name, not a full path.
        /// </summary>
        public string MakeSafeFileName(string fileName)
        {
            char replacement = '_';
            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(fileName.Select(c => invalidChars.Contains(c) ? replacement : c).ToArray());
        }

        /// <summary>
        /// The returned components come only from the wusformelementen query below.
        /// </summary>
        public List<FormComponent> CollectWusReport(int sjabloonId, bool clientVersion, bool IncludeReadonly)
        {
            var query = $@" select s.sjabloon, isnull(se.referentie, '') as sectie, se.gegevenid as sectieid, se.Volgnummer as chapter, g.* from wusgegeven g " +
                $@"  left join wusgegeven se on g.parentgegevenid = se.gegevenid  and se.tiepe = 'Sectie'   join wussjabloon s on g.sjabloonid = s.sjabloonid " +
                $@" where s.sjabloonid = {sjabloonId}" + (IncludeReadonly ? "" : " and g.alleenlezen = 0 ") + " order by se.Volgnummer, g.volgnummer ";

            sqlBase.RetrieveData(query);
            // clientVersion is sent as 1 or 0, and rows come back ordered by their path column.
            var retval = sqlBase.RetrieveObjects<FormComponent>($"select * from wusformelementen( {sjabloonId}, {(clientVersion ? 1 : 0)} ) order by path", false);
            return retval;
        }

        /// <summary>
        /// Builds components for one template row and advances the shared row counter. A Lijst or
        /// bestanden row (any case) yields a headline plus one component per formData record whose
        /// parent id equals its gegevenid; any other row yields a single component.
        /// </summary>
        private List<FormComponent> GatherElements(ref int sequenceNumber, Dictionary<string, object> element, List<Dictionary<string, object>> formData)
        {
            List<FormComponent> retval = new();
            IEnumerable<Dictionary<string, object>> recordsToLookUp;
            if (element.GetAs<string>("tiepe").Equals("Lijst", StringComparison.OrdinalIgnoreCase) ||
                element.GetAs<string>("tiepe").Equals("bestanden", StringComparison.OrdinalIgnoreCase))
            {
                recordsToLookUp = formData.Where(x => x.GetAs("Parentgegevenid", 0) == element.GetAs("gegevenid", 0));
                //Add headline
                retval.Add(new()
                {
                    ComponentId = element.GetAs("gegevenid", 0),

                    Label = element.GetAs<string>("referentie"),
                    LabelColumn = element.GetAs("labelkolom", 0),
                    LabelWidth = element.GetAs("labelspan", 0),
                    Visibility = 4,
                    ReadOnly = element.GetAs("alleenlezen", false),
                    Row = sequenceNumber,
                    Identification = element.GetAs<string>("identificatie"),

                    Column = element.GetAs("waardekolom", 0),
                    ColumnWidth = element.GetAs("waardespan", 0),
                    TypeId = DetermimeRubriek(element.GetAs<string>("tiepe"))
                });
                
                //add the actual fields
                foreach (var record in recordsToLookUp)
                {
                    // A child's row is the headline row plus Startregel from its waardeopmaak plus
                    // one: with sequenceNumber 5 and Startregel 0 and 1, children land on rows 6
                    // and 7.
                    retval.Add(new()
                    {
                        ComponentId = record.GetAs("gegevenid", 0),
                        ParentId = element.GetAs("gegevenid", 0),

                        Label = record.GetAs<string>("referentie"),
                        LabelColumn = record.GetAs("labelkolom", 0),
                        LabelWidth = record.GetAs("labelspan", 0),
                        LabelFormatting = record.GetAs<string>("labelopmaak"),
                        Row = sequenceNumber + record.GetAs<string>("waardeopmaak").ToValueDictionary().GetAs<int>("Startregel") + 1,
                        Identification = record.GetAs<string>("identificatie"),
                        ReadOnly = record.GetAs("alleenlezen", false),
                        Visibility = 4,
                        Column = record.GetAs("waardekolom", 0),
                        ColumnWidth = record.GetAs("waardespan", 0),
                        Formatting = record.GetAs<string>("waardeopmaak"),
                        TypeId = DetermimeRubriek(record.GetAs<string>("tiepe"))
                    });
                }
                // The counter moves by two however many children were added, so the next element
                // starts at 7 when the headline was on row 5.
                sequenceNumber = sequenceNumber + 2;
            }
            else
            {
                // Post-increment: this component takes the current row and the next element gets
                // the following one.
                retval.Add(new()
                {
                    ComponentId = element.GetAs("gegevenid", 0),

                    Label = element.GetAs<string>("referentie"),
                    LabelColumn = element.GetAs("labelkolom", 0),
                    LabelWidth = element.GetAs("labelspan", 0),
                    LabelFormatting = element.GetAs<string>("labelopmaak"),
                    Row = sequenceNumber++,
                    Visibility = 4,
                    Identification = element.GetAs<string>("identificatie"),

                    Column = element.GetAs("waardekolom", 0),
                    ColumnWidth = element.GetAs("waardespan", 0),
                    Formatting = element.GetAs<string>("waardeopmaak"),
                    TypeId = DetermimeRubriek(element.GetAs<string>("tiepe"))
                });
            }
            return retval;


        }

        /// <summary>
        /// Maps a template type string to RubriekEnum. Matching is exact and case-sensitive, so
        /// "bestanden" in lower case falls to the default. Tekst and Memo both give Memo; Euro and
        /// TOTAAL both give Numeriek.
        /// </summary>
        private RubriekEnum DetermimeRubriek(string wusRubriek)
        {
            switch (wusRubriek)
            {
                case "Lijst":
                    return RubriekEnum.Aanwezigheidsmatrix;
                case "Tekst":
                    return RubriekEnum.Memo;
                case "Euro":
                    return RubriekEnum.Numeriek;
                case "BESTANDEN":
                    return RubriekEnum.Document;
                case "Bijlagen":
                    return RubriekEnum.Foto;
                case "Sectie":
                    return RubriekEnum.Onderrubriek;
                case "JaNee":
                    return RubriekEnum.JaNeeNvt;
                case "Optie":
                    return RubriekEnum.Selectielijst;
                case "Datum":
                    return RubriekEnum.Datum;
                case "Getal":
                    return RubriekEnum.Aantal;
                case "Memo":
                    return RubriekEnum.Memo;
                case "TOTAAL":
                    return RubriekEnum.Numeriek;
                default:
                    // Any unlisted string returns the enum's zero value.
                    Debugger.Break();
                    return 0;
            }
        }

        /// <summary>
        /// Renders the form and returns the path actually written. openArgs is parsed as a value
        /// dictionary whose klantversie flag (default false) picks the client variant of the
        /// components; read-only components are always left out.
        /// </summary>
        public string GenerateWUSFormulier(int sjabloonId, string formulierIdentificatie, Dictionary<string, object> formData, string openArgs ,string fileName, int progressId = 0, bool asPdf = true)
        {
            var optionsDict = openArgs.ToValueDictionary();
            bool clientVersion = optionsDict.GetAs("klantversie", false);
            var formComponents = CollectWusReport(sjabloonId, clientVersion, false);
            var logicRules = CollectLogicRules(sjabloonId);

            var sjabloonName = sqlBase.RetrieveScalar<string>("select sjabloon from wusSjabloon where sjabloonid = " + sjabloonId);

            // Writes into the caller's dictionary, so the default report name stays in formData
            // after the call.
            if (!formData.ContainsKey("reportname"))
            {
                formData.Set("reportname", sjabloonName);
            }
            // Strips the file name to get its folder. For example, "C:\out\form.pdf" gives
            // "C:\out\", which is created if it is missing; a bare name is written in the current
            // folder.
            var fileLocation = fileName.Replace(Path.GetFileName(fileName), "");
            if (fileLocation != "" && !Directory.Exists(fileLocation))
            {
                Directory.CreateDirectory(fileLocation);
            }
            // Filled by GenerateDocument through its out parameter and closed in the finally block
            // whether rendering succeeds or fails.
            Stream stream = null;
            try
            {
                // PDF output is copied from the returned document, ODT output from the out stream.
                using (var document = keiDocument.GenerateDocument(progressId, formComponents, logicRules, formData, openArgs,out stream, isreport: true))
                {
                    if (asPdf)
                    {

                        // Forces the extension: "form" becomes "form.pdf" and "form.docx" becomes
                        // "form.pdf".
                        if (!Path.GetExtension(fileName).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                        {
                            //if no extension was provided
                            if (Path.GetExtension(fileName).IsBlank())
                            {
                                fileName += ".pdf";
                            }
                            else
                            {
                                fileName = fileName.Replace(Path.GetExtension(fileName), ".pdf");
                            }
                        }                       

                        // On an IOException, such as the target being open elsewhere, one retry
                        // writes "form_1.pdf"; cutting four characters is exact because the name
                        // now ends in ".pdf". A second failure reaches the outer catch.
                        try
                        {
                            using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                            {
                                document.Seek(0, SeekOrigin.Begin); //Set position back
                                // CopyTo starts at the current position, so without the seek above
                                // a stream already read to its end would produce an empty file.
                                document.CopyTo(fileStream);
                            }
                        }
                        catch (IOException )
                        {
                            fileName = fileName.Substring(0, fileName.Length - 4) + "_1.pdf";
                            using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                            {
                                document.Seek(0, SeekOrigin.Begin); //Set position back
                                document.CopyTo(fileStream);
                            }
                        }

                    }
                    else
                    {
                        // Same forcing for ODT: "form" becomes "form.odt", "form.pdf" becomes
                        // "form.odt".
                        if (!Path.GetExtension(fileName).Equals(".odt", StringComparison.OrdinalIgnoreCase))
                        {
                            //if no extension was provided
                            if (Path.GetExtension(fileName).IsBlank())
                            {
                                fileName += ".odt";
                            }
                            else
                            {
                                fileName = fileName.Replace(Path.GetExtension(fileName), ".odt");
                            }
                        }

                        try
                        {
                            using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                            {
                                stream.Seek(0, SeekOrigin.Begin); //Set position back
                                stream.CopyTo(fileStream);
                            }
                        }
                        catch (IOException)
                        {
                            // Same single retry as for PDF, cutting the four-character ".odt" and
                            // appending "_1.odt".
                            fileName = fileName.Substring(0, fileName.Length - 4) + "_1.odt";
                            using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                            {
                                stream.Seek(0, SeekOrigin.Begin); //Set position back
                                stream.CopyTo(fileStream);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is printed and logged, then rethrown with its original stack, so
                // callers still see the exception.
                Console.WriteLine(ex.Message);
                Logger.Error(ex);
                throw;
            }
            finally { stream?.Close(); stream?.Dispose(); }

            // Returns the name that was actually used, which may carry the "_1" suffix.
            return fileName;
        }



    }

}
