using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace _selraLio
{
    /// <summary>
    /// The Guid fixes the COM identity of this interface; its members act on the wrapped Value in
    /// place.
    /// </summary>
    [ComVisible(true)]
    [Guid("001153A2-3138-43F6-828A-8B84FA9B056A")]  // GUID of the interface.
    public interface IComString
    {
        string Value { get; set; }

        /// <summary>
        /// Sets the value of this comstring.
        /// </summary>
        /// <param name="str"></param>
        void Set(string str);

        /// <summary>
        /// Returns true if the indicated string exists within.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        bool Contains(string str);

        /// <summary>
        /// Returns the index of the first occurrence of string in this.
        /// </summary>
        int FirstIndexOf(string str);

        /// <summary>
        /// Returns the index of the first occurrence of string starting at start.
        /// </summary>
        int IndexOf(string str, int start);
    
        /// <summary>
        /// Returns the index of the first character of the last occurrence of string.
        /// </summary>
        int LastIndexOf(string str);

        /// <summary>
        /// Returns true if the first character of this object is equal to the first character of the string parameter.
        /// </summary>
        bool StartsWith(string str);

        /// <summary>
        /// Returns true if the last character of this object is equal to the last character of the string parameter.
        /// </summary>
        bool EndsWith(string str);

        /// <summary>
        /// Returns true if this object is equal to its string parameter.
        /// </summary>
        bool Equals(string str);

        /// <summary>
        /// Returns true if this object is equal to its ComString parameter.
        /// </summary>
        bool EqualsCString(ComString str);

        /// <summary>
        /// Appends the indicated string reference to this comstring.
        /// </summary>
        void Append(string str);

        /// <summary>
        /// Appends the contents of another ComString, so large text can be passed without
        /// converting it to a plain string first.
        /// </summary>
        void AppendLongString(ComString str);

        /// <summary>
        /// Appends the contents of an in-memory file to this string.
        /// </summary>
        void AppendFile(ComInMemoryFile file);

        /// <summary>
        /// Adds the indicated string reference to the beginning of this comstring.
        /// </summary>
        void Prepend(string str);

        /// <summary>
        /// Completely replaces all occurances of str inside this with the replacement string.
        /// </summary>
        void Replace(string str, string replacement);

        /// <summary>
        /// Converts this comstring to uppercase.
        /// </summary>
        void ToUpper();

        /// <summary>
        /// Converts this comstring to lowercase.
        /// </summary>
        void ToLower();

        /// <summary>
        /// Returns true when the regular expression witin this comstring is matched.
        /// </summary>
        bool RegexMatch(string regex);

        /// <summary>
        /// Returns an array containing all found indexes in this comstring which match the regex.
        /// </summary>
        int[] RegexMatchIndexes(string regex);

        /// <summary>
        /// Returns an array containing all matched substrings in this comstring which match the regex.
        /// </summary>
        string[] RegexMatchValues(string regex);

        /// <summary>
        /// Searches all matches to the regex in this comstring and replaces them with the replacement.
        /// </summary>
        void RegexReplace(string regex, string replacement);
    }
}
