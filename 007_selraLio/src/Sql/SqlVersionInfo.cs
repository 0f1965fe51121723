/*
 * Describes how a type's properties map to columns, and holds server version details.
 * PropertyColumn takes the column name and type from a ColumnAttribute, falling back to the
 * property's own name and type, and GetCollumns builds a case-insensitive name-to-column map for a
 * whole type.
 */
using _selraLio.Enums;
using System;
using System.Reflection;

namespace _selraLio.Sql
{
    public class PropertyColumn
    {
        public System.Reflection.PropertyInfo Info { get; private set; }
        public string Name { get; set; }
        public Type Type { get; set; }
        public string ForeignKey { get; set; }
        public RelationType RelationType { get; set; }
        
        public PropertyColumn(System.Reflection.PropertyInfo info)
        {
            Info = info;
            var column = Attributes.ColumnAttribute.GetAttribute(info);
            if(column != null)
            {
                Name = column.Name;
                Type = column.Type;
            }

            if (Name == null)
                Name = info.Name;

            if (Type == null)
                Type = info.PropertyType;
            
            // A non-empty foreign key from RelationListAttribute marks the property as an EonN
            // relation; otherwise RelationType keeps its default.
            var foreignKey = Attributes.RelationListAttribute.GetForeignKey(info);
            if (!string.IsNullOrEmpty(foreignKey))
            {
                ForeignKey = foreignKey;
                RelationType = RelationType.EonN;
            }
                
        }

        public void SetValue(object instance, object val)
        {
            Info.SetValue(instance, val, null);
        }
        public static System.Collections.Generic.Dictionary<string, PropertyColumn> GetCollumns<T>()
        {
            return GetCollumns(typeof(T));
        }

        public static System.Collections.Generic.Dictionary<string, PropertyColumn> GetCollumns(Type type)
        {
            // OrdinalIgnoreCase lets a lookup of GEBRUIKERID find the property keyed gebruikerid.
            var props = new System.Collections.Generic.Dictionary<string, PropertyColumn>(System.StringComparer.OrdinalIgnoreCase);

            foreach (var info in type.GetProperties())
            {
                var column = info.GetCustomAttribute<Attributes.ColumnAttribute>();
                var prop = new PropertyColumn(info);

                // Two properties resolving to the same name, ignoring case, make Add throw
                // ArgumentException.
                props.Add(column?.Name ?? prop.Name, prop);
            }                
            return props;
        }

    }

    /// <summary>
    /// Four text values of a server's version; nothing here parses them.
    /// </summary>
    public class SqlVersionInfo
    {
        public
            string Version { get; set; }
        public
            string Level { get; set; }
        public
            string Edition { get; set; }
        public
            string Creation { get; set; }
    }

}
