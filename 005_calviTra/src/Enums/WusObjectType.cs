/*
 * Enumerates object kinds Task through Sitting, numbered 1 to 9.
 */
namespace _calviTra.Enums
{
    public enum WusObjectType
    {
        Task=1, 
        Template=2, 
        Form=3, 
        Message=4, 
        Document=5, 
        Person=6, 
        Case=7, 
        Decision=8, 
        Sitting=9
    }
}
