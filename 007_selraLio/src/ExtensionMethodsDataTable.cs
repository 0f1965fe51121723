/*
 * Extension methods that turn DataTable contents into dictionaries, lists, CSV, HTML, dynamic
 * objects or an ID string, and that filter and reshape tables. GetAs and ReturnType form the
 * shared typed cell reader. GetAs lowercases the column name, throws when the column is missing,
 * maps null or DBNull to a default value, and the dictionary builders rely on it. WhereClause
 * copies matching rows into a schema-only clone, first resolving "[&" tokens through
 * VelraVexSession. SubTable builds on WhereClause, then drops, renames, duplicates and reorders
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Text;
using _selraLio.General;

namespace _selraLio
{
    public static class ExtensionMethodsDataTable
    {
        /// <summary>
        /// Keys are read as strings through GetAs, so a DBNull key cell yields a null key and
        /// ToDictionary throws; duplicate keys throw as well.
        /// </summary>
        public static Dictionary<string, T> RowsToDictionary<T>(this DataTable source, string keyColName, string valueColName)
        {
            return source.Select().ToDictionary(k => k.GetAs<string>(keyColName), v => v.GetAs<T>(valueColName));
        }
        /// <summary>
        /// Keys are lowercased, so "ABC" and "abc" collide and throw as duplicates; a null or
        /// DBNull key cell makes ToLower throw.
        /// </summary>
        public static Dictionary<string, object> RowsToDictionary(this DataTable source, string keyColName, string valueColName)
        {
            return source.Select().ToDictionary(k => k.GetAs<string>(keyColName).ToLower(), v => v.GetAs<object>(valueColName));
        }

        public static List<T> ToList<T>(this DataTable source, string colName)
        {
            // Cast<T> only unboxes or casts and does no conversion, so a DBNull cell, or an Int32
            // column read as long, throws InvalidCastException.
            return source.Rows.Cast<DataRow>().Select(x => x[colName]).Cast<T>().ToList();
        }

        public static List<T> ToDistinctList<T>(this DataTable source, string colName)
        {
            // Rows are made distinct by the boxed cell value with the default equality, keeping
            // the first row of each value in table order; all DBNull cells count as one value, and
            // casting it to T throws unless T is object.
            return source.Select().DistinctBy(y => y[colName]).Select(x => (T)x[colName]).ToList();
        }

        public static string ToCsv(this DataTable source, string separator = ",", bool headers=false)
        {
            StringBuilder sb = new StringBuilder();
            if (headers)
            {
                foreach (DataColumn c in source.Columns)
                    sb.Append((sb.Length > 0 ? separator : "") + c.ColumnName);
                sb.AppendLine();
            }
            foreach (DataRow row in source.Rows)
            {
                // Strings are quoted with inner quotes doubled (a"b becomes "a""b"), DateTimes are
                // quoted as dd-MM-yyyy HH:mm, and other values use current-culture formatting,
                // where DBNull becomes an empty field.
                sb.AppendLine(String.Join(separator, row.ItemArray.Select(r => r is string ? String.Format("\"{0}\"", ((string)r).Replace("\"", "\"\"")) : r is DateTime ? "\"" + ((DateTime)r).ToString("dd-MM-yyyy HH:mm") + "\"" : String.Format("{0}",r))));
            }
            string rv = sb.ToString();

            return rv;
        }
        /// <summary>
        /// Geeft het subset (whereclause) uit de tabel
        /// </summary>
        /// <param name="sourceTable"></param>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public static DataTable WhereClause(this DataTable sourceTable, string whereClause)
        {
            // A null table gives null instead of throwing.
            if (sourceTable != null)
            {
                // Clone copies only the schema, so the result starts with no rows.
                var newTable = sourceTable.Clone();
                if (!String.IsNullOrWhiteSpace(whereClause))
                {
                    if (whereClause.Contains("[&"))
                    {
                        // Tokens marked with "[&" are replaced by VelraVexSession before
                        // DataTable.Select parses the filter expression.
                        whereClause = VelraVexSession.Instance.ReplaceVerbs(whereClause, 0, false, false);
                    }
                    // Rows are added by their ItemArray because a DataRow that already belongs to
                    // sourceTable cannot be added to another table.
                    sourceTable.Select(whereClause).ToList().ForEach(r => newTable.Rows.Add(r.ItemArray));
                }
                else
                {
                    // An empty or whitespace clause copies every row.
                    sourceTable.Rows.Cast<DataRow>().ToList().ForEach(r => newTable.Rows.Add(r.ItemArray));
                }

                return newTable;
            }
            else
                return null;
        }

        /// <summary>
        /// Retourneer een subset van de tabel gebasseerd op de gegeven kolommen en een eventuele where clausule
        /// </summary>
        /// <param name="sourceTable"></param>
        /// <param name="columnNames"></param>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public static DataTable SubTable(this DataTable sourceTable, List<string> columnNames, string whereClause)
        {
            // sourceTable must not be null, because the null that WhereClause returns would fail
            // at the next line.
            var tbl = sourceTable.WhereClause(whereClause);
            var colNames = (from DataColumn c in tbl.Columns select c.ColumnName).ToList();
            foreach (var colName in colNames)
            {
                // Each entry is "Name" or "Name Alias". A column is dropped when no entry's first
                // word matches its name, compared case-insensitively. A null or empty list keeps
                // every column.
                if ((columnNames != null && columnNames.Count > 0) && !columnNames.Select(c => c.Split(' ').First()).Contains(colName, StringComparer.OrdinalIgnoreCase))
                {
                    tbl.Columns.Remove(colName);
                }
            }
            if (columnNames != null && columnNames.Count>0)
            {
                // The alias is the last word, so "Id Nr Key" gives Name Id and Alias Key, and the
                // list position becomes the target ordinal.
                var columns = columnNames.Cast<string>().Select((c, i) => new ColumnClass 
                {
                    Name = c.Split(' ').First(),
                    Index = i,
                    Alias = !c.Contains(" ")?null:c.Split(' ').Last(),
                    Copy = false,
                }).ToList();
                // A later entry that repeats an earlier name is marked as a copy; for
                // ["Id","Naam","Id Code"] only the third entry is.
                columns.ForEach(c => c.Copy = columns.Any(c1 => c1.Name.Equals(c.Name, StringComparison.OrdinalIgnoreCase) && c1.Index < c.Index));
                foreach (var column in columns)
                { 
                    var oldCol = tbl.Columns.Cast<DataColumn>().First(c => c.Caption.Equals(column.Name, StringComparison.OrdinalIgnoreCase));
                    if (column.Copy)
                    {
                        // A copy is named after its alias; without one it would reuse the existing
                        // column name, and Add would throw.
                        var tColumn = new DataColumn(column.Alias??column.Name, oldCol.DataType);
                        tbl.Columns.Add(tColumn);
                        // Positions are set in ascending list order, so each SetOrdinal leaves the
                        // columns already placed at lower indices where they are, and the final
                        // order follows columnNames.
                        tColumn.SetOrdinal(column.Index);
                        for (int i = 0; i < tbl.Rows.Count; i++)
                        {
                            tbl.Rows[i][tColumn] = tbl.Rows[i][oldCol];
                        }
                    }
                    else
                    {
                        if(!String.IsNullOrEmpty(column.Alias))
                        {
                            oldCol.ColumnName = column.Alias;
                            oldCol.Caption = column.Name;
                        }
                        if (oldCol.Ordinal != column.Index)
                        {
                            oldCol.SetOrdinal(column.Index);
                        }
                    }
                }
            }

            return tbl;
        }

        /// <summary>
        /// Each row becomes an ExpandoObject whose members are the column names. Values are copied
        /// when the method is called, and DBNull cells stay DBNull.
        /// </summary>
        public static List<dynamic> AsDynamic(this DataTable dt)
        {
            var dynamicDt = new List<dynamic>();

            foreach (DataRow row in dt.Rows)
            {
                dynamic dyn = new ExpandoObject();
                dynamicDt.Add(dyn);
                foreach (DataColumn column in dt.Columns)
                {
                    var dic = (IDictionary<string, object>)dyn;
                    dic[column.ColumnName] = row[column];
                }
            }
            return dynamicDt;
        }


        /// <summary>
        /// Wraps a live DataRow. A member read looks up the column with the member name, and an
        /// unknown name returns false, so the dynamic binder throws.
        /// </summary>
        private sealed class DynamicRow : DynamicObject
        {
            private readonly DataRow _row;

            internal DynamicRow(DataRow row) => _row = row;

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                var success = _row.Table.Columns.Contains(binder.Name);
                result = success ? _row[binder.Name] : null;
                return success;
            }
        }

        [DebuggerStepThrough]
        public static T GetAs<T>(this DataRow source, string key, T defaultValue = default(T))
        {
            // A null row or null key returns defaultValue; a missing column throws an
            // ArgumentException naming "key"; a null or DBNull cell returns defaultValue; any
            // other value is converted by ReturnType.
            if (source != null && key != null)
            {
                key = key.ToLower();
                if (source == null)
                {
                    return defaultValue;
                }

                if (source.Table.Columns.Contains(key) == false)
                {
                    throw new ArgumentException("veld bestaat niet", "key");
                }
                var x1 = source[key];
                if (x1 != null && !(x1 is DBNull))
                {
                    return ReturnType(source[key], defaultValue);
                }

            }
            return defaultValue;
        }

        /// <summary>
        /// Joins the first column of every row with commas, so rows 3 and 7 give "3,7". An empty
        /// table gives "0", so the result is never empty.
        /// </summary>
        public static string IdsToSqlString(this DataTable source)
        {
            if (source.Rows.Count == 0)
            {
                return "0";
            }
            else
            {
                return string.Join(",", source.Select().Select(x => x[0].ToString()));
            }
        }

        public static string ToHtmlTable(this DataTable source, bool header=true, bool alternateRows = false)
        {
            var sb = new StringBuilder();
            sb.Append("<table border='0' cellspacing='2'>");
            if (header)
            {
                sb.Append("<thead>");
                // Header cells are written only when the table has rows, and they sit inside thead
                // without a tr element.
                if (source.Rows.Count > 0)
                {
                    foreach (DataColumn c in source.Columns)
                    {
                        sb.AppendFormat("<td><u>"+c.ColumnName+"</u></td>");
                    }
                }

                sb.Append("</thead>");
            }

            bool bAlternate = false;
            foreach (DataRow dr in source.Rows)
            {
                sb.Append("<tr>");
                foreach (DataColumn dc in dr.Table.Columns)
                {
                    String style = String.Empty;
                    if(alternateRows)
                    {
                        if (bAlternate)
                        {
                            style += " style='background-color: #f2f2f3' ";
                        }
                        // A column name such as "Naam__120" adds width=120 to its cells, but only
                        // when alternateRows is true.
                        var comps = dc.ColumnName.Split("__");
                        if(comps.Count()>1)
                        {
                            style += " width="+comps[1];
                        }

                    }
                    sb.AppendFormat("<td"+ style + ">{0}</td>", WebUtility.HtmlEncode(Convert.ToString(dr[dc])));
                }
                sb.Append("</tr>");

                // Shading flips after every row, so with alternateRows set, every second row gets
                // the background colour.
                bAlternate = !bAlternate;

            }

            sb.Append("</table>");


            return sb.ToString();
        }



        /// <summary>
        /// Converts a cell value to T. For an int, an empty string returns the default and other
        /// values go through Convert.ToInt32, which rounds 12.6 to 13. For a string, non-string
        /// values are converted with ToString. For any other type the value is cast directly, so
        /// the stored type must match exactly.
        /// </summary>
        [DebuggerStepThrough]
        static T ReturnType<T>(object sourceValue, T defaultValue)
        {
            if (sourceValue == null || sourceValue is DBNull)
            {
                return defaultValue;
            }

            if (typeof(T) == typeof(int))
            {
                if (String.IsNullOrEmpty(sourceValue.ToString()))
                {
                    return defaultValue;
                }
                return (T)((object)Convert.ToInt32(sourceValue));
            }
            else if (typeof(T) == typeof(Boolean))
            {
                Boolean value = false;
                // Text accepted by Boolean.TryParse, such as "True", is converted directly;
                // integer and decimal values count as true when they are non-zero.
                if (Boolean.TryParse(sourceValue.ToString(), out _))
                {
                    value = Convert.ToBoolean(sourceValue);
                }
                else
                {
                    if (sourceValue is int || sourceValue is long || sourceValue is short || sourceValue is byte || sourceValue is decimal)
                    {
                        value = Convert.ToDecimal(sourceValue) != 0;
                    }
                    else
                    {
                        // The match is case-sensitive, so "Ja" gives false; anything not listed
                        // stays false.
                        switch ((string)sourceValue)
                        {
							case "ja":
							case "1":
							case "true":
								value = true;
								break;
						}
					}
				}
                return (T)(Object)value;
            }
            else if (typeof(T) == typeof(string))
            {
                if (sourceValue?.GetType() != typeof(string))
                {
                    return (T)(Object)sourceValue.ToString();
                }
            }

            return (T)sourceValue;
        }
    }
}
