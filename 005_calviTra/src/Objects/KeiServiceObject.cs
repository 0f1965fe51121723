/*
 * Base for wrappers around a generated service type O, with T the concrete subclass so that fluent
 * and factory methods return it. An implicit conversion from O creates a new T holding the value
 * as Original, and FromXml and FromJson deserialize an O and go through that conversion. One
 * XmlSerializer for O is built per closed generic type in the static constructor; if building it
 * fails, it stays null and FromXml returns default. The class also gives subclasses date-string
 * parsing, enum-member text lookup and a ToString that lists properties.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using _selraLio;
using _selraLio.General;
using Newtonsoft.Json;
using serialization = System.Xml.Serialization;

namespace _calviTra.Objects
{
    public abstract class KeiServiceObject<T, O> where T : KeiServiceObject<T, O>, new()
    {
        /// <summary>
        /// XmlSerializer construction throws for types it cannot handle; the exception is
        /// swallowed, leaving Serializer null.
        /// </summary>
        static KeiServiceObject()
        {
            try
            {
                Serializer = new serialization.XmlSerializer(typeof(O));
            }
            catch { }
        }

        private static serialization.XmlSerializer Serializer { get; set; }

        public string ServiceID { get; set; }

        public virtual string Identificatie { get; set; }

        public O Original { get; set; }

        [JsonIgnore] public VelraVexSession Instance { get; set; }

        public bool IsValid => Original != null;

        public string PickServiceID(string serviceId) => string.IsNullOrEmpty(serviceId) && !string.IsNullOrEmpty(ServiceID) ? ServiceID : serviceId;

        public T FromService(string serviceId)
        {
            ServiceID = serviceId;
            return (T)this;
        }

        public T FromService(string Identification, string serviceId)
        {
            Identificatie = Identification;
            ServiceID = serviceId;
            return (T)this;
        }

        public static implicit operator KeiServiceObject<T, O>(O obj)
        {
            var retVal = new T();
            retVal.Original = obj;
            return retVal;
        }

        public string ToJson(bool formatted = false)
        {
            return Original.ToJson(formatted);
        }

        public string ToFullJson(bool formatted = false)
        {
            return _selraLio.Json.ToJson((T)this, formatted, false, false, false);
        }

        public static T FromXml(Stream xml)
        {

            if (Serializer != null)
            {
                // The cast to O unboxes the result, the cast to the base type runs the implicit
                // operator, and the final cast to T succeeds because that operator always creates
                // a T.
                return (T)(KeiServiceObject<T, O>)(O)Serializer.Deserialize(xml);
            }

            return default(T);
        }

        public static T FromJson(Stream json)
        {

            using (var c = new StreamReader(json))
            {
                return (T)(KeiServiceObject<T, O>)c.ReadToEnd().FromJson<O>();
            }
        }

        /// <summary>
        /// Text containing 'Z' is treated as UTC and converted to local time; other text is parsed
        /// as it stands. Text that cannot be parsed throws FormatException.
        /// </summary>
        internal DateTime? StringToNullableDateTime(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            if (input.Contains('Z'))
            {
                return DateTime.Parse(input).ToLocalTime();
            }

            return DateTime.Parse(input);
        }

        internal DateTime StringToDateTime(string input)
        {
            // Empty input gives a fixed local default date instead of null.
            if (string.IsNullOrEmpty(input))
            {
                return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
            }

            return StringToNullableDateTime(input).Value;
        }


        /// <summary>
        /// Returns the EnumMember value when the member has that attribute, and the enum's name
        /// otherwise. Combined or undefined values match no member, so they also fall back to
        /// ToString.
        /// </summary>
        internal string GetEnumMemberAttrValue<ET>(ET enumVal)
        {
            var enumType = typeof(ET);
            var memInfo = enumType.GetMember(enumVal.ToString());
            var attr =
                memInfo
                .FirstOrDefault()?
                .GetCustomAttributes(false)
                .OfType<EnumMemberAttribute>()
                .FirstOrDefault();
            if (attr != null)
                return attr.Value;

            return enumVal.ToString();
        }

        public override string ToString()
        {
            // Lists only value-type and string properties of T, in name order, as "Name:value".
            // Class-typed members such as Original and Instance are left out.
            return string.Join(
                ", ",
                typeof(T)
                    .GetProperties()
                    .OrderBy(p => p.Name)
                    .Where(p => p.PropertyType.IsPrimitive || p.PropertyType.IsValueType || p.PropertyType == typeof(string))
                    .Select(p => string.Format("{0}:{1}", p.Name, p.GetValue(this)))
            );
        }
    }
}
