namespace _calviTra.Objects
{
    /// <summary>
    /// The kind of KEI object something belongs to; the names match SoortObject where one exists.
    /// </summary>
    public enum ObjectType
    {
        Bericht,
        Document,
        Formulier,
        FormulierSjabloon,
        Persoon,
        Taak,
        Zaak,
        Beslissing,
        CoTp
    }
}
