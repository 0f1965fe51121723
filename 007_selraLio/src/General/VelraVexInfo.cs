/*
 * Bundles panel and layout values for one window handle. Clone makes a shallow copy, so the clone
 * shares the CurrentLayout and SenderControl instances with the original. JsonIgnore keeps
 * SenderControl out of Newtonsoft.Json output.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace _selraLio.General
{
    public class VelraVexInfo : ICloneable
    {
        public int hWnd { get; set; }
        public string Panel { get; set; }
        public int LayoutId { get; set; }
        public IsLayout CurrentLayout { get; set; }
        public int OptionNumber { get; set; }
        public int TabMenuLayoutId { get; set; }
        public string VeldId { get; set; }
        [JsonIgnore]
        public Control SenderControl { get; set; }
        public int SubPanelOption { get; set; }
        public object Clone() => MemberwiseClone();
    }
}
