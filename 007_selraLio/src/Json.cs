/*
 * Thin wrappers over Newtonsoft.Json that pick serializer settings from boolean flags.
 */
using Newtonsoft.Json;
namespace _selraLio
{
    public static class Json
    {
        public static string ToJson(this object obj, bool formatted = false, bool includeTypes = false, bool onlyTypesForObjects = false, bool referenceLoopHandling = false)
        {
            // With includeTypes set, $type metadata is written for every value, or only for
            // objects when onlyTypesForObjects is set. Reference loops throw unless
            // referenceLoopHandling is true.
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings()
            {
                Formatting = formatted ? Formatting.Indented : Formatting.None,
                TypeNameHandling = includeTypes ? (onlyTypesForObjects ? TypeNameHandling.Objects : TypeNameHandling.All) : TypeNameHandling.None,
                ReferenceLoopHandling = referenceLoopHandling ? ReferenceLoopHandling.Serialize : ReferenceLoopHandling.Error
            });
        }

        public static object FromJson(string json)
        {
            // Without a target type, the result is a JObject, a JArray or a primitive value.
            return JsonConvert.DeserializeObject(json, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None,
            });

        }

        public static T FromJson<T>(this string json, bool referenceLoopHandling = false)
        {
            // $type entries in the input never choose the created type. JSON nulls are skipped, so
            // the matching properties keep whatever value the object was initialised with.
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = referenceLoopHandling ? ReferenceLoopHandling.Serialize : ReferenceLoopHandling.Error
            });
        }

    }
}
