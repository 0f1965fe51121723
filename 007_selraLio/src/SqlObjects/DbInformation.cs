/*
 * Row shapes for database metadata queries: DatabaseField describes one column of a table and
 * DatabaseObject one named database object, each property bound by its Column attribute.
 */
using _selraLio.Attributes;

namespace _selraLio.SqlObjects
{
    public class DatabaseField
    {
        [Column("catalog")]
        public string Catalog { get; set; }
        [Column("tablename")]
        public string TableName { get; set; }
        [Column("fieldname")]
        public string FieldName { get; set; }
        [Column("ordinal_position")]
        public int OrdinalPosition { get; set; }
        [Column("column_default")]
        public string ColumnDefault { get; set; }
        /// <summary>
        /// IsNullable is kept as text and IsIdentity as an int rather than bool, so callers compare
        /// the raw values.
        /// </summary>
        [Column("is_nullable")]
        public string IsNullable { get; set; }
        [Column("data_type")]
        public string DataType { get; set; }
        [Column("length")]
        public int Length { get; set; }
        [Column("isidentity")]
        public int IsIdentity { get; set; }
    }

    /// <summary>
    /// Declares no members and is internal to the assembly.
    /// </summary>
    internal class DatabaseIndex
    {

    }

    public class DatabaseObject
    {
        [Column("id")]
        public int id { get; set; }
        [Column("catalog")]
        public string catalog { get; set; }
        [Column("objectname")]
        public string objectname { get; set; }
        [Column("xtype")]
        public string xtype { get; set; }
        [Column("rechtSchema")]
        public string rechtSchema { get; set; }
        [Column("objecttype")]
        public int objecttype { get; set; }
    }
}
