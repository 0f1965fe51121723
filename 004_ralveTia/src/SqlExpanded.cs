using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using _selraLio.Interfaces;

namespace _ralveTia
{
    public static class SqlExpanded
    {
        /// <summary>
        /// Runs the queries side by side and gives their tables in the same order; a failed query
        /// gives an empty table.
        /// </summary>
        public static List<DataTable> RetrieveDataTables(string[] queries, ISqlBase sqlBase)
        {
            Task<DataTable>[] tasks = queries.Select(query => Task.Run(() => sqlBase.RetrieveDataTable(query, out _) ?? new DataTable())).ToArray();
            Task.WaitAll(tasks);
            return tasks.Select(task => task.Result).ToList();
        }
    }
}
