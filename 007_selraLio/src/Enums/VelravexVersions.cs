namespace _selraLio.Enums
{
    /// <summary>	Values that represent VelravexVersions. </summary>
    public enum VelravexVersions
    {
        /// <summary>	An enum constant representing the xp option. </summary>
        XP = 1,
        /// <summary>	An enum constant representing the cEE option. </summary>
        CEE,
        /// <summary>	An enum constant representing the unknown option. </summary>
        UnKnown,
        Nieuw,
        runtime,
        VELRAVEX,
        Velravex2
    }
}
