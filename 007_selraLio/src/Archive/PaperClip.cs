using DevExpress.Xpo;
using System;

namespace _selraLio.Archive
{
    public class PaperClip : XPObject
    {
        [Indexed]
        public long DocId;
        [Indexed]
        public string Document;
        [Indexed]
        public long Apenstaart;
        [Indexed]
        public string Customer;
        [Indexed]
        public string Relatie;
        [Indexed]
        public string Soort;
        [Indexed]
        public long Jaar;
        [Indexed]
        public long Maand;
        [Indexed]
        public string Rubriek;
        [Indexed]
        public DateTime Datum;
        [Indexed]
        public string Opmerking;
        [Indexed]
        public string Certificaat;
        [Indexed]
        public string ZoekDatabase;
        [Indexed]
        public long Week;
        [Indexed]
        public string Reader;
        [Indexed]
        public string VakGebied;
        [Indexed]
        public string ZoekWoord;
        [Indexed]
        public string Identificatie;
        [Indexed]
        public long Bron;
        [Indexed]
        public string Annotaties;

        /// <summary>
        /// XPO requires this session constructor; each instance belongs to the given Session.
        /// </summary>
        public PaperClip(Session session) : base(session) { }
    }
}
