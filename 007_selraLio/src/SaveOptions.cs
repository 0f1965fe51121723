namespace _selraLio
{
    /// <summary>
    /// The save methods that _elmeVik.PDF.Save takes (it casts them to the PDF standard): None
    /// saves a plain PDF.
    /// </summary>
    internal static class SaveOptions
    {
        public const int None = 0;
    }
}
