using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;

namespace _zalvitor
{
    /// <summary>
    /// The grid of a screen: the rows of a query or table on the DevExpress grid (the stand-in's
    /// DataGridView). A row is known by its key column (KeyColumnName, else the first column); a
    /// chosen row is reported to the Listener (TriggerOnRowSelected), its values kept as the window's
    /// row variables; a cell's click and double click go to it too. The look-and-feel settings are
    /// kept, not drawn.
    /// </summary>
    public class WorkGridControl : UserControlBase, I2WorkGridControl
    {
        private readonly GridControl grid = new GridControl { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells };
        private DataTable table = new DataTable();
        private string filterString;
        private int hWnd;

        public WorkGridControl()
        {
            Controls.Add(grid);
            grid.SelectionChanged += (s, e) =>
            {
                if (grid.CurrentRow == null || !grid.Focused || velraVexInfo == null)
                    return;
                RowVariables();
                Listener?.TriggerOnRowSelected(velraVexInfo, OriginEnum.UserInterface, grid.CurrentRow.Index, FocusedKey, Count, false, SelectedRows);
            };
            grid.MouseClick += (s, e) => CellClick(e, false);
            grid.MouseDoubleClick += (s, e) => CellClick(e, true);
        }

        /// <summary>The values of the current row as the window's variables row&lt;panel&gt;.&lt;field&gt; (panel cc: row.&lt;field&gt;).</summary>
        private void RowVariables()
        {
            Dictionary<string, object> variables = VelraVexSession.Instance.GetRegisteredDictionary($"var{velraVexInfo.hWnd}");
            foreach (KeyValuePair<string, object> value in GetRow(FocusedKey, false, $"row{(velraVexInfo.Panel == "cc" ? "" : velraVexInfo.Panel)}."))
                variables.Set(value.Key, value.Value);
        }

        /// <summary>
        /// A click on a cell makes its row the current one and goes to the Listener with the cell's
        /// field: a double click (TriggerOnRowDoubleClicked) runs the field's instruction, a click
        /// (TriggerOnRowClicked) answers with the cell's menu, which the layout shows.
        /// </summary>
        private void CellClick(MouseEventArgs e, bool twice)
        {
            DataGridView.HitTestInfo hit = grid.HitTest(e.X, e.Y);
            if (hit.RowIndex < 0 || hit.ColumnIndex < 0 || Listener == null || velraVexInfo == null)
                return;
            grid.CurrentCell = grid[hit.ColumnIndex, hit.RowIndex];
            RowVariables();
            string field = grid.Columns[hit.ColumnIndex].DataPropertyName;
            if (twice)
            {
                Listener.TriggerOnRowDoubleClicked(velraVexInfo, FocusedKey, field, KeyColumn, velraVexInfo.Panel, e.Button == MouseButtons.Left);
                return;
            }
            List<ContextMenuItem> menu = Listener.TriggerOnRowClicked(velraVexInfo, OriginEnum.UserInterface, FocusedKey, field, KeyColumn, velraVexInfo.Panel, e.Button == MouseButtons.Left);
            var layout = (VelraVexLayout)velraVexLayout;
            if (menu.Count > 0)
                layout.ShowContextMenu(menu, (s, a) => layout.HandleContextMenuClickAction(velraVexInfo.hWnd, s, a));
        }

        /// <summary>The grid itself, for the portal and the tests.</summary>
        public GridControl Grid => grid;

