/*
 * A row shape for a signal record, whose properties are filled from the columns named in their
 * Column attributes.
 */
using _selraLio.Attributes;
using _selraLio.Enums;
using System.Collections.Generic;

namespace _selraLio.Signal
{
    public class IsSignaal
    {
        [Column("signaalid")]
        public int SignaalId { get; set; }
        [Column("signaal")]
        public string Signaal { get; set; }
        [Column("signalen")]
        public string Signalen { get; set; }
        [Column("groep")]
        public string Groep { get; set; }
        [Column("groepnr")]
        public int GroepNr { get; set; }
        [Column("volgnummer")]
        public int VolgNummer { get; set; }
        [Column("prioriteitid")]
        public int PrioriteitId { get; set; }
        [Column("betekenis")]
        public string Betekenis { get; set; }
        [Column("nulofleeg")]
        public string NulOfLeeg { get; set; }
        [Column("eenofmeer")]
        public string EenOfMeer { get; set; }
        [Column("maarnietals")]
        public string MaarNietAls { get; set; }
        [Column("kindid")]
        public DesktopKinds KindId { get; set; }
        [Column("paneelid")]
        public int PaneelId { get; set; }
        [Column("tonenals")]
        public string DisplayIf { get; set; }
        [Column("bron")]
        public string Bron { get; private set; }
        [Column("invulparameters")]
        public string InvulParameters { get; set; }
        /// <summary>
        /// Aansturing is normally filled through AansturingString; setting it directly leaves the
        /// stored string unchanged.
        /// </summary>
        [Column("Dont1")]
        public Dictionary<string, dynamic> Aansturing { get; set; }
        /// <summary>
        /// No Column attribute here, so PropertyColumn maps it under its own property name.
        /// </summary>
        public int SignalTotal { get; set; }
        [Column("pagina")]
        public int Pagina { get; set; }
        [Column("zoomid")]
        public int ZoomId { get; set; }

        /// <summary>
        /// Raw text behind AansturingString, returned unchanged by its getter.
        /// </summary>
        private string aansturing;
        [Column("aansturing")]
        public string AansturingString
        {
            get => aansturing;
            // Each assignment replaces the parsed dictionary: null or an empty string gives a new
            // empty dictionary, and any other text is parsed with ToValueDictionary.
            set
            {
                aansturing = value;
                Aansturing = string.IsNullOrEmpty(value) ? new Dictionary<string, dynamic>() : value.ToValueDictionary(false, true);
            }
        }

        [Column("toelichtingbron")]
        public string ToelichtingBron { get; set; }
        [Column("layoutid")]
        public int LayoutId { get; set; }
        [Column("kleur")]
        public string Kleur { get; set; }
        [Column("statusid")]
        public int StatusId { get; set; }
        [Column("Dictionary")]
        public string Dictionary { get; set; }
    }
}
