/*
 * A field whose value is a list of contacts, each with a name, mail address and free value, plus
 * Source and Placeholder settings.
 */
using System;
using System.Collections.Generic;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldContacts : Field<List<FieldContacts.Contact>>
    {
        public class Contact
        {
            /// <summary>
            /// The JSON names are lower-case: "name", "mail" and "value".
            /// </summary>
            [Newtonsoft.Json.JsonProperty("name")]
            public string Name { get; set; }
            [Newtonsoft.Json.JsonProperty("mail")]
            public string Mail { get; set; }
            [Newtonsoft.Json.JsonProperty("value")]
            public object Value { get; set; }
        }

        public string Source { get; set; }
        public string Placeholder { get; set; }
    }
}
