using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Objects;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
// ReSharper disable DelegateSubtraction

namespace _selraLio.Interfaces
{
	using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>	Interface for grid control. </summary>
    public interface I2WorkGridControl
    {
        /// <summary>	Gets or sets a value indicating whether the allow edit. </summary>
        ///
        /// <value>	True if allow edit, false if not. </value>
        bool AllowEdit { get; set; }
        /// <summary>	Gets or sets a value indicating whether the allow incremental search. </summary>
        ///
        /// <value>	True if allow incremental search, false if not. </value>
        bool AllowIncrementalSearch { get; set; }
        /// <summary>	Gets or sets a value indicating whether the allow sort. </summary>
        ///
        /// <value>	True if allow sort, false if not. </value>
        bool AllowSort { get; set; }
        /// <summary>	Gets or sets color of the alternate row background. </summary>
        ///
        /// <value>	The color of the alternate row background. </value>
        string AlternateRowBackColor { get; set; }
        /// <summary>	Gets or sets the number of alternate rows. </summary>
        ///
        /// <value>	The number of alternate rows. </value>
        int AlternateRowCount { get; set; }
        /// <summary>	Gets or sets a value indicating whether the asynchronous. </summary>
        ///
        /// <value>	True if asynchronous, false if not. </value>
        bool Async { get; set; }

        /// <summary>
        /// Asyncbron goes together with the Async flag above.
        /// </summary>
        string Asyncbron { get; set; }

        /// <summary>	Sets the automatic fill column. </summary>
        ///
        /// <value>	The automatic fill column. </value>
        string AutoFillColumn { set; }

        /// <summary>	Gets or sets the banded columns. </summary>
        ///
        /// <value>	The banded columns. </value>
        string BandedColumns { get; set; }
        /// <summary>	Gets or sets the border hide. </summary>
        ///
        /// <value>	The border hide. </value>
        bool BorderHide { get; set; }
        /// <summary>	Gets or sets a value indicating whether the calculated cell width. </summary>
        ///
        /// <value>	True if calculated cell width, false if not. </value>
        bool CalculatedCellWidth { get; set; }
        /// <summary>	Gets or sets a value indicating whether the column automatic width. </summary>
        ///
        /// <value>	True if column automatic width, false if not. </value>
        bool ColumnAutoWidth { get; set; }
        /// <summary>	Gets or sets a dictionary of com columns. </summary>
        ///
        /// <value>	The com columns. </value>
        Dictionary<string, ComColumn> ComColumns { get; set; }
        /// <summary>	Gets the number of. </summary>
        ///
        /// <value>	The count. </value>
        int Count { get; }
        /// <summary>	Gets or sets the delta. </summary>
        ///
        /// <value>	The delta. </value>
        int Delta { get; set; }
        /// <summary>	Gets or sets the detail tab hide. </summary>
        ///
        /// <value>	The detail tab hide. </value>
        bool DetailTabHide { get; set; }
        /// <summary>	Sets the empty row. </summary>
        ///
        /// <value>	The empty row. </value>
        string EmptyRow { set; }
        /// <summary>	Sets expand. </summary>
        ///
        /// <value>	The expand. </value>
        int Expand { set; }
        /// <summary>	Gets or sets the expanded groups. </summary>
        ///
        /// <value>	The expanded groups. </value>
        string ExpandedGroups { get; set; }
        /// <summary>	Gets or sets field conditional formatting. </summary>
        ///
        /// <value>	The field conditional formatting. </value>
        string FieldConditionalFormatting { get; set; }
        /// <summary>	Sets the filter image. </summary>
        ///
        /// <value>	The filter image. </value>
        string FilterImage { set; }
        /// <summary>	Sets the filter image filtered. </summary>
        ///
        /// <value>	The filter image filtered. </value>
        string FilterImageFiltered { set; }
        /// <summary>	Gets or sets the filter panel back color. </summary>
        ///
        /// <value>	The filter panel back color. </value>
        string FilterPanelBackColor { get; set; }
        /// <summary>	Gets or sets the color of the filter panel. </summary>
        ///
        /// <value>	The color of the filter panel. </value>
        string FilterPanelColor { get; set; }

