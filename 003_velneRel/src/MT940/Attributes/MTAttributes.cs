/*
 * Attributes that bind properties to MT940 field keys and description keys, with reflection
 * helpers to read them.
 */
using System;
using System.Linq;
using System.Reflection;

namespace _velneRel.MT940.Attributes
{
    public class MTDescriptionField : Attribute
    {
        public string FieldKey { get; private set; }

        public MTDescriptionField(string key)
        {
            FieldKey = key;
        }

        /// <summary>
        /// Returns null for an unmarked property.
        /// </summary>
        public static string GetKey(PropertyInfo info) => info.GetCustomAttribute<MTDescriptionField>()?.FieldKey;
    }


    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class MTKeyAttribute : Attribute
    {
        public string Key { get; private set; }
        public MTKeyAttribute(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Returns an empty string rather than null when the attribute is absent. When a property
        /// has more than one MTKey, GetCustomAttribute throws AmbiguousMatchException, so use
        /// GetAttributes for such properties.
        /// </summary>
        public static string GetKey(PropertyInfo info)
        {
            var attrib = info.GetCustomAttribute<MTKeyAttribute>();
            if (attrib == null) return "";
            return attrib.Key;
        }

        /// <summary>
        /// True when at least one MTKey is present.
        /// </summary>
        public static bool HasAttributes(PropertyInfo info)
        {
            return info.GetCustomAttributes<MTKeyAttribute>().Any();
        }

        public static MTKeyAttribute GetAttribute(PropertyInfo info) => info.GetCustomAttribute<MTKeyAttribute>();

        public static MTKeyAttribute[] GetAttributes(PropertyInfo info) => info.GetCustomAttributes<MTKeyAttribute>().ToArray();
    }
}