        public bool AllowEdit { get => !grid.ReadOnly; set => grid.ReadOnly = !value; }
        public bool AllowIncrementalSearch { get; set; }
        public bool AllowSort { get; set; } = true;
        public string AlternateRowBackColor { get; set; }
        public int AlternateRowCount { get; set; }
        public bool Async { get; set; }
        public string Asyncbron { get; set; }
        public string AutoFillColumn { private get; set; }
        public string BandedColumns { get; set; }
        public bool BorderHide { get; set; }
        public bool CalculatedCellWidth { get; set; }
        public bool ColumnAutoWidth { get; set; }
        public Dictionary<string, ComColumn> ComColumns { get; set; } = new Dictionary<string, ComColumn>(StringComparer.OrdinalIgnoreCase);
        public int Count => table.DefaultView.Count;
        public int Delta { get; set; }
        public bool DetailTabHide { get; set; }
        public string EmptyRow { private get; set; }
        public int Expand { private get; set; }
        public string ExpandedGroups { get; set; }
        public string FieldConditionalFormatting { get; set; }
        public string FilterImage { private get; set; }
        public string FilterImageFiltered { private get; set; }
        public string FilterPanelBackColor { get; set; }
        public string FilterPanelColor { get; set; }
        /// <summary>
        /// The rows shown: those that the filter (the grid's criteria, such as "Contains([naam], 'jan')")
        /// keeps, as the rows' filter (DataView.RowFilter); empty shows them all.
        /// </summary>
        public string FilterString
        {
            get => filterString;
            set
            {
                string key = grid.DataSource == table ? FocusedKey : null;
                filterString = value;
                table.DefaultView.RowFilter = Regex.Replace(value ?? "", @"Contains\(\s*(\[[^\]]+\])\s*,\s*'((?:[^']|'')*)'\s*\)", "Convert($1, 'System.String') LIKE '%$2%'", RegexOptions.IgnoreCase);
                // the cursor stays on its row (the grid keeps the row's index)
                GotoKey(key);
            }
        }

        public int FindMode { get; set; }
        public string FindString { get; set; }
        public bool FixedWidth { get; set; }
        public string FocusedKey => grid.CurrentRow == null ? null : KeyOf(grid.CurrentRow.Index);
        public int FocusedRow { get => grid.CurrentRow?.Index ?? -1; set => GotoRow(value); }
        public string FooterBackColor { get; set; }
        public bool FooterBold { get; set; }
        public string FooterColor { get; set; }
        public string FooterFontName { get; set; }
        public float FooterFontSize { get; set; }
        public string FooterImage { private get; set; }
        public bool GridLinesHorizontal { get; set; } = true;
        public bool GridLinesVertical { get; set; } = true;
        public GridView GridView { get; } = new GridView();
        public string GroupBackColor { get; set; }
        public bool GroupBold { get; set; }
        public string GroupColor { get; set; }
        public string GroupedColumns { get; set; }
        public string GroupFontName { get; set; }
        public float GroupFontSize { get; set; }
        public string GroupImage { private get; set; }
        public bool GroupLabels { get; set; }
        public string GroupPanelBackColor { get; set; }
        public string GroupPanelText { get; set; }
        public string GroupSortColumns { get; set; }
        public string HeaderBackColor { get; set; }
        public bool HeaderBold { get; set; }
        public string HeaderColor { get; set; }
        public string HeaderFontName { get; set; }
        public float HeaderFontSize { get; set; }
        public bool HeaderHide { get => !grid.ColumnHeadersVisible; set => grid.ColumnHeadersVisible = !value; }
        public List<string> Headers => table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
        public string HideColumns { get; set; }
        public bool HideFilterPanel { get; set; }
        public bool HideFindPanel { get; set; }
        public bool HideGroupPanel { get; set; }
        public bool HideKeyColumn { get; set; }
        public string IdentifierColumnName { get; set; }
        public bool InstandFeedback { get; set; }
        public string KeyColumnName { get; set; }
        public IZWorkHandler Listener { get => velraVexHandler; set => velraVexHandler = value; }
        public int MaximumPercentageIdentiferColumnWidth { get; set; }
        public bool MultiSelect { get => grid.MultiSelect; set => grid.MultiSelect = value; }
        public bool Navigator { get; set; }
        public string NoTotals { private get; set; }
        public bool PostgreSQL { get; set; }
        public string PreviewColumn { get; set; }
        public Dictionary<string, object> PrintSettings { get; set; } = new Dictionary<string, object>();
        public string Query { get; set; }
        public List<System.Threading.Tasks.Task> QueuedTasks { get; set; } = new List<System.Threading.Tasks.Task>();
        public string RowBackColor { get; set; }
        public bool RowBold { get; set; }
        public string RowColor { get; set; }
        public string RowConditionalFormatting { get; set; }
        public string RowFontName { get; set; }
        public float RowFontSize { get; set; }
        public int RowHeight { get; set; }
        public string RowImage { private get; set; }
        public bool Selected { get; set; }
        public bool Selectable { get; set; } = true;
        public string SelectedRowColor { get; set; }
        public string SelectedRowImage { private get; set; }

        public List<string> SelectedRowList
        {
            get => grid.SelectedRows.Cast<DataGridViewRow>().Select(r => KeyOf(r.Index)).ToList();
            set
            {
                grid.ClearSelection();
                foreach (string key in value ?? new List<string>())
                {
                    int row = FindRowByKey(key);
                    if (row >= 0)
                        grid.Rows[row].Selected = true;
                }
            }
        }

