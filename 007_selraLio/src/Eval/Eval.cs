/*
 * Finds methods at run time and invokes them by name. On first use, it fills a registry by
 * scanning DLLs beside the executable whose names start with 2. It takes each public
 * EvalMethod-marked method on each EvalClass-marked type. The text overload of Call splits an
 * expression like Foo('a', 3) into a name and arguments. It then passes them to the array
 * overload, which pads absent trailing arguments and creates a fresh instance for non-static
 * methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _selraLio.Eval
{
    public class Eval
    {
        /// <summary>
        /// Keys are stored lowercased and compared ignoring case, so a lookup in any casing finds
        /// the same entry. An empty dictionary counts as not yet loaded.
        /// </summary>
        public static Dictionary<string, EvalMethodInfo> EvalMethods { get; } =
            new Dictionary<string, EvalMethodInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keeps the declaring type together with the method, so an instance method can be called
        /// on a new object of that type.
        /// </summary>
        public struct EvalMethodInfo
        {
            public TypeInfo ClassTypeInfo;
            public MethodInfo MethodInfo;
        }

        private static void LoadMethods()
        {
            var exePath = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            // Only top-level files matching 2*.dll are scanned; subfolders are not searched.
            var files = Directory.GetFiles(exePath, "2*.dll");
            foreach (var file in files)
            {
                // A file that isn't a loadable assembly, or whose types fail to load, is skipped;
                // any other exception leaves this method.
                try
                {
                    var assembly = Assembly.LoadFile(file);
                    foreach (var typeInfo in assembly.DefinedTypes
                                 .Where(t => t.GetCustomAttribute<EvalClassAttribute>() != null))
                    {
                        foreach (var methodInfo in typeInfo.GetMethods()
                                     .Where(m => m.GetCustomAttribute<EvalMethodAttribute>() != null))
                        {
                            var key = methodInfo.Name;
                            // A non-empty MethodName on the attribute overrides the method's own
                            // name, so Testmethod below registers as statictestmethod.
                            if (!string.IsNullOrEmpty(methodInfo.GetCustomAttribute<EvalMethodAttribute>().MethodName))
                            {
                                key = methodInfo.GetCustomAttribute<EvalMethodAttribute>().MethodName;
                            }

                            // If a second method has the same key in any casing, Add throws an
                            // ArgumentException, and neither catch below handles it.
                            EvalMethods.Add(key.ToLower(), new EvalMethodInfo
                            {
                                MethodInfo = methodInfo,
                                ClassTypeInfo = typeInfo
                            });
                        }
                    }
                }
                catch (BadImageFormatException)
                {
                    //ignored
                }
                catch (ReflectionTypeLoadException)
                {
                    //ignored
                }
            }
        }

        public static bool MethodExists(string methodName)
        {
            // The lock lets only one caller run the scan. If the scan finds nothing, every later
            // call scans again.
            lock (EvalMethods)
            {
                if (EvalMethods.Count == 0)
                {
                    LoadMethods();
                }
            }

            return EvalMethods.ContainsKey(methodName);
        }

        [Obsolete]
        public static object Call(string methodName, ISqlBase sqlBase, VelraVexSession velravexSession, params object[] parameters)
        {
            lock (EvalMethods)
            {
                if (EvalMethods.Count == 0)
                {
                    LoadMethods();
                }
            }

            methodName = methodName.ToLower();
            if (!EvalMethods.ContainsKey(methodName))
            {
                // An unknown name fails with MissingMethodException.
                throw new MissingMethodException($"Unknown Eval method '{methodName}'");
            }

            var def = EvalMethods[methodName];
            if (def.MethodInfo.IsStatic)
            {
                return def.MethodInfo.Invoke(null, AppendOptionalParameters(def.MethodInfo, parameters));
            }

            // Instance methods need a constructor on the marked class that takes (ISqlBase,
            // VelraVexSession); a new instance is created for every call.
            var instance = Activator.CreateInstance(def.ClassTypeInfo, sqlBase, velravexSession);
            return def.MethodInfo.Invoke(instance, AppendOptionalParameters(def.MethodInfo, parameters));
        }

        private static object[] AppendOptionalParameters(MethodInfo methodInfo, object[] parameters)
        {
            // Pads the argument list with Type.Missing so reflection uses the declared defaults.
            // For example, TestMethodOptionalParameter given only "abc" becomes ["abc", Missing]
            // and returns abc-NotSet.
            if (methodInfo.GetParameters().Length > parameters.Length)
            {
                var list = parameters.ToList();
                while (list.Count() < methodInfo.GetParameters().Length)
                {
                    list.Add(Type.Missing);
                }

                return list.ToArray();
            }

            return parameters;
        }

        [Obsolete]
        public static object Call(string methodNameAndParameters, ISqlBase sqlBase, VelraVexSession velravexSession)
        {
            // The name is everything before the first parenthesis, and the argument text runs to
            // the last closing parenthesis, with an optional trailing semicolon; "Foo('a', 3);"
            // yields Foo and 'a', 3.
            Match methodMatch = Regex.Match(methodNameAndParameters, @"^\s*(\b[^()]+)\s*\((.*)\)\s*;?\s*$");
            if (methodMatch.Success && methodMatch.Groups.Count == 3)
            {
                string methodName = methodMatch.Groups[1].Value.Trim();
                // Each argument is a quoted string or a run without commas. Quoted values lose
                // their quotes, values passing IsDecimal become int, and anything else throws.
                // Empty parentheses give an empty array.
                object[] parameters = Regex
                    .Matches(methodMatch.Groups[2].Value, @"\s*(\"".*?\""|'.*?'|[^,]+)\s*").Cast<Match>()
                    .Select(m => m.Groups[1].Value).Select(p => {
                        if (p.StartsWith("\"")) return p.Trim('\"');
                        if (p.StartsWith("'")) return p.Trim('\'');
                        if (p.IsDecimal()) return (object)int.Parse(p);
                        throw new ArgumentException($"Unable to determine type of parameter '{p}'");
                    })
                    .ToArray();
                return Call(methodName, sqlBase, velravexSession, parameters);
            }

            // Text that doesn't have the form name(arguments) is rejected here.
            throw new ArgumentException($"Unable to determine MethodName from '{methodNameAndParameters}'.");
        }

        #region Sample Methods

        [EvalMethod]
        public string InstanceTestMethod(string input, int x)
        {
            return $"{input}-{x}";
        }

        [EvalMethod("StaticTestMethod")]
        public static string Testmethod(string input)
        {
            return input.ToUpper();
        }

        [EvalMethod]
        public static string TestMethodOptionalParameter(string input, string option = "NotSet")
        {
            return input + "-" + option;
        }

        #endregion
    }

}