        /// <summary>	Gets or sets the filter string. </summary>
        ///
        /// <value>	The filter string. </value>
        string FilterString { get; set; }
        /// <summary>	Gets or sets the find mode. </summary>
        ///
        /// <value>	The find mode. </value>
        int FindMode { get; set; }
        /// <summary>	Gets or sets the find string. </summary>
        ///
        /// <value>	The find string. </value>
        string FindString { get; set; }
        /// <summary>	Gets or sets a value indicating whether the kolom is vast. </summary>
        ///
        /// <value>	True if fixed width, false if not. </value>
        bool FixedWidth { get; set; }
        /// <summary>	Gets key of the focused. </summary>
        ///
        /// <value>	The key of the focused. </value>
        string FocusedKey { get; }
        /// <summary>	Gets or sets the line number of the focused row. </summary>
        ///
        /// <value>	The focused row. </value>
        int FocusedRow { get; set; }
        /// <summary>	Gets or sets the color of the footer background. </summary>
        ///
        /// <value>	The color of the footer background. </value>
        string FooterBackColor { get; set; }
        /// <summary>	Gets or sets the footer bold. </summary>
        ///
        /// <value>	The footer bold. </value>
        bool FooterBold { get; set; }
        /// <summary>	Gets or sets the color of the footer. </summary>
        ///
        /// <value>	The color of the footer. </value>
        string FooterColor { get; set; }
        /// <summary>	Gets or sets the name of the footer font. </summary>
        ///
        /// <value>	The name of the footer font. </value>
        string FooterFontName { get; set; }
        /// <summary>	Gets or sets the size of the footer font. </summary>
        ///
        /// <value>	The size of the footer font. </value>
        float FooterFontSize { get; set; }
        /// <summary>	Sets the footer image. </summary>
        ///
        /// <value>	The footer image. </value>
        string FooterImage { set; }
        /// <summary>	Gets or sets the grid lines horizontal. </summary>
        ///
        /// <value>	The grid lines horizontal. </value>
        bool GridLinesHorizontal { get; set; }
        /// <summary>	Gets or sets the grid lines vertical. </summary>
        ///
        /// <value>	The grid lines vertical. </value>
        bool GridLinesVertical { get; set; }
        /// <summary>	Gets the grid view. </summary>
        ///
        /// <value>	The grid view. </value>
        GridView GridView { get; }
        /// <summary>	Gets or sets the color of the group background. </summary>
        ///
        /// <value>	The color of the group background. </value>
        string GroupBackColor { get; set; }
        /// <summary>	Gets or sets the group bold. </summary>
        ///
        /// <value>	The group bold. </value>
        bool GroupBold { get; set; }
        /// <summary>	Gets or sets the color of the group. </summary>
        ///
        /// <value>	The color of the group. </value>
        string GroupColor { get; set; }
        /// <summary>	Gets or sets the grouped columns. </summary>
        ///
        /// <value>	The grouped columns. </value>
        string GroupedColumns { get; set; }
        /// <summary>	Gets or sets the name of the group font. </summary>
        ///
        /// <value>	The name of the group font. </value>
        string GroupFontName { get; set; }
        /// <summary>	Gets or sets the size of the group font. </summary>
        ///
        /// <value>	The size of the group font. </value>
        float GroupFontSize { get; set; }
        /// <summary>	Sets the group image. </summary>
        ///
        /// <value>	The group image. </value>
        string GroupImage { set; }
        /// <summary>	Gets or sets a value indicating whether the group labels. </summary>
        ///
        /// <value>	True if group labels, false if not. </value>
        bool GroupLabels { get; set; }
        /// <summary>	Gets or sets the group panel back color. </summary>
        ///
        /// <value>	The group panel back color. </value>
        string GroupPanelBackColor { get; set; }
        /// <summary>	Gets or sets the group panel text. </summary>
        ///
        /// <value>	The group panel text. </value>
        string GroupPanelText { get; set; }
        /// <summary>	Gets or sets the group sort columns. </summary>
        ///
        /// <value>	The group sort columns. </value>
        string GroupSortColumns { get; set; }
        /// <summary>	Gets or sets the color of the header background. </summary>
        ///
        /// <value>	The color of the header background. </value>
        string HeaderBackColor { get; set; }
        /// <summary>	Gets or sets the header bold. </summary>
        ///
        /// <value>	The header bold. </value>
        bool HeaderBold { get; set; }
        /// <summary>	Gets or sets the color of the header. </summary>
        ///
        /// <value>	The color of the header. </value>
        string HeaderColor { get; set; }
        /// <summary>	Gets or sets the name of the header font. </summary>
        ///
        /// <value>	The name of the header font. </value>
        string HeaderFontName { get; set; }
        /// <summary>	Gets or sets the size of the header font. </summary>
        ///
        /// <value>	The size of the header font. </value>
        float HeaderFontSize { get; set; }
        /// <summary>	Gets or sets the header hide. </summary>
        ///
        /// <value>	The header hide. </value>
        bool HeaderHide { get; set; }
        /// <summary>	Gets a list of headers. </summary>
        ///
        /// <value>	A list of headers. </value>
        List<string> Headers { get; }
        /// <summary>	Gets or sets the hide columns. </summary>
        ///
        /// <value>	The hide columns. </value>
        string HideColumns { get; set; }
        /// <summary>	Gets or sets a value indicating whether the filter panel should be hidden. </summary>
        ///
        /// <value>	True to hide, false to show the filter panel. </value>
        bool HideFilterPanel { get; set; }
        /// <summary>	Gets or sets a value indicating whether the hide find panel. </summary>
        ///
        /// <value>	True if hide find panel, false if not. </value>
        bool HideFindPanel { get; set; }
        /// <summary>	Gets or sets a value indicating whether the kop groep is verborgen. </summary>
        ///
        /// <value>	True if hide group panel, false if not. </value>
        bool HideGroupPanel { get; set; }
        /// <summary>	Gets or sets a value indicating whether the hide key column. </summary>
        ///
        /// <value>	True if hide key column, false if not. </value>
        bool HideKeyColumn { get; set; }
        /// <summary>	Gets or sets the name of the identifier column. </summary>
        ///
        /// <value>	The name of the identifier column. </value>
        string IdentifierColumnName { get; set; }
        /// <summary>	Gets or sets a value indicating whether the immedeate feedback source before end es steek een extra event achter de helft is verweldigt. </summary>
        ///
        /// <value>	True if instand feedback, false if not. </value>
        bool InstandFeedback { get; set; }
        /// <summary>	Gets or sets the name of the key column. </summary>
        ///
        /// <value>	The name of the key column. </value>
        string KeyColumnName { get; set; }
        /// <summary>	Gets or sets the listener. </summary>
        ///
        /// <value>	The listener. </value>
        IZWorkHandler Listener { get; set; }
        /// <summary>	Gets or sets the maximum percentage identifer column width. </summary>
        ///
        /// <value>	The maximum percentage identifer column width. </value>
        int MaximumPercentageIdentiferColumnWidth { get; set; }
        /// <summary>	Gets or sets a value indicating whether multiple selects is allowed. </summary>
        ///
        /// <value>	True if multi select, false if not. </value>
        bool MultiSelect { get; set; }
        /// <summary>	Lets you show the navigator bar attached to a grid in any form. </summary>
        ///
        /// <value>	True if navigator, false if not. </value>
        bool Navigator { get; set; }

