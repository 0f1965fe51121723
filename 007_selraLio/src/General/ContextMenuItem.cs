/*
 * Describes one context menu entry: its text, image, action, type, ids, help and an optional Tag.
 * Clone is shallow.
 */
namespace _selraLio.General
{
    using System;

    public class ContextMenuItem : ICloneable
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string Image { get; set; }
        public string Action { get; set; }
        public int Type { get; set; }
        public int WithInId { get; set; }
        public string Controle { get; set; }
        public string Help { get; set; }
        public int MenuId { get; set; }
        /// <summary>
        /// Clone copies this reference, so a clone and its original share the same Tag object.
        /// </summary>
        public object Tag { get; set; } = null;
        public int ParentId { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

    }
}
