/*
 * Describes one node of a menu or tree: its identity, parent id, display texts, icon, order and
 * state flags, plus an untyped action payload. Clone copies only this object, so the copy and the
 * original share the same Action instance.
 */
using _selraLio.Enums;
using System;

namespace _selraLio.General
{
    /// <summary>
    /// Item in een menu of boom
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Order}, {LayoutId}, {ParentId}, {Name}, {Icon}, {ZoomParent}")]
    public class MenuObject : ICloneable
    {
        public string ControlName { get; set; }

        public string UniqueId { get; set; }

        public int LayoutId { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        public int ParentId { get; set; }

        /// <summary>
        /// Typed as object, so code that reads it must cast it to the concrete type it expects.
        /// </summary>
        public object Action { get; set; }

        public string ToolTip { get; set; }

        public bool Expanded { get; set; }

        public bool Selected { get; set; }

        public int Order { get; set; }

        public int GroupId { get; set; }

        public int KeyId { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Color { get; set; }

        public int ContextMenuId { get; set; }

        public bool IsPinned { get; set; }

        public string ZoomParent { get; set; }

        public bool Hidden { get; set; }

        public int DisplayModus { get; set; }

        public IconLocation IconLocation { get; set; }

        /// <summary>
        /// Geeft een ondiepe kopie van het object terug.
        /// </summary>
        /// <returns></returns>
        public object Clone() => MemberwiseClone();

        /// <summary>
        /// This defaults to true, unlike the other flags, so a new node is selectable unless it is
        /// turned off.
        /// </summary>
        public bool IsSelectable { get; set; } = true;

        /// <summary>
        /// This also defaults to true, separately from Hidden, which starts false.
        /// </summary>
        public bool IsVisible { get; set; } = true;
    }
}
