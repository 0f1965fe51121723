/*
 * A callback that takes one views string and returns nothing.
 */
namespace _selraLio.General;

public delegate void MaintainViewsDelegate(string views);
