/*
 * Flat view of one call that only holds values; FirstLogGuid and LastLogGuid hold Guids of the
 * kind a log entry view uses for LogGuid.
 */
using System;

namespace DraroLor.Classes
{
    public class VelravexCallView
    {
        public VelravexCallView()
        { }

        public Guid CallGuid { get; set; }
        public int VelravexId { get; set; }
        public DateTime ReportedOn { get; set; }
        public string Message { get; set; }
        public string Commandos { get; set; }
        public int PrioriteitId { get; set; }
        public string Version { get; set; }
        public string AnalyseDatabase { get; set; }
        /// <summary>
        /// As a non-nullable DateTime, this reads DateTime.MinValue until it is set.
        /// </summary>
        public DateTime Afgehandeld { get; set; }
        public Guid LastLogGuid { get; set; }
        public Guid FirstLogGuid { get; set; }
        public int ModuleId { get; set; }
        public int NavBerichtId { get; set; }
    }
}
