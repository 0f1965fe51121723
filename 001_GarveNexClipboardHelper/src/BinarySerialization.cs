/*
 * Converts an object to Base64 text and back with DataContractSerializer: SerializeToString writes
 * the object's XML into a memory stream and Base64-encodes the bytes, and DeserializeFromString
 * decodes the Base64 and reads the object back from those bytes. Text written for one TData must
 * be read back with the same TData.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;

namespace GarveNex.ClipboardHelper
{
    class BinarySerialization
    {
        public static TData DeserializeFromString<TData>(string settings)
        {
            var asBytes = Convert.FromBase64String(settings);
            using (var ms = new MemoryStream(asBytes))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(TData));
                ms.Seek(0, SeekOrigin.Begin);
                return (TData)serializer.ReadObject(ms);
            }
        }


        public static string SerializeToString<TData>(TData settings)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(TData));
                serializer.WriteObject(ms, settings);
                ms.Flush();
                ms.Position = 0;
                return Convert.ToBase64String(ms.ToArray());
            }
        }

    }
}
