/*
 * Turns a wrapped service object held in Original into a KeiObject whose Data is a string-keyed
 * dictionary. FromService calls the reflection-based ToDictionary, which walks public properties
 * recursively. ToDictionary reduces known form value wrappers to their plain values and keeps
 * arrays and lists as lists. FromService then adds the identificatie key, keys specific to "zaak"
 * entities and the original object's JSON. ToDictionary2 and GetValue do a similar conversion by
 * serializing to JSON and reading the tokens, so they keep the JSON property names. Subclasses
 * must set Original before calling FromService, or it returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using _selraLio;
using _selraLio.General;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FormulierService = _calviTra.Kei.FormulierService;

namespace _calviTra.Objects
{
    public abstract class KeiServiceDictionary<O> where O : new()
    {
        /// <summary>
        /// Holds the result of the last FromService call that had an Original.
        /// </summary>
        protected KeiObject keiObject;

        public string ServiceID { get; set; }

        public virtual string Identificatie { get; set; }

        public O Original { get; set; }

        /// <summary>
        /// An instance counts as valid exactly when it wraps a service object.
        /// </summary>
        public bool IsValid => Original != null;

        /// <summary>
        /// Falls back to the stored ServiceID only when the argument is empty and ServiceID is set:
        /// with ServiceID "A", "" gives "A", while "B" stays "B".
        /// </summary>
        public string PickServiceID(string serviceId) => string.IsNullOrEmpty(serviceId) && !string.IsNullOrEmpty(ServiceID) ? ServiceID : serviceId;

        /// <summary>
        /// Returns null without building anything when Original is missing. Otherwise the keys
        /// taken from reflected objects are the lowercased property names, so the extra keys added
        /// below use lowercase too.
        /// </summary>
        public virtual KeiObject FromService(string entity, int pkioId, string identification, string tracePath, string serviceId = "", string ignore = "")
        { 
            if (Original != null)
            {
                keiObject = new KeiObject
                {
                    Identificatie = identification,
                    PkioId = pkioId,
                    Entity = entity,
                    Data = ToDictionary(Original, entity,ignore)
                };

                // An empty identification leaves whatever identificatie value the converted object
                // already supplied.
                if (!string.IsNullOrEmpty(identification))
                {
                    keiObject.Data.Set("identificatie", identification);
                }

                // The entity name is compared case-insensitively, so "Zaak" and "zaak" both add
                // pkioid and check the rekestnummer.
                if (entity.ToLower() == "zaak")
                {
                    keiObject.Data.Set("pkioid", pkioId);
                    // A rekestnummer beginning with "fout:" in any case is moved into an error
                    // entry. For example, identification "Z1" with "fout:onbekend" gives error "Z1
                    // -> onbekend" and an empty rekestnummer.
                    if (keiObject.Data.GetAs<string>("rekestnummer")?.StartsWith("fout:", StringComparison.OrdinalIgnoreCase) == true)
                    {                        
                        keiObject.Data.Set("error", identification + " -> " + keiObject.Data.GetAs<string>("rekestnummer").Replace("fout:", ""));
                        keiObject.Data.Set("rekestnummer", "");
                    }
                }

                // Added last, so the dictionary carries both the flattened fields and the whole
                // original object as JSON text under "original".
                keiObject.Data.Set("original", _selraLio.Json.ToJson(Original, false, false, false, false));
                return keiObject;
            }
            return null;
        }



        /// <summary>
        /// Serializes the source to JSON and copies each top-level property under its JSON name.
        /// ExtensionData and the names in the comma-separated ignore list are skipped, compared
        /// case-insensitively.
        /// </summary>
        protected static Dictionary<string, object> ToDictionary2(object source, string entity, string ignore = "")
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>();
            JObject search = JObject.Parse(Json.ToJson(source, false, false, false, false));

            // The ignore entries are not trimmed, so "a, b" ignores "a" but not "b" because of the
            // leading space.
            foreach (var p in search.Properties().Where(p => p.Name.ToLower() != "extensiondata" && !ignore.ToLower().Split(",").Contains(p.Name.ToLower())))
            {
                retVal.Add(p.Name, GetValue(p)); 
            }
            return retVal;
        }

        /// <summary>
        /// Converts each array element separately and returns one dictionary per element, in order.
        /// </summary>
        protected static List<Dictionary<string, object>> ToDictionary2(JArray source, string entity, string ignore = "")
        {
            List<Dictionary<string, object>> retVal = new List<Dictionary<string, object>>();

            foreach (var item in source)
            {
                retVal.Add(ToDictionary2(item, entity,ignore));
                
            }
            return retVal;
        }

        /// <summary>
        /// Maps a JSON token to a plain .NET value: objects become nested dictionaries and arrays
        /// become lists. A nested call gets no ignore list, so that list filters only the top
        /// level.
        /// </summary>
        private static object GetValue(JProperty property)
        {

            switch (property.Value.Type)
            {
                case JTokenType.Object:
                    return ToDictionary2(property.Value, property.Name);

                case JTokenType.Array:
                    // An empty array passes All and becomes an empty list of dictionaries rather
                    // than an empty value list.
                    if (((JArray) property.Value).All(t => t.Type == JTokenType.Object))
                        return ToDictionary2((JArray) property.Value, property.Name);
                    // Mixed or scalar arrays keep each JValue's raw value and use the JSON text of
                    // any other element.
                    return ((JArray) property.Value).Select(t => t is JValue v ? v.Value : (object) t.ToString()).ToList();

                case JTokenType.Integer:
                    // JSON integers outside the Int32 range keep their parsed JSON value.
                    return int.TryParse(property.Value.ToString(), out var n) ? n : ((JValue) property.Value).Value;

                case JTokenType.Float:
                    // Floats become decimal by parsing the token's text rather than staying
                    // double.
                    return decimal.Parse(property.Value.ToString());

                case JTokenType.String:
                    return property.Value.ToString();

                case JTokenType.Date:
                    return (DateTime) property.Value;

                case JTokenType.Boolean:
                    return (bool) property.Value;

                
            }

            // Null and any token type not listed above produce null.
            return null;
        }


        /// <summary>
        /// Four dictionary types and List&lt;int&gt; are copied directly into an object-valued
        /// dictionary, bypassing the ignore list. Any other object is walked property by property,
        /// and the property value decides which branch handles it.
        /// </summary>
        protected static Dictionary<string, object> ToDictionary(object source, string entity, string ignore)
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>();

            if (source is Dictionary<string, string> sourceStrDict)
            {
                return sourceStrDict.ToDictionary(k => k.Key, v => (object)v.Value);
            }

            if (source is Dictionary<string, object> sourceObjDict)
            {
                return sourceObjDict.ToDictionary(k => k.Key, v => v.Value);
            }

            if (source is Dictionary<string, int> sourceIntDict)
            {
                return sourceIntDict.ToDictionary(k => k.Key, v => (object)v.Value);
            }

            // Integer keys become their decimal text, so {5: 9} becomes {"5": 9}.
            if (source is Dictionary<int, int> sourceIntIntDict)
            {
                return sourceIntIntDict.ToDictionary(k => k.Key.ToString(), v => (object)v.Value);
            }

            if (source is List<int> sourceIntList)
            {
                // Each number maps its own text to itself, so [3, 7] becomes {"3": 3, "7": 7}. A
                // repeated number makes ToDictionary throw ArgumentException for the duplicate
                // key.
                return sourceIntList.ToDictionary(k => k.ToString(), v => (object)v);
            }

            var name = source.GetType().Name;

            // Keys are lowercased property names, so two public properties whose names differ only
            // in case would make ToDictionary throw ArgumentException.
            var sourceDict = source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.Name.ToLower() != "extensiondata" && !ignore.ToLower().Split(",").Contains(p.Name.ToLower())).ToDictionary(p => p.Name.ToLower());

            foreach (var item in sourceDict)
            {
                // Null properties are still added as null entries, so every selected name appears
                // as a key.
                if (item.Value.GetValue(source) == null)
                {
                    retVal.Add(item.Key, null);
                }
                else
                {
                    // Enums are stored as the enum value itself, not as text.
                    if (item.Value.PropertyType.IsEnum)
                    {
                        var obj = item.Value.GetValue(source);

                        retVal.Add(item.Key, obj);
                    }
                    else if (item.Value.PropertyType.IsArray)
                    {
                        // The object[] cast fails for arrays of value types; the catch then keeps
                        // the array's values as a list instead.
                        try
                        {
                            // Byte arrays are kept unchanged, SoortVerwerking arrays become
                            // comma-separated text, and any other array is converted element by
                            // element.
                            if (item.Value.PropertyType.Name == "Byte[]")
                            {
                                retVal.Add(item.Key, (byte[]) item.Value.GetValue(source));
                            }
                            else if (item.Value.GetValue(source) is FormulierService.SoortVerwerking[] st)
                            {
                                retVal.Add(item.Key, string.Join(",",st));
                            }
                            else
                            {
                                // The object[] overload turns each element into its own
                                // dictionary, using the property key as the entity name.
                                retVal.Add(item.Key, ToDictionary((object[]) item.Value.GetValue(source), item.Key, ignore));
                            }
                            
                        }
                        catch (Exception)
                        {
                            if (item.Value.GetValue(source) is FormulierService.SoortVerwerking[] st)
                            {
                                retVal.Add(item.Key, string.Join(",",st));
                            }
                            else
                            {
                                retVal.Add(item.Key, ((Array) item.Value.GetValue(source)).Cast<object>().ToList());
                            } 
                        }
                    }
                    else if (item.Value.GetValue(source) is FormulierService.Indicator i)
                    {
                        retVal.Add(item.Key, i.Indicatie);
                    }
                    else if (item.Value.GetValue(source) is FormulierService.DecimaalGetal dg)
                    {
                        retVal.Add(item.Key, dg.Getal);
                    }
                    else if (item.Value.GetValue(source) is FormulierService.GeheelGetal gg)
                    {
                        retVal.Add(item.Key, gg.Getal);
                    }
                    else if (item.Value.GetValue(source) is FormulierService.Tekst txt)
                    {
                        retVal.Add(item.Key, txt.Waarde);
                    }
                    else if (item.Value.GetValue(source) is FormulierService.DatumTijd dt)
                    {
                        retVal.Add(item.Key, dt.Datum);
                    }
                    else if (item.Value.GetValue(source) is FormulierService.Selectie sel)
                    {
                        retVal.Add(item.Key, sel.Waarde);
                    }
                    else if (item.Value.GetValue(source) is FormulierService.BinaireWaarde bv)
                    {
                        // The binary value becomes a three-entry dictionary of description,
                        // content type and content bytes. A missing Bijlage gives null for the
                        // last two.
                        var cont = new Dictionary<string, object>
                        {
                            { "beschijving", bv.Beschrijving },
                            { "contentType", bv.Bijlage?.ContentType },
                            { "inhoud", bv.Bijlage?.Inhoud }
                        };
                        
                        retVal.Add(item.Key, cont);
                    }
                    else if (item.Value.GetValue(source) is FormulierService.Lijst l)
                    {
                        // Each list row becomes a one-entry dictionary keyed by its row number as
                        // text, so row 2 gives {"2": converted Gegevens}.
                        var cont = new List<Dictionary<string, object>>();

                        foreach (var r in l.Regels)
                        {
                            cont.Add(new Dictionary<string, object>
                            {
                                { r.Regelnummer.ToString(), ToDictionary(r.Gegevens, entity, ignore) }
                            });
                        }

                        retVal.Add(item.Key, cont);
                    }
                    else if (item.Value.PropertyType.FullName.StartsWith("System.Collections") || !item.Value.PropertyType.FullName.StartsWith("System"))
                    {
                        // An int list becomes comma-separated text, so [1, 2] becomes "1,2".
                        if (item.Value.GetValue(source) is List<int> intVal)
                        {
                            retVal.Add(item.Key, string.Join(",", intVal));
                        }
                        else if (item.Value.GetValue(source) is System.Collections.IList list)
                        {
                            // Nulls, strings and value types are kept as they are, and other
                            // elements are converted into nested dictionaries.
                            retVal.Add(item.Key, list.Cast<object>().Select(o => o == null || o is string || o.GetType().IsValueType ? o : ToDictionary(o, item.Key, ignore)).ToList());
                        }
                        else
                        {
                            if (item.Key.Equals("waarde", StringComparison.OrdinalIgnoreCase) && System.Diagnostics.Debugger.IsAttached)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                            retVal.Add(item.Key, ToDictionary(item.Value.GetValue(source), item.Key, ignore)); 
                        }
                        
                    }
                    else
                    {
                        // The remaining System values are stored unchanged. If Add throws, the
                        // message is written to the console and that property is left out.
                        try
                        {

                            retVal.Add(item.Key, item.Value.GetValue(source));
                        }
                        catch (Exception e)
                        {
                            System.Console.WriteLine(e.Message);
                        }

                        
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Converts each array element with the single-object overload and keeps the original
        /// order.
        /// </summary>
        protected static List<Dictionary<string, object>> ToDictionary(object[] source, string entity, string ignore, string postFix = "")
        {
            List<Dictionary<string, object>> retVal = new List<Dictionary<string, object>>();

            foreach (var item in source)
            {
                retVal.Add(ToDictionary(item, entity, ignore));
            }

            return retVal;
        }

    }
}
