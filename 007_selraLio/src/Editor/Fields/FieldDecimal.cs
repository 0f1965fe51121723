/*
 * A decimal field edited with FieldDecimalControl, whose read-only HTML formats the value with the
 * nl-NL culture according to Type and MaxDecimals.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Globalization;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldDecimal : Field<decimal>
    {
        public FieldDecimalFormatType Type { get; set; }

        public int MaxDecimals { get; set; }

        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldDecimalControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            string format = "#,0";
            // MaxDecimals 3 gives "#,0.000".
            if (MaxDecimals > 0) format = "#,0." + "".PadRight(MaxDecimals, '0');

            // Each listed Type replaces the default format; any other Type keeps the
            // MaxDecimals-based one.
            switch (Type)
            {
                case FieldDecimalFormatType.Integer:
                    format = "#,0";
                    break;
                case FieldDecimalFormatType.TwoDecimal:
                    format = "#,0.00";
                    break;
                case FieldDecimalFormatType.Decimal:
                    format = "#,0." + "".PadRight(MaxDecimals, '0');
                    break;
                case FieldDecimalFormatType.Money:
                    format = "€ #,0.00";
                    break;
                default:
                    break;
            }

            // nl-NL uses dots for thousands and a comma for decimals, so Money formats 1234.5 as
            // "€ 1.234,50".
            return "<div " + gridStyle + "><input type='text' value='" + Value.ToString(format, CultureInfo.GetCultureInfo("nl-NL")) + "' style='width:100%'></div>";
        }
    }
}
