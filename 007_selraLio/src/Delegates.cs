/*
 * Holds shared plain types: a two-int point struct and the callback signatures for caption,
 * layout-completion, property, screen-data and follow-mode notifications.
 */
using System.Collections.Generic;

namespace _selraLio
{
    public struct POINTL
    {
        public int x;
        public int y;
    }

    public delegate void ChangeCaptionDelegate(string caption);
    public delegate void OnScreenCompletedDelegate(string layoutId);
    public delegate void PropertyChangedDelegate(string propertyName);
    public delegate void ScreenDataChangedDelegate(Dictionary<string, object> screenData);
    public delegate void OnChangeFollowDelegate(bool doFollow);
}
