/*
 * Builds per-type lookup tables of methods and properties by name and caches them for the whole
 * process, locking each cache dictionary while it is read or filled. GetMethods and GetProperties
 * fill a type's entry on the first cached call and return that same dictionary afterwards.
 * FillProperties uses the property table to build an object from string pairs.
 */
using _selraLio.Eval;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace _selraLio.Reflection {
    public static class VelravexReflection {
        public static Dictionary<Type, Dictionary<string, CachedMethodInfo>> CachedMethods { get; } = new Dictionary<Type, Dictionary<string, CachedMethodInfo>>();
        public static Dictionary<string, CachedMethodInfo> GetMethods<T>(BindingFlags flags = BindingFlags.Default) {
            return GetMethods(typeof(T), flags);
        }

        /// <summary>
        /// The uncached path ignores flags, keeps special-name methods and keys by plain method
        /// name. With overloads, only the first method reflection returns is kept.
        /// </summary>
        public static Dictionary<string, CachedMethodInfo> GetMethods(Type type, BindingFlags flags = BindingFlags.Default, bool cached = true) {
            if (!cached) {
                var methods = type.GetMethods();
                var dictionary = new Dictionary<string, CachedMethodInfo>();
                foreach (var method in methods) {
                    if (!dictionary.ContainsKey(method.Name)) {
                        dictionary.Add(method.Name, new CachedMethodInfo(method));
                    }
                }
                return dictionary;
            }
            lock (CachedMethods) {
                // The cache is keyed by type alone, so the flags of the first call for a type
                // decide its entry; later calls with other flags get that same dictionary.
                if (!CachedMethods.ContainsKey(type)) {
                    var infos = new Dictionary<string, CachedMethodInfo>();

                    List<MethodInfo> list = null;
                    if (flags == BindingFlags.Default) {
                        // IsSpecialName drops property and event accessors and operator methods,
                        // leaving ordinary methods.
                        list = type.GetMethods().Where(x => !x.IsSpecialName).ToList();
                    } else {
                        list = type.GetMethods(flags).Where(x => !x.IsSpecialName).ToList();
                    }
                    
                    list.ForEach(x => {
                        EvalMethodAttribute att = x.GetCustomAttribute<EvalMethodAttribute>();
                        // An EvalMethodAttribute with a method name replaces the key, so the
                        // method is found under that name instead of its own. When two methods
                        // share a key, the first one wins.
                        string methodName = att?.MethodName ?? x.Name;
                        if (!infos.ContainsKey(methodName)) {
                            infos.Add(methodName, new CachedMethodInfo(x));
                        }
                    });
                    CachedMethods.Add(type, infos);
                }
                return CachedMethods[type];
            }
        }

        public static Dictionary<Type, Dictionary<string, PropertyInfo>> CachedProperties { get; } = new Dictionary<Type, Dictionary<string, PropertyInfo>>();
        public static Dictionary<string, PropertyInfo> GetProperties<T>(BindingFlags flags = BindingFlags.Default) {
            return GetProperties(typeof(T), flags);
        }

        public static Dictionary<string, PropertyInfo> GetProperties(Type type, BindingFlags flags = BindingFlags.Default, bool cached = true) {
            if (!cached) {
                return type.GetProperties().ToDictionary(x => x.Name, x => x);
            }
            lock (CachedProperties) {
                if (!CachedProperties.ContainsKey(type)) {
                    if (flags == BindingFlags.Default)
                        CachedProperties.Add(type, type.GetProperties().ToDictionary(x => x.Name, x => x));
                    else
                        CachedProperties.Add(type, type.GetProperties(flags).ToDictionary(x => x.Name, x => x));
                }
                return CachedProperties[type];
            }
        }

        /// <summary>
        /// Uses only keys that exactly match a public property name, converting each value from
        /// text to the property type, and ignores other keys. For example, {"Width":"10"} sets an
        /// int Width to 10.
        /// </summary>
        public static T FillProperties<T>(Dictionary<string, string> dictionary, string name = "") where T : class, new() {
            var instance = new T();
            var properties = GetProperties<T>(BindingFlags.Default);//will only return public properties
            foreach (var row in dictionary) {
                if (properties.ContainsKey(row.Key)) {
                    properties[row.Key].SetValue(instance, Utilities.Utility.ConvertToNetValue(row.Value, properties[row.Key].PropertyType));
                }
            }
            // A non-empty name is written to a property called exactly "name", overriding any
            // value the dictionary gave it.
            if (!string.IsNullOrEmpty(name) && properties.ContainsKey("name")) {
                properties["name"].SetValue(instance, name);
            }
            return instance;
        }
    }
}
