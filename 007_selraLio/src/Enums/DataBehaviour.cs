/*
 * Data behaviours with gapped codes; ReadOnly is 0 and so the default.
 */
namespace _selraLio.Enums
{
    public enum DataBehaviour
    {
        ReadOnly = 0,
        Could = 10,
        Must = 11,
        HideIfEmpty = 30,
        ShowOnOutput= 50,			
        HideAlways = 60,
        IsEditable = 70,
        IsReadOnly = 71

    }

}
