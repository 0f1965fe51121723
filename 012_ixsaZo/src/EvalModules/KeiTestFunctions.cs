/*
 * Builds test form submissions in the database. For each template row in wussjabloon, KeiTestForms
 * inserts a tkbericht message and a tkberichtrol role, then writes header rows into
 * tkFormulierData. It next copies the values of an existing form and fills every remaining
 * editable field of the template's sections with generated data. DetermineValue turns a stored
 * JSON value into a SQL value for the copied fields, while CreateTestData generates a value per
 * field type and recurses into list fields; both choose the target column through
 * DetermineFieldName. CreateTestData reads back rows already written for the same message, so
 * header and copied rows must be inserted before the generated ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _elmeVik;
using _selraLio.Attributes;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.Interfaces;
using _selraLio.General;
using System.Data;
using System.Data.SqlClient;
using _calviTra.Kei.FormulierService;
using System.IO;
using _selraLio;

namespace _ixsaZo.EvalModules
{
    /// <summary>
    /// Eval module built on EvalBaseClass, from which sqlBase, Instance and Logger come; its one
    /// public entry point is KeiTestForms.
    /// </summary>
    [EvalClass]
    public class KeiTestFunctions : EvalBaseClass
    {
        /// <summary>
        /// Shared generator behind the random numbers, option picks, yes/no values and attachment
        /// file choices in CreateTestData.
        /// </summary>
        private readonly Random rnd;
        KeiFunctions keiFunctions;

        public KeiTestFunctions(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utility)
        {
            // The seed is minute times second, so a run at 12:34:56 uses 34 * 56 = 1904; any run
            // at second 0 or minute 0 gets seed 0 and repeats the same sequence.
            rnd = new Random(Convert.ToInt32(DateTime.Now.Minute * DateTime.Now.Second));
            keiFunctions = new KeiFunctions(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, Instance, utility);
        }

        /// <summary>
        /// Delegates to the Quote extension; string and date values go into the SQL text through
        /// it, while integers are inserted bare.
        /// </summary>
        private static string Quote(object value) => value.Quote();

        /// <summary>
        /// Reads its options from the setting string: zaakid is matched against
        /// rlzaak.zaakidentificatie, inberichtId defaults to 3502, sjabloonid narrows the run to
        /// one template, formulierid names the form whose values are copied, and rsm is passed on
        /// to CreateTestData.
        /// </summary>
        [EvalMethod]
        public void KeiTestForms(int progressId, string setting)
        {
            Instance.SetProgress?.Invoke(progressId);
            var dict = setting.ToValueDictionary();
            string message;
            string sjabloonFilter = "";
            string zaakid = dict.GetAs<string>("zaakid");
            var formulierid = dict.GetAs<string>("formulierid");
            var inberichtId = dict.GetAs<int>("inberichtId", 3502);
            var rsm = dict.GetAs<string>("rsm");
            if (!string.IsNullOrEmpty(dict.GetAs<string>("sjabloonid", "")))
            {
                // Without a sjabloonid the filter stays empty and every template in wussjabloon
                // gets its own test message.
                sjabloonFilter = "where sjabloonid = " + Quote(dict.GetAs<string>("sjabloonid", ""));
            }
            DataTable sjabloonDt = sqlBase.RetrieveDataTable("select * from wussjabloon " + sjabloonFilter + " ", out message, 40, "", true);
            if (!(sjabloonDt == null) && (sjabloonDt.Rows.Count > 0))
            {
                foreach (DataRow row in sjabloonDt.Rows)
                {
                    Console.WriteLine(row.GetAs<string>("sjabloon"));
                    // The case lookup is repeated for every template, and only its first row is
                    // used for the zaakid and zaakidentificatie header rows.
                    List<DataRow> zaakDt = sqlBase.RetrieveDataTable("Select * from rlzaak where zaakidentificatie = " + Quote(zaakid), 40, "", true).Rows.Cast<DataRow>().ToList();
                    DataRow zaak = zaakDt.FirstOrDefault();
                    // actieId is always 0 here, so every row written for this message is tied to
                    // it by berichtId.
                    int actieId = 0;
                    // The output clause returns the new berichtid, which links the role, every
                    // tkFormulierData row and the final status update; the message date is 27 June
                    // of the previous year.
                    int newId = sqlBase.RetrieveScalar<int>("insert into tkbericht(  kenmerk, hunkenmerk, datumtijd, inuit, inberichtid, berichtwijzeid, onderwerp, kopievan, reactieop, toestand, door, op, attachments, stijl) output inserted.berichtid\r\n " +
                                                 $"                                   values ( 'test', '', {Quote(new DateTime(DateTime.Now.Year-1, 6, 27))}, 8, {inberichtId}, 6, 'test test test', 0,0,1,54, {Quote(new DateTime(DateTime.Now.Year - 1, 6, 27))}, 0, '2SHOW') ",out message);

                    int berichtRolId = sqlBase.GetPrimaryKey("tkberichtrol");
                    // The role starts with statusId 15 and is set to 0 only after all form data
                    // has been written.
                    sqlBase.ExecuteQuery($"insert into tkberichtrol (brolid, rolid, berichtid, statusId, naam, gebruikerId) values ({berichtRolId}, 1, {newId}, 15, 'test message', 18)", "", true);
                    // Header rows: numeric values go into getal with tiepeId 6 and text values
                    // into tekst with tiepeId 4, all on regel 0.
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, getal ) values" +
                        $"( {actieId}, {newId}, 6, 'zaakid', 0, {zaak.GetAs<int>("zaakid")}  )",out message);
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, tekst ) values" +
                        $"( {actieId}, {newId}, 4, 'zaakidentificatie', 0, {Quote(zaak.GetAs<string>("zaakidentificatie"))}  )", out message);
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, tekst ) values" +
                        $"( {actieId}, {newId}, 4, 'sjabloonidentificatie', 0, {Quote(row.GetAs<string>("sjabloonidentificatie"))}  )", out message);
                    // The formulieridentificatie row is written only when a formulierid was given;
                    // the wusformulier lookup below runs either way.
                    if (!string.IsNullOrEmpty(formulierid))
                    {
                        sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, tekst ) values" +
                        $"( {actieId}, {newId}, 4, 'formulieridentificatie', 0, {Quote(formulierid)}  )", out message);
                    }
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, getal ) values" +
                        $"( {actieId}, {newId}, 6, 'sjabloonversie', 0, {row.GetAs<int>("versiemodel")}  )", out message);
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, getal ) values" +
                        $"( {actieId}, {newId}, 6, 'sjabloonid', 0, {row.GetAs<int>("sjabloonid")}  )", out message);
                    // The pkio header row always gets the value 1.
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, getal ) values" +
                        $"( {actieId}, {newId}, 6, 'pkio', 0, 1  )", out message);
                    // Sections are the template's wusGegeven rows of type sectie, read from the
                    // design database in volgnummer order; the logic rows are loaded once per
                    // template and passed to every CreateTestData call.
                    DataTable sectionTbl = sqlBase.RetrieveDataTable($"Select * from {Instance.DesignDb}wusGegeven where sjabloonid = {row.GetAs<int>("sjabloonid")} and tiepe = 'sectie' order by volgnummer", out message);
                    var logicTbl = sqlBase.RetrieveDataTable($"select * from {Instance.DesignDb}wuslogica where sjabloonid = {row.GetAs<int>("sjabloonid")}", out message).Rows.Cast<DataRow>().ToList();
                    var forms = sqlBase.RetrieveScalar<string>("Select waarden from wusformulier where identificatie = " + Quote(formulierid), null, "", true);
                    // A missing or empty waarden value, or JSON that yields null, becomes an empty
                    // array, so no values are copied.
                    var formulierWaardes = string.IsNullOrEmpty(forms) ? new KeiGegeven[0] : Json.FromJson<KeiGegeven[]>(forms) ?? new KeiGegeven[0];
                    foreach (var waarde in formulierWaardes)
                    {
                        try
                        {
                            // Each copied value is written with tiepeId 9 into the column
                            // DetermineValue picks; any exception is logged with Logger.Info and
                            // that value is skipped, so one bad entry does not stop the run.
                            var value = DetermineValue(waarde, row.GetAs<int>("sjabloonid"), out var fieldName);
                            sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + fieldName + " ) values" +
                                           $"( {actieId}, {newId}, 9, {Quote(waarde.Identificatie)}, 0, {value})", out message);
                        }
                        catch (Exception ex)
                        {
                            Logger.Info(ex.Message);
                        }
                    }
                    foreach (DataRow section in sectionTbl.Rows)
                    {
                        DataTable dt = sqlBase.RetrieveDataTable($"select * from {Instance.DesignDb}wusGegeven where sjabloonid = {row.GetAs<int>("sjabloonid")} and parentgegevenid = {section.GetAs<int>("gegevenid")} order by volgnummer ");
                        foreach (DataRow item in dt.Rows)
                        {
                            // A field is generated only when it is editable (alleenLezen 0) and
                            // has no row yet for this message, so values copied from the form
                            // above take precedence over generated ones.
                            if (item.GetAs<int>("alleenLezen") == 0 && sqlBase.RetrieveScalar<int>($"select count(*) from tkformulierData where berichtid = {newId} and identificatie = {Quote(item.GetAs<string>("Identificatie"))}") == 0)
                            {
                                // Top-level fields are written on regel 0, the default line.
                                CreateTestData(actieId, newId, row.GetAs<int>("wusgroepid"), item, logicTbl, rsm);
                            }
                        }
                    }
                    // The role leaves status 15 only after every section has been processed.
                    sqlBase.ExecuteQuery($"update tkberichtrol set statusId=0 where brolid = {berichtRolId}");

                    Console.WriteLine();
                }
            }
            // Progress is cleared after all templates, matching the SetProgress call at the start.
            Instance.ClearProgress?.Invoke(progressId);
        }

        /// <summary>
        /// Looks up the field's tiepe in wusgegeven by template and identificatie, passes it to
        /// DetermineFieldName through fieldName, and parses the stored Waarde JSON into the shape
        /// for that type.
        /// </summary>
        private object DetermineValue(KeiGegeven value, int sjabloonid, out string fieldName)
        {
            var type = sqlBase.RetrieveScalar<string>($"select tiepe from wusgegeven where sjabloonid = {sjabloonid} and identificatie = {Quote(value.Identificatie)}").ToLower();
            fieldName = DetermineFieldName(type);
            // Text, memo, option, amount and date values come back quoted; getal and janee come
            // back as bare numbers; bestanden, lijst and unknown types return an empty string.
            return type switch
            {
                "tekst" => Quote(Json.FromJson<Tekst>(value.Waarde.ToString()).Waarde),
                "memo" => Quote(Json.FromJson<Tekst>(value.Waarde.ToString()).Waarde),
                "euro" => Quote(Json.FromJson<DecimaalGetal>(value.Waarde.ToString()).Getal),
                "datum" => Quote(Json.FromJson<DatumTijd>(value.Waarde.ToString()).Datum),
                "getal" => (Json.FromJson<GeheelGetal>(value.Waarde.ToString()).Getal),
                "optie" => Quote(Json.FromJson<Tekst>(value.Waarde.ToString()).Waarde),
                "janee" => (Json.FromJson<Indicator>(value.Waarde.ToString()).Indicatie),
                "bestanden" => "",
                "lijst" => "",
                _ => ""
            };
        }


        /// <summary>
        /// Writes one generated value for a template field into tkFormulierData; line is the regel
        /// number, which nested list children take from the repeat counter.
        /// </summary>
        private void CreateTestData(int actieId, int berichtid, int wusGroepId, DataRow dataItem, List<DataRow> logics, string autoRsm, int line = 0)
        {
            string identification = dataItem.GetAs<string>("identificatie");
            string message = null;
            string newData = "Dit is een test om te testen of de test werkt.";
            // verplicht is worked out from the logic rows only when the field itself is not
            // already marked mandatory.
            int verplicht = dataItem.GetAs<int>("verplicht");
            if (verplicht == 0)
            {
                // Only logic rows whose danidentificatie names this field apply; each one tests
                // the field given in alsidentificatie.
                foreach (DataRow row in logics.Where(l=>l.GetAs<string>("danidentificatie", "")==identification))
                {
                    // The a4combo join on wustiepen gives specificatie, the name of the
                    // tkFormulierData column that holds the value, and the value is then read from
                    // that column.
                    var compare = sqlBase.RetrieveDataTable($"select f.*, c.specificatie from tkformulierData f left join a4combo c on  c.comboid = 'wustiepen' and cid = f.tiepeid where (actieId = {actieId} or berichtid = {berichtid}) and  identificatie = {Quote(row.GetAs<string>("alsidentificatie"))}").Rows.Cast<DataRow>().FirstOrDefault();
                    var testId = row.GetAs<string>("testidentificatie");
                    var testwaarde = row.GetAs<string>("testwaarde");
                    var vergelijk = row.GetAs<string>("vergelijking");
                    // Without a testidentificatie the field is compared with the literal
                    // testwaarde, where True and False become 1 and 0 to match the stored getal
                    // values.
                    if (string.IsNullOrEmpty(testId))
                    {
                        if (testwaarde.Equals("True", StringComparison.OrdinalIgnoreCase))
                        {
                            testwaarde = "1";
                        }
                        if (testwaarde.Equals("False", StringComparison.OrdinalIgnoreCase))
                        {
                            testwaarde = "0";
                        }
                        if (compare != null)
                        {
                            var comparedWaarde = compare.GetAs<string>(compare.GetAs<string>("specificatie"));
                            verplicht = CompareValues(comparedWaarde, testwaarde, vergelijk);
                            // When a comparison can be made, verplicht takes its result and the
                            // loop moves on, so the last comparable logic row decides.
                            continue;
                        }
                        else if (vergelijk.Equals("Isongelijkaan", StringComparison.OrdinalIgnoreCase))
                        {
                            verplicht = 1;
                            break;
                        }
                    }
                    else
                    {
                        // With a testidentificatie the value is compared with that other field's
                        // stored value, looked up the same way as the first.
                        var testFieldRow = sqlBase.RetrieveDataTable($"select f.*, c.specificatie from tkformulierData f left join a4combo c on  c.comboid = 'wustiepen' and cid = f.tiepeid where (actieId = {actieId} or berichtid = {berichtid}) and  identificatie = {Quote(testId)}").Rows.Cast<DataRow>().FirstOrDefault();
                        if (testFieldRow != null && compare != null)
                        {
                            verplicht = CompareValues(compare.GetAs<string>(compare.GetAs<string>("specificatie")), testFieldRow.GetAs<string>(testFieldRow.GetAs<string>("specificatie")), vergelijk);
                            continue;
                        }
                        else if (vergelijk.Equals("Isongelijkaan", StringComparison.OrdinalIgnoreCase))
                        {
                            verplicht = 1;
                            break;
                        }
                    }
                }
            }
            switch (dataItem.GetAs<string>("tiepe").ToLower())
            {
                case "tekst":
                    string text;
                    // The 46-character sample text is cut to the length in aansturing when that is
                    // numeric and shorter; aansturing 10 gives "Dit is een", and 100 keeps the
                    // whole text.
                    if (dataItem.GetAs<string>("aansturing").IsNumeric() && newData.Length > dataItem.GetAs<int>("aansturing"))
                    {
                        text = newData.Substring(0, dataItem.GetAs<int>("aansturing"));
                    }
                    else
                    {
                        text = newData;
                    }
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                        $"( {actieId}, {berichtid}, 4, {Quote(identification)}, {line}, {Quote(text)}  )", out message);
                    break;
                case "memo":
                    // One specific memo field takes the rsm option when it is given; every other
                    // memo gets the sample text.
                    if (identification== "3fd72499dd2446aca6a14a7547828821" && !string.IsNullOrEmpty(autoRsm))
                    {
                        sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                            $"( {actieId}, {berichtid}, 7, {Quote(identification)}, {line}, {Quote(autoRsm)}  )", out message);
                    }
                    else
                    {
                        sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                            $"( {actieId}, {berichtid}, 7, {Quote(identification)}, {line}, {Quote(newData)}   )", out message);
                    }
                    break;
                case "euro":
                    // Amounts always get the fixed value 10050 in the bedrag column.
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                        $"( {actieId}, {berichtid}, 8, {Quote(identification)}, {line}, 10050 )", out message);
                    break;
                case "datum":
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                        $"( {actieId}, {berichtid}, 5, {Quote(identification)}, {line}, {Quote(new DateTime(DateTime.Now.Year - 1, 6, 27))} )", out message);
                    break;
                case "getal":
                    // rnd.Next(10) gives a whole number from 0 to 9.
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                        $"( {actieId}, {berichtid}, 9, {Quote(identification)}, {line}, {rnd.Next(10)} )", out message);
                    break;
                case "optie":
                    // aansturing holds key;label pairs, so "1;Ja;2;Nee" yields {1: Ja, 2: Nee},
                    // and the stored value is the chosen key.
                    Dictionary<int, string> oplossingen = ExpandToDictionary(dataItem.GetAs<string>("aansturing"));
                    var selectie = 0;
                    // rnd.Next(100) is above 50 for 49 of its 100 values, so in about 49% of cases
                    // a random option is picked; otherwise the first pair is kept. An aansturing
                    // with no pairs makes First throw.
                    if (rnd.Next(100) > 50)
                    {
                        selectie = rnd.Next(oplossingen.Count());
                    }
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                        $"( {actieId}, {berichtid}, 6, {Quote(identification)}, {line}, {oplossingen.Skip(selectie).First().Key} )", out message);
                    break;
                case "janee":
                    // Same 49% split as the option pick, stored as 1 or 0 in getal.
                    if (rnd.Next(100) > 50)
                    {
                        sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                            $"( {actieId}, {berichtid}, 9, {Quote(identification)}, {line}, 1 )", out message);
                    }
                    else
                    {
                        sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                            $"( {actieId}, {berichtid}, 9, {Quote(identification)}, {line}, 0 )", out message);
                    }
                    break;
                case "bijlagen":
                    // Pauses in the debugger before the file lookup when one is attached; without
                    // a debugger it just continues.
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    var bestand = "";
                    // Draws random file numbers 0 to 17 until an existing file is found. If none
                    // of those files exists, the field is skipped.
                    if (!Enumerable.Range(0, 18).Any(i => File.Exists($"D:\\zalvitorXK\\Images\\bijlage {i}.pdf")))
                    {
                        break;
                    }
                    do
                    {
                        bestand = $"D:\\zalvitorXK\\Images\\bijlage {rnd.Next(18)}.pdf";
                    }
                    while (!File.Exists(bestand));
                    // The field row stores only the file name in memo and returns its
                    // tkformdataid, which links the tkformulierblob row.
                    var tkformdataid = sqlBase.RetrieveScalar<int>("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, memo) output inserted.tkformdataid values" +
                        $"( {actieId}, {berichtid}, 1, {Quote(identification)}, {line}, {Quote(Path.GetFileName(bestand))} )", out message);
                    // The blob row gets the full path in bestandsnaam; its insert lists no content
                    // column, and it is the only insert in this file that uses SqlParameter
                    // values.
                    var parameters = new List<SqlParameter>() {
                        new SqlParameter("@tkformdataid", tkformdataid),
                        new SqlParameter("@actieid", actieId),
                        new SqlParameter("@bestandsnaam", bestand),
                        new SqlParameter("@berichtid", berichtid),
                    };
                    sqlBase.ExecuteQuery("insert into tkformulierblob ( tkformdataid, actieid, bestandsnaam, berichtid, contenttype) values " +
                        $"( @tkformdataid, @actieid, @bestandsnaam, @berichtid, 'applicationpdf' )", parameters, out message);
                    break;
                case "bestanden":
                case "lijst":
                    // Child fields are those whose parentgegevenid is this field's gegevenid, read
                    // without an order clause.
                    DataTable dt = sqlBase.RetrieveDataTable($"select * from {Instance.DesignDb}wusGegeven where sjabloonid = {dataItem.GetAs<int>("sjabloonid")} and parentgegevenid = {dataItem.GetAs<int>("gegevenid")} ");
                    // The list field itself stores 2, matching the two rows generated below.
                    sqlBase.ExecuteQuery("insert into tkFormulierData (actieId, berichtId, tiepeId, identificatie, regel, " + DetermineFieldName(dataItem.GetAs<string>("tiepe").ToLower()) + " ) values" +
                        $"( {actieId}, {berichtid}, 6, {Quote(identification)}, {line}, 2 )", out message);
                    // Each child is written twice, with regel 1 and 2; a list with children A and
                    // B gives A/1, B/1, A/2, B/2. Children skip the alleenLezen and existing-row
                    // checks made in KeiTestForms.
                    for (int counter = 0; counter < 2; counter++)
                    {
                        foreach (DataRow child in dt.Rows)
                        {
                            CreateTestData(actieId, berichtid, wusGroepId, child, logics, autoRsm, counter + 1);
                        }
                    }
                    break;
                default:
                    // Unknown field types only print this marker, and no row is written.
                    Console.WriteLine("oeps");
                    break;
            }
            // message holds the output of the last insert only, so earlier messages from this call
            // are not printed.
            if (!string.IsNullOrEmpty(message))
            {
                Console.WriteLine(message);
            }
        }

        /// <summary>
        /// Returns 1 when the condition holds and 0 otherwise; equality rules compare the strings
        /// exactly, and the other two convert both sides to int. For example, compare "5",
        /// testvalue "3" and iskleinerdan give 3 &lt; 5, so 1.
        /// </summary>
        private int CompareValues(string compare, string testvalue, string condition)
        {
            if (testvalue == compare && condition.Equals("Isgelijkaan", StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }
            else if (testvalue != compare &&
                (condition.Equals("Isnietgelijkaan", StringComparison.OrdinalIgnoreCase) || condition.Equals("Isongelijkaan", StringComparison.OrdinalIgnoreCase)))
            {
                return 1;
            }
            else if (condition.Equals("iskleinerdan", StringComparison.OrdinalIgnoreCase) && Convert.ToInt32(testvalue) < Convert.ToInt32(compare))
            {
                return 1;
            }
            else if (condition.Equals("isgroterofgelijkaan", StringComparison.OrdinalIgnoreCase) && Convert.ToInt32(testvalue) >= Convert.ToInt32(compare))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Maps a wusgroepid to a group name: 3 and 1 have names, and any other id gives an empty
        /// string.
        /// </summary>
        private string GroupBox(int wusGroepId)
        {
            return wusGroepId switch
            {
                3 => "Verzoeken",
                1 => "Indienen",
                _ => "",
            };
        }

        /// <summary>
        /// Maps a field type to the tkFormulierData column that holds it: euro goes to bedrag, the
        /// option, yes/no and list types go to getal, and unknown types fall back to tekst.
        /// </summary>
        private string DetermineFieldName(string fieldType)
        {
            return fieldType switch
            {
                "tekst" => "tekst",
                "memo" => "memo",
                "euro" => "bedrag",
                "datum" => "datum",
                "getal" => "getal",
                "optie" => "getal",
                "janee" => "getal",
                "bestanden" => "getal",
                "lijst" => "getal",
                _ => "tekst",
            };
        }
        /// <summary>
        /// Splits on ';', dropping empty entries, and reads the items as key, label pairs. An odd
        /// item count, a non-integer key or a repeated key throws.
        /// </summary>
        private Dictionary<int, string> ExpandToDictionary(string controlSetting)
        {
            var kv = new Dictionary<int, string>();
            var values = controlSetting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < values.Count(); i += 2)
            {
                kv.Add(int.Parse(values[i]), values[i + 1]);
            }
            return kv;
        }
    }
}
