using System;
using System.Linq;
using System.Reflection;

namespace _selraLio
{
    /// <summary>
    /// Conversions of objects to script (COM) values that ComDictionary uses.
    /// </summary>
    public static class ExtensionMethodsCom
    {
        /// <summary>
        /// The value as scripts get it, through the shared Utilities (see
        /// Utilities.ConvertToComValue); unchanged while no Utilities has been created.
        /// </summary>
        public static object ConvertToComValue(this object value)
        {
            return Utilities.Utility == null ? value : Utilities.Utility.ConvertToComValue(value, null);
        }

        /// <summary>
        /// The object's public readable properties as a ComDictionary, without the named ones (names
        /// ignore case). Null gives an empty ComDictionary.
        /// </summary>
        public static ComDictionary FromObject(this object obj, params string[] excludeProperties)
        {
            var result = new ComDictionary();
            if (obj == null)
            {
                return result;
            }
            foreach (var property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !excludeProperties.Contains(p.Name, StringComparer.OrdinalIgnoreCase)))
            {
                result[property.Name] = property.GetValue(obj);
            }
            return result;
        }
    }
}
