using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;
using _selraLio;

namespace _ralveTia.Database
{
    /// <summary>
    /// PostgreSQL through Npgsql, for the same SQL Server style connection strings and T-SQL that
    /// the code hands to SqlBase: the command text is adapted where PostgreSQL differs; the T-SQL
    /// functions themselves are PostgreSQL functions in database/00_functions.sql.
    /// </summary>
    public class PostgreSQLConnector : DatabaseConnector
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        protected override DbConnection CreateConnection(string connectionString) => new NpgsqlConnection(ToNpgsql(connectionString));

        public override DbCommand NewCommand(string query) => new NpgsqlCommand(Adapt(query));

        public override DbDataAdapter NewDataAdapter(DbCommand command) => new NpgsqlDataAdapter((NpgsqlCommand)command);

        // A table (SQL Server's table type) goes as jsonb: an array of its rows.
        public override Array NewParameters(List<SqlParameter> parameters) =>
            parameters.Select(p => p.Value is DataTable table
                ? new NpgsqlParameter(p.ParameterName, NpgsqlDbType.Jsonb) { Value = table.ToJson() }
                : new NpgsqlParameter(p.ParameterName, p.Value ?? DBNull.Value) { Direction = p.Direction }).ToArray();

        // Creation: when the cluster was made (initdb), kept in the high half of its system identifier.
        public override string GetVersionInfoQuery() =>
            @"select split_part(current_setting('server_version'), ' ', 1) as version, '' as level, 'PostgreSQL' as edition,
                     to_char(to_timestamp(system_identifier >> 32), 'YYYY-MM-DD HH24:MI:SS') as creation
              from pg_control_system()";

