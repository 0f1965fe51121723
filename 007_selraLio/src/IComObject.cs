using _selraLio.Attributes;
using System;
using System.Runtime.InteropServices;

namespace _selraLio
{
    /// <summary>
    /// Late-bound access to an object's members by name for COM scripts; member order is part of
    /// the COM contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("8F46BE85-5055-4925-8B43-40E8E2A71BBE")]  // GUID of the interface.
    public interface IComObject
    {
        /// <summary>
        /// Is true when the object contains no type or properties.
        /// </summary>
        bool IsNothing { get; }

        /// <summary>
        /// The name of the type of the object.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Gets the propertyvalue of a property.
        /// </summary>
        object Get(string propertyName);

        /// <summary>
        /// Sets the input as the value of the property indicated in the first input string.
        /// </summary>
        void Set(string propertyName, object obj);

        /// <summary>
        /// Returns true when the indicated property is empty.
        /// </summary>
        bool IsNull(string propName);

        /// <summary>
        /// Returns all property names.
        /// </summary>
        string[] GetProperties();

        /// <summary>
        /// Returns all property names as one single string, where name and type are separated by tabs and properties 
        /// are separeted by newlines.
        /// </summary>
        string GetPropertiesAsString();

        /// <summary>
        /// Returns all methods as one single string, where name is followed by tab, return type, tab and the parameters.
        /// Parameters are separated by tabs.
        /// </summary>
        string GetMethodsAsString();

        /// <summary>
        /// Returns the type name of a property as a string.
        /// </summary>
        string GetPropertyType(string propertyName);

        /// <summary>
        /// Returns the name of the datatype this property can be converted to as a string.
        /// </summary>
        string GetConversionType(string propertyName);

        /// <summary>
        /// Executes a method of this object with dictionary ComDictionary as input parameters.
        /// </summary>
        object DictionaryCall(string propertyName, ComDictionary parameters);

        /// <summary>
        /// Executes a method of this object with one object as input parameters.
        /// </summary>
        object Call(string propertyName, object parameters);

        /// <summary>
        /// Calls a method of this object which has no arguments.
        /// </summary>
        object CallEmpty(string propertyName);

        /// <summary>
        /// Returns this ComObject as a Json-String.
        /// </summary>
        string ToJson(bool formatted);

        /// <summary>
        /// Returns this ComObject as a Json-ComString.
        /// </summary>
        ComString ToJsonComString(bool formatted);

        /// <summary>
        /// Saves this ComObject to a file as Json-String.
        /// </summary>
        void ToJsonFile(string file, bool formatted);
    }
}
