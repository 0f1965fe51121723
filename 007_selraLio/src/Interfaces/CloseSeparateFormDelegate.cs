/*
 * A callback given a sender, an item name and a flag for closing bookmarks.
 */
namespace _selraLio.Interfaces;

public delegate void CloseSeparateFormDelegate(object sender, string ItemName, bool closeBookmarks);
