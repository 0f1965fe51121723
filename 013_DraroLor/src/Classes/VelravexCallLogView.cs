using System;

namespace DraroLor.Classes
{
    /// <summary>
    /// Flat view of one call log entry, tied to its call through VelravexCallId; it has no
    /// behaviour beyond holding values.
    /// </summary>
    public class VelravexCallLogView
    {
        public VelravexCallLogView()
        { }

        public Guid LogGuid { get; set; }
        public Guid VelravexCallId { get; set; }
        public DateTime Datum { get; set; }
        public string Behandelaar { get; set; }
        public string Toelichting { get; set; }
        public string Voortgang { get; set; }
        /// <summary>
        /// Kept as one string rather than a list, so any splitting into document ids happens where
        /// it is read.
        /// </summary>
        public string DocIds { get; set; }
        public DateTime Spreekuur { get; set; }
        public int Syncd { get; set; }
        public int Door { get; set; }
        public string Blok { get; set; }
        public string DoorAfkorting { get; set; }
        public int CallStatusId { get; set; }
        public string GemeldDoor { get; set; }
        public int NavberichtId { get; set; }
    }
}