        public string SelectedRows => string.Join(",", SelectedRowList);
        public Action SetFocus { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowColumnHeaders { get => grid.ColumnHeadersVisible; set => grid.ColumnHeadersVisible = value; }
        public List<string> ShowColumns { get; set; } = new List<string>();
        public bool ShowDetailButton { get; set; }
        public bool ShowIndicator { get => grid.RowHeadersVisible; set => grid.RowHeadersVisible = value; }
        public string SortColumns { get; set; }
        public string SortImageDown { private get; set; }
        public string SortImageUp { private get; set; }
        public List<ComSummary> Summaries { get; set; } = new List<ComSummary>();
        public string SystemColumns { get; set; }
        public string View1 { get; set; }
        public List<string> VisibleHeaders => grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.DataPropertyName).ToList();
        public string WatermarkImage { private get; set; }

        private string KeyColumn => string.IsNullOrEmpty(KeyColumnName) || !table.Columns.Contains(KeyColumnName) ? (table.Columns.Count > 0 ? table.Columns[0].ColumnName : null) : KeyColumnName;

        /// <summary>A row of the grid, as the filter leaves them.</summary>
        private DataRow Row(int row) => table.DefaultView[row].Row;

        private string KeyOf(int row) => row < 0 || row >= Count || KeyColumn == null ? null : Convert.ToString(Row(row)[KeyColumn]);

        public void AddRow(Dictionary<string, object> row)
        {
            DataRow dataRow = table.NewRow();
            foreach (KeyValuePair<string, object> value in row.Where(v => table.Columns.Contains(v.Key)))
                dataRow[value.Key] = value.Value ?? DBNull.Value;
            table.Rows.Add(dataRow);
        }

        public void AppendTable(VelraVexTable velraVexTable)
        {
            table.Merge(velraVexTable.Table, true, MissingSchemaAction.Add);
        }

        public void BestFitColumns(string remainderFieldName, string priorityBestFitFieldName) => grid.AutoResizeColumns();

        public void BuildGrid()
        {
            FilterString = filterString;
            grid.DataSource = table;
            foreach (DataGridViewColumn column in grid.Columns)
                column.Visible = !(HideKeyColumn && column.DataPropertyName == KeyColumn) && !(HideColumns ?? "").Split(',').Contains(column.DataPropertyName, StringComparer.OrdinalIgnoreCase);
            // the number of rows, for the buttons that need rows ("[&rowcount] > 0"); panel cc has no prefix
            if (velraVexInfo != null)
                VelraVexSession.Instance?.GetRegisteredDictionary($"var{velraVexInfo.hWnd}").Set((velraVexInfo.Panel == "cc" ? "" : velraVexInfo.Panel) + "rowcount", Count);
        }

        public void CheckAndExecuteQueuedTasks() { }

        public void CollectRow(int rowHandle) => GotoRow(rowHandle);

        public void CV(GridControl Grid, string viewName) { }

        public void DeleteRow(string key)
        {
            int row = FindRowByKey(key);
            if (row >= 0)
                table.Rows.Remove(Row(row));
        }

        public void DeleteSelectedRows()
        {
            foreach (string key in SelectedRowList)
                DeleteRow(key);
        }

        public void ExpandAllGroups() { }

        public bool ExpandGroups(string values) => false;

