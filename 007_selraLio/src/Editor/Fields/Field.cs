/*
 * Generic base for every field type. It holds the layout position, formatting, the typed Value,
 * the flags and the visibility and validation conditionals. It can embed itself in HTML as JSON
 * inside a field element, read its value back from a web view by ID, and make a deep copy through
 * binary serialization.
 */
using _selraLio.Editor.Components.Conditionals;
using _selraLio.Editor.Fields.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public partial class Field<T> : IField
    {
        public string Name { get; set; }

        /// <summary>
        /// A new GUID is made per instance, so fields get distinct IDs unless one is assigned.
        /// </summary>
        public string ID { get; set; } = Guid.NewGuid().ToString();

        public string SourceID { get; set; }

        public int LineNumber { get; set; }

        public int StartColumn { get; set; } = 1;

        public int ColumnWidth { get; set; }

        public FieldFormatting Formatting { get; set; }

        public T Value { get; set; }

        /// <summary>
        /// This and the explicit IField property share Value. Assigning null through IField stores
        /// default(T), and a value of another type fails the cast; for example, a boxed int on a
        /// Field&lt;decimal&gt; throws.
        /// </summary>
        public object ValueObject { get => Value; }

        // Settable through IField only, so JSON (which reads the public members) never sets it.
        object IField.ValueObject { get => Value; set => Value = value == null ? default : (T)value; }

        public bool ReadOnly { get; set; }

        public bool Relevant { get; set; }

        public bool Required { get; set; }

        public bool Visible { get; set; } = true;

        public bool RegisterOnChange { get; set; }


        public Conditional Visibility { get; set; }

        public Conditional Validation { get; set; }

        public string ValidationWarning { get; set; }

        public List<string> Dependencies { get; set; } = new List<string>();


        /// <summary>
        /// The generic arity marker is removed, so Field&lt;string&gt; reports "Field" and
        /// FieldList&lt;T&gt; reports "FieldList".
        /// </summary>
        public string TypeName => GetType().Name.Replace("`1", "");

        public Type ValueType => typeof(T);

        public Dictionary<string, object> Meta { get; set; }

        public bool Validate(ModelDescriptor descriptor)
        {
            if (Validation == null)
                return true;
            return Validation.Execute(descriptor);
        }

        public string GetHtmlControlElement()
        {
            var data = Json.ToJson(this, false, true, true, false);
            // The JSON goes inside a single-quoted attribute, so its apostrophes are turned into
            // entities.
            data = data.Replace("'", "&#39;");
           return "<field data='" + data + "'></field>";
        }

        public string GetHtmlControlElementWithAttr(string attr)
        {
            // "a=1;b=2" becomes {a:"1", b:"2"} with string values. A part without '=' maps to
            // itself, and a repeated key makes ToDictionary throw. Each call replaces Meta.
            Meta = attr.Split(';', ',').Select(a => a.Split('=')).ToDictionary(a => a.First(), a => (object)a.Last());
            return GetHtmlControlElement();
        }

        public object GetHtmlControlValue(object clientObj)
        {
            var client = new _selraLio.ComObject(Utilities.Utility, clientObj, true);
            if (string.IsNullOrEmpty(ID))
                throw new Exception("Can only retrieve value if ID was given (before generation)");
            // The wrapped object must be a ComWebView, and the ID must be set, before any script
            // is run.
            if (client.InstanceType.Name != "ComWebView")
                throw new Exception("Argument should be a ComWebView");

            // The ID is placed inside single quotes in the script text passed to ExecuteJS.
            return ((_selraLio.ComObject)client.Call("ExecuteJS", "FieldsGlobal.GetValue('" + ID + "')")).Instance;
        }

        /// <summary>
        /// Copy the field by serializing and deserializing in binnary
        /// This is quite slow and should not be used in loops and iterations
        /// </summary>
        /// <returns></returns>
        public IField Copy()
        {
            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
            {
                // Every object reachable from the field must be serializable, or Serialize throws.
                System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(memStream, this);
                // The stream is rewound so that Deserialize reads from the start.
                memStream.Seek(0, System.IO.SeekOrigin.Begin);
                var obj =  ((Field<T>)formatter.Deserialize(memStream));
               return obj;
            }
        }
    }
}
