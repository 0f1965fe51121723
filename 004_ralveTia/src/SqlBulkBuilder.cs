using System;
using System.Collections.Generic;
using _selraLio.Interfaces;

namespace _ralveTia
{
    /// <summary>
    /// Collects value rows, "(1, 'a')", behind a head such as "insert into t (a, b) values" or
    /// "update t set ... from t inner join (select ... from (values" and executes them as one
    /// statement per batch: head, the rows joined by commas, Footer. A batch holds at most 1000
    /// rows, SQL Server's limit for one VALUES list; Flush executes the rows collected so far, and
    /// Dispose the last ones.
    /// </summary>
    public class SqlBulkBuilder : IDisposable
    {
        private const int BatchSize = 1000;
        private readonly List<string> records = new List<string>();
        private readonly string header;
        private readonly ISqlBase sqlBase;
        private readonly string preQuery;

        /// <summary>
        /// Closes what the head opened, e.g. ") vb(id, bedrag)) vb on t.id = vb.id".
        /// </summary>
        public string Footer { get; set; } = "";

        /// <summary>
        /// Rows waiting for the next batch.
        /// </summary>
        public int Count => records.Count;

        /// <param name="preQuery">SQL executed with each batch, before it; empty for none.</param>
        public SqlBulkBuilder(string header, ISqlBase sqlBase, string preQuery = "")
        {
            this.header = header;
            this.sqlBase = sqlBase;
            this.preQuery = preQuery;
        }

        public void AddRecord(string record)
        {
            records.Add(record);
            if (records.Count >= BatchSize)
            {
                Flush();
            }
        }

        /// <summary>
        /// Executes the collected rows; gives ExecuteQuery's result, 0 when there were none.
        /// </summary>
        public int Flush()
        {
            if (records.Count == 0)
            {
                return 0;
            }
            string query = (string.IsNullOrWhiteSpace(preQuery) ? "" : preQuery + "\r\n") + header + " " + string.Join(",\r\n", records) + " " + Footer;
            records.Clear();
            return sqlBase.ExecuteQuery(query, "SqlBulkBuilder");
        }

        public void Dispose()
        {
            Flush();
        }
    }
}
