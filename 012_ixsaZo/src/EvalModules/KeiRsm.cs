// Ignore Spelling: rsm rsmid Rsm Sjabloon formuliercode

using _selraLio.Attributes;
using System;
using System.Linq;

namespace _ixsaZo.EvalModules
{
    /// <summary>
    /// Maps one wusrsm row. Each property marked with Column is paired with the column it names.
    /// SjabloonIdentification has no Column mark and is filled only by code.
    /// </summary>
    public class KeiRsm
    {
        /// <summary>
        /// Backing field for OtherValues, so that its setter can also derive
        /// SjabloonIdentification.
        /// </summary>
        private string otherValues;

        [Column("rsmid")]
        public int RsmId { get; set; }

        [Column("doel")]
        public string Purpose { get; set; }

        [Column("groep")]
        public string Group { get; set; }

        [Column("volgorde")]
        public int Order { get; set; }

        [Column("inveld")]
        public string InField { get; set; }

        [Column("waarde")]
        public string Value { get; set; }

        [Column("overigewaarden")]
        public string OtherValues
        {
            get => otherValues;
            set
            {
                otherValues = value;
                // The prefix check ignores case. A null value makes the check false through ?? and
                // is stored without error.
                if (otherValues?.StartsWith("formuliercode:", StringComparison.OrdinalIgnoreCase) ?? false)
                {
                    // Keeps the text after the last space, so "formuliercode: A B" gives "B". With
                    // no space, the whole string is kept, prefix included.
                    SjabloonIdentification = otherValues.Split(' ').Last();
                }
            }
        }

        /// <summary>
        /// A later OtherValues without the prefix leaves the previously derived value in place.
        /// </summary>
        public string SjabloonIdentification { get; set; }

        [Column("testscript")]
        public string TestScript { get; set; }

        [Column("opmerking")]
        public string Remark { get; set; }

        [Column("maakt")]
        public string Makes { get; set; }

        [Column("analyse")]
        public string Analysis { get; set; }

        [Column("werkt")]
        public int Works { get; set; }

        [Column("ingericht")]
        public int SetUp { get; set; }
    }
}
