/*
 * Saves one entity, given as a dictionary of field values, into the database table named by the
 * entity, either updating a matching row or inserting a new one, and records the changes in
 * WusMutatie. AddOrUpdate reads the field definitions and relations from Instance and checks the
 * incoming field names against them. It then asks CheckExisting for a matching row, found either
 * by an identification column or by a query built from the field values. An existing row is
 * compared field by field through CompareField and updated with mutation rows, while a new row is
 * inserted through ConstructSql. Nested relation values are saved by recursion, and child
 * collections are handed to WusAddMultiple and WusAddBeschikking with the resulting key.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using _elmeVik;
using _selraLio.Eval;
using System.Diagnostics;
using _ralveTia;
using _zalviTorGeneral;
using _selraLio;
using _selraLio.General;
using static _selraLio.Json;
using _calviTra;
using _calviTra.Objects;
using Newtonsoft.Json.Linq;
using NReco.PdfGenerator;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// Returns the key of the saved or matched row, or -1 when the table has no field
        /// definitions or an exception escapes. Passing existing lets a caller skip the lookup.
        /// excludeTables is a comma-separated list of tables whose relations are ignored.
        /// </summary>
        private int AddOrUpdate(int reportId, string entity, Dictionary<string, object> entityDetails, List<string> allFields, int traceId, string excludeTables = "", int existing = -1)
        {
            try
            {
                entity = entity.ToLower();

                // Keyed by lower-cased field name so the lower-cased keys of entityDetails index
                // it directly. A duplicate field name makes ToDictionary throw, which the outer
                // catch turns into -1.
                Dictionary<string, FieldDefinition> tableFields = Instance.FieldDefinitions.Where(x => x.Table.ToLower() == entity).ToDictionary(k => k.Field.ToLower());

                if (!tableFields.Any())
                {
                    Console.WriteLine(entity + " has no fields defined");
                    return -1;
                }

                Logger.Trace(entity + "  " + entityDetails.GetAs<string>("identificatie"));

                // Child relations, where this table is the primary-key side. The incoming
                // dictionary carries each child under its table name, lower-cased and with "wus"
                // removed, so a relation to "WusBijlagen" is read from key "bijlagen".
                List<FieldRelation> relatedField = Instance.FieldRelations.Where(x => x.PkTableId == tableFields.Values.First().TableId).ToList();
                // Foreign keys held by this table, split by FkTypeId: "308" relations to other
                // tables become link fields and "310" relations become lookup fields, leaving out
                // tables listed in excludeTables.
                List<FieldRelation> linkField = Instance.FieldRelations.Where(x => x.FkTableId == tableFields.Values.First().TableId && x.FkTypeId == "308" && x.ToTable != entity && !excludeTables.ToLower().Split(",").Contains(x.ToTable)).ToList();
                List<FieldRelation> lookupFields = Instance.FieldRelations.Where(x => x.FkTableId == tableFields.Values.First().TableId && x.FkTypeId == "310" && !excludeTables.Split(",").Contains(x.TableName)).ToList();

                // An incoming name counts as missing only when it is not a column, not a link
                // foreign key and not a child collection name.
                IEnumerable<string> missingFields = allFields.Where(x => !tableFields.Values.Any(y => y.Field.ToLower() == x.ToLower()));
                missingFields = missingFields.Where(x => !linkField.Any(y => y.FkField.ToLower() == x.ToLower()));
                missingFields = missingFields.Where(x => !relatedField.Exists(y => y.TableName.ToLower().Replace("wus", "") == x.ToLower())).ToList();
                // Fields compared one by one on update; link foreign keys and child collections
                // are handled by their own loops below.
                List<string> usefulFields = allFields.Where(x => !linkField.Exists(y => y.FkField.ToLower() == x.ToLower()) && !relatedField.Exists(y => y.TableName.ToLower().Replace("wus", "") == x.ToLower())).ToList();

                // Both stay null when no field of that type is defined; a null identification
                // makes CheckExisting match on the field values instead.
                string primaryKey = tableFields.Values.FirstOrDefault(x => x.Type == _selraLio.Enums.RubriekEnum.AutoIncrement || x.Type == _selraLio.Enums.RubriekEnum.HiddenKey || x.Type == _selraLio.Enums.RubriekEnum.UniekeSleutel)?.Field;
                string identification = tableFields.Values.FirstOrDefault(x => x.Type == _selraLio.Enums.RubriekEnum.WusIdentification)?.Field;

                if (entity.Equals("wusnotificatie", StringComparison.OrdinalIgnoreCase))
                {
                    identification = "volgnummer";
                }

                // For this entity the primary key itself serves as identification, but only when
                // no identification column is defined and the details carry the key.
                if (entity.Equals("wusbijlagen", StringComparison.OrdinalIgnoreCase) && entityDetails.ContainsKey(primaryKey))
                {
                    identification ??= primaryKey;
                }

                // A single unknown field is tolerated only when it is "original": {"original"}
                // passes, while {"foo"} or {"original","foo"} throw, and the outer catch returns
                // -1.
                if (missingFields.Count() > 1 || missingFields.Count() == 1 && !missingFields.Contains("original"))
                {
                    throw new Exception("veldDefinities komen niet overeen voor " + entity + " ontbrekend: " + string.Join(",", missingFields));
                }

                if (existing == -1)
                {
                    // CheckExisting yields -1 when no row matches, which leads to the insert
                    // branch.
                    existing = CheckExisting(entity, entityDetails, tableFields, lookupFields, primaryKey, identification);
                }

                if (existing != -1)
                {
                    List<string> differences = new List<string>();
                    // The stored row is read back so each incoming value can be compared with it
                    // and its old value logged; an empty result makes First throw into the outer
                    // catch.
                    Dictionary<string, object> current = sqlBase.RetrieveData($"select * from {entity} where {primaryKey} = {existing}").First();

                    // "original" is skipped here because it is written separately below when the
                    // table has that column.
                    foreach (var field in usefulFields.Where(x => !x.Equals("original", StringComparison.OrdinalIgnoreCase)))
                    {
                        string fieldName = field.ToLower();
                        // The relation is searched in lookup, link and child relations, in that
                        // order, and the first match is used.
                        FieldRelation relationTable = lookupFields.FirstOrDefault(x => x.FkField == fieldName) ?? linkField.FirstOrDefault(x => x.FkField == fieldName) ?? relatedField.FirstOrDefault(x => x.FkField == fieldName);

                        // A field absent from the details counts as a change only when the stored
                        // column holds a value.
                        if (!entityDetails.ContainsKey(fieldName))
                        {
                            if (current[field] != null && !(current[fieldName] is DBNull))
                            {
                                differences.Add(fieldName);
                            }
                            continue;
                        }

                        if (!CompareField(current[fieldName], entityDetails[fieldName], tableFields[fieldName], relationTable))
                        {
                            differences.Add(fieldName);
                        }
                    }

                    // Link foreign keys are compared only when the details carry them, each
                    // against its own relation.
                    foreach (FieldRelation related in linkField)
                    {
                        if (entityDetails.ContainsKey(related.FkField))
                        {
                            if (!CompareField(current[related.FkField], entityDetails[related.FkField], tableFields[related.FkField], related))
                            {
                                differences.Add(related.FkField);
                            }
                        }
                    }

                    if (differences.Any())
                    {
                        try
                        {
                            // One multi-row insert gathers a mutation row per logged change, while
                            // the update collects "column = value, " pairs that the verslagid
                            // assignment below completes.
                            StringBuilder insLogging = new StringBuilder("Insert into WusMutatie (Entiteit, entiteitid, veldnaam, was, nieuw, verslagid, status, volgnummer) values ");
                            StringBuilder sqlUpdt = new StringBuilder("update " + entity + " set ");

                            bool loggingStatements = false;
                            List<SqlParameter> parameters = new List<SqlParameter>();
                            List<SqlParameter> logParameters = new List<SqlParameter>();
                            int logIndex = 0;
                            foreach (var change in differences)
                            {
                                string updateValue;

                                // Values of fields with TypeId 831 are bound as a parameter named
                                // after the column; all other values are formatted into the
                                // statement text.
                                if (tableFields[change].TypeId == 831)
                                {
                                    updateValue = "@" + change;
                                    parameters.Add(new SqlParameter("@" + change, entityDetails[change]));
                                }
                                else
                                {
                                    FieldRelation relationTable = lookupFields.FirstOrDefault(x => x.FkField == change) ?? linkField.FirstOrDefault(x => x.FkField == change);
                                    updateValue = FormatFieldContent(entityDetails[change], tableFields[change], relationTable);

                                    // "-1" from FormatFieldContent marks a nested record. That
                                    // record is saved recursively into the relation's target
                                    // table, using all of its keys as the field list, and the
                                    // returned key, which may be -1, is written into the column.
                                    if (updateValue == "-1")
                                    {
                                        List<string> missingKey = ((Dictionary<string, object>)entityDetails[change]).Keys.ToList();
                                        int relExisting = AddOrUpdate(reportId, relationTable.ToTable, (Dictionary<string, object>)entityDetails[change], missingKey, traceId);
                                        updateValue = relExisting.ToString();
                                    }
                                }

                                sqlUpdt.Append(change + " = " + updateValue + ", ");

                                updateValue = updateValue.UnQuote();

                                // A change is logged only when the stored text differs without
                                // regard to case, so stored "ABC" and new "abc" are updated but
                                // not logged.
                                if (current.GetAs<string>(change)?.Equals(updateValue, StringComparison.OrdinalIgnoreCase) != true)
                                {
                                    // Old value cut to at most 250 characters; it stays null when
                                    // the stored value is null.
                                    string oud = current.GetAs<string>(change)?.Substring(0, current.GetAs<string>(change).Length > 250 ? 250 : current.GetAs<string>(change).Length);

                                    if (updateValue.Length > 250)
                                    {
                                        updateValue = updateValue.Substring(0, 250);
                                    }

                                    // Parameter names carry a counter so each logged row binds its
                                    // own values, e.g. the second logged change uses @was1 and
                                    // @nieuw1.
                                    string wasParameter = "@was" + logIndex;
                                    string nieuwParameter = "@nieuw" + logIndex;
                                    logIndex++;
                                    logParameters.Add(new SqlParameter(wasParameter, (object)oud.Left(250, " ..") ?? DBNull.Value));
                                    logParameters.Add(new SqlParameter(nieuwParameter, (object)updateValue.Left(250, " ..") ?? DBNull.Value));

                                    // The comma goes only before the second and later rows;
                                    // loggingStatements also records whether any row was added at
                                    // all.
                                    insLogging.AppendLine((loggingStatements ? ", " : "") +
                                        $"( '{entity}', {existing}, '{change}', {wasParameter}, {nieuwParameter}, {reportId}, 0, {traceId} )");
                                    loggingStatements = true;
                                }
                            }

                            // verslagid is always set, and it closes the trailing comma left by
                            // the last field pair.
                            sqlUpdt.Append($" verslagid = {reportId} ");

                            if (tableFields.ContainsKey("original"))
                            {
                                // Tables with an original column also get the raw content, a
                                // timestamp and an incremented count, e.g. aantal 3 becomes 4, or
                                // 1 when absent.
                                sqlUpdt.Append($", original = @originalContent, mutatiedatum = getDate(), aantal = {current.GetAs("aantal", 0) + 1} ");
                                parameters.Add(new SqlParameter("@originalContent", (object)entityDetails.GetAs<string>("original") ?? DBNull.Value));
                            }
                            else if (entity.Equals("wusformulier", StringComparison.OrdinalIgnoreCase) || entity.Equals("wuszaak", StringComparison.OrdinalIgnoreCase))
                            {
                                sqlUpdt.Append(", mutatiedatum = getdate() ");
                            }

                            sqlUpdt.Append($" where {primaryKey} = {existing} ");

                            sqlBase.ExecuteQuery(sqlUpdt.ToString(), parameters);

                            // Mutation rows are written for every entity except wusformulier,
                            // which is logged only when its stored toegestaneverwerking is not
                            // blank.
                            if (loggingStatements && (entity != "wusformulier" || (entity == "wusformulier" && !current.GetAs<string>("toegestaneverwerking", "").IsBlank())))
                            {
                                sqlBase.ExecuteQuery(insLogging.ToString(), logParameters);
                            }
                        }
                        catch (Exception err)
                        {
                            // Errors while saving are logged and swallowed, so child collections
                            // are still processed and the existing key is still returned.
                            Logger.Error(err, "AddOrUpdate - Save Mutations {0} id {1}", entity, primaryKey);
                        }
                    }
                    else if (entity.Equals("wusformulier", StringComparison.OrdinalIgnoreCase) || entity.Equals("wuszaak", StringComparison.OrdinalIgnoreCase))
                    {
                        // Without differences, only the timestamp of these two entities is
                        // refreshed.
                        string statement = $"update {entity} set mutatiedatum = getdate() where {primaryKey} = {existing} ";
                        sqlBase.ExecuteQuery(statement);
                    }

                    // Child collections are passed on for existing rows whether or not fields
                    // changed; WusAddBeschikking is called only on the insert path.
                    foreach (FieldRelation related in relatedField)
                    {
                        if (entityDetails.ContainsKey(related.TableName.ToLower().Replace("wus", "")))
                        {
                            WusAddMultiple(related, entityDetails[related.TableName.ToLower().Replace("wus", "")], existing, primaryKey, reportId, traceId, entity);
                        }
                    }

                }
                else
                {
                    // A blank statement means nothing is inserted, and existing stays -1.
                    string sqlCreateInsert = ConstructSql(reportId, entity, entityDetails, tableFields, lookupFields, linkField, usefulFields, primaryKey, out List<SqlParameter> parameters);

                    if (!sqlCreateInsert.IsBlank())
                    {
                        // The insert statement yields the new key as a scalar, or -1 when nothing
                        // comes back.
                        existing = sqlBase.RetrieveScalar<int>(sqlCreateInsert, parameters, -1);

                        // entity is already lower-cased, so this case-sensitive test matches.
                        if (!entity.Equals("wusnotificatie"))
                        {
                            // An insert is logged as a single mutation row without field name or
                            // values.
                            string logInsert = string.Format("Insert into WusMutatie (Entiteit, entiteitId, verslagid, status, volgnummer) values ('{0}', {1},  {2}, 0, {3} )", entity, existing, reportId, traceId);
                            sqlBase.ExecuteQuery(logInsert);

                        }

                        foreach (FieldRelation related in relatedField)
                        {
                            if (entityDetails.ContainsKey(related.TableName.ToLower().Replace("wus", "")))
                            {
                                string createObject = related.TableName.ToLower().Replace("wus", "");
                                WusAddMultiple(related, entityDetails[createObject], existing, primaryKey, reportId, traceId, entity);
                                // Each child value goes through both helpers; WusAddBeschikking
                                // acts only when the value is a WusAttachment.
                                WusAddBeschikking(related, entityDetails[createObject], existing, primaryKey, reportId, traceId, entity);
                            }
                        }
                    }
                }

                return existing;
            }
            catch (Exception ex)
            {
                // Pauses an attached debugger before the error is printed and logged.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                Console.WriteLine(ex.Message);
                Logger.Error(ex, "addOrUpdate {0}", entity);
            }

            // Reached only after a caught exception.
            return -1;
        }

        /// <summary>
        /// Values other than a WusAttachment are ignored. An attachment is turned into a record
        /// whose volgnummer is the parent key and saved through WusAddMultiple.
        /// </summary>
        private void WusAddBeschikking(FieldRelation related, object entityDetails, int existing, string key, int reportId, int traceId, string entity)
        {
            if (entityDetails is WusAttachment file)
            {
                var document = new Dictionary<string, object>() { { "volgnummer", existing }, { "identificatie", file.ElementIdentificatie }, { "contexttype", file.ContextType }, { "beschrijving", file.Beschrijving }, { "inhoud", file.Content } };
                WusAddMultiple(related, document, existing, key, reportId, traceId, entity);
            }
        }

        /// <summary>
        /// Returns the key of the first matching row, or -1. With an identification column the
        /// match is a single parameterised comparison on it, and a missing value is sent as DBNull.
        /// </summary>
        private int CheckExisting(string entity, Dictionary<string, object> entityDetails, Dictionary<string, FieldDefinition> tableFields, IEnumerable<FieldRelation> lookupFields, string key, string identification)
        {
            int result;
            var existing = -1;

            // Without an identification column, every detail except "original" can add a condition
            // to one where clause.
            if (identification == null)
            {
                var checkQuery = new StringBuilder("Select " + key + " from " + entity + " where ");
                var checkParameters = new List<SqlParameter>();
                bool firstQuery = true;
                foreach (KeyValuePair<string, object> field in entityDetails.Where(x => !x.Key.Equals("original", StringComparison.OrdinalIgnoreCase)))
                {
                    try
                    {
                        // "waarden" adds no condition. A byte[] found two dictionary levels down
                        // returns -1 at once, so the record is treated as new.
                        if (field.Key.Equals("waarden", StringComparison.OrdinalIgnoreCase))
                        {
                            if (field.Value is Dictionary<string, object>)
                            {
                                foreach (var keyValues in (Dictionary<string, object>)field.Value)
                                {
                                    if (keyValues.Value is Dictionary<string, object>)
                                    {
                                        foreach (var subValues in (Dictionary<string, object>)keyValues.Value)
                                        {
                                            if (subValues.Value is byte[] blobFound)
                                            {
                                                return -1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (tableFields.ContainsKey(field.Key) && (tableFields[field.Key].Type != _selraLio.Enums.RubriekEnum.RadioOptions || entityDetails[field.Key] is int) && tableFields[field.Key].TypeId != 831)
                        {
                            // Only defined columns take part, RadioOptions fields only with an int
                            // value, and TypeId 831 fields never. A byte[] value ends the check
                            // with -1.
                            if (field.Value is byte[] blobFound)
                            {
                                return -1;
                            }
                            string newValue = FormatFieldContent(field.Value, tableFields[field.Key], lookupFields.FirstOrDefault(x => x.FkField == field.Key));

                            // A formatted value containing "[1]" is parsed as a JSON object whose
                            // properties map to fixed columns by name. Order matters: "zaaktype"
                            // is tested before "type", so that property fills zaaktype and not
                            // bb1type.
                            if (newValue.Contains("[1]"))
                            {
                                JObject testParse = _selraLio.Json.FromJson(newValue.UnQuote()) as JObject;

                                foreach (JProperty link in testParse.Properties())
                                {
                                    // Parameters are numbered by how many exist, giving @p0, @p1
                                    // and so on.
                                    string paramName = "@p" + checkParameters.Count;

                                    if (link.Name.Contains("zaaktype", StringComparison.OrdinalIgnoreCase))
                                    {
                                        checkQuery.Append((firstQuery ? "" : " and ") + " zaaktype = " + paramName);
                                        checkParameters.Add(new SqlParameter(paramName, link.Value.ToString()));
                                        firstQuery = false;
                                    }
                                    else if (link.Name.Contains("sjabloon", StringComparison.OrdinalIgnoreCase))
                                    {
                                        checkQuery.Append((firstQuery ? "" : " and ") + " sjabloonid = " + paramName);
                                        checkParameters.Add(new SqlParameter(paramName, link.Value.ToString()));
                                        firstQuery = false;
                                    }
                                    else if (link.Name.Contains("Identificatie", StringComparison.OrdinalIgnoreCase))
                                    {
                                        checkQuery.Append((firstQuery ? "" : " and ") + " bb1Identificatie = " + paramName);
                                        checkParameters.Add(new SqlParameter(paramName, link.Value.ToString()));
                                        firstQuery = false;
                                    }
                                    else if (link.Name.Contains("type", StringComparison.OrdinalIgnoreCase))
                                    {
                                        checkQuery.Append((firstQuery ? "" : " and ") + " bb1type = " + paramName);
                                        checkParameters.Add(new SqlParameter(paramName, link.Value.ToString()));
                                        firstQuery = false;
                                    }
                                }
                            }
                            else
                            {
                                // Other values are written inline, and "null" switches the
                                // operator so the condition reads "column is null".
                                checkQuery.Append((firstQuery ? "" : " and ") + " " + field.Key + " " + (newValue == "null" ? "is " : " = ") + " " + newValue);
                            }

                            firstQuery = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message + " for field " + field.Key + " in entity " + entity);
                        break; // when no lookup value for combi key the data is irrelevant
                    }
                }

                string sqlCheckPreviousDuplicates = checkQuery.ToString();
                // -1 comes back when no row matches the built conditions.
                int retrieveResults = sqlBase.RetrieveScalar<int>(sqlCheckPreviousDuplicates, checkParameters, -1);
                result = retrieveResults;
            }
            else
            {
                var identificationParameters = new List<SqlParameter> { new SqlParameter("@identification", (object)entityDetails.GetAs<string>(identification) ?? DBNull.Value) };
                existing = sqlBase.RetrieveScalar<int>("Select " + key + " from " + entity + " where " + identification + " = @identification", identificationParameters, -1);
                result = existing;
            }
            return result;
        }
    }
}