        /// <summary>The rows (the selected ones with PrintSelectedRowsOnly) as tab-separated text with a header line.</summary>
        public void ExportToStream(Stream stream, TextFormat format)
        {
            List<int> rows = GridView.OptionsPrint.PrintSelectedRowsOnly ? grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToList() : Enumerable.Range(0, Count).ToList();
            var text = new StringBuilder();
            text.AppendLine(string.Join("\t", Headers));
            foreach (int row in rows)
                text.AppendLine(string.Join("\t", Row(row).ItemArray.Select(v => Convert.ToString(v))));
            byte[] bytes = Encoding.UTF8.GetBytes(text.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Find(string searchString)
        {
            FindString = searchString;
            for (int row = 0; row < Count; row++)
            {
                if (Row(row).ItemArray.Any(v => Convert.ToString(v).IndexOf(searchString ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    GotoRow(row);
                    return;
                }
            }
        }

        public int FindRowByKey(string key)
        {
            for (int row = 0; row < Count; row++)
                if (KeyOf(row) == key)
                    return row;
            return -1;
        }

        public int GetFieldType(string fieldName) => 0;

        public string GetLayout() => string.Join(",", VisibleHeaders);

        public Dictionary<string, object> GetRow(string key, bool quoted = false, string prefix = "")
        {
            int row = FindRowByKey(key);
            if (row < 0)
                return new Dictionary<string, object>();
            return table.Columns.Cast<DataColumn>().ToDictionary(c => prefix + c.ColumnName, c => quoted ? (object)Convert.ToString(Row(row)[c]).Quote() : Row(row)[c]);
        }

        public Rectangle GetRowLocation(int rowHandle) => rowHandle >= 0 && rowHandle < grid.Rows.Count ? grid.GetRowDisplayRectangle(rowHandle, false) : Rectangle.Empty;

        public string GetSelectedColumnName() => grid.CurrentCell == null ? null : grid.Columns[grid.CurrentCell.ColumnIndex].DataPropertyName;

        public string GetSelectedColumnValue() => Convert.ToString(grid.CurrentCell?.Value);

        public bool GotoFirstRow(bool force = false) => GotoRow(0, force);

        public bool GotoKey(string key, bool force = false) => GotoRow(FindRowByKey(key), force);

        public bool GotoRow(int rowHandle, bool force = false)
        {
            if (rowHandle < 0 || rowHandle >= grid.Rows.Count)
                return false;
            grid.ClearSelection();
            grid.Rows[rowHandle].Selected = true;
            DataGridViewColumn first = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible);
            if (first != null)
                grid.CurrentCell = grid.Rows[rowHandle].Cells[first.Index];
            return true;
        }

        public void Initialize(ISqlBase sqlBase, IEvalManager evalManager, int hwnd)
        {
            this.sqlBase = sqlBase;
            this.evalManager = evalManager;
            hWnd = hwnd;
        }

        /// <summary>data: a DataTable, a VelraVexTable or a query (run with the window's verbs replaced).</summary>
        public void InternalLoadData(int layoutId, string panel, object data)
        {
            if (data is string query)
            {
                Query = query;
                data = sqlBase.RetrieveDataTable(VelraVexSession.Instance.ReplaceVerbs(query, hWnd), out string error);
                if (!string.IsNullOrEmpty(error))
                    Utilities.Utility?.AlertShow(error, "Grid", "", "error");
            }
            table = (data as VelraVexTable)?.Table ?? data as DataTable ?? new DataTable();
            BuildGrid();
        }

        public void LoadDetailData(string name, string parentFieldName, string childKeyName, string query) { }

        public void RefreshData()
        {
            if (!string.IsNullOrEmpty(Query))
                InternalLoadData(velraVexInfo?.LayoutId ?? 0, velraVexInfo?.Panel, Query);
        }

        public void ReloadData(string id)
        {
            RefreshData();
            GotoKey(id);
        }

        public void SelectedRow(int row) => GotoRow(row);

        public void SetDefaultPrintDictionary() { }

        public void SetFindPanelParserKind(int kindid) { }

        public void SetGridViewEvents() { }

        public void SetGridViewProperties() { }

        public void SetLayout(string layout) { }

        public void SetPageSettings(Dictionary<string, object> pageSettings) => PrintSettings = pageSettings;

        public void SetValue(string key, string fieldName, object value)
        {
            int row = FindRowByKey(key);
            if (row >= 0 && table.Columns.Contains(fieldName))
                Row(row)[fieldName] = value ?? DBNull.Value;
        }

        public void ShowCustomizationForm() { }

        public void Unselect() => grid.ClearSelection();

        public List<int> VisibleRowsOnScreen()
        {
            int first = grid.FirstDisplayedScrollingRowIndex;
            return first < 0 ? new List<int>() : Enumerable.Range(first, Math.Min(grid.DisplayedRowCount(true), grid.Rows.Count - first)).ToList();
        }

        public int GetKeyByIdentifier(string identifierValue)
        {
            string column = string.IsNullOrEmpty(IdentifierColumnName) || !table.Columns.Contains(IdentifierColumnName) ? KeyColumn : IdentifierColumnName;
            for (int row = 0; row < Count; row++)
                if (Convert.ToString(Row(row)[column]) == identifierValue && int.TryParse(KeyOf(row), out int key))
                    return key;
            return 0;
        }
    }
}
