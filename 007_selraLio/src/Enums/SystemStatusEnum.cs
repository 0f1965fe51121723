namespace _selraLio.Enums
{
    using System.ComponentModel;

    /// <summary>
    /// The DescriptionAttribute holds a lowercase Dutch key for each status. Implicit numbering
    /// runs from Clipboard 0 to Searching 6.
    /// </summary>
    public enum SystemStatusEnum
    {
        [Description("klembord")]
        Clipboard,
        [Description("docmonitor")]
        DocumentMonitor,
        [Description("samenwerking")]
        Collaboration,
        [Description("help")]
        Help,
        [Description("filteractief")]
        FilterActive,
        [Description("aangepastelayout")]
        ChangedLayout,
        [Description("zoeken")]
        Searching,
    }
}
