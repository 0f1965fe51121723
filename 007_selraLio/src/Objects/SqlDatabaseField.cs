/*
 * Describes one database field: its id, sequence number, name, type text, a not-null flag held as
 * an int, and its default value.
 */
using System;

namespace _selraLio.Objects
{
    public class SqlDatabaseField
    {
        public int Id { get; set; }

        public int Volgnr { get; set; }

        public string Veld { get; set; }

        public string Type { get; set; }

        public int NotNull { get; set; }

        public string DefaultValue { get; set; }
    }
}
