/*
 * An object-valued label field. Its read-only HTML inserts Html unencoded, so the markup renders
 * as written.
 */
using _selraLio.Editor.Fields.Controls;
using System;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldLabel : Field<object>
    {
        public string Html { get; set; }


        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldLabelControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            return "<div "+gridStyle+">"+Html+"</div>";
        }
    }
}
