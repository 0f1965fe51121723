/*
 * Shared clipboard settings: the default delayed-rendering format name, the retry count, and the
 * retry delay in milliseconds.
 */
using System;

namespace GarveNex.ClipboardHelper
{
    public static class Consts
    {
        public const String DefaultDelayedRenderingFormat = "F28B1858-3F19-4232-BA5E-8D6B1A3D09A5";

        public const int CLIPBOARD_RETRY = 5;
        public const int CLIPBOARD_RETRY_DELAY = 100;

    }

}
