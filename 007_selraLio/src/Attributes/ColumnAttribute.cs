using System;
using System.Reflection;

namespace _selraLio.Attributes
{
    /// <summary>
    /// Maps a property to a database column by name; Type stays null unless passed, so callers must
    /// handle a missing type.
    /// </summary>
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// The name of the mapped column in the database.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The type of the value of the mapped column in the database. Will be inferred if not supplied.
        /// </summary>
        public Type Type { get; private set; }

        /// <summary>
        /// The ColumnAttribute constructor, defining its name and possibly its Type.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public ColumnAttribute(string name, Type type = null)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Unlike GetAttribute, this uses the generic extension, which by default also looks at
        /// inherited members.
        /// </summary>
        public static bool HasAttribute (System.Reflection.PropertyInfo info)
        {
            return info.GetCustomAttribute<ColumnAttribute>() != null;
        }

        public static ColumnAttribute GetAttribute(System.Reflection.PropertyInfo info)
        {
            var attributies = info.GetCustomAttributes(typeof(ColumnAttribute), false);
            if (attributies.Length == 0) return null;
            else return (ColumnAttribute)attributies[0];
        }
    }
}