        /// <summary>
        /// NoTotals can only be set; no getter is declared.
        /// </summary>
        string NoTotals { set; }

        /// <summary>	Gets or sets a value indicating whether the postgre sql is used. </summary>
        ///
        /// <value>	True if postgre sql, false if not. </value>
        bool PostgreSQL { get; set; }
        /// <summary>	Gets or sets the preview column. </summary>
        ///
        /// <value>	The preview column. </value>
        string PreviewColumn { get; set; }
        /// <summary>	Gets or sets the print settings. </summary>
        ///
        /// <value>	The print settings. </value>
        Dictionary<string, object> PrintSettings { get; set; }
        /// <summary>	Moet er een query mee?. </summary>
        ///
        /// <value>	The Query. </value>
        string Query { get; set; }
        /// <summary>	Gets or sets the queued tasks. </summary>
        ///
        /// <value>	The queued tasks. </value>
        List<System.Threading.Tasks.Task> QueuedTasks { get; set; }
        /// <summary>	Gets or sets the color of the row background. </summary>
        ///
        /// <value>	The color of the row background. </value>
        string RowBackColor { get; set; }
        /// <summary>	Gets or sets the row bold. </summary>
        ///
        /// <value>	The row bold. </value>
        bool RowBold { get; set; }
        /// <summary>	Gets or sets the color of the row. </summary>
        ///
        /// <value>	The color of the row. </value>
        string RowColor { get; set; }
        /// <summary>	Gets or sets the row conditional formatting. </summary>
        ///
        /// <value>	The row conditional formatting. </value>
        string RowConditionalFormatting { get; set; }
        /// <summary>	Gets or sets the name of the row font. </summary>
        ///
        /// <value>	The name of the row font. </value>
        string RowFontName { get; set; }
        /// <summary>	Gets or sets the size of the row font. </summary>
        ///
        /// <value>	The size of the row font. </value>
        float RowFontSize { get; set; }
        /// <summary>	Gets or sets the height of the row. </summary>
        ///
        /// <value>	The height of the row. </value>
        int RowHeight { get; set; }
        /// <summary>	Sets the row image. </summary>
        ///
        /// <value>	The row image. </value>
        string RowImage { set; }

