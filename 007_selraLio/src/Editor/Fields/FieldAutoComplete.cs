/*
 * Holds a string value together with the settings for an auto-complete input: a fixed option list
 * or a Source string, display and value members, and an optional multi-column table view.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldAutoComplete : Field<string>
    {
        public bool Alternative { get; set; }
        public bool UseSource { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        /// <summary>
        /// Source starts as an empty string rather than null.
        /// </summary>
        string source = "";
        public string Source
        {
            get { return source; }
            set { source = value; }
        }
        public bool InitSource { get; set; }

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }

        public bool TableView { get; set; }
        public bool IsMulti { get; set; }
        public string[] Columns { get; set; }

        public int[] ColumnSizes { get; set; }

        public string[] ColumnSizesStrings
        {
            set
            {
                // Each entry is converted with Convert.ToInt32, so {"100","50"} gives {100,50}.
                // Non-numeric text throws FormatException, and a null entry becomes 0.
                ColumnSizes = value.Select(x => Convert.ToInt32(x)).ToArray();
            }
        }

        public void AddOption(string option) => Options.Add(option);

        public string CurrentDisplay { get; set; }

    }
}
