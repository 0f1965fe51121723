/*
 * Extension helpers for the field controls: they round a decimal into display text, paint a
 * control's validity state with a tooltip, and turn typed amounts into decimals using Dutch number
 * rules.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    internal static class ExtensionMethods
    {
        public static string ToRounded(this decimal value, int numberOfDecimals)
        {
            // Math.Round uses banker's rounding before the current-culture N format, so 2.345 with
            // 2 decimals gives "2.34".
            return Math.Round(value, numberOfDecimals).ToString("N" + numberOfDecimals.ToString());
        }

        public static void ShowValidationMessage(this IFieldControl control, ToolTip tooltip)
        {
            var ctrl = control as Control;
            if (control.CurrentValid)
            {
                // RemoveAll clears every tooltip registered on this ToolTip, not only the one for
                // this control.
                tooltip.RemoveAll();
                if (ctrl != null)
                    ctrl.BackColor = Color.FromName("Window");
            }
            else
            {
                tooltip.RemoveAll();
                if (ctrl != null)
                {
                    ctrl.BackColor = Color.OrangeRed;
                    tooltip.SetToolTip(ctrl, control.Field.ValidationWarning);
                }
            }
        }

        public static decimal ParseDecimal(this string input)
        {
            decimal result = 0.0m;
            bool negative = false;
            if (!string.IsNullOrEmpty(input))
            {
                // Dots are dropped as thousands separators before parsing, so "€ 1.234,50-"
                // becomes "1234,50-", which then parses as -1234.50.
                input = input.Replace("€", "").Replace(" ", "").Replace(".", "").Replace("+", "");
                if (input.StartsWith("-", StringComparison.InvariantCultureIgnoreCase) || input.EndsWith("-", StringComparison.InvariantCultureIgnoreCase))
                {
                    negative = true;
                    input = input.Trim('-');
                }
                // nl-NL reads the comma as the decimal point. When parsing fails, TryParse leaves
                // result at 0, so unreadable input returns 0, just as null or empty input does.
                decimal.TryParse(input, NumberStyles.Number, CultureInfo.GetCultureInfo("nl-NL"), out result);
            }
            return result * (negative ? -1 : 1);
        }
    }
}