        /// <summary>	Gets or sets a value indicating whether the judged. </summary>
        ///
        /// <value>	True if selected, false if not. </value>
        bool Selected { get; set; }
        /// <summary>
        /// Selectable is declared next to Selected, and each has its own getter and setter.
        /// </summary>
        bool Selectable { get; set; }

        /// <summary>	Gets or sets the color of the line number of the selected row. </summary>
        ///
        /// <value>	The color of the selected row. </value>
        string SelectedRowColor { get; set; }
        /// <summary>	Sets the selected row image. </summary>
        ///
        /// <value>	The selected row image. </value>
        string SelectedRowImage { set; }
        /// <summary>	Gets or sets a list of selected rows. </summary>
        ///
        /// <value>	The selected rows. </value>
        List<string> SelectedRowList { get; set; }
        /// <summary>	Gets a list of selected rows length.</summary>
        ///
        /// <value>	The line numbers of the selected rows length. </value>
        string SelectedRows { get; }
        /// <summary>	Gets or sets the action. </summary>
        ///
        /// <value>	The set focus. </value>
        Action SetFocus { get; set; }
        /// <summary>	Gets or sets a value indicating whether the show automatic filter row. </summary>
        ///
        /// <value>	True if show automatic filter row, false if not. </value>
        bool ShowAutoFilterRow { get; set; }
        /// <summary>	Gets or sets a value indicating whether the show column headers. </summary>
        ///
        /// <value>	True if show column headers, false if not. </value>
        bool ShowColumnHeaders { get; set; }
        /// <summary>	Gets or sets a list of shows the columns. </summary>
        ///
        /// <value>	A list of show columns. </value>
        List<string> ShowColumns { get; set; }
        /// <summary>	Moet er een detailknop in de grid komen?. </summary>
        ///
        /// <value>	True if show detail button, false if not. </value>
        bool ShowDetailButton { get; set; }
        /// <summary>	Moet er een tekstje aan de linkerkant in de grid komen om aan te geven wat geselecteerd wordt?. </summary>
        ///
        /// <value>	True if show indicator, false if not. </value>
        bool ShowIndicator { get; set; }
        /// <summary>	Gets or sets the sort columns. </summary>
        ///
        /// <value>	The sort columns. </value>
        string SortColumns { get; set; }
        /// <summary>	Sets the kolomkop image down. </summary>
        ///
        /// <value>	The sort image down. </value>
        string SortImageDown { set; }
        /// <summary>	Sets the kolomkop image up. </summary>
        ///
        /// <value>	The sort image up. </value>
        string SortImageUp { set; }

