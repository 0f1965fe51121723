/*
 * A decimal field whose value is computed from an ordered list of items. Each item is a constant
 * or another field's ID, and the items are combined left to right by add, subtract, multiply or
 * divide. A referenced FieldSum is recomputed recursively, up to a depth limit. Type only affects
 * the nl-NL read-only formatting.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldSum : Field<decimal>
    {
        [Serializable]
        public class Item
        {
            /// <summary>
            /// This is the operation that applies the item to the running total.
            /// </summary>
            public SumType Type { get; set; }
            public string ID { get; set; }
            public bool IsConstant { get; set; }
            public decimal Constant { get; set; }
        }

        public FieldDecimalFormatType Type { get; set; }

        public List<Item> Items { get; set; } = new List<Item>();

        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldSumControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            string display = "";

            // Any Type not listed here leaves display empty. Decimal shows at most one decimal
            // digit, so 1234.5 becomes "1.234,5".
            switch (Type)
            {
                case FieldDecimalFormatType.Integer:
                    display = Value.ToString("#,0", CultureInfo.GetCultureInfo("nl-NL"));
                    break;
                case FieldDecimalFormatType.TwoDecimal:
                    display = Value.ToString("#,0.00", CultureInfo.GetCultureInfo("nl-NL"));
                    break;
                case FieldDecimalFormatType.Decimal:
                    display = Value.ToString("#,0.#", CultureInfo.GetCultureInfo("nl-NL"));
                    break;
                case FieldDecimalFormatType.Money:
                    display = Value.ToString("€ #,0.00", CultureInfo.GetCultureInfo("nl-NL"));
                    break;
            }

            return "<div " + gridStyle + "><input type='text' value='" + display + "' style='width:100%'></div>";
        }

        /// <summary>
        /// The total starts at 0 and each item is applied in order, with no operator precedence.
        /// For example, +10, ×3, −4 gives ((0+10)×3)−4 = 26, while a leading Multiply gives 0.
        /// </summary>
        public decimal CalculateValue(ModelDescriptor model, int level = 0)
        {
            decimal val = 0.0m;
            bool calc = false;
            // Levels 0 to 5 compute; deeper calls return the stored Value, so sums that refer to
            // each other stop after six levels.
            if (level > 5) return Value;
            foreach (var i in Items)
            {
                var v = 0.0m;
                if (i.IsConstant)
                {
                    v = i.Constant;
                    calc = true;
                }
                else
                {
                    var f = model.GetFieldByID(i.ID);
                    if (f != null)
                    {
                        // Non-sum fields are unboxed straight to decimal, so a referenced field
                        // must hold a boxed decimal; an int field or a null value makes the cast
                        // throw.
                        if (f is FieldSum)
                            v = ((FieldSum)f).CalculateValue(model, level+1);
                        else
                            v = (decimal)f.ValueObject;
                        calc = true;
                    }
                }

                // An ID that is not found still applies its operation with 0, so Divide by a
                // missing field throws DivideByZeroException, like a zero constant.
                switch (i.Type)
                {
                    case SumType.Add:
                        val += v;
                        break;
                    case SumType.Subtract:
                        val -= v;
                        break;
                    case SumType.Multiply:
                        val *= v;
                        break;
                    case SumType.Devide:
                        val /= v;
                        break;
                    default:
                        break;
                }
            }

            // Value is overwritten only if some constant was used or some referenced field was
            // found. Otherwise, for example with an empty Items list, the previous Value is
            // returned unchanged.
            if(calc)
                Value = val;

            return Value;
        }
    }
}
