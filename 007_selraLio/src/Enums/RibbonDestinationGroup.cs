namespace _selraLio.Enums
{
    /// <summary>
    /// Specifies the destination group where the item is placed in the ribbon.
    /// </summary>
    public enum RibbonDestinationGroup
    {
        /// <summary>
        /// Only the values 21 and 16 are defined. An unset field (0) matches neither member.
        /// </summary>
        Page = 21,
        Map = 16,
        zoomheader = 40
    }
}
