/*
 * Holds the saved state of one open item: window position and size, layout ids, menu items and
 * several keyed dictionaries for variables, cursors, filters, search strings, key columns and
 * saved layouts. The constructor creates all seven dictionaries, so a new instance never has a
 * null one. Clone returns a copy whose dictionaries are new instances with the same entries. Its
 * menu items are cloned when set, so changing the copy's collections does not change the
 * original's.
 */
namespace _selraLio.General
{
    using System;
    using System.Collections.Generic;
    using _selraLio.Enums;
    using _selraLio.Interfaces;
    using Newtonsoft.Json;

    public class BookMark : ICloneable
    {
        /// <summary>
        /// The string-keyed dictionaries use CurrentCultureIgnoreCase, so keys that differ only by
        /// case are the same entry. For example, Filter["Name"] and Filter["name"] read and write
        /// one value. The int-keyed dictionaries use the default comparer.
        /// </summary>
        public BookMark()
        {
            Variables = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
            SelectedSubPanel = new Dictionary<int, int>();
            CursorId = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Filter = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            SearchString = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            SavedLayouts = new Dictionary<int, string>();
            KeyColumnNames = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        }

        public bool Completed { get; set; }
        public int Hwnd { get; set; }
        public int Volgnummer { get; set; }
        public DesktopKinds Kindid { get; set; }
        public string ItemName { get; set; }
        public int LayoutId { get; set; }

        /// <summary>
        /// Newtonsoft skips this property, so a bookmark read back from JSON has a null PortalForm.
        /// Clone keeps the same PortalForm reference as the original.
        /// </summary>
        [JsonIgnore]
        public IPortal PortalForm { get; set; }
        public Dictionary<string, object> Variables { get; set; }
        public string ZoomBookMark { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Left { get; set; }
        public MenuObject DesktopItem { get; set; }
        public MenuObject TabMenuItem { get; set; }
        public int TabMenuKey { get; set; }
        public int TabMenuLayout { get; set; }
        public bool IsAdded { get; set; }
        public int CurrentLayoutId { get; set; }
        public int OptionNumber { get; set; }
        public Dictionary<string, string> CursorId { get; set; }
        public Dictionary<int, int> SelectedSubPanel { get; set; }
        public Dictionary<string, string> SearchString { get; set; }
        public Dictionary<string, string> Filter { get; set; }
        public Dictionary<string, string> KeyColumnNames { get; set; }
        public Dictionary<int, string> SavedLayouts { get; set; }
        public string SavedLayout { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// MemberwiseClone copies the scalar and string properties and, for now, the references.
        /// Each dictionary is then rebuilt so the copy gets its own. Objects stored as values in
        /// Variables remain shared between both bookmarks. Every dictionary must be non-null here,
        /// because the Dictionary copy constructor throws on a null source.
        /// </summary>
        public object Clone()
        {
            BookMark obj = (BookMark)MemberwiseClone();
            // The source is copied with the same comparer. If a setter replaced Variables with a
            // case-sensitive dictionary holding "A" and "a", this copy throws on the duplicate
            // key.
            obj.Variables = new Dictionary<string, object>(Variables, StringComparer.CurrentCultureIgnoreCase);
            obj.SelectedSubPanel = new Dictionary<int, int>(SelectedSubPanel);
            obj.KeyColumnNames = new Dictionary<string, string>(KeyColumnNames, StringComparer.CurrentCultureIgnoreCase);
            obj.CursorId = new Dictionary<string, string>(CursorId, StringComparer.CurrentCultureIgnoreCase);
            obj.Filter = new Dictionary<string, string>(Filter, StringComparer.CurrentCultureIgnoreCase);
            obj.SearchString = new Dictionary<string, string>(SearchString, StringComparer.CurrentCultureIgnoreCase);
            obj.SavedLayouts = new Dictionary<int, string>(SavedLayouts);
            // TabMenuItem and DesktopItem are cloned through their own Clone when they are set;
            // a null item stays null.
            obj.TabMenuItem = (MenuObject)TabMenuItem?.Clone();
            obj.DesktopItem = (MenuObject)DesktopItem?.Clone();
            return obj;
        }
    }
}
