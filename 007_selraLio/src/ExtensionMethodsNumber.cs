namespace _selraLio
{
    /// <summary>
    /// Numbers written out in Dutch words, as on a payment order or in a spoken amount.
    /// </summary>
    public static class ExtensionMethodsNumber
    {
        private static readonly string[] units = { "nul", "een", "twee", "drie", "vier", "vijf", "zes", "zeven", "acht", "negen", "tien", "elf", "twaalf", "dertien", "veertien", "vijftien", "zestien", "zeventien", "achttien", "negentien" };
        private static readonly string[] tens = { "", "", "twintig", "dertig", "veertig", "vijftig", "zestig", "zeventig", "tachtig", "negentig" };

        /// <summary>
        /// 21 gives "eenentwintig", 22 "tweeëntwintig", 125 "honderdvijfentwintig", 1250 "duizend
        /// tweehonderdvijftig", 2000000 "twee miljoen"; a negative number starts with "min".
        /// </summary>
        public static string NumberToWords(this int number)
        {
            if (number < 0)
            {
                return "min " + NumberToWords(-(long)number);
            }
            return NumberToWords((long)number);
        }

        private static string NumberToWords(long number)
        {
            if (number < 1000)
            {
                return BelowThousand((int)number);
            }
            var parts = new System.Collections.Generic.List<string>();
            if (number >= 1000000000)
            {
                parts.Add(BelowThousand((int)(number / 1000000000)) + " miljard");
                number %= 1000000000;
            }
            if (number >= 1000000)
            {
                parts.Add(BelowThousand((int)(number / 1000000)) + " miljoen");
                number %= 1000000;
            }
            if (number >= 1000)
            {
                // One thousand is "duizend", not "eenduizend".
                parts.Add((number < 2000 ? "" : BelowThousand((int)(number / 1000))) + "duizend");
                number %= 1000;
            }
            if (number > 0)
            {
                parts.Add(BelowThousand((int)number));
            }
            return string.Join(" ", parts);
        }

        private static string BelowThousand(int number)
        {
            if (number < 20)
            {
                return units[number];
            }
            if (number < 100)
            {
                var unit = number % 10;
                if (unit == 0)
                {
                    return tens[number / 10];
                }
                // "en" takes a diaeresis after a unit ending in e: tweeëntwintig, drieëndertig.
                return units[unit] + (units[unit].EndsWith("e") ? "ën" : "en") + tens[number / 10];
            }
            var rest = number % 100;
            return (number < 200 ? "" : units[number / 100]) + "honderd" + (rest == 0 ? "" : BelowThousand(rest));
        }
    }
}