        /// <summary>	Gets or sets a list of summaries. </summary>
        ///
        /// <value>	The summaries. </value>
        List<ComSummary> Summaries { get; set; }

        /// <summary>	Gets or sets the system columns. </summary>
        ///
        /// <value>	The system columns. </value>
        string SystemColumns { get; set; }

        /// <summary>	Gets or sets the view 1. </summary>
        ///
        /// <value>	The view 1. </value>
        string View1 { get; set; }

        /// <summary>	Gets a list of visible headers. </summary>
        ///
        /// <value>	A list of visible headers. </value>
        List<string> VisibleHeaders { get; }
        /// <summary>	Sets the watermark image. </summary>
        ///
        /// <value>	The watermark image. </value>
        string WatermarkImage { set; }
        /// <summary>	Information describing the z work. </summary>
        ///
        /// <value>	Information describing the z work. </value>
        VelraVexInfo velraVexInfo { get; set; }
        /// <summary>	Adds row. </summary>
        ///
        /// <param name="row">	The Row. </param>
        void AddRow(Dictionary<string, object> row);



        /// <summary>	Appends a table. </summary>
        ///
        /// <param name="table">	The table. </param>
        void AppendTable(VelraVexTable table);

        /// <summary>	Best fit columns. </summary>
        ///
        /// <param name="remainderFieldName">   	Name of the remainder field. </param>
        /// <param name="priorityBestFitFieldName">	Name of the priority best fit field. </param>
        void BestFitColumns(string remainderFieldName, string priorityBestFitFieldName);
        /// <summary>	Versie van building the grid. </summary>
        void BuildGrid();
        /// <summary>	Check and execute queued tasks. </summary>
        void CheckAndExecuteQueuedTasks();
        /// <summary>	Kopieer row. </summary>
        ///
        /// <param name="rowHandle">	Handle of the line number. </param>
        void CollectRow(int rowHandle);

        /// <summary>	Custom volgende voorkeur. </summary>
        ///
        /// <param name="grid">		The grid. </param>
        /// <param name="viewName">	Name of the view. </param>
        void CV(GridControl Grid, string viewName);

        /// <summary>	Deletes the row. </summary>
        ///
        /// <param name="key">  The key. </param>
        void DeleteRow(string key);

        /// <summary>	Deletes the selected rows. </summary>
        void DeleteSelectedRows();

        /// <summary>	Releases the resources used by this <see cref="I2WorkGridControl" />. </summary>
        void Dispose();
        /// <summary>	Presenteert de all groups. </summary>
        void ExpandAllGroups();

        /// <summary>	Expand groups. </summary>
        ///
        /// <param name="values">	The values. </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool ExpandGroups(string values);

        /// <summary>	Exports to stream. </summary>
        ///
        /// <param name="stream">	The stream. </param>
        /// <param name="format">	Describes the format to use. </param>
        void ExportToStream(System.IO.Stream stream, TextFormat format);

        /// <summary>	Finds. </summary>
        ///
        /// <param name="searchString"> The search string. </param>
        void Find(string searchString);

        /// <summary>	Find line number by key. </summary>
        ///
        /// <param name="key">  The key. </param>
        ///
        /// <returns>	The row by key. </returns>
        int FindRowByKey(string key);

        /// <summary>	Get field type. </summary>
        ///
        /// <param name="fieldName">	Name of the field. </param>
        ///
        /// <returns>	The field type. </returns>
        int GetFieldType(string fieldName);

        /// <summary>	Verkrijg indeling. </summary>
        ///
        /// <returns>	The layout. </returns>
        string GetLayout();

        /// <summary>	Verkrijgt a line number. </summary>
        ///
        /// <param name="key">	The key. </param>
        ///
        /// <returns>	The row. </returns>
        Dictionary<string, object> GetRow(string key, bool quoted = false, string prefix = "");

        /// <summary>	Verkrijgt row location. </summary>
        ///
        /// <param name="rowHandle">	Handle of the line number. </param>
        ///
        /// <returns>	The line number location. </returns>
        Rectangle GetRowLocation(int rowHandle);

