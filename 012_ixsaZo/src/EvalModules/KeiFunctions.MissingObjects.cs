/*
 * Turns incoming field values into SQL literal text, looking up or inserting combo entries and
 * related object rows when a value has to become a key. It also runs three batch jobs against the
 * remote service: checking missing objects per certificate, reconciling remote cases with stored
 * ones, and fetching persons that are missing or flagged. CheckObjects assigns the shared
 * tracePath field and registers the service client before it calls GetObjectDetails. CheckCases
 * and GetWusPerson read tracePath for their service calls. Case and person results are stored
 * through CreateOrUpdateWusObject.
 */
using _elmeVik;
using _priviVel;
using _zalviTorGeneral;
using _calviTra;
using _calviTra.Services;
using _calviTra.Utilities;
using _calviTra.Objects;
using _calviTra.Objects.Person;
using _selraLio;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Kei;
using _ralveTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// Returns a SQL fragment: the word null, a bare number, or a quoted string. When a
        /// relation is given, only the relation decides the result. Dictionary values are formatted
        /// by calling this method again for each entry.
        /// </summary>
        private string FormatFieldContent(object fieldValue, FieldDefinition fieldDefinition, FieldRelation fieldRelation)
        {
            string result;
            // A null value yields the literal null before either the relation or the field
            // definition is consulted.
            if (fieldValue is null)
            {
                result = "null";
            }
            else
            {
                // With a relation present, fieldDefinition is ignored. Any FkTypeId other than the
                // two handled here ends in "null".
                if (fieldRelation is not null)
                    if (fieldRelation.FkTypeId == "310")
                    {
                        //combo
                        string selectQuery = " select cid from a4combo where comboid = " + fieldRelation.Source.Quote() + " and replace(inhoud, ' ', '') = " + fieldValue.ToString().Replace(" ", "").Quote();
                        // Spaces are stripped on both sides of the comparison, so "A B" matches a
                        // stored "AB". The call returns -1 when no row is found.
                        int cid = sqlBase.RetrieveScalar<int>(selectQuery, -1);
                        if (cid == -1)
                        {
                            // The new entry gets the highest existing cid plus one, so a maximum
                            // of 12 gives 13. The original value, spaces included, is stored, and
                            // the output clause returns the new cid.
                            int maxCid = sqlBase.RetrieveScalar<int>("select max(cid) from a4combo where comboid = " + fieldRelation.Source.Quote());
                            cid = sqlBase.RetrieveScalar<int>(string.Format("insert into a4combo( comboid, inhoud, cid, verderetoelichting) output inserted.cid values ( {0}, {1}, {2}, 'Via wus')", fieldRelation.Source.Quote(), fieldValue.ToString().Quote(), maxCid + 1));
                        }

                        // The combo id goes out unquoted, as an integer literal.
                        result = cid.ToString();
                    }
                    else if (fieldRelation.FkTypeId == "308")
                    {
                        //administratief object
                        var insertData = "";
                        // Only a dictionary value can be resolved to an object id. Any other value
                        // falls through to "-1".
                        if (fieldValue is Dictionary<string, object>)
                        {
                            // This maps the target table's field definitions by field name.
                            // ToDictionary throws if the table has two definitions with the same
                            // field name.
                            var dictToTable = Instance.FieldDefinitions.Where(x => x.Table == fieldRelation.ToTable).ToDictionary(k => k.Field);
                            // If the target table has an identification field, lookup uses that
                            // field alone and never inserts a row.
                            var identificationField = dictToTable.Values.FirstOrDefault(x => x.Type == RubriekEnum.WusIdentification);
                            if (identificationField is null)
                            {
                                // Builds a where clause with one condition per key, joined by "
                                // and ". For example, {naam: x, code: null} becomes "naam =
                                // <formatted x> and code is null". Each value is formatted with
                                // its own column relation, so nested objects resolve to ids first.
                                foreach (var item in (Dictionary<string, object>)fieldValue)
                                {
                                    var itemRelation = Instance.FieldRelations.FirstOrDefault(x => x.TableName == fieldRelation.ToTable && x.FkField == item.Key);
                                    // First throws if a key has no field definition in the target
                                    // table.
                                    var condition = FormatFieldContent(item.Value, Instance.FieldDefinitions.First(x => x.Table == fieldRelation.ToTable && x.Field == item.Key), itemRelation);
                                    insertData += (string.IsNullOrEmpty(insertData) ? "" : " and ") + item.Key + (condition == "null" ? " is null" : " = " + condition);
                                }

                                // If any formatted value is the text of a byte array's ToString,
                                // no lookup is attempted and "-1" is returned.
                                if (insertData.Contains("System.Byte[]", StringComparison.OrdinalIgnoreCase))
                                {
                                    return "-1";
                                }
                                else
                                {
                                    var selectQuery = "select " + fieldRelation.ToField + " from " + fieldRelation.ToTable + " where " + insertData;
                                    // An existing matching row supplies the id. A result of -1
                                    // means no match, which leads to an insert.
                                    var objectId = sqlBase.RetrieveScalar<int>(selectQuery, -1);
                                    if (objectId == -1)
                                    {
                                        // Column names and values are both written in the
                                        // dictionary's enumeration order, so they line up. The
                                        // separator is left out after the key equal to the last
                                        // key.
                                        var insertQuery = new StringBuilder("insert into " + fieldRelation.ToTable + " (");
                                        foreach (var item in (Dictionary<string, object>)fieldValue)
                                        {
                                            insertQuery.Append(item.Key + (item.Key == ((Dictionary<string, object>)fieldValue).Last().Key ? "" : ", "));
                                        }

                                        insertQuery.Append(" ) output inserted." + fieldRelation.ToField + " values ( ");
                                        foreach (var item in (Dictionary<string, object>)fieldValue)
                                        {
                                            // Values are formatted here with a null relation, so
                                            // they go through the field-definition branches. The
                                            // indexer throws if a key is not a field of the target
                                            // table.
                                            string formattedValue = FormatFieldContent(item.Value, dictToTable[item.Key], null);
                                            insertQuery.Append(formattedValue + (item.Key== ((Dictionary<string,object>)fieldValue).Last().Key? "" : ", "));
                                        }

                                        insertQuery.Append(")");
                                        // The output clause returns the key of the inserted row.
                                        objectId = Convert.ToInt32(sqlBase.RetrieveScalar<int>(insertQuery.ToString()));
                                    }

                                    result = objectId.ToString();
                                    return result;
                                }
                            }

                            // The lookup runs only when the dictionary carries the identification
                            // field, and it yields -1 if no row matches. Without that field,
                            // control reaches the "-1" below.
                            if (((Dictionary<string, object>)fieldValue).ContainsKey(identificationField.Field))
                            {
                                var selectQuery = "select " + fieldRelation.ToField + " from " + fieldRelation.ToTable + " where " + identificationField.Field + " = " + ((Dictionary<string, object>)fieldValue).GetAs<string>(identificationField.Field).Quote();
                                var objectId = sqlBase.RetrieveScalar<int>(selectQuery, -1);
                                result = objectId.ToString();
                                return result;
                            }
                        }

                        // The string "-1" signals that the related object could not be resolved.
                        result = "-1";
                    }
                    else
                    {
                        result = "null";
                    }
                else if (fieldDefinition.TypeId == 834 || fieldDefinition.Type == RubriekEnum.CelEditor)
                {
                    // List or Keuzelijst
                    if (fieldValue is Dictionary<string, object> valueDictionary)
                    {
                        // The keys are checked in a fixed order: waarde, datum, then getal. The
                        // first one present decides the result.
                        if (valueDictionary.ContainsKey("waarde"))
                        {
                            result = valueDictionary["waarde"].Quote();
                            return result;
                        }

                        if (valueDictionary.ContainsKey("datum"))
                        {
                            result = valueDictionary["datum"].Quote();
                            return result;
                        }

                        if (valueDictionary.ContainsKey("getal"))
                        {
                            result = valueDictionary["getal"].ToString().Quote();
                            return result;
                        }

                        // The indicatie and unknown-key checks run only when there is no regels
                        // key.
                        if (!valueDictionary.ContainsKey("regels"))
                        {
                            if (valueDictionary.ContainsKey("indicatie"))
                            {
                                // A boolean indicatie becomes a quoted 1 or 0. Any other indicatie
                                // value is quoted as is.
                                if (valueDictionary["indicatie"] is bool b)
                                {
                                    result = (b ? "1" : "0").Quote();
                                    return result;
                                }

                                result = valueDictionary["indicatie"].Quote();
                                return result;
                            }

                            // Unrecognised first keys are only reported on the console, and the
                            // value is still serialised below. First throws on an empty
                            // dictionary.
                            if (!new[] { "zaaktype", "kenmerken", "sjabloon" }.Contains(valueDictionary.First().Key.ToLower()))
                            {
                                if (!valueDictionary.First().Key.Contains("[1]"))
                                {
                                    Console.WriteLine("Missed " + string.Join(", ", valueDictionary.Keys));
                                }
                            }
                        }
                    }

                    // The whole value is serialised to JSON. Surrounding double quotes are trimmed
                    // so a plain JSON string is not wrapped twice, and the result is quoted.
                    var jsonText = Json.ToJson(fieldValue);
                    result = jsonText.Trim('"').Quote();
                }
                else if (fieldDefinition.TypeId >= 800 && fieldDefinition.TypeId <= 899)
                {
                    // Long Text / Sheet
                    if (fieldValue.ToString().StartsWith("'") && fieldValue.ToString().EndsWith("'"))
                    {
                        // A value that is already single-quoted loses one layer of quotes, so
                        // Quote below does not wrap it twice.
                        fieldValue = fieldValue.ToString().UnQuote();
                    }
                    // Real and escaped CRLF are replaced before bare LF, so each line break
                    // becomes exactly one <br>. Escaped \r is removed. The N prefix marks the
                    // result as a Unicode literal in SQL Server.
                    result = "N" + fieldValue.ToString().Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\\r\\n", "<br>").Replace("\\n", "<br>").Replace("\\r","").Quote();
                }
                else if (fieldDefinition.TypeId >= 700 && fieldDefinition.TypeId < 800)
                {
                    // Datum en datum tijd
                    result = DateTime.Parse(fieldValue.ToString()).Quote(null, fieldDefinition.Type == RubriekEnum.Datum ? 0 : 1);
                }
                else if (fieldDefinition.Type == RubriekEnum.RadioOption)
                {
                    // The cast throws if the value is not a boolean.
                    result = (bool)fieldValue ? "1" : "0";
                }
                else if (fieldDefinition.Type == RubriekEnum.A4Combo)
                {
                    // integer
                    result = ((int)fieldValue).ToString();
                }
                else if (fieldDefinition.TypeId == 401)
                {
                    // value
                    var number = fieldValue.ToString().Replace(",", ".");
                    // Commas become dots first, so "1,5" parses and is emitted bare as 1.5.
                    // "1.234,5" becomes "1.234.5", fails to parse, and is quoted instead.
                    result = decimal.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? number : number.Quote();
                }
                else if (fieldDefinition.Field.Equals("inantwoordop", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A reply reference resolves to the stored message id for its identificatie. A
                    // missing identificatie or an id of 0 gives null.
                    if (fieldValue is Dictionary<string, object> inAntwoordOp && !inAntwoordOp.GetAs<string>("identificatie").IsBlank())
                    {
                        var selectQuery = "select berichtid from wusbericht where identificatie = " + inAntwoordOp.GetAs<string>("identificatie").Quote();
                        var berichtId = sqlBase.RetrieveScalar<int>(selectQuery);
                        if (berichtId != 0)
                        {
                            result = string.Format("{0}", berichtId);
                        }
                        else
                        {
                            result = "null";
                        }
                    }
                    else
                    {
                        result = "null";
                    }
                }
                else
                    result = fieldValue is string text ? text.Quote() : fieldValue.ToString();
            }

            return result;
        }

        /// <summary>
        /// The attribute exposes this method to the eval layer under the name given in MethodName.
        /// </summary>
        [EvalMethodAttribute(MethodName = "ControleerOntbrekendeObjecten")]
        public string CheckObjects(int taskId, string server, string openArgs)
        {
            // omgeving defaults to "Acceptatie". testomgeving defaults to true only when
            // Within2work equals 1. The method does nothing unless the view exists, and it always
            // returns an empty string.
            var openArgsDict = openArgs.ToValueDictionary();

            if (sqlBase.CheckViewExists("wusontbrekendeobjecten"))
            {
                string results = string.Empty;

                var omgeving = openArgsDict.GetAs("omgeving", "Acceptatie");
                var testOmgeving = openArgsDict.GetAs("testomgeving", Instance.Within2work == 1);

                // Maps each template identification to its highest model version, using only
                // templates with formstatusid 40 whose begin date is missing or already past. Key
                // and value come from the first and last column of each row.
                var sjablonen = sqlBase.RetrieveData(
                    "select sjabloonIdentificatie, max( versiemodel) as modelversie from wussjabloon where formstatusid = 40 and (begindatum is null or begindatum < Getdate()) group by sjabloonidentificatie ").ToDictionary(k => (string)k.First().Value, v => v.Last().Value);
                var missingObjectRows = sqlBase.RetrieveData("select * from wusontbrekendeobjecten");
                foreach (var wusData in missingObjectRows)
                {
                    // Every row of the view is processed once for each certificate found for its
                    // company.
                    var certificateRows = GetPkios(wusData.GetAs("bedrijfid", 0), 11).Rows;
                    foreach (DataRow certificateRow in certificateRows)
                    {
                        try
                        {
                            var wusSettings = certificateRow.GetKeiSettings(testOmgeving, omgeving);
                            // Setting tracePath here also changes the trace folder that CheckCases
                            // and GetWusPerson use. The folder is created when it is set but does
                            // not yet exist.
                            tracePath = wusSettings.LogFolder.ReplaceVariables(Instance.SystemDictionary);
                            if (!tracePath.IsBlank() && !Directory.Exists(tracePath))
                            {
                                Directory.CreateDirectory(tracePath);
                            }

                            // The client is registered for these settings before GetObjectDetails
                            // makes any service call with them.
                            KeiService.RegisterClient(wusSettings, testOmgeving);

                            // results is passed by reference and accumulates across calls, but
                            // this method never returns it.
                            GetObjectDetails(wusData.GetAs("verslagid", 0), sjablonen, wusSettings, ref results, wusData);
                        }
                        catch (Exception e)
                        {
                            // A failure for one certificate is logged as a warning and the loop
                            // moves on. For a KeiException, the log shows each message's code,
                            // identification and description instead of the exception text.
                            string message = e.Message;
                            if (e is KeiException keiException)
                            {
                                message = string.Join("\r\n", keiException.Meldingen.Select(x => x.Code + " " + x.Identificatie + " " + x.Omschrijving));
                            }

                            Logger.Warn("probleem met ophalen " + wusData.GetAs<string>("typetxt") + " identificatie " + wusData.GetAs<string>("identificatie") + " -> " + message);
                        }
                    }
                }
            }

            return "";
        }

        private string CheckCases(int progressId, KeiSettings wusSettings, int reportid)
        {
            string result = string.Empty;
            List<string> cases = CaseService.GetService(wusSettings.ServiceId, tracePath).GetCases();
            // Stored cases count as present when their status is 1, 2 or 8 and their signaalids is
            // empty or contains only J characters and spaces. A null signaalids fails the
            // comparison, so that case is not counted as present.
            var casedInDb = sqlBase.RetrieveData("select * from wuszaak z join rlzaak r on z.identificatie = r.zaakidentificatie  where z.statusid in (1,2,8) and trim( replace(r.signaalids,'J', '' )) = ''").Select(x => x.GetAs<string>("identificatie")).ToList();

            // Except also removes duplicate ids from the remote list.
            List<string> missedCases = cases.Except(casedInDb).ToList();

            foreach (string caseId in missedCases)
            {
                var status = sqlBase.RetrieveScalar<int>("select n.gebeurtenis from wusnotificatie n inner join wusobject o on n.object = o.objectid left join a4combo so on so.comboid = 'wussoortobject' and so.cid = o.type  inner join  a4combo wg on  wg.comboid = 'wusgebeurtenis' and n.gebeurtenis = wg.cid  where type = 7 and identificatie = " + caseId.Quote() + "  order by notificatieid desc");
                // A case whose latest event is 5, 6, 7 or 3 is only traced with the event's text.
                // Any other status triggers fetching the case.
                if(!new int[]{ 5,6,7,3}.Contains(status)) { 
                    var caseObject = CaseDetails.GetCase(caseId, wusSettings.SystemCertificateId, tracePath);
                    if (caseObject is not null)
                    {
                        // Cases whose rekestnummer contains "Geen toegang" are skipped.
                        if (!caseObject.Data.GetAs<string>("rekestnummer").Contains("Geen toegang", StringComparison.OrdinalIgnoreCase))
                        {
                            CreateOrUpdateWusObject(reportid, caseObject.Entity, caseObject.Data, progressId);
                        }
                    }
                }
                else { 
                    Logger.Trace(caseId + " " + sqlBase.RetrieveScalar<string>("select inhoud from a4combo wg where wg.comboid = 'wusgebeurtenis' and wg.cid  = " + status));
                }
            }

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // Updates run in batches of 1000 ids to keep each IN list bounded, so 2500 cases give
            // three statements of 1000, 1000 and 500. Every remote case gets the certificate id,
            // not only the missed ones.
            int pageSize = 1000;
            for (int i = 0; i < cases.Count; i += pageSize)
            {
                List<string> pagedCaseIds = cases.Skip(i).Take(pageSize).ToList();
                string joinedCaseIds = string.Join(",", pagedCaseIds.Select(x => x.Quote()));
                string query = string.Format("UPDATE wuszaak SET pkioid = {0} WHERE identificatie IN ({1})", wusSettings.SystemCertificateId, joinedCaseIds);
                sqlBase.ExecuteQuery(query);
            }

            stopwatch.Stop();
            // Elapsed time is printed as seconds and hundredths of a second, so 3.456 s shows as
            // "03.45".
            Logger.Info(string.Format("pkioId bij {0} zaken verwerkt in {1:D2}.{2:D2} sec", cases.Count, (int)stopwatch.Elapsed.TotalSeconds, stopwatch.Elapsed.Milliseconds / 10));
            Console.WriteLine(string.Format("pkioId bij {0} zaken verwerkt in {1:D2}.{2:D2} sec", cases.Count, (int)stopwatch.Elapsed.TotalSeconds, stopwatch.Elapsed.Milliseconds / 10));

            // The count includes missed cases that were skipped because of their status or access.
            result = string.Format("Er zijn {0} nieuwe zaken opgehaald voor {1}", missedCases.Count(), wusSettings.Name);

            return result;
        }


        private string RetrieveMissingPersons(int progressId, KeiSettings wusSettings, int reportId, string refresh = "")
        {
            bool fillReport = false;
            // And binds tighter than or, so a row qualifies when no person is stored, or when
            // signaalids has some character other than J and also contains at least one J.
            string query = "select distinct betrokkeneIdentificatie, z.identificatie as zaakidentificatie, r.signaalids  from wuszaak z left join wuspersoon p on " +
                           " z.betrokkeneIdentificatie = p.Identificatie " +
                           " left join rlzaak r on z.identificatie = r.zaakidentificatie where (persoonId is null or trim( replace(r.signaalids,'J', '' )) <> '' and charindex( 'J', r.signaalids) > 0)";
            if (!string.IsNullOrEmpty(refresh))
            {
                // refresh is added as a comma-separated list, combined with or, so those persons
                // are always fetched again.
                query += " or betrokkeneidentificatie in (" + refresh + ")";
            }

            DataTable dataTable = sqlBase.RetrieveDataTable(query, out _);

            string result;
            if (dataTable.Rows.Count > 0)
            {
                // With no report id passed in, a new report row is created here and completed
                // after the loop.
                if (reportId == 0)
                {
                    reportId = sqlBase.RetrieveScalar<int>("INSERT INTO geverslag (procedureid, dossierid, betreft, start, l1, l2,t3, door,l4, l5, l9, t5) OUTPUT Inserted.verslagid " +
                        string.Format(" VALUES(201, 0, 'missing persons {0}',getdate(),{1},0,{2}, {3},{4},{5}, 0, '')", wusSettings.WusEnvironmentName, wusSettings.BedrijfId, Environment.MachineName.Quote(), Instance.UserId, wusSettings.SystemCertificateId, wusSettings.WusEnvironment));
                    fillReport = true;
                }

                Logger.Info("Personen controleren");

                Console.WriteLine("");
                Console.WriteLine("personen ophalen/aanpassen");
                var processed = 0;
                var traceId = 0;
                var progCount = dataTable.Rows.Count;

                // A KeiException is printed and logged, and processing continues with the next
                // row. Any other exception ends the whole loop.
                foreach (DataRow row in dataTable.Rows)
                {
                    try
                    {
                        var personId = row.GetAs<string>("betrokkeneidentificatie");
                        GetWusPerson(wusSettings, personId, reportId, traceId);
                        processed++;
                        // Progress is an integer percentage, so 3 of 8 rows gives 37.
                        Instance.InformProgress?.Invoke(progressId,ProgressBarType.Marquee, (processed * 100) / progCount,"ontbrekende personen ophalen");
                    }
                    catch (KeiException keiException)
                    {
                        Console.WriteLine(row.GetAs<string>("betrokkeneidentificatie") + "  " + row.GetAs<string>("zaakidentificatie") + " -> " + string.Join("\r\n", keiException.Meldingen.Select(x => x.Code + " " + x.Identificatie + " " + x.Omschrijving)));
                        Logger.Info(string.Join("\r\n", keiException.Meldingen.Select(x => x.Code + " " + x.Identificatie + " " + x.Omschrijving)));
                    }
                }

                if (fillReport)
                {
                    // The count written to the report is every selected row, including those that
                    // failed.
                    sqlBase.ExecuteQuery(string.Format("update geverslag set klaar = getdate(), m1 = '{0} personen vernieuwd / opgehaald voor {1}' where verslagid = {2}", dataTable.Rows.Count, wusSettings.Name, reportId));
                }

                result = string.Format("{0} personen vernieuwd / opgehaald voor {1}", dataTable.Rows.Count, wusSettings.Name);
            }
            else
            {
                // When no person qualifies, progress is advanced once and no report is created.
                Instance.IncrementProgress?.Invoke(progressId, ProgressBarType.Marquee, "");
                result = "geen nieuwe personen voor " + wusSettings.Name;
            }

            return result;
        }


        /// <summary>
        /// Stores the fetched person through CreateOrUpdateWusObject. traceId goes into the fourth
        /// argument, the slot CheckCases fills with its progress id, and RetrieveMissingPersons
        /// always passes 0. If no person is returned, only a warning is logged.
        /// </summary>
        private void GetWusPerson( KeiSettings wusSettings, string personId, int reportId, int traceId)
        {

            KeiObject person = PersonDetails.GetPerson(personId, wusSettings.SystemCertificateId, tracePath);

            if (person   is not null )
            {
                CreateOrUpdateWusObject(reportId, person.Entity, person.Data, traceId);
            }
            else
            {
                Logger.Warn("Persoon " + personId + " niet gevonden");

            }
        }
    }
}
