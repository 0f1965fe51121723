using _selraLio.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.General
{
    /// <summary>
    /// Focus is the set of search-focus ids for a user or screen; Clone copies FocusList so that a
    /// clone can be filtered without changing the original.
    /// </summary>
    public class Focus : ICloneable
    {
        public List<int> FocusList { get; set; }



        /// <summary>
        /// Toegang bestaat, zichtbaar; maar niet te openen.
        /// </summary>
        public int FocusStatus { get; set; }


        /// <summary>
        /// Toegang tot dossiers
        /// </summary>
        public bool HasDossiers { get; set; }

        /// <summary>
        /// Comma gescheiden lijst met alle zoekfocus id's (gebruikt om evt. 1 folder met meerdere mailboxen te kunnen koppelen)
        /// </summary>
        public string FocusIds { get; set; }

        /// <summary>
        ///  Comma gescheiden lijst met alle mail accounts (wederkerig om evt. 1 folder met meerdere mailboxen te kunnen koppelen)
        /// </summary>
        public string MailAccountIds
        {
            get;
            set;

        }

        /// <summary>
        /// SqlIds is the comma-joined form of FocusList, for example 3, 7 and 9 give "3,7,9". An
        /// empty or null list gives "0", so an IN (...) list built from it is never empty.
        /// </summary>
        public string SqlIds
        {
            get
            {
                if(FocusList != null && FocusList.Any())
                {
                    return string.Join(",", FocusList);
                }
                return "0";
            }
        }

        /// <summary>
        /// Geeft een diepe kopie van het object terug.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Only FocusList is copied; the strings are immutable and safe to share.
            var a = (Focus)MemberwiseClone();
            if (FocusList != null)
            {
                a.FocusList = new List<int>(FocusList);
            }
            return a;
        }
    }
}