        /// <summary>	Verkrijgt selected column name. </summary>
        ///
        /// <returns>	The selected column name. </returns>
        string GetSelectedColumnName();

        /// <summary>	Verkrijgt selected column value. </summary>
        ///
        /// <returns>	The selected column value. </returns>
        string GetSelectedColumnValue();

        /// <summary>	Ga naar first line number. </summary>
        ///
        /// <param name="force">	(Optional) True to force. </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool GotoFirstRow(bool force = false);

        /// <summary>	Goto key. </summary>
        ///
        /// <param name="key">	  The key. </param>
        /// <param name="force">	(Optional) True to force. </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool GotoKey(string key, bool force = false);

        /// <summary>	Ga naar row. </summary>
        ///
        /// <param name="rowHandle">	Handle of the line number. </param>
        /// <param name="force">		(Optional) True to force. </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool GotoRow(int rowHandle, bool force = false);

        /// <summary>	Initializes this.<see cref="I2WorkGridControl" />. </summary>
        ///
        /// <param name="sqlBase">	  The SQL base. </param>
        /// <param name="evalManager"> Manager for evaluate. </param>
        /// <param name="hwnd">		  The second hwnd. </param>
        void Initialize(ISqlBase sqlBase, IEvalManager evalManager, int hwnd);

        /// <summary>	Interne load data del. </summary>
        ///
        /// <param name="layoutId"> Identifier for the layout. </param>
        /// <param name="panel">	The panel. </param>
        /// <param name="data">		The data. </param>
        void InternalLoadData(int layoutId, string panel, object data);

        /// <summary>	Laadt the detail data del. </summary>
        ///
        /// <param name="name">			  The name. </param>
        /// <param name="parentFieldName"> Name of the parent field. </param>
        /// <param name="childKeyName">	  Name of the child key. </param>
        /// <param name="query">		  The query. </param>
        void LoadDetailData(string name, string parentFieldName, string childKeyName, string query);

        /// <summary>	Ververs data. </summary>
        void RefreshData();

        /// <summary>	Reloads the data. </summary>
        ///
        /// <param name="id">   The identifier. </param>
        void ReloadData(string id);


        /// <summary>	Selected row. </summary>
        ///
        /// <param name="row">	The line number. </param>
        void SelectedRow(int row);

        /// <summary>	Laat de programmeur het kunnen afdrukken standaard woorden. </summary>
        void SetDefaultPrintDictionary();

        /// <summary>	Sets the find panel parser kind. </summary>
        ///
        /// <param name="kindid">	The kindid</param>
        void SetFindPanelParserKind(int kindid);

        /// <summary>	Specifies grid view events. </summary>
        void SetGridViewEvents();

        /// <summary>	Geeft de standaard properties. </summary>
        void SetGridViewProperties();

        /// <summary>	Zet indeling. </summary>
        ///
        /// <param name="layout">	The layout. </param>
        void SetLayout(string layout);

        /// <summary>	Sets the pagina instellingen. </summary>
        ///
        /// <param name="pageSettings">	The pagina instellingen. </param>
        void SetPageSettings(Dictionary<string, object> pageSettings);

        /// <summary>	Stel waarde. </summary>
        ///
        /// <param name="key">		 The scanedkey. </param>
        /// <param name="fieldName"> Name of the field. </param>
        /// <param name="value">	 The value. </param>
        void SetValue(string key, string fieldName, object value);

        /// <summary>	Toon customization form. </summary>
        void ShowCustomizationForm();

        /// <summary>	Ongeselecteerd. </summary>
        void Unselect();

        /// <summary>	Zichtbare rows on screen. </summary>
        ///
        /// <returns>	A list of.</returns>
        List<int> VisibleRowsOnScreen();

        /// <summary>	Gets a key by identifier. </summary>
        ///
        /// <param name="identifierValue">	The identifier value. </param>
        ///
        /// <returns>	The key by identifier(s). </returns>
        int GetKeyByIdentifier(string identifierValue);
    }
}
