/*
 * Holds one static, settable byte array, Salt, shared process-wide.
 */
namespace _selraLio
{
    public static class Settings
    {
        public static byte[] Salt { get; set; }
    }
}
