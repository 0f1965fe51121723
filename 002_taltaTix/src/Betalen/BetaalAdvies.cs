/*
 * Holds the settings for one payment advice run as public fields, most of which start at their
 * type defaults. The inclusion switches start as true and the age limit starts at 90. NoAsk and
 * NoReset wrap nullable backing fields, so they read as false until a caller sets them. The
 * constructor only stores the injected SQL base and utilities, and it writes a trace entry.
 */
using _selraLio;
using System;
using System.Collections.Generic;
using _elmeVik;
using _selraLio.Interfaces;

namespace _taltaTix.Betalen
{
    public class BetaalAdvies
    {
        private readonly ISqlBase sqlBase;
        private readonly Utilities Utility;
        private int _DossierId;
        private RecordLock Lock;
        private bool? _NoAsk;
        /// <summary>
        /// A null here means the flag was never set. The public properties report that case as
        /// false.
        /// </summary>
        private bool? _NoReset;
        
        private Dictionary<string, object> Fiateringen;

        public int aantal;
        public int BedrijfID;
        public string FoutePrognoses;
        public string Instellingen;
        public bool IsRemoveHistory;
        public DateTime? MetDatum;
        public int NuDirect;
        public DateTime RunDatum;
        public int RunId;
        public int RunNummer;
        public string Sql;
        public bool Waarmerken;

        /// <summary>
        /// Each category switch starts as true, so a new instance includes all of them until a
        /// caller turns one off.
        /// </summary>
        public bool SlimAdvies = true;
        public bool MetIncasso = true;
        public bool MetLeefgeld = true;
        public bool MetOnderweg = true;
        public bool MetReserveringen = true;
        public bool MetPGB = true;

        public int NietOuderDan = 90;
        /// <summary>
        /// This is null until a caller assigns a callback that takes two ints and a string.
        /// </summary>
        public Action<int, string, int> onProgress;

        public int DossierId
        {
            get { return _DossierId; }
            set { _DossierId = value; }
        }

        public bool NoAsk
        {
            // An unset (null) backing value reads as false. Any assigned value is stored and
            // returned as it is.
            get { return _NoAsk ?? false; }
            set { _NoAsk = value; }
        }

        public bool NoReset
        {
            get { return _NoReset ?? false; }
            set { _NoReset = value; }
        }

        public List<int> BankContracten { get; set; }

        /// <summary>
        /// Only the two dependencies are assigned here. Every other field keeps its declared or
        /// default value.
        /// </summary>
        public BetaalAdvies(ISqlBase sqlBase, Utilities utilities)
        {
            Logger.Trace ("BetaalAdvies : Constructor");
            this.sqlBase = sqlBase;
            Utility = utilities;
        }
    }
}
