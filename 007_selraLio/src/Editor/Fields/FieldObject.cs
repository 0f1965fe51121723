using System;
using System.Collections.Generic;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldObject : Field<Dictionary<string, object>>
    {
        public List<IField> Fields { get; set; }

        /// <summary>
        /// The list whose template this object is (set by FieldList), else null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public IField Parent { get; set; }
        public FieldObject(List<IField> fields = null)
        {
            // Never leaves Fields null, so callers can add to it directly.
            if (fields == null) fields = new List<IField>();
            Fields = fields;
        }
    }
}
