using _selraLio.General;
using _selraLio.Objects;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

namespace _selraLio.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Inherits IValidator. Initialize takes openargs, which defaults to an empty string.
    /// </summary>
    public interface IComCombo : IValidator
    {
		/// <summary>   Initializes the combo. </summary>
		///
		/// <param name="sqlBase">		The SQL base. </param>
		/// <param name="velraVexLayout">	The layout. </param>
		/// <param name="evalManager">	Manager for evaluate. </param>
		/// <param name="handler">		The handler. </param>
		void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler handler, VelraVexInfo velravexInfo, string openargs = ""); 
		
		/// <summary>	Gets or sets a value indicating whether the allow edit. </summary>
        ///
        /// <value>	True if allow edit, false if not. </value>
        bool AllowEdit { get; set; }
        /// <summary>	Gets or sets a value indicating whether the allow incremental search. </summary>
        ///
        /// <value>	True if allow incremental search, false if not. </value>
        bool AllowIncrementalSearch { get; set; }

        /// <summary>	Gets or sets a value indicating whether the allow null input. </summary>
        ///
        /// <value>	True if allow null input, false if not. </value>
        bool AllowNullInput { get; set; }
        /// <summary>	Gets or sets color of the alternate row background. </summary>
        ///
        /// <value>	The color of the alternate row background. </value>
        string AlternateRowBackColor { get; set; }
        /// <summary>	Gets or sets the number of alternate rows. </summary>
        ///
        /// <value>	The number of alternate rows. </value>
        int AlternateRowCount { get; set; }
        /// <summary>	Gets or sets the border hide. </summary>
        ///
        /// <value>	The border hide. </value>
        int BorderStyle { get; set; }
        /// <summary>	Gets or sets the color of the border. </summary>
        ///
        /// <value>	The color of the border. </value>
        string BorderColor { get; set; }
        /// <summary>	Gets or sets the border hide. </summary>
        ///
        /// <value>	The border hide. </value>
        bool BorderHide { get; set; }
        /// <summary>	Gets or sets the color of the combo back. </summary>
        ///
        /// <value>	The color of the combo back. </value>
        string ComboBackColor { get; set; }
        /// <summary>	Gets or sets the combo bold. </summary>
        ///
        /// <value>	The combo bold. </value>
        bool ComboBold { get; set; }
        /// <summary>	Gets or sets the name of the combo font. </summary>
        ///
        /// <value>	The name of the combo font. </value>
        string ComboFontName { get; set; }
        /// <summary>	Gets or sets the size of the combo font. </summary>
        ///
        /// <value>	The size of the combo font. </value>
        float ComboFontSize { get; set; }
        /// <summary>	Gets or sets the color of the combo fore. </summary>
        ///
        /// <value>	The color of the combo fore. </value>
        string ComboForeColor { get; set; }
        /// <summary>	Gets or sets the combo h aligment. </summary>
        ///
        /// <value>	The combo h aligment. </value>
        int ComboHAligment { get; set; }
        /// <summary>	Gets or sets the color of the combo read only back. </summary>
        ///
        /// <value>	The color of the combo read only back. </value>
        string ComboReadOnlyBackColor { get; set; }
        /// <summary>	Gets the number of. </summary>
        ///
        /// <value>	The count. </value>
        int Count { get; }
        /// <summary>	Gets or sets the default text. </summary>
        ///
        /// <value>	The default text. </value>
        string DefaultText { get; set; }
        /// <summary>	Gets or sets the detail tab hide. </summary>
        ///
        /// <value>	The detail tab hide. </value>
        bool DetailTabHide { get; set; }
        /// <summary>	Gets or sets the display member. </summary>
        ///
        /// <value>	The display member. </value>
        string DisplayMember { get; set; }
        /// <summary>	Gets or sets the height of the drop down. </summary>
        ///
        /// <value>	The height of the drop down. </value>
        int DropDownHeight { get; set; }
        /// <summary>	Gets or sets the width of the drop down. </summary>
        ///
        /// <value>	The width of the drop down. </value>
        int DropDownWidth { get; set; }
        /// <summary>	Moet er een tekstje aan de linkerkant in de grid komen om aan te geven wat geselecteerd wordt?. </summary>
        ///
        /// <value>	True if show indicator, false if not. </value>
        bool ShowIndicator { get; set; }
        /// <summary>	Sets expand. </summary>
        ///
        /// <value>	The expand. </value>
        int Expand { set; }
        /// <summary>	Gets or sets the expanded groups. </summary>
        ///
        /// <value>	The expanded groups. </value>
        string ExpandedGroups { get; set; }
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
        /// <summary>	Gets or sets the find string. </summary>
        ///
        /// <value>	The find string. </value>
        string FindString { get; set; }
        /// <summary>	Gets or sets the name of the fitting column. </summary>
        ///
        /// <value>	The name of the fitting column. </value>
        string FittingColumnName { get; set; }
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
        /// <summary>	Gets or sets the hwnd. </summary>
        ///
        /// <value>	The hwnd. </value>
        int Hwnd { get; set; }

        /// <summary>	Gets or sets the name of the identifier column. </summary>
        ///
        /// <value>	The name of the identifier column. </value>
        string IdentifierColumnName { get; set; }
        /// <summary>	Gets or sets a value indicating whether the initialized. </summary>
        ///
        /// <value>	True if initialized, false if not. </value>
        bool Initialized { get; set; }
        /// <summary>	Gets or sets the name of the key column. </summary>
        ///
        /// <value>	The name of the key column. </value>
        string KeyColumnName { get; set; }
        /// <summary>	Gets or sets the maximum percentage identifer column width. </summary>
        ///
        /// <value>	The maximum percentage identifer column width. </value>
        int MaximumPercentageIdentiferColumnWidth { get; set; }
        /// <summary>	Gets or sets a value indicating whether multiple selects is allowed. </summary>
        ///
        /// <value>	True if multi select, false if not. </value>
        bool MultiSelect { get; set; }
        /// <summary>	Geeft aan of je een navigator nodig hebt. </summary>
        ///
        /// <value>	True if navigator, false if not. </value>
        bool Navigator { get; set; }
        /// <summary>	Moet er een query mee?. </summary>
        ///
        /// <value>	The Query. </value>
        string Query { get; set; }
        /// <summary>	Gets or sets a value indicating whether the combo is read only. </summary>
        ///
        /// <value>	True if read only, false if not. </value>
        bool ReadOnly { get; set; }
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
        List<object> SelectedRowList { get; set; }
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
        /// <summary>	Sets the watermark image. </summary>
        ///
        /// <value>	The watermark image. </value>
        string WatermarkImage { set; }
        /// <summary>	Gets the text. </summary>
        ///
        /// <value>	The text. </value>
        string Text { get; }
        /// <summary>	Adds the choice possibilities. </summary>
        void AddChoisePossibility(VelraVexTable controls);

        /// <summary>	Best fit columns. </summary>
        ///
        /// <param name="remainderFieldName">   	Name of the remainder field. </param>
        /// <param name="priorityBestFitFieldName">	Name of the priority best fit field. </param>
        void BestFitColumns(string remainderFieldName, string priorityBestFitFieldName);

        /// <summary>	Releases the resources used by this <see cref="IComCombo" />. </summary>
        void Dispose();

        /// <summary>	Expand groups. </summary>
        ///
        /// <param name="values">	The values. </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool ExpandGroups(string values);

        /// <summary>	Met fast load worden gewoon enkele kolommen en geen footers ingesteld. </summary>
        ///
        /// <param name="query">		 The Query. </param>
        /// <param name="properties">	The properties. </param>
        void FastLoad(string query, Dictionary<string, object> properties);

        /// <summary>	Finds. </summary>
        ///
        /// <param name="searchString">	The search string. </param>
        void Find(string searchString);

        /// <summary>	Vraagt of de waardes vrij of gebonded zijn en welke het meeste voorkomen bijvoorbeeld geslacht heeft üs and Ws,
        /// en dan geld het gene wat het vaakste voorkomt. </summary>
        ///
        /// <returns>	The check box values. </returns>
        Dictionary<string, object> GetCheckboxValues();

        /// <summary>	Geeft de waardes vrij of gebonded zijn en welke het meeste voorkomen bijvoorbeeld geslacht heeft üs
        /// and Ws,en dan geld het gene wat het vaakste voorkomt. </summary>
        ///
        /// <param name="fieldnames">	The fieldnames. </param>
        ///
        /// <returns>	The combo values. </returns>
        string GetComboValues(string fieldnames);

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
        Dictionary<string, object> GetRow(string key);

        /// <summary>	voegt een line number toe. </summary>
        ///
        /// <param name="rowData">	Information describing the line number. </param>
        void AddRow(Dictionary<string, object> rowData);

        /// <summary>	Gets a row number number by row number line number. </summary>
        ///
        /// <param name="rowHandle">	Line number handle. </param>
        ///
        /// <returns>	The key by row number. </returns>
        string GetKeyByRowNumber(int rowHandle);

        /// <summary>	Goto key. </summary>
        ///
        /// <param name="key">	  The key. </param>
        /// <param name="fireEvent">   (Optional) /// </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool GotoKey(string key, bool fireEvent = false);

        /// <summary>	Ga naar row. </summary>
        ///
        /// <param name="rowHandle">	Handle of the line number. </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool GotoRow(int rowHandle);

        /// <summary>	Gets or sets a value indicating whether the limit to list. </summary>
        ///
        /// <value>	True if limit to list, false if not. </value>
        bool LimitToList { get; set; }

        /// <summary>	Laadt combo tabel. </summary>
        ///
        /// <param name="comTable">	Table containing 2Work values. </param>
        void LoadComTable(object comTable);

        /// <summary>	Laadt combo tabel. </summary>
        ///
        /// <param name="comTable">	Table containing 2Work values. </param>
        /// <param name="columnProperties">ColumProperties</param>
        /// <param name="conditions">Conditions</param>
        /// <param name="groupProperties">GroupsProperties</param>
        void LoadComTableWithLayout(object comTable, string columnProperties, string conditions, string groupProperties);

        /// <summary>	Laadt de data. </summary>
        ///
        /// <param name="query">	 The Query. </param>
        /// <param name="asTree">	True to as tree. </param>
        /// <param name="panel"> 	The panel. </param>
        /// <param name="hwnd">  	The window target. </param>
        void LoadData(string query, bool asTree, string panel, int hwnd);

        /// <summary>	Resizes the given ComboBox. </summary>
        ///
        /// <param name="width">   	Zichtbare breedte. </param>
        /// <param name="height">  	Hoogte van dit object. </param>
        void Resize(int width, int height);

        /// <summary>	Gets or sets the keyboard focus on this control. </summary>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool SetFocus();

        /// <summary>	Zet indeling. </summary>
        ///
        /// <param name="layout">	The layout. </param>
        void SetLayout(string layout);

        /// <summary>	Set VelraVexController as listener. </summary>
        ///
        /// <param name="listener">	The listener. </param>
        void SetListener(IZWorkHandler listener);


        /// <summary>	Main filter. </summary>
        ///
        /// <param name="hwnd">   	The window target. </param>
        /// <param name="panel">  	The panel. </param>
        /// <param name="zoekOfWhere">	The search or where clause. </param>
        /// <param name="waarde"> 	The value. </param>
        void SetMainFilter(int hwnd, string panel, string zoekOfWhere, string waarde);

        /// <summary>	Sets the size. </summary>
        ///
        /// <param name="width">	The width. </param>
        /// <param name="height">	The height. </param>
        void SetSize(int width, int height);

        /// <summary>	Stel waarde. </summary>
        ///
        /// <param name="key">		 The scanedkey. </param>
        /// <param name="fieldName"> Name of the field. </param>
        /// <param name="value">	 The value. </param>
        void SetValue(string key, string fieldName, object value);

        /// <summary>	Toon customization form. </summary>
        void ShowCustomizationForm();

        /// <summary>	Toon display. </summary>
        ///
        /// <param name="hwnd">		   	The window target. </param>
        /// <param name="panel">	   	The panel. </param>
        /// <param name="displayLayoutId">	Identifier for the display layout. </param>
        ///
        /// <returns>	A hash of the display. </returns>
        string ShowDisplay(int hwnd, string panel, int displayLayoutId);

        /// <summary>	Converteert table naar Com table. </summary>
        ///
        /// <returns>	The given data converted to a ComTable. </returns>
        VelraVexTable ToComTable();

        /// <summary>	Unselect. </summary>
        void UnSelect();

        /// <summary>	Shows the popup. </summary>
        void ShowPopup();

        /// <summary>
        /// Clear is declared separately from UnSelect and Dispose.
        /// </summary>
        void Clear();
    }
}
