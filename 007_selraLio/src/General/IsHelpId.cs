/*
 * Ties a help id to a comma-separated list of layout ids, a sequence and a display condition.
 */
namespace _selraLio.General
{
    using System.Collections.Generic;
    using System.Linq;
    using _selraLio.Attributes;

    public class IsHelpId
    {

        [Column("helpId")]
        public int HelpId { get; set; }

        private string lids;

        [Column("layoutids")]
        public string LayoutIds
        {
            get => lids;

            // Each assignment also rebuilds IdList, for example "3,7,12" becomes [3, 7, 12]. A
            // null value throws, and an empty or non-numeric part throws FormatException. Until
            // the first assignment, IdList is null.
            set
            {
                lids = value;
                IdList = value.Split(',').Select(m => int.Parse(m)).ToList();
            }
        }
        
        public List<int> IdList { get; private set; }

        [Column("volgnummer")]
        public int Sequence { get; set; }

        [Column("tonenals")]
        public string DisplayIf { get; set; }

    }
}
