using System;
using System.Drawing;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Utilitiy class for fields.
    /// </summary>
    public class FieldUtils
    {
        /// <summary>
        /// Get the font style of a field formatting.
        /// </summary>
        /// <param name="formatting">Formatting requested.</param>
        /// <returns>Requested font style.</returns>
        public static FontStyle GetStyle(FieldFormatting formatting)
        {
            // Flags combine, so Bold and Italic together give a bold italic style.
            var style = FontStyle.Regular;
            if ((formatting & FieldFormatting.Bold) > 0) style |= FontStyle.Bold;
            if ((formatting & FieldFormatting.Italic) > 0) style |= FontStyle.Italic;
            if ((formatting & FieldFormatting.Underline) > 0) style |= FontStyle.Underline;
            return style;
        }

        /// <summary>
        /// Get all specific properties of text according to formatting.
        /// </summary>
        /// <param name="baseFont">Base font.</param>
        /// <param name="formatting">Formatting requested.</param>
        /// <returns>Requested full font.</returns>
        public static Font GetFont(Font baseFont, FieldFormatting formatting)
        {
            // Keeps family and point size of the base font and only changes the style; the caller
            // owns and must dispose the new Font.
            return new Font(baseFont.FontFamily, baseFont.SizeInPoints, GetStyle(formatting));
        }

        /// <summary>
        /// Get the content alignment depending on the field formatting.
        /// </summary>
        /// <param name="formatting">Formatting requested.</param>
        /// <returns>Alignment enumeration.</returns>
        public static ContentAlignment GetContentAlignment(FieldFormatting formatting)
        {
            // Right alignment wins over center when both flags are set; anything else is left
            // aligned, always vertically centered.
            if ((formatting & FieldFormatting.AlignRight) > 0) return ContentAlignment.MiddleRight;
            else if ((formatting & FieldFormatting.AlignCenter) > 0) return ContentAlignment.MiddleCenter;
            else return ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Get the horizontal alignment depending on the datagrid formatting.
        /// </summary>
        /// <param name="formatting">Formatting requested.</param>
        /// <returns>Horizontal alignment enum.</returns>
        public static HorizontalAlignment GetHorizontalAlignment(FieldFormatting formatting)
        {
            // Same precedence as GetContentAlignment: right, then center, then left.
            if ((formatting & FieldFormatting.AlignRight) > 0) return HorizontalAlignment.Right;
            else if ((formatting & FieldFormatting.AlignCenter) > 0) return HorizontalAlignment.Center;
            else return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Format a decimal value related to its type and maximum places.
        /// </summary>
        /// <param name="value">Value to be formatted.</param>
        /// <param name="formatType">Which format to adhere to.</param>
        /// <param name="maxDecimals">No formatting applies, this maximum amount of decimals are parsed.</param>
        /// <returns>Formatted value as a string.</returns>
        public static string FormatDecimal(decimal value, FieldDecimalFormatType formatType, int maxDecimals = 2)
        {
            switch(formatType)
            {
                case FieldDecimalFormatType.Integer:
                    // Floor rounds toward negative infinity, so 2.7 gives "2" and -2.3 gives "-3".
                    return Math.Floor(value).ToString();
                case FieldDecimalFormatType.TwoDecimal:
                    // Rounds to two places with group separators, for example 1234.567 gives
                    // "1,234.57" in a culture using comma grouping and point decimals.
                    return Math.Round(value, 2).ToString("#,0.00");
                case FieldDecimalFormatType.Money:
                    // Same as TwoDecimal with a euro prefix, for example 5 gives "€ 5.00".
                    return Math.Round(value, 2).ToString("€ #,0.00");
                default:
                    // maxDecimals sets a fixed number of places, for example 3 gives the pattern
                    // "#,0.000"; with 0 the pattern ends in a bare point.
                    return value.ToString("#,0." + "".PadRight(maxDecimals, '0'));
            }
        }
    }
}
