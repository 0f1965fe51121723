/*
 * Keeps one static Npgsql connection shared by every caller and runs SQL text on it. Setting
 * ConnectionString opens the connection, so it must be set before any query method is called.
 * RetrieveData reads rows into column-name dictionaries, RetrieveScalar builds on it, and
 * RetrieveDataTable fills a DataSet through an adapter.
 */
using _elmeVik;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;

namespace _ralveTia
{
    public static class PgCore
    {
        private static string conString;

        /// <summary>
        /// Gets or sets the <see cref="NpgsqlConnection"/>  
        /// </summary>
        private static NpgsqlConnection Connection { get; set; }

        public static string ConnectionString
        {
            get { return conString; }
            set
            {
                Logger.Info("Open database with connectionstring.");
                Connection = new NpgsqlConnection(value);
                // With no user name given, a UID of the form user@DOMAIN from the environment is
                // appended, with a ";" separator only when the text is non-empty and lacks a
                // trailing one, so "Host=db" becomes "Host=db;UID=user@DOMAIN;".
                if (string.IsNullOrEmpty(Connection.UserName))
                {
                    var current = Connection.ConnectionString ?? string.Empty;
                    var separator = current.Length == 0 || current.EndsWith(";") ? string.Empty : ";";
                    Connection.ConnectionString = current + separator + $@"UID={Environment.UserName}@{Environment.UserDomainName};";
                }
                Connection.Open();
                // Stored only after Open returns, so an open that throws leaves the getter
                // returning the earlier value.
                conString = value;
            }
        }
        
        /// <summary>
        /// Executes the given query.
        /// </summary>
        public static int ExecuteQuery(string query)
        {
            using (var cmd = new NpgsqlCommand(query, Connection))
            {
                // Returns the row count reported by ExecuteNonQuery.
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Executes the given query an returns the rows as column name to value dictionaries.
        /// </summary>        
        public static List<Dictionary<string, object>> RetrieveData(string query)
        {
            var results = new List<Dictionary<string, object>>();

            using (var cmd = new NpgsqlCommand(query, Connection))
            {
                using (var reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            var dictionary = new Dictionary<string, object>();
                            results.Add(dictionary);

                            // Dictionary.Add throws if the result has two columns with the same
                            // name.
                            for (int i = 0; i < reader.FieldCount; i++)
                                dictionary.Add(reader.GetName(i), reader.GetValue(i));
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Executes the given query an returns the scalar result.
        /// </summary>        
        public static object RetrieveScalar(string query)
        {
            var results = RetrieveData(query);
            
            var firstRow = results?.FirstOrDefault();
            if (firstRow == null)
                return null;

            // Takes the first entry of the first row; a row with no columns yields the default
            // pair, so null is returned.
            return firstRow.FirstOrDefault().Value;            
        }

        /// <summary>
        /// Executes the given query an returns a <see cref="DataTable"/>.
        /// </summary> 
        public static DataTable RetrieveDataTable(string query)
        {
            using (var cmd = new NpgsqlCommand(query, Connection))
            {
                var ds = new DataSet();

                using (var dap = new NpgsqlDataAdapter(cmd))
                {
                    dap.Fill(ds);
                }

                // Only the first result table is returned; later result sets from the query are
                // dropped.
                return ds.Tables[0];
            }
        }        
    }
}
