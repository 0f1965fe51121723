/*
 * Wraps any .NET object for COM callers and exposes its properties and methods by name through
 * reflection. Each constructor fills two lookup tables from VelravexReflection: one for
 * properties, keyed by lowercased name, and one for methods, keyed as returned. Get, Set and the
 * call methods look a member up in these tables and run it against Instance. Values pass through
 * Utilities, which converts them between COM and .NET forms in both directions. Instance may be
 * null; the tables then describe a given type or are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using _selraLio.General;
using _selraLio.Reflection;

namespace _selraLio
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IComObject))]
    public class ComObject : IComObject
    {
        /// <summary>
        /// Converts every value that crosses the COM boundary: property reads and writes, method
        /// arguments and method results.
        /// </summary>
        private readonly Utilities Utility;

        /// <summary>
        /// For the DLL scripts, this is used to determine if the object is null. This is needed for some reason.
        /// </summary>
        public bool IsNothing
        {
            // True when the object was built from a null object or by the type-only constructor,
            // or after Instance has been set to null.
            get => Instance == null;
        }

        public object Instance { get; set; }
        public Type InstanceType { get; set; }

        public string TypeName
        {
            get => InstanceType.Name;
        }

        /// <summary>
        /// Keys are lowercased, so property lookups ignore case. Two properties whose names differ
        /// only in case make ToDictionary throw ArgumentException during construction.
        /// </summary>
        Dictionary<string, PropertyInfo> Properties { get; set; }
        /// <summary>
        /// Method lookups use the name exactly as given. Properties, by contrast, are matched after
        /// lowercasing.
        /// </summary>
        Dictionary<string, CachedMethodInfo> Methods { get; set; }

        public ComObject(Utilities utilities)
        {
            Utility = utilities;
        }

        /// <summary>
        /// Use this if the object is null.
        /// </summary>
        public ComObject(Utilities utilities, Type type = null)
            : this(utilities)
        {
            // With no type given, the wrapper describes its own ComObject type, so the tables list
            // ComObject's members.
            InstanceType = type ?? GetType();
            Instance = null;
            Properties = VelravexReflection.GetProperties(InstanceType).ToDictionary(t => t.Key.ToLower(), v => v.Value);
            Methods = VelravexReflection.GetMethods(InstanceType);
        }

        /// <summary>
        /// Is also used to create extra references to an existing object.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="useCache"></param>
        public ComObject(Utilities utilities, object obj, bool useCache = true)
            : this(utilities)
        {
            // A null object gets empty tables, so every later lookup reports a missing member.
            if (obj != null)
            {
                Instance = obj;
                InstanceType = obj.GetType();
                Properties = VelravexReflection.GetProperties(InstanceType, BindingFlags.Default, useCache).ToDictionary(t => t.Key.ToLower(), v => v.Value);
                Methods = VelravexReflection.GetMethods(InstanceType, BindingFlags.Default, useCache);
            }
            else
            {
                Properties = new Dictionary<string, PropertyInfo>().ToDictionary(t => t.Key.ToLower(), v => v.Value);
                Methods = new Dictionary<string, CachedMethodInfo>();
            }
        }


        public object Get(string propName)
        {
            // A missing property returns null here, whereas Set, IsNull and the type queries throw
            // ArgumentException.
            if (!Properties.ContainsKey(propName.ToLower()))
            {
                return null;
            }

            try
            {
                return Utility.ConvertToComValue(Properties[propName.ToLower()].GetValue(Instance), null);
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps exceptions thrown by the getter; the getter's own exception is
                // rethrown so COM callers see it directly.
                throw ex.InnerException;
            }
        }

        public void Set(string propName, object value)
        {
            if (!Properties.ContainsKey(propName.ToLower()))
            {
                throw new ArgumentException($"Property {propName} does not exist");
            }

            // The incoming COM value is converted to the property's declared type before it is
            // assigned.
            Properties[propName.ToLower()].SetValue(Instance, Utility.ConvertToNetValue(value, Properties[propName.ToLower()].PropertyType));
        }

        public bool IsNull(string propName)
        {
            if (!Properties.ContainsKey(propName.ToLower()))
            {
                throw new ArgumentException($"Property {propName} does not exist");
            }

            // Reads the raw .NET value without COM conversion, so the result reflects the property
            // itself rather than its converted form.
            object test = Properties[propName.ToLower()].GetValue(Instance);
            return test == null ? true : false;
        }


        #region selraLio functions
        public string[] GetProperties()
        {
            return Properties.Select(x => x.Key).ToArray();
        }

        public string GetPropertiesAsString()
        {
            return "RuntimeType:" + Instance.GetType().Name + " - " + String.Join(", ", Properties.Select(x => x.Key).ToArray());
        }

        public string GetMethodsAsString()
        {
            return "RuntimeType:" + Instance.GetType().Name + " - " + String.Join(", \n", Methods.Select(x => x.Key + "(" + String.Join(", ", x.Value.Parameters.Select(y => $"{y.ParameterType.Name} {y.Name}").ToArray()) + ")"));
        }

        public string GetPropertyType(string propertyName)
        {
            if (!Properties.ContainsKey(propertyName.ToLower()))
            {
                throw new ArgumentException($"Property {propertyName} does not exist");
            }

            return Properties[propertyName.ToLower()].PropertyType.Name;
        }

        public string GetConversionType(string propertyName)
        {
            if (!Properties.ContainsKey(propertyName.ToLower()))
            {
                throw new ArgumentException($"Property {propertyName} does not exist");
            }

            // Gives the runtime type name of the value after COM conversion, or null when the
            // converted value is null. The check above makes a missing property throw here instead
            // of reaching Get, which would return null.
            return Get(propertyName)?.GetType().Name;
        }

        /// <summary>
        /// Arguments come from a ComDictionary and are matched to the method's parameters by
        /// ConvertParameters; a null dictionary means no arguments.
        /// </summary>
        public object DictionaryCall(string name, ComDictionary parameters)
        {
            if (!Methods.ContainsKey(name))
            {
                throw new ArgumentException($"Method {name} does not exist");
            }

            var method = Methods[name];

            object[] val;

            if (parameters != null)
            {
                val = Utility.ConvertParameters(method.Parameters, parameters);
            }
            else
            {
                val = new object[0];
            }

            object result = null;
            try
            {
                result = method.Call(Instance, val);
            }
            catch (Exception ex)
            {
                // Unwraps the reflection exception; an exception with no inner one is rethrown
                // as is.
                if (ex.InnerException == null)
                {
                    throw;
                }
                throw ex.InnerException;
            }

            return Utility.ConvertToComValue(result, null);
        }

        public object Call(string name, object ps)
        {
            // ps must be an object array or null; any other value makes this cast throw
            // InvalidCastException before the method lookup.
            object[] array = (object[])ps;

            if (!Methods.ContainsKey(name))
            {
                throw new ArgumentException($"Method {name} does not exist");
            }

            var method = Methods[name];

            object[] val;

            if (array != null)
            {
                val = Utility.ConvertParameters(method.Parameters, array);
            }
            else
            {
                val = new object[0];
            }

            object result;

            // Unlike DictionaryCall, this method does not unwrap exceptions raised by the call.
            result = method.Call(Instance, val);

            return Utility.ConvertToComValue(result, null);
        }

        public object CallEmpty(string name)
        {
            // The empty array goes through the ConvertParameters branch, not the null branch.
            return Call(name, new object[] { });
        }


        #endregion

        public string ToJson(bool formatted)
        {
            return Json.ToJson(Instance, formatted, false, false, false);
        }

        public ComString ToJsonComString(bool formatted)
        {
            return new ComString { Value = ToJson(formatted) };
        }

        public void ToJsonFile(string file, bool formatted)
        {
            // Creates the file, or overwrites an existing one, with the JSON text.
            System.IO.File.WriteAllText(file, ToJson(formatted));
        }

        public bool ContainsProperty(string propertyName)
        {
            // Uses the same lowercased key as Get and Set, so the check ignores case.
            return this.Properties.ContainsKey(propertyName.ToLower());
        }
    }
}
