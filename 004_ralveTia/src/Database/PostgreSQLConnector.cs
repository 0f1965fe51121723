using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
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
        // The database of the connection string: its own catalog is left out of three-part names.
        private readonly string database;
        private readonly string connectionString;

        public PostgreSQLConnector(string connectionString = null)
        {
            database = string.IsNullOrEmpty(connectionString) ? null : new NpgsqlConnectionStringBuilder(ToNpgsql(connectionString)).Database;
            this.connectionString = connectionString;
        }

        protected override DbConnection CreateConnection(string connectionString) => new NpgsqlConnection(ToNpgsql(connectionString));

        public override DbCommand NewCommand(string query) => new NpgsqlCommand(Adapt(query, database, string.IsNullOrEmpty(connectionString) ? null : (Func<string, List<string>>)Scripts));

        /// <summary>The scripts that a query gives, read on this thread's connection (SqlBase's own); null when the query fails.</summary>
        private List<string> Scripts(string query)
        {
            var scripts = new List<string>();
            try
            {
                using (var command = new NpgsqlCommand(query, (NpgsqlConnection)NewConnection(connectionString)))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (!reader.IsDBNull(0))
                            scripts.Add(reader.GetString(0));
                    }
                }
            }
            catch (PostgresException)
            {
                return null;
            }
            return scripts;
        }

        public override DbDataAdapter NewDataAdapter(DbCommand command) => new NpgsqlDataAdapter((NpgsqlCommand)command);

        // A table (SQL Server's table type) goes as jsonb: an array of its rows. A text goes untyped, so that
        // PostgreSQL reads it as the column it is compared with or stored in, as SQL Server converts it.
        public override Array NewParameters(List<SqlParameter> parameters) =>
            parameters.Select(p => p.Value is DataTable table
                ? new NpgsqlParameter(p.ParameterName, NpgsqlDbType.Jsonb) { Value = table.ToJson() }
                : p.Value is string text
                ? new NpgsqlParameter(p.ParameterName, NpgsqlDbType.Unknown) { Value = text, Direction = p.Direction }
                : new NpgsqlParameter(p.ParameterName, p.Value ?? DBNull.Value) { Direction = p.Direction }).ToArray();

        // Creation: when the cluster was made (initdb), kept in the high half of its system identifier.
        public override string GetVersionInfoQuery() =>
            @"select split_part(current_setting('server_version'), ' ', 1) as version, '' as level, 'PostgreSQL' as edition,
                     to_char(to_timestamp(system_identifier >> 32), 'YYYY-MM-DD HH24:MI:SS') as creation
              from pg_control_system()";

        // COPY in text form: PostgreSQL reads each value as its column's type; one statement, all or nothing.
        public override void BulkCopy(DbConnection connection, string table, IList<string> columns, DataTable rows)
        {
            using (TextWriter writer = ((NpgsqlConnection)connection).BeginTextImport($"copy {Adapt(table, database)} ({string.Join(", ", columns.Select(c => "\"" + c.ToLowerInvariant() + "\""))}) from stdin"))
            {
                foreach (DataRow row in rows.Rows)
                {
                    writer.Write(string.Join("\t", row.ItemArray.Select(CopyText)) + "\n");
                }
            }
        }

        private static string CopyText(object value)
        {
            switch (value)
            {
                case DBNull _:
                    return "\\N";
                case DateTime date:
                    return date.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
                case bool flag:
                    return flag ? "t" : "f";
                case byte[] bytes:
                    return "\\\\x" + BitConverter.ToString(bytes).Replace("-", "");
            }
            string text = value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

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
        /// #temp, cross/outer apply, dbo names and three-part names (the connected database's catalog
        /// left out, another database's a schema), use database, datediff(day, ...),
        /// convert and T-SQL types in casts, create or alter, exec, sp_rename, identity(s, i),
        /// set identity_insert, dbcc checkident, drop/alter index ... on, clustered indexes,
        /// table_name = x without case, information_schema's type names, a number run into and/or, a recursive with, [with ...] update ... from with
        /// the updated table in its FROM, and delete from t from t join .... With readScripts, SqlBase.ExecuteScripts' loop runs the scripts
        /// that its query gives, each adapted.
        /// </summary>
        public static string Adapt(string query, string database = null, Func<string, List<string>> readScripts = null)
        {
            if (string.IsNullOrEmpty(query))
            {
                return query;
            }
            List<string> kept = new List<string>();
            string text = Mask(query, kept);
            string Restore(string t) => Regex.Replace(t, "\u0001(\\d+)\u0002", m => kept[int.Parse(m.Groups[1].Value)]);

            // declare @sql nvarchar(max); set @sql = '...' exec [catalog.dbo.]sp_executesql @sql: the statement of the string
            Match dynamic = Regex.Match(text, @"^\s*declare\s+(@\w+)\s+n?varchar\s*\(\s*max\s*\)\s*;?\s*set\s+\1\s*=\s*N?\u0001(\d+)\u0002\s*exec(?:ute)?\s+(?:[^\s.]+\.[^\s.]*\.)?sp_executesql\s+\1\s*;?\s*$", Options);
            if (dynamic.Success)
            {
                return Adapt(Unquote(kept, dynamic.Groups[2]), database);
            }
            // SqlBase.ExecuteScripts' cursor loop: each script that its query gives, executed
            Match scripts = Regex.Match(text, @"^\s*declare\s+(@\w+)\s+n?varchar\s*\(\s*max\s*\)\s*declare\s+(\w+)\s+cursor\s+for\s+(.*?)\s*open\s+\2\s+fetch\s+next\s+from\s+\2\s+into\s+\1\s+while\s+@@fetch_status\s*=\s*0\s+begin\s+"
                + @"exec(?:ute)?\s*\(\s*\1\s*\)\s*fetch\s+next\s+from\s+\2\s+into\s+\1\s+end\s+close\s+\2\s+deallocate\s+\2\s*;?\s*$", Options);
            if (scripts.Success)
            {
                string select = Adapt(Restore(scripts.Groups[3].Value), database);
                List<string> read = readScripts?.Invoke(select);
                return read == null
                    ? $"do $script$ declare _script text; begin for _script in {select} loop execute _script; end loop; end $script$"
                    : $"do $script$ begin {string.Concat(read.Select(script => $"execute '{Adapt(script, database).Replace("'", "''")}'; "))}end $script$";
            }

            text = Regex.Replace(text, @"\b(datediff|dateadd|datepart|datename)\s*\(\s*([a-z]+)\s*,", "$1('$2',", Options);
            text = Regex.Replace(text, @"(\bas\s+|\bconvert\s*\(\s*)(n?varchar\s*\(\s*max\s*\)|varbinary\s*\(\s*(?:max|\d+)\s*\)|(?:nvarchar|nchar|ntext|datetime2|datetime|smalldatetime|varbinary|tinyint|uniqueidentifier|bit)\b)",
                m => m.Groups[1].Value + PostgreSQLType(m.Groups[2].Value.ToLowerInvariant()), Options);
            text = Convert(text);
            text = Top(text);
            text = Output(text);
            text = Regex.Replace(text, @"\bcross\s+apply\b", "cross join lateral", Options);
            text = Regex.Replace(text, @"\bcreate\s+or\s+alter\s+(?=view\b|function\b|procedure\b)", "create or replace ", Options);
            // alter view/function/procedure with its definition (as T-SQL redefines one) -> create or replace
            text = Regex.Replace(text, @"\balter\s+(?=(?:view|function|procedure)\b[^;]*?\b(?:as|returns)\b)", "create or replace ", Options);
            text = OuterApply(text);
            // tempdb.dbo.#x and tempdb..#x are the temp table #x itself
            text = Regex.Replace(text, @"(?<![\w"".])(?:tempdb|""tempdb"")\.(?:dbo|""dbo"")?\.(?=#)", "", Options);
            text = Regex.Replace(text, @"\bcreate\s+table\s+(?=#)", "create temp table ", Options);
            text = Regex.Replace(text, @"(?<!\binsert\s+)\binto\s+(?=#)", "into temp ", Options);
            text = Regex.Replace(text, @"(?<![\w""#])(#{1,2}\w+)", m => "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"", Options);
            // exec sp_rename 'old', 'new'[, 'column'] -> alter table old rename [column c] to new
            text = Regex.Replace(text, @"(?<![\w""])exec(?:ute)?\s+sp_rename\s+N?\u0001(\d+)\u0002\s*,\s*N?\u0001(\d+)\u0002\s*(?:,\s*N?\u0001(\d+)\u0002)?", m =>
            {
                string old = Unquote(kept, m.Groups[1]), name = Unquote(kept, m.Groups[2]);
                return m.Groups[3].Success && Unquote(kept, m.Groups[3]).Equals("column", StringComparison.OrdinalIgnoreCase)
                    ? $"alter table {old.Substring(0, old.LastIndexOf('.'))} rename column {old.Substring(old.LastIndexOf('.') + 1)} to {name}"
                    : $"alter table {old} rename to {name}";
            }, Options);
            // a linked server's four-part name: the server is this one ([SQL\zestien].postcodetabel.dbo.mut_pcdata); master.sys. is sys.
            text = Regex.Replace(text, @"(?<![\w"".])(?:\w+|""[^""]+"")\.(?=(?:\w+|""[^""]+"")\.(?:\w+|""[^""]+"")?\.(?:\w|""))", "", Options);
            text = Regex.Replace(text, @"(?<![\w"".])master\.(?=sys\.)", "", Options);
            text = Names(text, database);
            // merge t as a ... when not matched by target: PostgreSQL 15's merge into, when not matched, and its update set without the alias
            text = Regex.Replace(text, @"(^|;)(\s*)merge\s+(?!into\b)", "$1$2merge into ", Options);
            text = Regex.Replace(text, @"\bwhen\s+not\s+matched\s+by\s+target\b", "when not matched", Options);
            text = Regex.Replace(text, @"(\bthen\s+update\s+set\s+)(.*?)(?=\bwhen\b|$)",
                m => m.Groups[1].Value + Regex.Replace(m.Groups[2].Value, @"(^|,)\s*(?:\w+|""[^""]+"")\.(""[^""]+""|\w+)\s*=", "$1 $2 =", Options), Options);
            // a column named analyse (a reserved word here); restore headeronly reads the header of a pg_dump archive (database/30_priviVel.sql)
            text = Regex.Replace(text, @"(?<![\w"".]|(?:^|;)\s*)analyse(?![\w""])", "\"analyse\"", Options);
            text = Regex.Replace(text, @"\brestore\s+headeronly\s+from\s+disk\s*=\s*N?(\u0001\d+\u0002)", "select * from restore_headeronly($1)", Options);
            // alter table t alter column c type [not] null -> ... alter column c type type, alter column c set/drop not null
            text = Regex.Replace(text, @"\balter\s+column\s+(""[^""]+""|\w+)\s+(?!(?:set|drop|type)\b)((?:[^,;()]|\([^)]*\))+?)\s+(not\s+)?null\b",
                m => $"alter column {m.Groups[1].Value} type {m.Groups[2].Value}, alter column {m.Groups[1].Value} {(m.Groups[3].Success ? "set" : "drop")} not null", Options);
            // SQL Server's information_schema.columns gives T-SQL type names (varchar, not "character varying")
            if (Regex.IsMatch(text, @"\binformation_schema\.columns\b", Options))
            {
                text = Regex.Replace(text, @"(?<=\bselect\s+(?:distinct\s+)?|,\s*)data_type(?=\s*(?:,|\bfrom\b))",
                    "(case data_type when 'character varying' then 'varchar' when 'character' then 'char' when 'integer' then 'int' " +
                    "when 'bytea' then 'varbinary' when 'timestamp without time zone' then 'datetime' when 'boolean' then 'bit' " +
                    "when 'double precision' then 'float' when 'numeric' then 'decimal' else data_type end) as data_type", Options);
            }
            // T-SQL takes a number run into the next keyword ("relatieid = 5and lookerid = 0", "berichtid = 7where"), PostgreSQL doesn't
            text = Regex.Replace(text, @"(?<![\w.])(\d+)(?=(?:and|or|where)\b)", "$1 ", Options);
            if (database != null)
            {
                // use database (or use without a name: the code's empty prefix is the connected database)
                text = Regex.Replace(text, $@"(^|;)\s*use(?:\s+{Catalog(database)}(?![\w""])\s*;?|\s*(?:;|$))", "$1", Options);
            }
            // drop index x on t -> drop index x; alter index x on t rebuild -> reindex index x; a [non]clustered index is an index
            text = Regex.Replace(text, @"\bdrop\s+index\s+([\w""]+)\s+on\s+[\w"".]+", "drop index $1", Options);
            text = Regex.Replace(text, @"\balter\s+index\s+([\w""]+)\s+on\s+[\w"".]+\s+rebuild\b", "reindex index $1", Options);
            text = Regex.Replace(text, @"\b(create\s+(?:unique\s+)?)(?:non)?clustered\s+(?=index\b)", "$1", Options);
            text = Regex.Replace(text, @"\bidentity\s*\(\s*(-?\d+)\s*,\s*(-?\d+)\s*\)", "generated by default as identity (start with $1 increment by $2)", Options);
            // identity columns take given values; afterwards they continue after the highest (database/00_functions.sql)
            text = Regex.Replace(text, @"\bset\s+identity_insert\s+([\w"".]+)\s+on\b\s*;?", "", Options);
            text = Regex.Replace(text, @";?\s*\bset\s+identity_insert\s+([\w"".]+)\s+off\b", "; select checkident('$1')", Options);
            text = Regex.Replace(text, @"\bdbcc\s+checkident\s*\(\s*N?\u0001(\d+)\u0002\s*(?:,\s*reseed\s*(,[^)]*)?)?\)", m =>
            {
                int i = int.Parse(m.Groups[1].Value);
                kept[i] = Names(kept[i], database);
                return $"select checkident(\u0001{i}\u0002{m.Groups[2].Value})";
            }, Options);
            // a binary collation of SQL Server (Latin1_General_BIN) is PostgreSQL's "C"
            text = Regex.Replace(text, @"\bcollate\s+\w+_bin2?\b", "collate \"C\"", Options);
            // table_name = 'Name' and the like: SQL Server compares names without case
            text = Regex.Replace(text, @"((?:\b\w+\.)?\b(?:table|view|routine|column)_name)\s*=\s*(@\w+|\u0001\d+\u0002)", "lower($1) = lower($2)", Options);
            text = string.Join(";", text.Split(';').Select(statement =>
            {
                statement = Regex.Replace(statement, @"^\s*with\s+(?!recursive\b)", "with recursive ", Options);
                // delete from t from t [left] join ... where ... -> delete from t where ctid in (select t.ctid from t [left] join ... where ...)
                statement = Regex.Replace(statement, @"^\s*delete\s+from\s+(""[^""]+""|\w+)\s+from\s+\1\b(.*)$",
                    m => $"delete from {m.Groups[1].Value} where ctid in (select {m.Groups[1].Value}.ctid from {m.Groups[1].Value}{m.Groups[2].Value})", Options);
                statement = Regex.Replace(statement, @"^\s*exec(?:ute)?\s+(\w+)\s*(.*?)\s*$", "select $1($2)", Options);
                return UpdateFrom(statement);
            }));

            return Restore(text);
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

        // catalog.dbo.name, catalog..name and catalog.sys/information_schema.name of the connected
        // database (or of an empty catalog, the code's empty prefix): the name alone (sys. and
        // information_schema. kept); dbo.name: name. Another database on the same server is a
        // schema of the same name here (other.dbo.name -> other.name): the schema holds what is
        // to be had (database/80_desktop.sql: the licence database), else PostgreSQL refuses it.
        private static string Names(string text, string database)
        {
            if (database != null)
            {
                text = Regex.Replace(text, $@"(?<![\w"".]){Catalog(database)}\.(?:dbo|""dbo"")?\.(?=[\w""])", "", Options);
                text = Regex.Replace(text, $@"(?:(?<![\w"".]){Catalog(database)}|(?<=[\s,(]))\.(sys|information_schema)\.", "$1.", Options);
            }
            text = Regex.Replace(text, @"(?<![\w"".])(\w+|""[^""]+"")\.(?:dbo|""dbo"")?\.(?=[\w""])", "$1.", Options);
            return Regex.Replace(text, @"(?<![\w"".])(?:dbo|""dbo"")\.(?=[\w""])", "", Options);
        }

        private static string Catalog(string database) => $@"(?:{Regex.Escape(database)}|""{Regex.Escape(database)}"")";

        // The text of the string literal put aside as number group.
        private static string Unquote(List<string> kept, Group group)
        {
            string literal = kept[int.Parse(group.Value)];
            return literal.Substring(1, literal.Length - 2).Replace("''", "'");
        }

        // T-SQL's update ... from takes the updated table from its FROM list (by its alias, or by its
        // name where it stands there once); PostgreSQL joins FROM to it as one more table, so that
        // every row of it would change. The table leaves the FROM list:
        //   [with ...] update a set a.x = ... from t a [inner] join u b on c [joins] [where w]
        //     -> update t a set x = ... from u b [joins] where (c) [and (w)]; likewise update t ... from t [a] ...
        //   update t set ... from t a where w -> update t a set ... where (w)
        //   update t set ... from u [inner] join t [a] on c [joins] [where w] -> update t [a] set ... from u [joins] where (c) [and (w)]
        //   update t set ... from t a left join ... [where w] -> ... from t a left join ... where t.ctid = a.ctid [and (w)]
        private static string UpdateFrom(string statement)
        {
            Match m = Regex.Match(statement, @"^((?:\s*with\b.*?\)\s*)?)\s*update\s+(""[^""]+""|\w+)\s+set\s+", Options);
            Match from = m.Success ? TopLevel(statement, @"\bfrom\b", m.Index + m.Length) : null;
            if (from == null)
            {
                return statement;
            }
            string target = m.Groups[2].Value.Trim('"');
            string set = Regex.Replace(statement.Substring(m.Index + m.Length, from.Index - m.Index - m.Length), @"(^|,)\s*(?:\w+|""[^""]+"")\.(\w+)\s*=", "$1 $2 =", Options);
            string list = statement.Substring(from.Index + from.Length);
            List<string> conditions = new List<string>();
            Match where = TopLevel(list, @"\bwhere\b", 0);
            if (where != null)
            {
                conditions.Add("(" + list.Substring(where.Index + where.Length).Trim() + ")");
                list = list.Substring(0, where.Index);
            }
            const string item = @"(""[^""]+""|\w+)(?:\s+(?:as\s+)?(?!(?:on|inner|left|right|full|cross|outer|join)\b)(\w+))?\s*";
            bool Own(Match x) => x.Groups[x.Groups[2].Success ? 2 : 1].Value.Trim('"').Equals(target, StringComparison.OrdinalIgnoreCase)
                || x.Groups[1].Value.Trim('"').Equals(target, StringComparison.OrdinalIgnoreCase);
            Match own = Regex.Match(list, @"^\s*" + item, Options);
            bool first = own.Success && Own(own), joined = !first;
            if (first)
            {
                list = list.Substring(own.Length);
                if (Regex.IsMatch(list, @"^left\s+(?:outer\s+)?join\b", Options) && own.Groups[2].Success)
                {
                    conditions.Insert(0, $"{own.Groups[1].Value}.ctid = {own.Groups[2].Value}.ctid");
                    return $"{m.Groups[1].Value}update {own.Groups[1].Value} set {set}from {own.Value}{list} where {string.Join(" and ", conditions)}";
                }
                Match next = Regex.Match(list, @"^(?:,|(inner\s+)?join\s+|$)", Options);
                if (!next.Success)
                {
                    return statement;
                }
                list = list.Substring(next.Length);
                // the joined table comes first now, its ON condition goes to the WHERE clause
                joined = next.Length > 1;
            }
            else
            {
                string pattern = @"\b(?:inner\s+)?join\s+" + item + @"(?=on\b)";
                for (own = TopLevel(list, pattern, 0); own != null && !Own(own); own = TopLevel(list, pattern, own.Index + 1))
                {
                }
                if (own == null)
                {
                    return statement;
                }
            }
            if (joined)
            {
                Match on = TopLevel(list, @"\bon\b", first ? 0 : own.Index + own.Length);
                if (on == null)
                {
                    return statement;
                }
                int end = TopLevel(list, @"\b(?:(?:inner|left|right|full|cross)\s+)?(?:outer\s+)?join\b", on.Index + on.Length)?.Index ?? list.Length;
                conditions.Insert(0, "(" + list.Substring(on.Index + on.Length, end - on.Index - on.Length).Trim() + ")");
                list = list.Substring(0, first ? on.Index : own.Index) + " " + list.Substring(end);
            }
            return $"{m.Groups[1].Value}update {own.Groups[1].Value} {own.Groups[2].Value} set {set}"
                + (list.Trim() == "" ? "" : "from " + list.Trim() + " ") + (conditions.Count == 0 ? "" : "where " + string.Join(" and ", conditions));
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
