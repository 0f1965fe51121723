using _selraLio.Editor.Components.Conditionals;
using _selraLio.Editor.Fields.Controls;
using System;
using System.Collections.Generic;

namespace _selraLio.Editor.Fields
{
    /// <summary>
    /// The Field class denotes a single field in the document.
    /// </summary>
    public interface IField
    {
        /// <summary>
        /// Identifier of the field; Name separately refers to the on-screen field.
        /// </summary>
        string ID { get; set; }


        /// <summary>
        /// The name is reference to a field on screen.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Source ID refers to the location in the document where the field value is default taken from.
        /// E.g. 'meta.mandant.nr' refers to the identifier in the mandant nr.
        /// </summary>
        string SourceID { get; set; }

        /// <summary>
        /// The value of this field as an object.
        /// </summary>
        object ValueObject { get; set; }

        /// <summary>
        /// The line number the field should be on in the editor.
        /// </summary>
        int LineNumber { get; set; }

        /// <summary>
        /// The start column for the field on its line in the editor.
        /// </summary>
        int StartColumn { get; set; }

        /// <summary>
        /// The width of this field in the editor.
        /// </summary>
        int ColumnWidth { get; set; }

        /// <summary>
        /// The style formatting for this field.
        /// </summary>
        FieldFormatting Formatting { get; set; }

        /// <summary>
        /// True when the desk should be made visible on startup. Conditionals may change this.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// True when this should be readonly. Conditionals may change this. 
        /// </summary>
        bool ReadOnly { get; set; }

        /// <summary>
        /// True when the value of this field can be used in documents. Calculated fields e.g. may not be relevant.
        /// </summary>
        bool Relevant { get; set; }

        /// <summary>
        /// True when a pdf should rerender when this field changes.
        /// </summary>
        bool RegisterOnChange { get; set; }

        /// <summary>
        /// A conditional execution for indicating visibility on screen.
        /// </summary>
        Conditional Visibility { get; set; }

        /// <summary>
        /// A conditional execution for determining if an entry is valid. Is false until validaiton is run.
        /// </summary>
        Conditional Validation { get; set; }

        /// <summary>
        /// True when this field is required to be filled in. Conditionals may change this.
        /// </summary>
        bool Required { get; set; }

        /// <summary>
        /// Message to show when this field is required but empty.
        /// If emtpy, a default message is shown.
        /// </summary>
        string ValidationWarning { get; set; }

        /// <summary>
        /// The conditionals (with the value type in question), which this field retains. Defined at runtime.
        /// </summary>
        List<string> Dependencies { get; set; }

        /// <summary>
        /// The name of this specific field type.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// The value type for this specific type of field.
        /// </summary>
        Type ValueType { get; }

        /// <summary>
        /// Meta data the field may use, e.g. for automatic filling.
        /// </summary>
        Dictionary<string, object> Meta { get; set; }

        /// <summary>
        /// Returns true if this field is in a valid state. This can also be verified in its userconctrol state.
        /// </summary>
        /// <returns></returns>
        bool Validate(ModelDescriptor descriptor);

        /// <summary>
        /// Returns the html representation of this field.
        /// </summary>
        /// <returns></returns>
        string GetHtmlControlElement();

        /// <summary>
        /// The UserControl instance which is used for editing fields of this type.
        /// </summary>
        IFieldControl GetUserControl(ModelDescriptor desc);

        /// <summary>
        /// Returns an html representation of this field for readonly use only, e.g. in the file viewer.
        /// </summary>
        string GetReadonlyHtml(string gridStyle);

        /// <summary>
        /// Copies this field to return a new instance.
        /// </summary>
        IField Copy();
    }
}
