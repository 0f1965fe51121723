/*
 * Declares the contract of a grid-like tree control that Initialize hands an ISqlBase, an eval
 * manager, a handler, a layout, an info object and a settings dictionary. Appearance is set
 * through string-valued colors, font names, sizes and image properties. Data can arrive as a
 * DataTable, with or without layout strings, or from a zip archive or a folder path. Rows are
 * addressed by string key or int node id, and the contents can be exported to a file or copied out
 * through ToTable.
 */
using System.Collections.Generic;
using System.Data;
using _selraLio.General;

namespace _selraLio.Interfaces;

public interface ITreeView2Work
{
    void Initialize(ISqlBase sqlBase, IEvalManager evalManager, IZWorkHandler velraVexHandler, IZWorkLayout velraVexLayout,
        VelraVexInfo info, Dictionary<string, object> settings);

    bool AllowEdit { get; set; }
    bool AllowSort { get; set; }
    Dictionary<string, ComColumn> Columns { get; set; }
    int Count { get; }
    /// <summary>
    /// Expand, the image properties and TreeLineStyle are write-only, so callers can set them but
    /// cannot read them back through this interface.
    /// </summary>
    int Expand { set; }
    string FilterImage { set; }
    string FilterImageFiltered { set; }
    string FilterPanelBackColor { get; set; }
    string FilterPanelColor { get; set; }
    string FilterString { get; set; }
    string FindString { get; set; }
    string FittingColumnName { get; set; }
    string GetComboValues(string fieldnames);
    bool GridLinesHorizontal { get; set; }
    bool GridLinesVertical { get; set; }
    string GroupImage { set; }
    string HeaderBackColor { get; set; }
    string HeaderColor { get; set; }
    string HeaderFontName { get; set; }
    float HeaderFontSize { get; set; }
    bool HeaderHide { get; set; }
    string HideColumns { get; set; }
    bool HideFilterPanel { get; set; }
    bool HideOrphans { get; set; }
    string IdentifierColumnName { get; set; }
    bool InstandFeedback { get; set; }
    string KeyColumnName { get; set; }
    int MaximumPercentageIdentiferColumnWidth { get; set; }
    bool MultiSelect { get; set; }
    string ParentColumnName { get; set; }
    string Query { get; set; }
    string RowBackColor { get; set; }
    string RowColor { get; set; }
    string RowFontName { get; set; }
    float RowFontSize { get; set; }
    int RowHeight { get; set; }
    bool RowIndicatorHide { get; set; }
    string RowImage { set; }
    /// <summary>
    /// SelectedRow is read-only, while SelectedRowList can also be set.
    /// </summary>
    string SelectedRow { get; }
    string SelectedRowColor { get; set; }
    string SelectedRowImage { set; }
    string SortColumns { get; set; }
    string SortImageDown { set; }
    string SortImageUp { set; }
    string SystemColumns { get; set; }
    object Tag { get; set; }
    string WatermarkImage { set; }
    int TreeLevelWidth { get; set; }
    int FocusedRow { get; set; }
    string FocusedKey { get; }
    bool ShowColumnHeaders { get; set; }
    int TreeLineStyle { set; }
    void BestFitColumns(string remainderFieldName, string priorityBestFitFieldName);
    /// <summary>
    /// Dispose is declared here without the interface extending IDisposable, so a using statement
    /// cannot be applied to a variable typed ITreeView2Work.
    /// </summary>
    void Dispose();
    ComInMemoryFile Export(string fileName);
    ComDictionary GetRow(string key, bool quoted = false);
    bool GotoKey(string key);
    bool GotoRow(int nodeId);
    void SetValue(string key, string fieldName, object value);
    string LoadPage(int hwnd, string panel, IsLayout forLayout);
    void LoadComTable(DataTable comTable);
    void LoadTableWithLayout(DataTable comTable, string columnProperties, string conditions, string groupProperties);
    void ReloadData(string id);
    void DeleteAllNodes();
    void DeleteNode(string key);
    void Resize(int width, int height);
    void SetMainFilter(int hwnd, string panel, string zoekOfWhere, string waarde);
    string ShowDisplay(int hwnd, string panel, int displayLayoutId);
    int GetFieldType(string fieldName);
    List<string> SelectedRowList { get; set; }
    /// <summary>
    /// The three flags are named for applying the filter, restricting the copy to selected rows and
    /// keeping only visible columns.
    /// </summary>
    DataTable ToTable(bool applyFilter, bool onlySelected, bool visibleColumns);
    void UnSelect();
    void LoadTableFromZipfile(string pathToZipArchive);
    void LoadTableFromFolder(string path);
    void Find(string searchString);
}
