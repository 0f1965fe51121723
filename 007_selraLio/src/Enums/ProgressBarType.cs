namespace _selraLio.Enums
{
    /// <summary>
    /// All (2) is the default argument of ClearProgressDelegate.
    /// </summary>
    public enum ProgressBarType
    {
        Main = 0,
        Detail = 1,
        All = 2

    }
}
