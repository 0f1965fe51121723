namespace _selraLio.Enums
{
    /// <summary>
    /// The direction of a message, as the inuit column of tkbericht and dmbericht holds it.
    /// </summary>
    public enum Richting
    {
        Inkomend = 1,
        Uitgaand = 2
    }
}
