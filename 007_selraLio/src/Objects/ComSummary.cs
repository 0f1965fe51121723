/*
 * Holds the settings of one summary: the field and aggregate type, the column that shows it and
 * its format text. It also holds flags for group rows, expanded groups, a line above and euro
 * formatting.
 */
using _selraLio.Enums;
using System;

namespace _selraLio.Objects {
    [Serializable]
    public class ComSummary {
        public string FieldName { get; set; }
        public SummaryType Type { get; set; }
        public string ShowInColumn { get; set; }
        public string Format { get; set; }
        public bool GroupSummary { get; set; }
        public bool ShowInGroupRow { get; set; }
        public string DisableForGroup { get; set; }
        public bool HideIfGroupExpanded { get; set; }
        public bool LineAbove { get; set; }
        public bool EuroFormatter { get; set; }
    }
}
