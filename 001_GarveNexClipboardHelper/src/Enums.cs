/*
 * Numeric values for the Win32 standard clipboard formats and the GlobalAlloc flags, passed
 * straight to the native calls.
 */
namespace GarveNex.ClipboardHelper
{
    namespace Enums
    {
        /// <summary>
        /// Formats registered at run time are not members of this enum, but their numbers still
        /// travel through this type by casting, as WndProc does.
        /// </summary>
        public enum StandardClipboardFormats
        {
            CF_TEXT = 1,
            CF_BITMAP = 2,
            CF_METAFILEPICT = 3,
            CF_SYLK = 4,
            CF_DIF = 5,
            CF_TIFF = 6,
            CF_OEMTEXT = 7,
            CF_DIB = 8,
            CF_PALETTE = 9,
            CF_PENDATA = 10,
            CF_RIFF = 11,
            CF_WAVE = 12,
            CF_UNICODETEXT = 13,
            CF_ENHMETAFILE = 14,
            CF_HDROP = 15,
            CF_LOCALE = 16,
            CF_DIBV5 = 17,
            CF_OWNERDISPLAY = 128,
            CF_DSPTEXT = 129,
            CF_DSPBITMAP = 130,
            CF_DSPMETAFILEPICT = 131,
            CF_DSPENHMETAFILE = 142,
            /// <summary>
            /// Bounds of the private format range, 512 through 767 inclusive.
            /// </summary>
            CF_PRIVATEFIRST = 512,
            CF_PRIVATELAST = 767,
            CF_GDIOBJFIRST = 768,
            CF_GDIOBJLAST = 1023,
        }

        public enum GlobalAllocFlags : int
        {
            /// <summary>
            /// Moveable and zero-filled: 0x0002 | 0x0040 = 0x0042.
            /// </summary>
            GHND = GMEM_MOVEABLE | GMEM_ZEROINIT,
            GMEM_FIXED = 0x0000,
            GMEM_MOVEABLE = 0x0002,
            GMEM_ZEROINIT = 0x0040,
            GPTR = GMEM_FIXED | GMEM_ZEROINIT,
        }
    }

}
