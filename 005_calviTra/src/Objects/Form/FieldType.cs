namespace _calviTra.Objects.Form
{
    /// <summary>
    /// The kind of value of a form field, named after the KEI value types.
    /// </summary>
    public enum FieldType
    {
        Tekst,
        Indicator,
        GeheelGetal,
        DecimaalGetal,
        DatumTijd,
        Selectie,
        Afbeelding,
        Document,
        Lijst,
        Tabel
    }
}
