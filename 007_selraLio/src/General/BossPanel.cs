/*
 * Holds a panel's width, layout id, title, string height and search flag. Clone is a shallow
 * memberwise copy.
 */
namespace _selraLio.General
{
    using System;

    public class BossPanel : ICloneable
    {
        public int Width { get; set; }
        public int LayoutId { get; set; }
        public string Height { get; set; }
        public string Title { get; set; }
        public bool CanSearch { get; set; }

        public object Clone() => MemberwiseClone();
    }
}
