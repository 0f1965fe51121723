using _selraLio.Enums;
using _selraLio.General;
using System;
using System.Collections.Generic;

namespace _selraLio.FormGenerator
{
    /// <summary>
    /// ScreenDetailsData holds everything the form generator needs to build one screen. Errors
    /// gathers problems found while building instead of stopping at the first one.
    /// </summary>
    public class ScreenDetailsData
    {
        /// <summary>
        /// Form settings
        /// </summary>
        public Dictionary<string, string> FormSettings { get; set; }
        /// <summary>
        /// Field aansturing, store in leftnavigation
        /// </summary>
        public Dictionary<string, object> ScreenData { get; set; }
        /// <summary>
        /// Id layout / file
        /// </summary>
        public int LayoutId { get; set; }
        /// <summary>
        /// Components
        /// </summary>
        public List<FormComponent> FormComponents { get; set; }
        /// <summary>
        /// Scripts
        /// </summary>
        public List<FormScript> FormScripts { get; set; }
        /// <summary>
        /// Logic
        /// </summary>
        public List<FormLogic> FormLogics { get; set; }
        /// <summary>
        /// Type scherm
        /// </summary>
        public FormViewType LayoutType { get; set; }
        /// <summary>
        /// Scherm naam
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// Store errors
        /// </summary>
        public List<string> Errors { get; set; }
    }
}
