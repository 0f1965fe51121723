/*
 * Holds the display settings for one grid or tree-list column as plain properties. It can also
 * hold a reference to the DevExpress column and the control that hosts it. BestFit resizes that
 * column to fit its content. When called from a thread other than the control's own, it marshals
 * the resize onto the control's thread. A ComColumn built without a column has no effect when
 * BestFit is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _selraLio.General;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList.Columns;

namespace _selraLio
{
    public class ComColumn
    {
        /// <summary>
        /// Backing field for InputParameters; stays null until the setter is used.
        /// </summary>
        private Dictionary<string, object> inputParameters;

        public bool AllowAutoBestFit { get; set; } = true;

        public bool AllowAutoBestFitPrio { get; set; } = false;

        public bool AllowHide { get; set; } = true;

        public bool AllowSort { get; set; } = true;

        /// <summary>
        /// Starts at -1, not 0.
        /// </summary>
        public int ColumnIndex { get; set; } = -1;

        public string OriginalFormat { get; set; } = String.Empty;

        /// <summary>
        /// Column is typed as Component so it can be either a grid column or a tree-list column;
        /// BestFit checks which. parentControl is used only to decide whether the resize must be
        /// invoked on the control's thread.
        /// </summary>
        public ComColumn(Control parentControl, Component column)
        {
            this.ParentControl = parentControl;
            this.Column = column;
        }

        /// <summary>
        /// No parent control is stored, so BestFit on this column always runs on the calling
        /// thread.
        /// </summary>
        public ComColumn(TreeListColumn column)
        {
            this.Column = column;
        }

        public ComColumn()
        {
        }

        /// <summary>
        /// Set only by the constructors; BestFit reads it.
        /// </summary>
        private Component Column { get; set; }
        private Control ParentControl { get; set; }

        public ColumnAligment Align { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowMove { get; set; }
        public string BackColor { get; set; }
        public string BackColorColumn { get; set; }
        public bool Bold { get; set; }
        public string Caption { get; set; }
        public string Color { get; set; }
        public string ColorDictionaryField { get; set; }
        public string BackColorDictionaryField { get; set; }
        public bool Zoom { get; set; }
        public List<object> Conditions { get; set; }
        public bool Encrypted { get; set; }
        public string UseArchive { get; set; }
        public bool IgnoreSymbols { get; set; }
        public string Description { get; set; }
        public bool FixLeft { get; set; }
        public bool FixRight { get; set; }
        public float FontSize { get; set; }
        public string Format { get; set; }
        public string ImageLabel { get; set; }
        public bool HasToolTip { get; set; }
        public string HeaderImage { get; set; }
        public ColumnAligment HeaderImageAlignment { get; set; }
        public string Hint { get; set; }
        public string HoverBackColor { get; set; }
        public bool HoverBold { get; set; }
        public string HoverColor { get; set; }
        public bool HoverChangeCursor { get; set; }
        public string HoverSelectedBackColor { get; set; }
        public bool HoverSelectedBold { get; set; }
        public string HoverSelectedColor { get; set; }
        public bool HoverSelectedUnderline { get; set; }
        public bool HoverUnderline { get; set; }
        public bool Icon { get; set; }
        public string ImageIndex { get; set; }
        public int ImageWidth { get; set; }
        public int Width { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public bool MultiLine { get; set; }
        public string Name { get; set; }
        public string Prefix { get; set; }
        public string Style { get; set; }
        public string ActionValue { get; set; }
        public bool UseColorDictionary { get; set; }
        public bool UseBackColorDictionary { get; set; }
        public bool UseImageDictionary { get; set; }
        public int SubQueryNumber { get; set; }
        public string FilterFields { get; set; }
        public ColumnAligment HeaderAlign { get; set; }
        public string Control { get; set; }
        public string Source { get; set; }

        /// <summary>
        /// While unset, each get returns a new empty dictionary that is not stored. Entries added
        /// to it are lost, so assign a dictionary through the setter before filling it.
        /// </summary>
        public Dictionary<string, object> InputParameters
        {
            get
            {
                if (inputParameters != null)
                {
                    return inputParameters;
                }

                return new Dictionary<string, object>();
            }
            set => inputParameters = value;
        }

        public string ParentBand { get; set; }

        public string CalculateDateField { get; set; }

        public int VeldId { get; set; }

        public Dictionary<object, object> Legenda { get; set; }

        public bool ShowTilde { get; set; }

        public ColumnSortOrder SortOrder { get; set; }

        public bool FilterExists { get; set; }

        public void BestFit()
        {
            if (Column is DevExpress.XtraGrid.Columns.GridColumn gridColumn)
            {
                // InvokeRequired is true off the control's thread; Invoke blocks until the resize
                // has run there.
                if (this.ParentControl != null && this.ParentControl.InvokeRequired)
                {
                    this.ParentControl.Invoke((MethodInvoker)(() =>
                    {
                        // Applies the content-fitting width computed by the grid column.
                        gridColumn.Width = gridColumn.GetBestWidth();
                    }));
                }
                else
                {
                    gridColumn.Width = gridColumn.GetBestWidth();
                }
            }

            // Checked independently of the grid case; a component can match at most one of the two
            // types.
            if (Column is DevExpress.XtraTreeList.Columns.TreeListColumn treeColumn)
            {
                if (this.ParentControl != null && this.ParentControl.InvokeRequired)
                {
                    this.ParentControl.Invoke((MethodInvoker)(() =>
                    {
                        treeColumn.BestFit();
                    }));
                }
                else
                {
                    treeColumn.BestFit();
                }
            }
        }

        /// <summary>
        /// Allows an explicit cast from a tree-list column; the result has no parent control, so
        /// BestFit runs on the caller's thread.
        /// </summary>
        public static explicit operator ComColumn(TreeListColumn t)
        {
            var comColumn = new ComColumn(t);
            return comColumn;
        }
    }
}
