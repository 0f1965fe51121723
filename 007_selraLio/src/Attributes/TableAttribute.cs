using System;
using System.Linq;

namespace _selraLio.Attributes
{
    /// <summary>
    /// Defines the mapping from a C# type to a database table.
    /// Can be combined with 'Column' attribute to define a mapping from a field or property to a database column/key.
    /// </summary>
    public class TableAttribute : Attribute
    {
        /// <summary>
        /// The name of the mapped table in the database.
        /// </summary>
        public string Table { get; private set; }

        /// <summary>
        /// Other mapped tables which are to be joined with this table.
        /// </summary>
        public string[] Joins { get; private set; }

        /// <summary>
        /// Joins are put together with single spaces, so each entry must be a complete join clause.
        /// With no joins this gives an empty string, never null.
        /// </summary>
        public string JoinString { get => Joins != null? String.Join(" ", Joins) : ""; }

        /// <summary>
        /// The TableAttribute constructor, defining its name and optional joins.
        /// </summary>
        /// <param name="table"></param>
        public TableAttribute(string table, string[] joins = null)
        {
            Table = table;
            Joins = joins;
        }

        /// <summary>
        /// Looks only at the type itself and not its base classes. Returns null when the type is
        /// not mapped.
        /// </summary>
        public static TableAttribute GetAttribute(Type info)
        {
            var attributies = info.GetCustomAttributes(typeof(TableAttribute), false);
            if (attributies.Length == 0) return null;
            else return (TableAttribute)attributies[0];
        }
    }
}