        /// <summary>
        /// Server (host,port), Database, User Id and Password of a SQL Server style connection
        /// string; the rest (Integrated Security, MultipleActiveResultSets, ...) has no meaning
        /// here. Without a user name the Windows account logs in as user@domain, as PgCore does.
        /// </summary>
        public static string ToNpgsql(string connectionString)
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder { ConnectionString = connectionString };
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
            foreach (string key in given.Keys)
            {
                string value = given[key].ToString();
                switch (key.ToLowerInvariant())
                {
                    case "server":
                    case "data source":
                    case "address":
                    case "addr":
                    case "network address":
                    case "host":
                        // tcp:host\instance,port
                        string[] hostPort = Regex.Replace(value, "^tcp:", "", RegexOptions.IgnoreCase).Split(',');
                        builder.Host = hostPort[0].Split('\\')[0].Trim();
                        if (hostPort.Length > 1)
                        {
                            builder.Port = int.Parse(hostPort[1].Trim());
                        }
                        break;
                    case "port":
                        builder.Port = int.Parse(value);
                        break;
                    case "database":
                    case "initial catalog":
                        builder.Database = value;
                        break;
                    case "user id":
                    case "userid":
                    case "uid":
                    case "user":
                    case "user name":
                    case "username":
                        builder.Username = value;
                        break;
                    case "password":
                    case "pwd":
                        builder.Password = value;
                        break;
                    case "pooling":
                        builder.Pooling = bool.Parse(value);
                        break;
                    case "connect timeout":
                    case "connection timeout":
                    case "timeout":
                        builder.Timeout = int.Parse(value);
                        break;
                    case "application name":
                        builder.ApplicationName = value;
                        break;
                }
            }
            if (string.IsNullOrEmpty(builder.Username))
            {
                builder.Username = $"{Environment.UserName}@{Environment.UserDomainName}";
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// T-SQL to PostgreSQL, outside string literals and comments: [name], top, output inserted,
        /// #temp, cross/outer apply, three-part and dbo names, datediff(day, ...), convert and
        /// T-SQL types in casts, create or alter, exec, update alias ... from t alias join, a recursive with, [with ...] update ... from t inner join ... on, and
        /// delete from t from t join ....
        /// </summary>
        public static string Adapt(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return query;
            }
            List<string> kept = new List<string>();
            string text = Mask(query, kept);

            text = Regex.Replace(text, @"\b(datediff|dateadd|datepart|datename)\s*\(\s*([a-z]+)\s*,", "$1('$2',", Options);
            text = Regex.Replace(text, @"(\bas\s+|\bconvert\s*\(\s*)(n?varchar\s*\(\s*max\s*\)|varbinary\s*\(\s*(?:max|\d+)\s*\)|(?:nvarchar|nchar|ntext|datetime2|datetime|smalldatetime|varbinary|tinyint|uniqueidentifier|bit)\b)",
                m => m.Groups[1].Value + PostgreSQLType(m.Groups[2].Value.ToLowerInvariant()), Options);
            text = Convert(text);
            text = Top(text);
            text = Output(text);
            text = Regex.Replace(text, @"\bcross\s+apply\b", "cross join lateral", Options);
            text = Regex.Replace(text, @"\bcreate\s+or\s+alter\s+(?=view\b|function\b|procedure\b)", "create or replace ", Options);
            text = OuterApply(text);
            text = Regex.Replace(text, @"\bcreate\s+table\s+(?=#)", "create temp table ", Options);
            text = Regex.Replace(text, @"(?<!\binsert\s+)\binto\s+(?=#)", "into temp ", Options);
            text = Regex.Replace(text, @"(?<![\w""#])(#{1,2}\w+)", m => "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"", Options);
            text = Regex.Replace(text, @"(?:\b\w+|""[^""]*"")\.(?:dbo|""dbo"")?\.(?=[\w""])", "", Options);
            text = Regex.Replace(text, @"(?<![\w"".])(?:dbo|""dbo"")\.(?=[\w""])", "", Options);
            text = Regex.Replace(text, @"(?:\b\w+|""[^""]*"")\.(sys|information_schema)\.", "$1.", Options);
            text = string.Join(";", text.Split(';').Select(statement =>
            {
                statement = Regex.Replace(statement, @"^\s*with\s+(?!recursive\b)", "with recursive ", Options);
                // delete from t from t [left] join ... where ... -> delete from t where ctid in (select t.ctid from t [left] join ... where ...)
                statement = Regex.Replace(statement, @"^\s*delete\s+from\s+(""[^""]+""|\w+)\s+from\s+\1\b(.*)$",
                    m => $"delete from {m.Groups[1].Value} where ctid in (select {m.Groups[1].Value}.ctid from {m.Groups[1].Value}{m.Groups[2].Value})", Options);
                statement = Regex.Replace(statement, @"^\s*exec(?:ute)?\s+(\w+)\s*(.*?)\s*$", "select $1($2)", Options);
                statement = UpdateAlias(statement);
                return Regex.Replace(statement, @"^((?:\s*with\b.*?\)\s*)?)\s*update\s+(""[^""]+""|\w+)\s+set\s+(.*?)\s+from\s+\2\s+(?:inner\s+)?join\s+(.*)\s+on\s+(.*)$",
                    m => $"{m.Groups[1].Value}update {m.Groups[2].Value} set {m.Groups[3].Value} from {m.Groups[4].Value} where {Regex.Replace(m.Groups[5].Value, @"\s+where\s+(.*)$", " and ($1)", Options)}", Options);
            }));

            return Regex.Replace(text, "\u0001(\\d+)\u0002", m => kept[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>
        /// Puts string literals, "names" and comments aside as \u0001n\u0002; [name] becomes "name".
        /// </summary>
        private static string Mask(string query, List<string> kept)
        {
            StringBuilder text = new StringBuilder();
            int i = 0;
            while (i < query.Length)
            {
                char c = query[i];
                char next = i + 1 < query.Length ? query[i + 1] : '\0';
                int end;
                if (c == '\'' || c == '"')
                {
                    end = i + 1;
                    while (end < query.Length && (query[end] != c || (end + 1 < query.Length && query[end + 1] == c && ++end > 0)))
                    {
                        end++;
                    }
                }
                else if (c == '[' && query.IndexOf(']', i) > i)
                {
                    end = query.IndexOf(']', i);
                    text.Append('"').Append(query.Substring(i + 1, end - i - 1).ToLowerInvariant()).Append('"');
                    i = end + 1;
                    continue;
                }
                else if (c == '-' && next == '-')
                {
                    end = query.IndexOf('\n', i);
                    end = end < 0 ? query.Length - 1 : end - 1;
                }
                else if (c == '/' && next == '*')
                {
                    end = query.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? query.Length - 1 : end + 1;
                }
                else
                {
                    text.Append(c);
                    i++;
                    continue;
                }
                end = Math.Min(end, query.Length - 1);
                kept.Add(query.Substring(i, end - i + 1));
                text.Append('\u0001').Append(kept.Count - 1).Append('\u0002');
                i = end + 1;
            }
            return text.ToString();
        }

        private static string PostgreSQLType(string type)
        {
            if (type.Contains("max") && type.Contains("char") || type == "ntext")
            {
                return "text";
            }
            if (type.StartsWith("varbinary"))
            {
                return "bytea";
            }
            switch (type)
            {
                case "nvarchar": return "varchar";
                case "nchar": return "char";
                case "tinyint": return "smallint";
                case "uniqueidentifier": return "uuid";
                case "bit": return "int";
                default: return "timestamp"; // datetime, datetime2, smalldatetime
            }
        }

        /// <summary>
        /// Where the parentheses around position start close, or where its statement ends.
        /// </summary>
        private static int ScopeEnd(string text, int start)
        {
            int depth = 0;
            for (int i = start; i < text.Length; i++)
            {
                if (text[i] == '(')
                {
                    depth++;
                }
                else if (text[i] == ')' && depth-- == 0 || text[i] == ';' && depth == 0)
                {
                    return i;
                }
            }
            return text.Length;
        }

        /// <summary>
        /// Top-level commas of the parentheses opened just before start, and where they close.
        /// </summary>
        private static List<int> Arguments(string text, int start)
        {
            List<int> marks = new List<int>();
            int depth = 0;
            for (int i = start; i < text.Length; i++)
            {
                if (text[i] == '(')
                {
                    depth++;
                }
                else if (text[i] == ')' && depth-- == 0)
                {
                    marks.Add(i);
                    return marks;
                }
                else if (text[i] == ',' && depth == 0)
                {
                    marks.Add(i);
                }
            }
            return null;
        }

        // select top n ... -> select ... limit n
        private static string Top(string text)
        {
            Regex top = new Regex(@"\bselect(\s+distinct)?\s+top\s*(?:\(\s*([@\w]+)\s*\)|(\d+))(\s+percent)?\s*", Options);
            Match m;
            while ((m = top.Matches(text).Cast<Match>().LastOrDefault()) != null)
            {
                int end = ScopeEnd(text, m.Index + m.Length);
                string limit = m.Groups[4].Success ? "" : " limit " + m.Groups[2].Value + m.Groups[3].Value;
                text = text.Substring(0, m.Index) + "select" + m.Groups[1].Value + " " + text.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd()
                    + limit + (end < text.Length && text[end] == ')' ? "" : " ") + text.Substring(end);
            }
            return text;
        }

        // insert ... output inserted.x values (...) -> insert ... values (...) returning x
        private static string Output(string text)
        {
            Match m = Regex.Match(text, @"\s+output\s+((?:inserted|deleted)\.(?:\w+|\*)(?:\s*,\s*(?:inserted|deleted)\.(?:\w+|\*))*)", Options);
            if (!m.Success)
            {
                return text;
            }
            int end = ScopeEnd(text, m.Index + m.Length);
            string returning = Regex.Replace(m.Groups[1].Value, @"\b(inserted|deleted)\.", "", Options);
            return Output(text.Substring(0, m.Index) + text.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd()
                + " returning " + returning + text.Substring(end));
        }

        // outer apply (...) alias -> left join lateral (...) alias on true
        private static string OuterApply(string text)
        {
            Match m = Regex.Match(text, @"\bouter\s+apply\s*([\w.]*\s*\()", Options);
            if (!m.Success)
            {
                return text;
            }
            List<int> marks = Arguments(text, m.Index + m.Length);
            Match alias = Regex.Match(text.Substring(marks.Last() + 1), @"^\s*(?:as\s+)?\w+", Options);
            int end = marks.Last() + 1 + alias.Length;
            return OuterApply(text.Substring(0, m.Index) + "left join lateral " + m.Groups[1].Value + text.Substring(m.Index + m.Length, end - m.Index - m.Length)
                + " on true" + text.Substring(end));
        }

        // update a set a.x = ... from t a [inner] join u b on c [joins] [where w]
        //   -> update t a set x = ... from u b [joins] where c [and (w)]
        private static string UpdateAlias(string statement)
        {
            Match m = Regex.Match(statement, @"^\s*update\s+(\w+)\s+set\s+", Options);
            Match from = m.Success ? TopLevel(statement, @"\bfrom\s+(""[^""]+""|\w+)\s+(?:as\s+)?" + m.Groups[1].Value + @"\s+(?:inner\s+)?join\s+", m.Index + m.Length) : null;
            Match on = from != null ? TopLevel(statement, @"\bon\b", from.Index + from.Length) : null;
            if (on == null)
            {
                return statement;
            }
            Match next = TopLevel(statement, @"\b(?:(?:inner|left|right|full|cross)\s+)?(?:outer\s+)?join\b|\bwhere\b", on.Index + on.Length);
            int end = next?.Index ?? statement.Length;
            string alias = m.Groups[1].Value;
            string set = Regex.Replace(statement.Substring(m.Index + m.Length, from.Index - m.Index - m.Length), @"(^|,)\s*" + alias + @"\.(\w+)\s*=", "$1 $2 =", Options);
            string rest = statement.Substring(end);
            string condition = statement.Substring(on.Index + on.Length, end - on.Index - on.Length).Trim();
            Match where = TopLevel(rest, @"\bwhere\b", 0);
            string tail = where == null ? rest + " where " + condition : rest.Substring(0, where.Index) + "where " + condition + " and (" + rest.Substring(where.Index + where.Length) + ")";
            return $"update {from.Groups[1].Value} {alias} set {set}from {statement.Substring(from.Index + from.Length, on.Index - from.Index - from.Length)}{tail}";
        }

        // The first match of pattern at or after start that stands outside any parentheses.
        private static Match TopLevel(string text, string pattern, int start)
        {
            for (Match m = new Regex(pattern, Options).Match(text, start); m.Success; m = m.NextMatch())
            {
                if (text.Substring(0, m.Index).Count(c => c == '(') == text.Substring(0, m.Index).Count(c => c == ')'))
                {
                    return m;
                }
            }
            return null;
        }

        // convert(type, value[, style]) -> cast(value as type)
        private static string Convert(string text)
        {
            Match m = Regex.Match(text, @"\bconvert\s*\(", Options);
            if (!m.Success)
            {
                return text;
            }
            List<int> marks = Arguments(text, m.Index + m.Length);
            if (marks == null || marks.Count < 2)
            {
                return text;
            }
            string type = text.Substring(m.Index + m.Length, marks[0] - m.Index - m.Length).Trim();
            string value = text.Substring(marks[0] + 1, marks[1] - marks[0] - 1).Trim();
            return Convert(text.Substring(0, m.Index) + "cast(" + value + " as " + type + ")" + text.Substring(marks.Last() + 1));
        }
    }
}
