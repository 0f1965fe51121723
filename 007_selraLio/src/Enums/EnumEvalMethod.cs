/*
 * Two eval methods numbered 0 and 1; suspendlayout is the default.
 */
namespace _selraLio.Enums
{
    public enum EnumEvalMethod
    {
        suspendlayout=0,
        setbeheerform=1
        
    }
}
