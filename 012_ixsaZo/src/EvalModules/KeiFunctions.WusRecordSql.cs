/*
 * Stores nested dictionary records into the tables described by Instance.FieldDefinitions and
 * Instance.FieldRelations, and decides whether stored column values match incoming ones.
 * WusAddLinkedRecord resolves a target table's definitions and relations. It then either reuses a
 * row found by CheckExisting or builds an insert with ConstructSql, runs it through
 * sqlBase.RetrieveScalar to get the new key, and hands child collections to WusAddMultiple.
 * ConstructSql calls WusAddLinkedRecord for each link field, so referenced records are stored
 * before the row that points at them. WusAddMultiple stamps every child with the parent key before
 * passing it to AddOrUpdate. CompareField compares one current value with one new value according
 * to the field's type and relation.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using _elmeVik;
using _selraLio;
using _selraLio.Eval;
using _selraLio.General;

namespace _ixsaZo.EvalModules
{
    public partial class KeiFunctions : EvalBaseClass
    {
        /// <summary>
        /// Returns an insert statement whose "output inserted.&lt;key&gt;" clause makes the query
        /// yield the new key. It returns "-1" when a waarden entry holds bytes and "" after any
        /// exception. The column list and the values list are built in two passes that must visit
        /// fields, linkField, kenmerken and the trailing columns in the same order. For example,
        /// fields [naam, datum], link persoonid and no original column give "insert into X ( naam,
        /// datum, persoonid, verslagId) output inserted.k values ( &lt;naam&gt;, &lt;datum&gt;,
        /// &lt;persoonid key&gt;, 5)".
        /// </summary>
        private string ConstructSql(int reportId, string entity, Dictionary<string, object> entityDetails, Dictionary<string, FieldDefinition> tableFields, IEnumerable<FieldRelation> lookupFields, IEnumerable<FieldRelation> linkField, IEnumerable<string> fields, string key, out List<SqlParameter> parameters)
        {
            // Assigned before the try so the out parameter is set even when the catch returns
            // early.
            parameters = new List<SqlParameter>();
            try
            {
                StringBuilder query = new StringBuilder();

                query.Append("insert into " + entity + " ( ");
                // "original" is left out here because, when the table has that column, it is
                // appended at the end together with mutatiedatum and aantal.
                foreach (string field in fields.Where(x => !x.Equals("original")))
                {
                    query.Append(field + ", ");
                }

                foreach (var field in linkField)
                {
                    query.Append(field.FkField + ", ");
                }

                // Each kenmerken key is mapped by substring to a fixed column, and the first check
                // that matches wins. A key containing both "zaaktype" and "type" therefore maps to
                // zaaktype, and keys matching none of the checks add no column.
                if (entity.Equals("wusbehoortbij", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The indexer needs a "kenmerken" entry; without it the lookup throws and the
                    // catch returns "".
                    var kenmerken = entityDetails["kenmerken"] as Dictionary<string, object>;
                    if (kenmerken != null)
                    {
                        foreach (var kenmerk in kenmerken)
                        {
                            if (kenmerk.Key.Contains("zaaktype", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append("zaaktype, ");
                                continue;
                            }
                            if (kenmerk.Key.Contains("sjabloon", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append("sjabloonid, ");
                                continue;
                            }
                            if (kenmerk.Key.Contains("Identificatie", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append("bb1Identificatie, ");
                                continue;
                            }
                            if (kenmerk.Key.Contains("type", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append("bb1type, ");
                                continue;
                            }
                        }
                    }
                }

                // verslagId is the last fixed column, matching reportId appended after the values.
                query.Append("verslagId");
                // With an original column, three trailing columns are added. Otherwise only
                // wusformulier and wuszaak get mutatiedatum. The values section mirrors this
                // choice.
                if (tableFields.ContainsKey("original"))
                {
                    query.Append(", original, mutatiedatum, aantal");
                }
                else if (entity.Equals("wusformulier", StringComparison.OrdinalIgnoreCase) || entity.Equals("wuszaak", StringComparison.OrdinalIgnoreCase))
                {
                    query.Append(", mutatiedatum");
                }
                query.Append(") output inserted." + key + " values ( ");

                // The values pass uses the same filter and order as the column pass, so each value
                // lands under its column.
                foreach (var element in fields.Where(x => !x.Equals("original")))
                {
                    // Byte arrays nested two levels inside waarden abort the whole statement.
                    // WusAddLinkedRecord sees "-1" and returns -1 without inserting.
                    if (element.Equals("waarden", StringComparison.OrdinalIgnoreCase))
                    {
                        var waarden = entityDetails[element] as Dictionary<string, object>; ;
                        if (waarden != null)
                        {
                            foreach (var waarde in waarden)
                            {
                                var waardeDic = waarde.Value as Dictionary<string, object>;
                                if (waardeDic != null)
                                {
                                    foreach (var unit in waardeDic)
                                    {
                                        var waardeBytes = unit.Value as byte[];
                                        if (waardeBytes != null)
                                        {
                                            //then it is attachment 
                                            return "-1"; //signal not to load
                                        }
                                    }

                                }
                            }
                        }
                        // With no bytes found, waarden is formatted like a normal field, using the
                        // first lookup relation whose FkField matches (null when none).
                        query.Append(FormatFieldContent(entityDetails[element], tableFields[element], lookupFields.FirstOrDefault(x => x.FkField == element)) + ", ");
                    }
                    else if (element.Equals("inantwoordop", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The reference is resolved to a wusbericht berichtid through its
                        // identificatie. A blank identificatie or an unknown message both write
                        // null.
                        var antwoord = entityDetails[element] as Dictionary<string, object>;
                        if (antwoord != null && !antwoord.GetAs<string>("identificatie").IsBlank())
                        {
                            // The second argument, 0, is the result treated as not found by the
                            // check below.
                            var berichtId = sqlBase.RetrieveScalar<int>($"select berichtid from wusbericht where identificatie = {antwoord.GetAs<string>("identificatie").Quote()}", 0, "", true);
                            if (berichtId != 0)
                            {
                                query.Append("@" + element + ", ");
                                parameters.Add(new SqlParameter("@" + element, berichtId));
                            }
                            else
                            {
                                query.Append("null, ");
                            }
                        }
                        else
                        {
                            query.Append("null, ");
                        }
                    }
                    else if (tableFields[element].TypeId == 831 && entityDetails.ContainsKey(element))
                    {
                        query.Append("@" + element + ", ");
                        parameters.Add(new SqlParameter("@" + element, entityDetails[element]));
                    }

                    else if (entityDetails.ContainsKey(element) && entityDetails[element] is byte[] bytes)
                    {
                        // The name comes from beschrijving cut to 25 characters, with invalid file
                        // name characters removed. Because empty pieces are dropped, "a//b"
                        // becomes "a_b".
                        var filename = String.Empty;
                        if (entityDetails.ContainsKey("beschrijving"))
                        {
                            filename = entityDetails.GetAs<string>("beschrijving");
                            if (filename.Length > 25)
                            {
                                filename = filename.Substring(0, 25);
                            }
                            filename = String.Join("_", filename.Split(Path.GetInvalidFileNameChars(), StringSplitOptions.RemoveEmptyEntries));
                        }
                        else
                        {
                            // Without beschrijving, every "wus" in the entity name is removed, so
                            // wusbijlage gives bijlage.
                            filename = entity.Replace("wus", "");
                        }

                        // Files go under archief/toezicht/<yyyyMM of the current month>, and the
                        // folder is created on first use.
                        var path = Path.Combine(Instance.SystemDictionary.GetAs<string>("archief"), "toezicht", DateTime.Now.ToString("yyyyMM"));
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);   
                        }

                        // rnd.Next() is passed as the default when no id is found under the listed
                        // keys.
                        string baseName = filename + "_" + entityDetails.GetAs<int>("bijlagid,beschikkingid", rnd.Next());
                        int suffixNumber = 0;
                        // The first attempt has no suffix; while a file exists, _1, _2 and so on
                        // are tried. If bijlage_42.pdf exists, bijlage_42_1.pdf is used.
                        do
                        {
                            filename = Path.Combine(path, $"{baseName}{(suffixNumber > 0 ? $"_{suffixNumber}" : "")}{GetExtension(entityDetails.GetAs<string>("contexttype,contenttype"))}");
                            suffixNumber++;
                        }
                        while (File.Exists(filename));

                        File.WriteAllBytes(filename, bytes);
                        // The archief root is replaced by "[&archief]" so the stored path is
                        // relative to that setting, then quoted as an SQL literal.
                        query.Append(filename.Replace(Instance.SystemDictionary.GetAs<string>("archief"), "[&archief]").Quote() + ", ");
                    }

                    else
                    {
                        // Columns without an entry in entityDetails get null.
                        if (entityDetails.ContainsKey(element))
                        {
                            query.Append(FormatFieldContent(entityDetails[element], tableFields[element], lookupFields.FirstOrDefault(x => x.FkField == element)) + ", ");
                        }
                        else query.Append("null, ");
                    }
                }

                // Each link column receives the key returned by WusAddLinkedRecord, which may
                // insert the nested record first. Missing or null values give null, and a failed
                // nested insert writes -1.
                foreach (var field in linkField)
                {
                    if (entityDetails.ContainsKey(field.FkField) && entityDetails[field.FkField] != null)
                    {
                        query.Append(WusAddLinkedRecord(reportId, field, entityDetails[field.FkField]) + ", ");
                    }
                    else query.Append("null, ");
                }

                // Values are appended with the same substring rules and enumeration order as the
                // column pass over the same dictionary, keeping them aligned with their columns.
                if (entity.Equals("wusbehoortbij", StringComparison.InvariantCultureIgnoreCase))
                {
                    var kenmerken = entityDetails["kenmerken"] as Dictionary<string, object>;
                    if (kenmerken != null)
                    {
                        foreach (var kenmerk in kenmerken)
                        {
                            if (kenmerk.Key.Contains("zaaktype", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append(kenmerk.GetAs<string>().Quote() + ", ");
                                continue;
                            }
                            if (kenmerk.Key.Contains("sjabloon", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append(kenmerk.GetAs<string>().Quote() + ", ");
                                continue;
                            }
                            if (kenmerk.Key.Contains("Identificatie", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append(kenmerk.GetAs<string>().Quote() + ", ");
                                continue;
                            }
                            if (kenmerk.Key.Contains("type", StringComparison.OrdinalIgnoreCase))
                            {
                                query.Append(kenmerk.GetAs<string>().Quote() + ", ");
                                continue;
                            }
                        }
                    }
                }

                query.Append(reportId);
                if (tableFields.ContainsKey("original"))
                {
                    // The original text is quoted, mutatiedatum is set by the server's GetDate()
                    // and aantal starts at 1.
                    query.Append(", " + entityDetails.GetAs<string>("original").Quote() + ", GetDate(), 1 ");
                }
                else if (entity.Equals("wusformulier", StringComparison.OrdinalIgnoreCase) || entity.Equals("wuszaak", StringComparison.OrdinalIgnoreCase))
                {
                    query.Append(", getdate() ");
                }
                query.Append(")");

                return query.ToString();
            }
            catch (Exception ex)
            {
                // Callers treat the "" result as "do not insert".
                LogException("ConstructSql", ex, entity);
                return "";
            }
        }
        /// <summary>
        /// Maps a content type written without separators to a file extension. Unknown values,
        /// including null, give ".txt".
        /// </summary>
        private string GetExtension(string contextType)
        {
            switch (contextType)
            {
                case "applicationpdf":
                    return ".pdf";
                case "imagegif":
                    return ".gif";
                case "imagejpeg":
                    return ".jpg";
                case "imagepng":
                    return ".png";
                default:
                    return ".txt";
            }
        }
        /// <summary>
        /// Returns a key for the linked value. An int is passed through unchanged, and a non-empty
        /// dictionary yields an existing or newly inserted row's key. Anything else returns -1, as
        /// does a dictionary whose statement could not be built.
        /// </summary>
        private int WusAddLinkedRecord(int reportId, FieldRelation linked, object value)
        {
            if (value is Dictionary<string, object> vdict && vdict.Any())
            {
                var dictKeys = vdict.Keys;
                // The target table needs at least one field definition, because First() below
                // throws on an empty set.
                var tableFields = Instance.FieldDefinitions.Where(x => x.Table == (linked.ToTable.ToLower() ?? "")).ToDictionary(k => k.Field);

                // relatedField holds child tables that point at this table. linkField and
                // lookupFields are this table's outgoing relations, filtered by FkTypeId "308" and
                // "310".
                var relatedField = Instance.FieldRelations.Where(x => x.PkTableId == tableFields.Values.First().TableId);
                var linkField = Instance.FieldRelations.Where(x => x.FkTableId == tableFields.Values.First().TableId && x.FkTypeId == "308");
                var lookupFields = Instance.FieldRelations.Where(x => x.FkTableId == tableFields.Values.First().TableId && x.FkTypeId == "310");

                // A key counts as missing when it is not a column, not a link field, and not a
                // related table name with "wus" removed. For example, key "waarden" is accepted
                // because of table wuswaarden. Any missing key aborts with an exception.
                var missing = dictKeys.Where(x => !tableFields.Values.Any(y => y.Field.ToLower() == x.ToLower()));
                missing = missing.Where(x => !linkField.Any(y => y.FkField.ToLower() == x.ToLower())); // linkfield is al toegevoegd 
                missing = missing.Where(x => !relatedField.Any(y => y.TableName.ToLower().Replace("wus", "") == x.ToLower())); // related komt nog
                // excess keeps every key except link fields and child collections. These are the
                // plain columns passed to ConstructSql as fields.
                var excess = dictKeys.Where(x => !linkField.Any(y => y.FkField.ToLower() == x.ToLower()) &&
                                                 !relatedField.Any(y => y.TableName.ToLower().Replace("wus", "") == x.ToLower()));
                // The key column is the first field of type AutoIncrement, HiddenKey or
                // UniekeSleutel. The identifier is the first WusIdentification field, and both are
                // used by CheckExisting.
                var columnName = tableFields.Values.FirstOrDefault(x => x.Type == _selraLio.Enums.RubriekEnum.AutoIncrement || x.Type == _selraLio.Enums.RubriekEnum.HiddenKey || x.Type == _selraLio.Enums.RubriekEnum.UniekeSleutel)?.Field;
                var identifier = tableFields.Values.FirstOrDefault(x => x.Type == _selraLio.Enums.RubriekEnum.WusIdentification)?.Field;
                if (missing.Any())
                {
                    throw new Exception("veldDefinities komen niet overeen");
                }

                // A result of -1 means no matching row exists, so a new one is inserted.
                var key = CheckExisting(linked.ToTable, vdict, tableFields, lookupFields, columnName, identifier);

                if (key == -1)
                {
                    // query compose and save data
                    var query = ConstructSql(reportId, linked.ToTable, vdict, tableFields, lookupFields, linkField, excess, columnName, out List<SqlParameter> parameters);
                    // For "" (build error) or "-1" (bytes inside waarden), nothing is inserted and
                    // no children are processed.
                    if (string.IsNullOrEmpty(query) || query == "-1")
                    {
                        return key;
                    }
                    // Writes the statement to the console when a byte array was formatted as text.
                    if (query.Contains("System.Byte[]", StringComparison.OrdinalIgnoreCase))
                    {
                        Console.Write(query);
                    }
                    // Without a returned row the key stays -1.
                    key = sqlBase.RetrieveScalar<int>(query, parameters, -1, "", true);

                    //handle related records
                    foreach (var related in relatedField)
                    {
                        // Children are handled only after the parent insert because they need its
                        // new key. They are found under the related table name without "wus" and
                        // receive this table as excludeTables and traceId 0.
                        if (vdict.ContainsKey(related.TableName.ToLower().Replace("wus", "")))
                        {
                            var fieldName = related.TableName.ToLower().Replace("wus", "");
                            WusAddMultiple(related, vdict[fieldName], key, columnName, reportId, 0, linked.ToTable);
                        }
                    }
                }
                return key;
            }
            else if (value is int i)
            {
                return i;
            }

            return -1;
        }
        /// <summary>
        /// A list stores each dictionary as a child row, and a single dictionary stores one row.
        /// Any other value is ignored.
        /// </summary>
        private void WusAddMultiple(FieldRelation related, object dataArray, int keyvalue, string keyField, int reportId, int traceId, string excludeTables)
        {
            if (dataArray is List<Dictionary<string, object>> dicArray && dicArray.Any())
            {
                int id = -1;
                // The column list comes from the first element's keys plus the parent key column
                // and is reused for every element.
                var fields = dicArray[0].Keys.ToList();
                fields.Add(keyField);
                // Unlike WusAddLinkedRecord, the definitions here are keyed by lower-cased field
                // name.
                var tableFields = Instance.FieldDefinitions.Where(x => x.Table.ToLower() == (related.TableName.ToLower() ?? "")).ToDictionary(k => k.Field.ToLower());
                var columnName = tableFields.Values.FirstOrDefault(x => x.Type == _selraLio.Enums.RubriekEnum.AutoIncrement || x.Type == _selraLio.Enums.RubriekEnum.HiddenKey || x.Type == _selraLio.Enums.RubriekEnum.UniekeSleutel)?.Field;


                foreach (var dictValue in dicArray)
                {
                    // The parent key is written into the caller's dictionary itself.
                    dictValue.Set(keyField, keyvalue);
                    // For wuswaarden with a list of frames, each frame's first entry names a table
                    // and holds rows. Each row becomes a wuswaarden row whose identificatie gets
                    // "_#<table>" appended, so "adres" in frame "bijlage" becomes
                    // "adres_#bijlage". A final row then stores the frame count.
                    if (related.TableName.Equals("wuswaarden", StringComparison.OrdinalIgnoreCase) &&
                        dictValue.ContainsKey("waarde") && dictValue["waarde"] is List<Dictionary<string, object>> frames)
                    {
                        // needs to intercept first, since next statement could cause endless loop.
                        foreach (var frame in frames)
                        {
                            var table = frame.First().Key;
                            var framevalues = frame.First().Value as List<Dictionary<string, object>>;

                            foreach (var framevalue in framevalues)
                            {
                                Dictionary<string, object> val = new Dictionary<string, object>();
                                val.Set(keyField, keyvalue);
                                val.Set("identificatie", framevalue.GetAs<string>("identificatie") + "_#" + table);
                                // A dictionary waarde is reduced to its "beschijving" entry as a
                                // string; other values are stored as they are.
                                if(framevalue.GetAs<object>("waarde") is Dictionary<string, object> waardeD)
                                {
                                    val.Set("waarde", waardeD.GetAs<string>("beschijving"));
                                }
                                else
                                {
                                    val.Set("waarde", framevalue.GetAs<object>("waarde"));
                                }
                                // The id of an existing row with the same parent key and
                                // identificatie, or -1, tells AddOrUpdate which row to target.
                                id = CheckWusWaardeExisting(columnName, related.TableName, keyField, keyvalue, val.GetAs<string>("identificatie"));
                                AddOrUpdate(reportId, related.TableName, val, fields, traceId, excludeTables, id);

                            }
                        }

                        var frameCountValue = new Dictionary<string, object>();
                        frameCountValue.Set(keyField, keyvalue);
                        frameCountValue.Set("identificatie", dictValue.GetAs<string>("identificatie"));
                        // The count row keeps the item's own identificatie, so with three frames
                        // its waarde is 3.
                        frameCountValue.Set("waarde", frames.Count);
                        id = CheckWusWaardeExisting(columnName, related.TableName, keyField, keyvalue, frameCountValue.GetAs<string>("identificatie"));
                        AddOrUpdate(reportId, related.TableName, frameCountValue, fields, traceId, excludeTables, id);
                    }
                    else if(related.TableName.Equals("wuswaarden", StringComparison.OrdinalIgnoreCase))
                    {
                        // Plain wuswaarden items are also matched to existing rows by parent key
                        // and identificatie.
                        id = CheckWusWaardeExisting(columnName, related.TableName, keyField, keyvalue, dictValue.GetAs<string>("identificatie"));
                            AddOrUpdate(reportId, related.TableName, dictValue, fields, traceId, excludeTables, id);
                    }
                    else
                    {
                        // Other child tables get no existing-row lookup and always pass -1.
                        AddOrUpdate(reportId, related.TableName, dictValue, fields, traceId, excludeTables, -1);
                    }
                }
            }
            else if (dataArray is Dictionary<string, object> dict)
            {
                // fields is read after the key is set, so the key column is included.
                dict.Set(keyField, keyvalue);
                var fields = dict.Keys.ToList();
                AddOrUpdate(reportId, related.TableName, dict, fields, traceId, excludeTables, -1);
            }
        }
        /// <summary>
        /// Returns the key column of the row with this parent key and identificatie, or -1 when the
        /// query yields nothing.
        /// </summary>
        private int CheckWusWaardeExisting(string key, string tableName, string keyField, int keyvalue, string identificatie )
        {
            var query = $"select {key} from {tableName} where {keyField} = {keyvalue} and identificatie = {identificatie.Quote()}";

            return sqlBase.RetrieveScalar<int>(query, -1, "", true);
        }
        /// <summary>
        /// Returns true when the stored and new values count as equal. A null or DBNull stored
        /// value matches only a null new value, and a null new value never matches a stored one.
        /// Lookup relations and radio-option dictionaries are resolved to ids through a query. The
        /// remaining types are checked in a fixed order, and any exception falls through to a text
        /// comparison at the end.
        /// </summary>
        private bool CompareField(object currentValue, object newValue, FieldDefinition fieldDefinition, FieldRelation fieldRelation)
        {
            try
            {
                if (currentValue == null || currentValue is DBNull)
                    return newValue == null;
                if (newValue == null)
                    return false;

                if (fieldRelation != null)
                {
                    if (fieldRelation.FkTypeId == "310")
                    {
                        // Spaces are removed on both sides, so "Ja  graag" matches inhoud "Ja
                        // graag".
                        string query = " select cid from a4combo where comboid = " + fieldRelation.Source.Quote() + " and replace(inhoud, ' ', '') = " + newValue.ToString().Replace(" ", "").Quote();
                        var cid = sqlBase.RetrieveScalar<int>(query, -1, "", true);
                        // The stored lookup id is compared with the cid found, which is -1 when no
                        // combo entry matches.
                        return (int)currentValue == cid;

                    }
                    else if (fieldDefinition.Type == _selraLio.Enums.RubriekEnum.RadioOptions &&
                        newValue is Dictionary<string, object> dic)
                    { // value is probably key-value

                        // Builds a where clause from every dictionary entry, formatted with its
                        // own definition and relation. A formatted "null" becomes "is null",
                        // giving for example "straat = <value> and nr is null".
                        var wherePart = string.Empty;
                        foreach (var item in dic)
                        {
                            var relationSrc = Instance.FieldRelations.FirstOrDefault(x => x.TableName == fieldRelation.ToTable && x.FkField == item.Key);
                            // Any binary entry makes the comparison return false at once.
                            if (item.Value is byte[]) // ignore binaries
                            {
                                return false;
                            }

                            // First() throws when the entry has no definition; the catch then
                            // falls back to the text comparison.
                            var itemDefinition = Instance.FieldDefinitions.First(x => x.Table == fieldRelation.ToTable && x.Field == item.Key);
                            var formattedValue = FormatFieldContent(item.Value, itemDefinition, relationSrc);

                            wherePart += (string.IsNullOrEmpty(wherePart) ? "" : " and ") + item.Key + (formattedValue == "null" ? " is null" : " = " + formattedValue);
                        }

                        string query = $"select {fieldRelation.ToField} from {fieldRelation.ToTable} where {wherePart}";
                        // The id of the row matching all entries, or -1, is compared with the
                        // stored id.
                        var fieldId = sqlBase.RetrieveScalar<int>(query, -1, "", true);

                        return fieldId == (int)currentValue;
                    }
                }

                // Order matters: 831 returns before the 800–899 range is checked, and 834 is
                // compared as JSON rather than as text.
                if (fieldDefinition.Type == _selraLio.Enums.RubriekEnum.RadioOptions)
                {
                    return currentValue.Equals(newValue);
                }
                if (fieldDefinition.TypeId == 831)
                {
                    return true;     // always update attachments
                }
                if (fieldDefinition.TypeId == 834)
                {
                    // The new value is serialized to JSON and compared with the stored string.
                    return newValue.ToJson(false) == (string)currentValue; 
                }
                if (fieldDefinition.TypeId is >= 800 and <= 899)
                {
                    return newValue.ToString() == currentValue.ToString();
                }
                if (fieldDefinition.TypeId is >= 700 and < 800)
                {
                    // Only the date part is compared, so a different time of day on the same date
                    // counts as equal.
                    return DateTime.Parse(newValue.ToString()).Date == ((DateTime)currentValue).Date;
                }
                if (fieldDefinition.Type == _selraLio.Enums.RubriekEnum.RadioOption)
                {
                    // A bool new value is compared with a stored 1 or 0.
                    return ((bool)newValue ? 1 : 0) == (int)currentValue;
                }
            }
            catch (Exception ex)
            {
                // Cast or parse failures are logged and the method continues with the text
                // comparison below.
                Logger.Warn($"Compare Field {fieldRelation?.ToTable} {fieldRelation?.FkField}  -> " + ex.Message);
            }

            // Compares the two values as text, so stored 5 and new "5" are treated as equal.
            return newValue.ToString() == currentValue.ToString();

        }
    }
}
