/*
 * Wraps a System.Data.DataTable together with a Headers array that mirrors its column names by
 * position, and offers adding, reading, filtering, sorting, updating, deleting and exporting of
 * rows. Where and FindFirstRowNumber take DataTable.Select filter expressions and first expand any
 * text containing "[&" through VelraVexSession.Instance.ReplaceVerbs; UpdateWhere and
 * GetFirstFieldByNameWhere reach that expansion through them. Where, SubTable, SubSet and
 * SubSetSum return new instances built from copied rows, while OrderBy swaps a newly built Table
 * into the same instance. AddColumns, RemoveColumns and SubTable rebuild Headers after reshaping
 * columns. The parameterless constructor leaves Headers null, so AddColumns must run before
 * AddRow, GetField, SetRow or the export methods are used.
 */
namespace _selraLio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Net;
    using System.Text;
    using _selraLio.General;
    using _selraLio.Sql;
    using _selraLio.Types;

    /// <summary>
    /// Enumerating an instance yields one new column-name-to-value dictionary per row, in row
    /// order, built by GetRowAsDictionary, so edits to a yielded dictionary are not written back
    /// into Table.
    /// </summary>
    public class VelraVexTable : IEnumerable<Dictionary<string, object>>
    {
        //-------------------------------------------------------------------------------------
        // Table
        //-------------------------------------------------------------------------------------

        public DataTable Table { get; set; } = new DataTable();

        /// <summary>
        /// Get the headers from the query table
        /// </summary>
        public string[] Headers { get; set; }

        /// <summary>
        /// Get the headers from the query table
        /// </summary>
        public List<string> HeaderList => Headers.ToList();

        //-------------------------------------------------------------------------------------
        // Constructor
        //-------------------------------------------------------------------------------------

        public VelraVexTable()
        {
        }

        /// <summary>
        /// Keeps the given DataTable by reference rather than copying it, so changes made through
        /// either reference are seen by both; Headers is filled from its columns in ordinal order.
        /// </summary>
        public VelraVexTable(DataTable rows)
        {
            this.Table = rows ?? throw new ArgumentNullException(nameof(rows));
            this.Headers = new string[rows.Columns.Count];

            for (int i = 0; i < rows.Columns.Count; i++)
            {
                this.Headers[i] = rows.Columns[i].ColumnName;
            }
        }

        //-------------------------------------------------------------------------------------
        // Add Methods
        //-------------------------------------------------------------------------------------

        /// <summary>
        /// Create a table with a set of columns
        /// </summary>
        /// <param name="columns">Dictionary containing a column name as a key, the value contains the data type</param>
        public static VelraVexTable Create(Dictionary<string, Type> columns)
        {
            // Builds the DataTable first and passes it to the DataTable constructor, so Headers
            // follows the order in which the dictionary enumerates its columns.
            DataTable table = new DataTable();

            foreach (KeyValuePair<string, Type> column in columns)
            {
                table.Columns.Add(column.Key, column.Value);
            }

            return new VelraVexTable(table);
        }

        /// <summary>
        /// Each value is a numeric type code read with Convert.ToInt32, so a code given as the
        /// string "3" or as a long also works, and a null value converts to 0 and throws. All codes
        /// are resolved into columnTypes before any column is added, so an unknown code leaves the
        /// table unchanged.
        /// </summary>
        public void AddColumns(Dictionary<string, object> columns)
        {
            Dictionary<string, Type> columnTypes = new Dictionary<string, Type>();

            foreach (KeyValuePair<string, object> kvp in columns)
            {
                switch (Convert.ToInt32(kvp.Value))
                {
                    case 3: // integer
                        columnTypes.Add(kvp.Key, typeof(int));
                        break;
                    case 7: // Date
                        columnTypes.Add(kvp.Key, typeof(DateTime));
                        break;
                    case 8: // stext
                        columnTypes.Add(kvp.Key, typeof(string));
                        break;
                    case 6: // decimal
                        columnTypes.Add(kvp.Key, typeof(decimal));
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unknown type: {0}", kvp.Value));
                }
            }

            // New columns go after any existing ones. A name already in Table makes Columns.Add
            // throw partway through, leaving the earlier new columns in place and Headers not yet
            // rebuilt.
            foreach (var column in columnTypes)
            {
                this.Table.Columns.Add(column.Key, column.Value);
            }

            // Headers is rebuilt from every column rather than appended to, so it stays
            // index-aligned with Table.Columns.
            this.Headers = new string[this.Table.Columns.Count];
            for (int i = 0; i < this.Headers.Length; i++)
            {
                this.Headers[i] = this.Table.Columns[i].ColumnName;
            }
        }

        public void RemoveColumns(List<string> columns)
        {
            // Names not in the table are skipped without error; removing a column drops its values
            // from every row.
            foreach (string column in columns)
            {
                if (this.Table.Columns.Contains(column))
                {
                    this.Table.Columns.Remove(column);
                }
            }

            // Rebuilt so that positions in Headers match the shifted column ordinals, which
            // GetField and RowToDictionary rely on.
            this.Headers = new string[this.Table.Columns.Count];
            for (int i = 0; i < this.Headers.Length; i++)
            {
                this.Headers[i] = this.Table.Columns[i].ColumnName;
            }
        }

        /// <summary>
        /// Keys must be strings at runtime or the cast throws InvalidCastException. Two keys that
        /// differ only in case make ToDictionary throw ArgumentException, because of the
        /// ignore-case comparer.
        /// </summary>
        public void AddRow(Dictionary<object, object> row)
        {
            // Added comparer so keys are not case sensitive
            this.AddRow(row.ToDictionary(k => (string)k.Key, v => v.Value, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Only columns named in Headers are filled, and only with non-null values, so missing or
        /// null entries keep the column default (DBNull unless the column sets another) and extra
        /// keys are ignored. Key matching uses the dictionary's own comparer, so it ignores case
        /// only when the caller passes such a dictionary, as the Dictionary&lt;object, object&gt;
        /// overload does.
        /// </summary>
        public void AddRow(Dictionary<string, object> row)
        {
            DataRow dataRow = this.Table.NewRow();

            foreach (string key in this.Headers)
            {
                if (row.ContainsKey(key) && row[key] != null)
                {
                    // The cell assignment converts to the column's DataType or throws, so a value
                    // that does not fit fails here, before the row is added to Table.
                    dataRow[key] = row[key];
                }
            }

            this.Table.Rows.Add(dataRow);
        }

        /// <summary>
        /// The row must come from this Table's NewRow and not have been added yet. Rows.Add rejects
        /// a row that belongs to another table.
        /// </summary>
        public void AddRow(DataRow row)
        {
            this.Table.Rows.Add(row);
        }

        /// <summary>
        /// ImportRow copies each row's values and row state, matching columns by name. Source
        /// columns that do not exist here are dropped, and columns missing from the source keep
        /// their defaults.
        /// </summary>
        public void AppendFrom(VelraVexTable comTable)
        {
            foreach (DataRow row in comTable.Table.AsEnumerable())
            {
                this.Table.ImportRow(row);
            }
        }

        //-------------------------------------------------------------------------------------
        // GetRows
        //-------------------------------------------------------------------------------------

        public List<dynamic> AsDynamics()
        {
            // Each row becomes a DynamicDictionary built from GetRowAsDictionary, keyed by the
            // column names at the time of the call.
            var result = new List<dynamic>();
            for (int i = 0; i < this.Table.Rows.Count; i++)
            {
                result.Add(new DynamicDictionary(this.GetRowAsDictionary(i)));
            }

            return result;
        }

        public List<T> RetrieveObjects<T>(bool getSub = false)
            where T : new()
        {
            List<T> result = new List<T>();
            // Maps column names to properties of T; the lookup below uses this dictionary's
            // comparer, and columns with no entry are ignored.
            Dictionary<string, PropertyColumn> columnsSet =
                PropertyColumn.GetCollumns<T>();

            DataColumnCollection tableColumns = this.Table.Columns;
            for (int i = 0; i < this.Table.Rows.Count; i++)
            {
                T objectItem = new T();
                try
                {
                    // only set if not null
                    foreach (DataColumn column in tableColumns)
                    {
                        if (columnsSet.ContainsKey(column.ColumnName))
                        {
                            PropertyColumn property = columnsSet[column.ColumnName];
                            // DBNull cells are turned into a null set, so the property receives
                            // null rather than the DBNull object.
                            if (this.Table.Rows[i][column] != null && this.Table.Rows[i][column].GetType() != typeof(DBNull))
                            {
                                property.SetValue(objectItem, this.Table.Rows[i][column]);
                            }
                            else
                            {
                                property.SetValue(objectItem, null);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // ignore rows whose values cannot be set
                }

                // The object is added even when a set threw, so a failing row gives an item with
                // only the properties set before the failure, and the result has one item per row.
                result.Add(objectItem);
            }

            return result;
        }

        public string[] GetHeaders()
        {
            // Returns the Headers array itself, not a copy, so writing into it changes this
            // instance's Headers.
            return this.Headers;
        }

        /// <summary>
        /// ItemArray is a new array of the row's values in column order; an index at or beyond
        /// Rows.Count returns null.
        /// </summary>
        public object[] GetRow(int row)
        {
            if (row < this.Table.Rows.Count)
            {
                return this.Table.Rows[row].ItemArray;
            }

            return null;
        }

        public Dictionary<string, object> GetRowAsDictionary(int row)
        {
            // Out-of-range indexes, negative ones included, return null instead of throwing.
            if (this.Table.Rows.Count - 1 < row || row < 0)
            {
                return null;
            }

            // Keys come from Table.Columns rather than Headers and use the default case-sensitive
            // comparer; DBNull cells stay DBNull.Value.
            Dictionary<string, object> result = new Dictionary<string, object>();
            for (int i = 0; i < this.Table.Columns.Count; i++)
            {
                result.Add(this.Table.Columns[i].ColumnName, this.Table.Rows[row][i]);
            }

            return result;
        }

        public IEnumerator<Dictionary<string, object>> GetEnumerator()
        {
            // Rows.Count is read again on each step, so rows added during enumeration are also
            // yielded.
            for (int i = 0; i < this.Table.Rows.Count; i++)
            {
                yield return this.GetRowAsDictionary(i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public object GetField(int row, int col)
        {
            // Out-of-range input returns null, while an empty cell returns DBNull.Value, so
            // callers can tell the two cases apart.
            if (row < this.Table.Rows.Count && col < this.Headers.Length && row >= 0 && col >= 0)
            {
                return this.Table.Rows[row][col];
            }

            return null;
        }

        public object GetFieldByName(int row, string name)
        {
            // Both sides are lowercased with the current culture, so "ID" and "id" find the same
            // column, and the first matching header wins. An unknown name throws, while an
            // out-of-range row still returns null through GetField.
            List<string> lowerHeaders =
                this.Headers.Select(h => h.ToLower()).ToList();
            int colIndex = lowerHeaders.IndexOf(name.ToLower());
            if (colIndex < 0)
            {
                throw new ArgumentException("Column name does not exist");
            }

            return this.GetField(row, colIndex);
        }

        public object GetFirstFieldByNameWhere(string fieldName, string whereClause)
        {
            // Returns null when no row matches the clause, and throws ArgumentException when a row
            // matches but fieldName is not a header.
            int selectedRow = this.FindFirstRowNumber(whereClause);

            if (selectedRow >= 0)
            {
                return this.GetFieldByName(selectedRow, fieldName);
            }

            return null;
        }

        public int GetRowCount()
        {
            return this.Table.Rows.Count;
        }

        public List<T> ToList<T>(string colName)
        {
            // Each cell is unboxed, so T must match the stored type exactly (an int column gives
            // List<int>, not List<long>), and a DBNull cell throws InvalidCastException unless T
            // is object.
            return this.Table.Select().Select(x => (T)x[colName]).ToList();
        }

        public List<T> ToDistinctList<T>(string colName)
        {
            // Distinctness comes from DistinctBy applied to the raw cell objects, before the same
            // unboxing cast as ToList.
            return this.Table.Select().DistinctBy(y => y[colName]).Select(x => (T)x[colName]).ToList();
        }

        /// <summary>
        /// transform this table to a dictionary that contains a key which is the value of the keyColName and the value is the value of the colValueName
        /// </summary>
        public Dictionary<string, object> RowsToDictionary(string keyColName, string valueColName)
        {
            // Key cells are cast to string, so a non-string or DBNull key throws
            // InvalidCastException, and a repeated key makes ToDictionary throw ArgumentException.
            // Values stay raw objects, DBNull included.
            return this.Table.Select().ToDictionary(k => (string)k[keyColName], v => v[valueColName]);
        }

        /// <summary>
        /// Headers and string cells are wrapped in double quotes, DateTime cells are written as
        /// dd-MM-yyyy HH:mm in quotes, and other cells use current-culture formatting without
        /// quotes. DBNull prints as nothing, so a row ("abc", 12, DBNull) becomes "abc",12, with a
        /// trailing separator.
        /// </summary>
        public string ToCsv(string separator = ",")
        {
            StringBuilder sb = new StringBuilder();

            //headers  
            sb.AppendLine(string.Join(separator, this.Headers.Select(h => "\"" + h + "\"")));

            foreach (DataRow row in this.Table.Rows)
            {
                sb.AppendLine(string.Join(
                    separator,
                    row.ItemArray.Select(
                        r => r is string ? $"\"{r}\"" :
                             (r is DateTime ? $"\"{((DateTime)r).ToString("dd-MM-yyyy HH:mm")}\"" :
                                 $"{r}"))));
            }

            string result = sb.ToString();
            return result;
        }


        /// <summary>
        /// Formats cells like ToCsv but makes the header line optional. When vanafteken is not
        /// empty, each string cell first goes through VanafTeken with only the first character of
        /// vanafteken; any further characters are ignored.
        /// </summary>
        public string ToCsvPlus(string separator = ",", string vanafteken = "", bool headerRow = true)
        {
            StringBuilder sb = new StringBuilder();
            //headers  
            if (headerRow)
                sb.AppendLine(string.Join(separator, this.Headers.Select(h => "\"" + h + "\"")));

            foreach (DataRow row in this.Table.Rows)
            {
                if (!string.IsNullOrEmpty(vanafteken))
                {
                    sb.AppendLine(string.Join(
                        separator,
                        row.ItemArray.Select(r => r is string ? ("\"" + ((string)r).VanafTeken(vanafteken[0]) + "\"") :
                                 (r is DateTime ? $"\"{((DateTime)r).ToString("dd-MM-yyyy HH:mm")}\"" :
                                     $"{r}"))));
                }
                else
                {
                    sb.AppendLine(string.Join(
                        separator,
                        row.ItemArray.Select(r => r is string ? string.Format("\"{0}\"", r) :
                                 (r is DateTime ? $"\"{((DateTime)r).ToString("dd-MM-yyyy HH:mm")}\"" :
                                     $"{r}"))));
                }
            }

            string result = sb.ToString();
            return result;
        }

        /// <summary>
        /// Groups rows by their groupBy value. For each group it writes every row of the group and
        /// then one total row, which holds the group's sum of sumfield and has empty cells
        /// everywhere else.
        /// </summary>
        public string ToHtmlCountTable(string groupBy, string sumfield)
        {
            if (!this.Table.Columns.Contains(groupBy))
            {
                throw new ArgumentException("Field " + groupBy + " does not exist in table");
            }

            if (!this.Table.Columns.Contains(sumfield))
            {
                throw new ArgumentException("Field " + sumfield + " does not exist in table");
            }

            StringBuilder sb = new StringBuilder();

            // first create some sort of grouptable.
            Dictionary<object, List<DataRow>> grouptable = new Dictionary<object, List<DataRow>>();
            // Keys are compared with Equals, and DBNull.Value is a single instance, so all rows
            // with an empty groupBy cell form one group of their own.
            foreach (DataRow r in this.Table.Rows)
            {
                if (!grouptable.ContainsKey(r[groupBy]))
                {
                    grouptable.Add(r[groupBy], new List<DataRow>());
                }

                grouptable[r[groupBy]].Add(r);
            }

            sb.Append("<thead>");
            // Header cells are written only when rows exist, so an empty table yields only the
            // thead tags followed by the closing tag.
            if (this.Table.Rows.Count > 0)
            {
                foreach (var header in this.GetHeaders())
                {
                    sb.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(header));
                }
            }

            sb.Append("</thead>");

            // find count index
            int countIndex = this.Headers.ToList().FindIndex(x => x == sumfield);
            // Example: groupBy values A, B, A with sumfield 2, 4, 3 give the two A rows and a
            // total row showing 5, then the B row and a total row showing 4.
            foreach (object key in grouptable.Keys)
            {
                long sum = 0;
                foreach (DataRow row in grouptable[key])
                {
                    // The column's values are converted to Int64, and DBNull values throw
                    // InvalidCastException.
                    sum += Convert.ToInt64(row[sumfield]);
                    sb.Append("<tr>");

                    // Each cell is converted with Convert.ToString and HTML-encoded, so markup in
                    // the data shows as text, and DBNull gives an empty cell.
                    foreach (DataColumn c in row.Table.Columns)
                    {
                        sb.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(Convert.ToString(row[c])));
                    }

                    sb.Append("</tr>");
                }

                sb.Append("<tr>");

                // create an empty row but split the result for groupby, and result for count
                for (int i = 0; i < this.Headers.Length; i++)
                {
                    // countIndex comes from an exact, case-sensitive match against Headers, so the
                    // sum appears in the column whose header equals sumfield exactly; if no header
                    // matches, the total row is all empty cells.
                    if (i == countIndex)
                    {
                        sb.AppendFormat("<td>{0}</td>", sum.ToString());
                    }
                    else
                    {
                        sb.AppendFormat("<td>{0}</td>", "");
                    }
                }

                sb.Append("</tr>");
            }

            sb.Append("</table>");

            string result = sb.ToString();
            return result;
        }

        /// <summary>
        /// This hides object.GetHashCode instead of overriding it. Only calls made through a
        /// VelraVexTable-typed reference reach it, so hashing collections use the object version.
        /// </summary>
        public new int GetHashCode()
        {
            return Table.AsEnumerable().Xor(r => r.ItemArray.Xor(c => c.GetHashCode()));
        }

        /// <summary>
        /// Sums countBy for each distinct groupBy value using decimal arithmetic, with DBNull cells
        /// counted as 0; for example, cells 2, DBNull and 3.5 in group A give 5.5. Group keys are
        /// cast to string, so a non-string or DBNull group value throws InvalidCastException.
        /// </summary>
        public Dictionary<string, object> GetGroupTotals(string groupBy, string countBy)
        {
            if (!this.Table.Columns.Contains(groupBy))
            {
                throw new ArgumentException("Field " + groupBy + " does not exist in table");
            }

            if (!this.Table.Columns.Contains(countBy))
            {
                throw new ArgumentException("Field " + countBy + " does not exist in table");
            }

            return this.Table.Select()
                .GroupBy(x => x[groupBy])
                .ToDictionary(x => (string)x.Key,
                y => (object)y.Sum(c => c[countBy].GetType() != typeof(DBNull)
                ? Convert.ToDecimal(c[countBy])
                : default(decimal)));
        }

        //-------------------------------------------------------------------------------------
        // Update Methods
        //-------------------------------------------------------------------------------------

        /// <summary>
        /// Checks eqaulity of both objects
        /// </summary>
        private bool ObjectCompare(object obj1, object obj2)
        {
            // Null equals only null; otherwise the first object's Equals decides, so a boxed int 1
            // and a long 1 compare unequal.
            if (obj1 == null)
            {
                return obj2 == null;
            }

            return obj1.Equals(obj2);
        }

        /// <summary>
        /// returns new table
        /// </summary>
        public VelraVexTable Where(string whereClause)
        {
            // Clone copies the schema but no rows, and rows are added by value through ItemArray,
            // so the returned table is independent of this one and its rows are in the Added
            // state. A null or blank clause copies every row, and a malformed expression throws
            // from Select.
            DataTable result = this.Table.Clone();

            if (!String.IsNullOrWhiteSpace(whereClause))
            {
                if (whereClause.Contains("[&"))
                {
                    whereClause = VelraVexSession.Instance.ReplaceVerbs(whereClause, 0, false, false);
                }

                this.Table.Select(whereClause).ToList()
                    .ForEach(r => result.Rows.Add(r.ItemArray));
            }
            else
            {
                this.Table.Rows.Cast<DataRow>().ToList()
                    .ForEach(r => result.Rows.Add(r.ItemArray));
            }

            return new VelraVexTable(result);
        }

        public void FieldFormat(string fieldName, string format, string parameterString)
        {
            // The format name is matched after ToLower, so "Date" and "DATE" behave like "date".
            if (!this.Table.Columns.Contains(fieldName))
            {
                throw new ArgumentException("Field " + fieldName + " does not exist in table");
            }

            switch (format.ToLower())
            {
                case "date":
                    // For "date", parameterString names a second column; its value and the cell
                    // text are passed to Fill2WorkDataWithDate, but only for cells whose text
                    // contains "[&".
                    if (!this.Table.Columns.Contains(parameterString))
                    {
                        throw new ArgumentException("Field " + parameterString + " does not exist in table");
                    }

                    foreach (DataRow row in Table.Rows)
                    {
                        if (row[fieldName].ToString().Contains("[&"))
                        {
                            // DateTime.Parse uses the current culture, and a DBNull or unreadable
                            // value throws FormatException, stopping the loop after earlier rows
                            // have already been rewritten.
                            row[fieldName] = Utilities.Utility.Fill2WorkDataWithDate(row[fieldName].ToString(), DateTime.Parse(row[parameterString].ToString()));
                        }
                    }

                    break;
                case "decimal":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates a subtable where the summed value of sumcolumn does not exceed the given untilvalue
        /// </summary>
        public VelraVexTable SubSetSum(List<string> columns, int offSet, string sumColumn, int untilValue)
        {
            // SubTable with "1=1" returns a copy that keeps only the listed columns, or every
            // column when the list is null or empty, so the running totals written below never
            // touch this table.
            VelraVexTable result = this.SubTable(columns, "1=1");
            if (offSet > 0)
            {
                // The length is the number of rows left, so every row after the offset is kept; an
                // offset that reaches the row count leaves no rows, and CopyToDataTable then
                // throws InvalidOperationException.
                result = result.SubSet(offSet, result.GetRowCount() - offSet);
            }

            int value = 0;
            int lastindex = 0;

            // Each kept row's sumColumn is overwritten with the running total, not its own value.
            // For example, values 3, 4, 5 with untilValue 8 store 3 and 7. The third row would
            // make 12, so the loop stops with lastindex 2.
            for (int i = 0; i < result.GetRowCount(); i++)
            {
                if (value <= untilValue)
                {
                    // The running total is written back into sumColumn, so that column's DataType
                    // must accept an int.
                    value += ExtensionMethodsObject.NullDefaultInt(result.Table.Rows[i][sumColumn], 0);
                    if (value > untilValue)
                    {
                        value -= ExtensionMethodsObject.NullDefaultInt(result.Table.Rows[i][sumColumn], 0);
                        lastindex = i;
                        break;
                    }

                    result.Table.Rows[i][sumColumn] = value;
                }
                else
                {
                    result.Table.Rows.RemoveAt(i);
                }
            }

            // sub set to the row we found
            if (lastindex > 0)
            {
                // SubSet(0, lastindex) keeps rows 0 to lastindex - 1, the rows whose running
                // totals were written. When every row fits, lastindex stays 0 and the whole copy
                // is returned with its running totals.
                result = result.SubSet(0, lastindex);
            }

            return result;
        }

        /// <summary>
        /// Create a new VelraVexTable where the specified column are defined, other columns are removed
        /// </summary>
        /// <param name="columnNames">names of the columns</param>
        /// <param name="whereClause">where clause</param>
        public VelraVexTable SubTable(List<string> columnNames, string whereClause)
        {
            // Each entry in columnNames is a name, optionally followed by a space and an alias,
            // such as "Price Cost": the first word picks the source column and the last word
            // becomes its new name. After Where filters the rows, columns not listed are dropped,
            // with names compared case-insensitively.
            VelraVexTable result = this.Where(whereClause);

            List<string> validColumns = result.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            foreach (string column in validColumns)
            {
                if (columnNames != null && columnNames.Count > 0 &&
                    !columnNames.Cast<string>().Select(c => c.Split(' ').First()).Contains(column, StringComparer.OrdinalIgnoreCase))
                {
                    result.Table.Columns.Remove(column);
                }
            }

            DataColumn column1; DataColumn newColumn;
            if (columnNames != null && columnNames.Count > 0)
            {
                // Index records each entry's requested position, and Copy marks an entry whose
                // name already appeared earlier in the list, so the list "Id", "Id Key" keeps Id
                // and adds a copied column named Key.
                List<ColumnClass> columns = columnNames.Cast<string>().Select((c, i) =>
                {
                    ColumnClass column = new ColumnClass();
                    column.Name = c.Split(' ').First();
                    column.Index = i;
                    column.Alias = c.Contains(" ") ? c.Split(' ').Last() : null;
                    column.Copy = false;
                    return column;
                }).ToList();

                columns.ForEach(c => c.Copy = columns.Any(c1 => c1.Name.Equals(c.Name, StringComparison.OrdinalIgnoreCase) && c1.Index < c.Index));
                foreach (ColumnClass column in columns)
                {
                    // The lookup is by Caption rather than ColumnName. An alias renames a column
                    // and sets its Caption to the source name, so later entries for the same
                    // source still find it; names not found are skipped.
                    column1 = result.Table.Columns.Cast<DataColumn>().FirstOrDefault(c => c.Caption.Equals(column.Name, StringComparison.OrdinalIgnoreCase));
                    if (column1 == null)
                    {
                        continue;
                    }

                    if (column.Copy)
                    {
                        // Duplicate columns are not yet supported by Caption, so we need to copy first
                        newColumn = new DataColumn(column.Alias ?? column.Name, column1.DataType);
                        result.Table.Columns.Add(newColumn);
                        // SetOrdinal moves the new column to the requested position and shifts the
                        // others right.
                        newColumn.SetOrdinal(column.Index);
                        for (int i = 0; i < result.GetRowCount(); i++)
                        {
                            result.Table.Rows[i][newColumn] = result.Table.Rows[i][column1];
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(column.Alias))
                        {
                            column1.ColumnName = column.Alias;
                            column1.Caption = column.Name;
                        }

                        if (column1.Ordinal != column.Index)
                        {
                            // Math.Min keeps the target ordinal within range when the list has
                            // more entries than the table has columns.
                            column1.SetOrdinal(Math.Min(column.Index, result.Table.Columns.Count - 1));
                        }
                    }
                }
            }

            // Headers is rebuilt from the final column names, so aliases, not source names, appear
            // in Headers and in the CSV exports.
            result.Headers = result.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();

            return result;
        }

        public int FindFirstRowNumber(string whereClause)
        {
            // A null clause throws here from Contains. An empty clause makes Select return every
            // row, so the result is 0 whenever the table has rows.
            if (whereClause.Contains("[&"))
            {
                whereClause = VelraVexSession.Instance.ReplaceVerbs(whereClause, 0, false, false);
            }

            DataRow[] rows = Table.Select(whereClause);
            if (rows == null || rows.Length == 0)
                return -1;
            // Maps the first match back to its position by reference equality, since DataRow does
            // not override Equals, scanning Table in order; -1 means nothing matched.
            var match = this.Table.AsEnumerable().Select((value, index) => new { value, index })
                .FirstOrDefault(x => x.value.Equals(rows[0]));
            return match != null ? match.index : -1;
        }

        public Dictionary<int, DataRow> CreateIndexed(string indexName)
        {
            Dictionary<int, DataRow> result = new Dictionary<int, DataRow>();
            foreach (DataRow row in Table.Rows)
            {
                // The column is unboxed to int, so it must hold Int32 values, and a DBNull or
                // other type throws InvalidCastException.
                int value = (int)row[indexName];
                if (result.ContainsKey(value))
                {
                    throw new ArgumentException("The given indexName contains duplicates, indexName must be an unique identifier, or use CreateListIndexed");
                }

                // The stored values are the table's own DataRows, so edits made through them
                // change Table.
                result.Add(value, row);
            }

            return result;
        }

        public VelraVexTable SubSet(int start, int length)
        {
            // Copies rows start to start + length - 1 into a new table. Skip and Take treat
            // negative arguments as zero, and a range with no rows makes CopyToDataTable throw
            // InvalidOperationException.
            return new VelraVexTable(this.Table.Select().Skip(start).Take(length).CopyToDataTable());
        }

        public void OrderBy(string clause)
        {
            // The row-count check avoids CopyToDataTable, which throws on an empty sequence. The
            // clause lists fields separated by commas, each optionally followed by desc: "Name,
            // Age desc;" sorts by Name ascending, then Age descending, and naming a field twice
            // makes ToDictionary throw.
            if (!string.IsNullOrEmpty(clause) && this.Table.Rows.Count > 0)
            {
                // Initialize the Dictionary that will store Field Names and whether the sort order is ascending.
                Dictionary<string, bool> fieldWithSortOrder = clause.TrimEnd(new[] { ';', ' ' }).Split(',').Select(f => f.Trim()).ToDictionary(f => f.Split(' ')[0], f =>
                {
                    string[] spaceSeperated = f.Split(' ');
                    return spaceSeperated.Length <= 1 || !spaceSeperated[1].Equals("desc", StringComparison.CurrentCultureIgnoreCase);
                });

                // For the initial sort, we are using OrderBy().
                // For subsequent sorting, we must use ThenBy, otherwise our initial sorting will be lost.
                IOrderedEnumerable<DataRow> orderedData = this.Table.Select().OrderBy(x => 1);
                // OrderBy(x => 1) gives every row the same key so that each real field can be
                // chained with ThenBy. The sort is lazy and runs only inside CopyToDataTable,
                // after every field has been checked against Columns.
                foreach (string field in fieldWithSortOrder.Keys)
                {
                    if (!this.Table.Columns.Contains(field))
                    {
                        throw new ArgumentException("Field " + field + " does not exist");
                    }

                    if (fieldWithSortOrder[field])
                    {
                        orderedData = orderedData.ThenBy(x => x[field]);
                    }
                    else
                    {
                        orderedData = orderedData.ThenByDescending(x => x[field]);
                    }
                }

                // Replaces Table with a new DataTable, so rows obtained earlier, such as those
                // from CreateIndexed, no longer belong to this instance's table; column names stay
                // the same, so Headers remains valid.
                this.Table = orderedData.CopyToDataTable();
                fieldWithSortOrder.Clear();
                orderedData = null;
            }
        }

        public void SetRow(int index, Dictionary<string, object> dict)
        {
            // Any index outside the rows, negative included, throws ArgumentException.
            if (this.Table.Rows.Count - 1 < index || index < 0)
            {
                throw new ArgumentException("Index out of range");
            }

            // Only keys found in Headers are written, matched by the dictionary's comparer;
            // columns not in dict keep their values.
            foreach (string key in this.Headers)
            {
                if (dict.ContainsKey(key))
                {
                    this.Table.Rows[index][key] = dict[key];
                }
            }
        }

        public void UpdateWhere(Dictionary<string, object> columns, string whereClause = "")
        {
            VelraVexTable tempTable;
            // With an empty clause, tempTable is this instance itself and every row is updated.
            if (!String.IsNullOrEmpty(whereClause))
            {
                tempTable = Where(whereClause);
            }
            else
            {
                tempTable = this;
            }

            foreach (DataRow tableRow in tempTable.Table.Rows)
            {
                foreach (DataRow row in this.Table.Rows)
                {
                    // Rows are matched by value, not identity, so every row whose cells equal a
                    // selected row's cells is updated, including identical duplicates that the
                    // clause did not select directly; cells are compared with Equals, as in
                    // ObjectCompare.
                    if (row.ItemArray.SequenceEqual(tableRow.ItemArray))
                    {
                        foreach (string key in this.Headers)
                        {
                            if (columns.ContainsKey(key))
                            {
                                row[key] = columns[key];
                            }
                        }
                    }
                }
            }
        }

        //-------------------------------------------------------------------------------------
        // Delete Methods
        //-------------------------------------------------------------------------------------

        public void RemoveRow(int index)
        {
            // Later rows shift up by one, so indexes taken before the call point one row further
            // on; an out-of-range index throws.
            this.Table.Rows.RemoveAt(index);
        }

        public void DeleteRows()
        {
            // Only the rows are cleared; columns and Headers stay as they are.
            this.Table.Rows.Clear();
        }

        public void DeleteWhere(string whereClause)
        {
            if (!string.IsNullOrWhiteSpace(whereClause))
            {
                // Select returns an array of matches before anything is removed, so removing while
                // walking that list skips no rows. Unlike Where, text containing "[&" is not
                // expanded here, and a blank clause deletes nothing.
                this.Table.Select(whereClause).ToList()
                    .ForEach(r => this.Table.Rows.Remove(r));
            }
        }

        private Dictionary<string, object> RowToDictionary(DataRow row)
        {
            // Pairs Headers[i] with cell i under a case-insensitive comparer, which relies on
            // Headers being aligned with Table.Columns by position.
            Dictionary<string, object> result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < Table.Columns.Count; i++)
            {
                result.Add(Headers[i], row[i]);
            }

            return result;
        }
    }
}
