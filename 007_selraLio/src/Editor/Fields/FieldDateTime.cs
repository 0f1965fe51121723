/*
 * A DateTime field edited with FieldDateTimeControl; HasTime decides whether hours and minutes
 * appear.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Globalization;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldDateTime : Field<DateTime>
    {
        public bool HasTime { get; set; }

        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldDateTimeControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            // The read-only text uses the nl-NL culture with abbreviated month names, unlike the
            // editor, which uses full month names.
            return "<div " + gridStyle + "><input type='text' value='" + (HasTime ? Value.ToString("dd MMM yyyy HH:mm", CultureInfo.GetCultureInfo("nl-NL")) : Value.ToString("dd MMM yyyy", CultureInfo.GetCultureInfo("nl-NL"))) + "' style='width:100%'></div>";
        }
    }
}
