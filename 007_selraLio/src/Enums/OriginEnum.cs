namespace _selraLio.Enums
{
    /// <summary>
    /// The members are numbered 0 to 7 in listing order, and GridControl (0) is the default.
    /// </summary>
    public enum OriginEnum
    {
        GridControl=0,
        ComCombo=1,
        GridView=2,
        TreeView=3,
        ContextMenu=4,
        TextAlternative=5,
        MultiDocView=6,
        UserInterface=7
    }
}
