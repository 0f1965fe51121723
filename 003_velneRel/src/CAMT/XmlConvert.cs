/*
 * Converts an object of type T to XML text and back, creating a new XmlSerializer for T on each
 * call.
 */
using _velneRel.CAMT;
using _velneRel.CAMT.Attributes;
using _velneRel.CAMT.SubElements;
using System;
using System.Xml.Serialization;

namespace _velneRel.CAMT
{
    public static class XmlConvert
    {
        public static string SerializeObject<T>(T dataObject)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }
            using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
            {
                var serializer = new XmlSerializer(typeof(T));
                // A StringWriter reports UTF-16, so the XML declaration it writes names utf-16.
                serializer.Serialize(stringWriter, dataObject);
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// The new() constraint limits T to types with a public parameterless constructor.
        /// </summary>
        public static T DeserializeObject<T>(string xml) where T : new()
        {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(xml))
            {
                throw new ArgumentNullException("xml");
            }
            using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stringReader);
            }
        }
    }
}
