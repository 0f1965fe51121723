/*
 * A string field edited with FieldStringControl. It is shown read-only as an encoded text input,
 * and a null Value renders as empty.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Net;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldString : Field<string>
    {
        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldStringControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            return "<div " + gridStyle + "><input type='text' value='" + WebUtility.HtmlEncode(Value) + "' style='width:100%'></div>";
        }
    }
}
