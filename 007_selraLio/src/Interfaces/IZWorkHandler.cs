/*
 * Declares the event hub that is passed to editors, form views, grids, dialogs and forms through
 * SetListener or Initialize. A component calls a Trigger method, usually with the VelraVexInfo of
 * its screen, and subscribers listen on the public events. Most Trigger methods return void.
 * TriggerOnKeyPress, TriggerOnCalcValueChanged, TriggerOnMouseDown, TriggerOnMouseWheelEvent,
 * TriggerOnTokenClicked and TriggerOnColorValueChanged return a bool, and TriggerOnRowClicked
 * returns a ContextMenuItem list, so these calls give the calling control a value back.
 */
using _selraLio._ixsaZoInterfaces;
using _selraLio.Enums;
using _selraLio.General;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _selraLio.Interfaces
{
    /// <summary>
    /// Central hub that raises user-interface events to the host. Each Trigger method corresponds
    /// to one event, and most take the VelraVexInfo of the originating screen as the first
    /// argument.
    /// </summary>
    public interface IZWorkHandler
    {
        event OnRowUpdateDelegate OnRowUpdate;
        event ExceptionDelegateString OnTraceEvent;
        event OnLoadedDelegate OnLoaded;
        event OnDataLoadedDelegate OnDataLoaded;
        event OnClickedDelegate OnRowClicked;
        event OnRowDoubleClickedDelegate OnRowDoubleClicked;
        event ExceptionDelegateString OnGrouping;
        event OnKeyPressDelegate OnKeyPress;
        event OnUnSelectedDelegate OnRowUnSelected;
        event OnFilterChangedDelegate OnFilterChanged;
        event OnDetailShowingDelegate OnDetailGridShowing;
        event OnActionDelegate OnAction;
        event OnValueChangedDelegate OnValueChanged;
        event OnSelectedDelegate OnRowSelected;
        event OnOptionChangedDelegate OnOptionChanged;
        event OnRedrawOptionDelegate OnRedrawOption;
        event OnButtonClickedDelegate OnButtonClicked;
        /// <summary>
        /// OnGotFocus and OnLostFocus share OnFocusDelegate, so one handler method can serve both.
        /// </summary>
        event OnFocusDelegate OnGotFocus;
        event OnFocusDelegate OnLostFocus;
        /// <summary>
        /// OnZoomChanged and OnSizeChanged share OnSizeDelegate, and each of their triggers passes
        /// a single int after the VelraVexInfo.
        /// </summary>
        event OnSizeDelegate OnZoomChanged;
        event OnSizeDelegate OnSizeChanged;
        event OnSelectionChangedDelegate OnSelectionChanged;
        event OnRibbonClickedDelegate OnRibbonClicked;
        event ExceptionDelegateString OnDrawingEror;
        event OnMouseClickedDelegate OnMouseClicked;
        event OnCheckChangedDelegate OnCheckChanged;
        event OnFocusLostDelegate OnFocusLost;
        event OnCalcValueChangedDelegate OnCalcValueChanged;
        event OnCalcValueChangedDelegate OnColorValueChanged;
        event OnTabMenuClickedDelegate OnTabMenuClicked;
        /// <summary>
        /// OnPageReady and OnTextEditReady use the same OnLoadedDelegate as OnLoaded, and their
        /// triggers also pass only the VelraVexInfo.
        /// </summary>
        event OnLoadedDelegate OnPageReady;
        event OnLoadedDelegate OnTextEditReady;
        event OnWarningDelegate OnWarning;
        event OnErrorDelegate OnError;
        event OnUpdateDelegate OnUpdate;
        event OnDoubleClickedDelegate OnDoubleClick;
        event OnMouseDownDelegate OnMouseDown;
        event OnMouseWheelEventDelegate OnMouseWheelEvent;
        /// <summary>
        /// OnMouseOver, OnMouseOut and OnDisplayChange share OnMouseActionDelegate, and all three
        /// of their triggers pass the VelraVexInfo and an IComHtmlElement.
        /// </summary>
        event OnMouseActionDelegate OnMouseOver;
        event OnMouseActionDelegate OnMouseOut;
        event OnMouseActionDelegate OnDisplayChange;
        event OnTokensChangedDelegate OnTokensChanged;
        event OnTokenClickedDelegate OnTokenClicked;
        event OnGridFilterChangedDelegate OnGridFilterChanged;
        event OnBackgroundReadyDelegate OnBackgroundReady;
        event OnRefreshBossDelegate OnRefreshBoss;
        event OnHelpStatusChangedDelegate OnHelpStatusChanged;
        /// <summary>
        /// OnDataSourceEmpty and OnScreenEnter carry only the VelraVexInfo.
        /// </summary>
        event VelravexInfoOnlyDelegate OnDataSourceEmpty;
        event VelravexInfoOnlyDelegate OnScreenEnter;
        event ContextMenuClickDelegate ContextMenuClick;
        event GridCustomizedDelegate GridCustomized;
        /// <summary>
        /// RecordStep, RecordStep2 and RecordStep3 use three separate delegate types, and
        /// TriggerRecordStep likewise has three overloads with different argument lists.
        /// </summary>
        event RecordStepDelegate RecordStep;
        event RecordStep2Delegate RecordStep2;
        event RecordStep3Delegate RecordStep3;
        event OnSelectedFileChangedDelegate OnSelectedFileChanged;

        void TriggerOnPivotSelectionChanged(VelraVexInfo velraVexInfo, Dictionary<string, object> dict);
        void TriggerButtonClicked(VelraVexInfo sender, MenuAction menuAction, object senderObject);
        void TriggerOnAction(VelraVexInfo sender, string action, object value);
        void TriggerOnDataLoaded(VelraVexInfo sender, string name);
        /// <summary>
        /// The detail grid is handed over as an IComGridView together with its grid name.
        /// </summary>
        void TriggerOnDetailGridShowing(VelraVexInfo sender, IComGridView detailGrid, string gridName);
        void TriggerOnWarning(VelraVexInfo velraVexInfo, string warning);
        void TriggerOnFilterChanged(VelraVexInfo sender, string filterString, string findString);
        void TriggerOnError(VelraVexInfo velraVexInfo, string error);
        /// <summary>
        /// layoutType defaults to "portal" on both focus triggers.
        /// </summary>
        void TriggerOnGotFocus(VelraVexInfo sender, int layoutId, string layoutType = "portal");
        void TriggerOnLostFocus(VelraVexInfo velravexInfo, int layoutId, string layoutType = "portal");
        void TriggerOnGrouping(VelraVexInfo sender, string groupName);
        bool TriggerOnKeyPress(VelraVexInfo sender, int keyCode, bool shift, bool control, bool alt);
        void TriggerOnLoaded(VelraVexInfo sender);
        void TriggerOnOptionChanged(VelraVexInfo velraVexInfo, string optionName, int optionNumber, int focusStatus);
        void TriggerOnRedrawOption(VelraVexInfo velraVexInfo, BossScreenType optionType);
        /// <summary>
        /// A row is identified by key, field name, key column name and grid name, and leftMouse
        /// tells the mouse buttons apart.
        /// </summary>
        List<ContextMenuItem> TriggerOnRowClicked(VelraVexInfo sender, OriginEnum origin, string key, string fieldName, string keyColumnName, string gridName, bool leftMouse);
        void TriggerOnRowDoubleClicked(VelraVexInfo sender, string key, string fieldName, string keyColumnName, string gridName, bool leftMouse);
        /// <summary>
        /// Only sender, origin, focusedRowHandle and key are required; rowcount, force, selected
        /// and senderObject default to 0, false, an empty string and null.
        /// </summary>
        void TriggerOnRowSelected(VelraVexInfo sender, OriginEnum origin, int focusedRowHandle, string key, int rowcount = 0, bool force = false, string selected = "", object senderObject = null);
        void TriggerOnRowUnSelected(VelraVexInfo sender, int controllerRow);
        void TriggerOntrace(VelraVexInfo sender, string jsonObject);
        void TriggerOnValueChanged(VelraVexInfo sender, string key, string fieldName, object value);
        void TriggerOnSizeChanged(VelraVexInfo velraVexInfo, int height);
        void TriggerOnZoomChanged(VelraVexInfo velraVexInfo, int v);
        /// <summary>
        /// The selection arrives as an IComEditorRange, the range type that IComEditor uses.
        /// </summary>
        void TriggerOnSelectionChanged(VelraVexInfo velraVexInfo, IComEditorRange comEditorRange);
        void TriggerOnRibbonClicked(VelraVexInfo velraVexInfo, string command, bool leftmouse);
        void TriggerOnCheckChanged(VelraVexInfo velraVexInfo, string name, bool @checked);
        /// <summary>
        /// The selected rows are passed as one string.
        /// </summary>
        void TriggerOnMouseClicked(VelraVexInfo velraVexInfo, string selectedRows, string v1, bool v2);
        void TriggerErrorDrawingscreen(VelraVexInfo velravexInfo, string message);
        void TriggerOnFocusLost(VelraVexInfo velraVexInfo, bool lastKeyTab, bool lastKeyShift);
        /// <summary>
        /// This calculator trigger passes the old and new values as decimal, while
        /// TriggerOnColorValueChanged passes them as strings.
        /// </summary>
        bool TriggerOnCalcValueChanged(VelraVexInfo velraVexInfo, decimal oldValue, decimal newValue);
        void TriggerOnPageReady(VelraVexInfo velraVexInfo);
        void TriggerTabMenuClicked(VelraVexInfo velraVexInfo, int layoutId);
        void TriggerTextEditReady(VelraVexInfo velraVexInfo);
        /// <summary>
        /// TriggerOnUpdate, TriggerOnDoubleClick and TriggerOnMouseDown each pass an
        /// IComHtmlElement, and TriggerOnDoubleClick also passes mouseButtonsPressed as an int.
        /// </summary>
        void TriggerOnUpdate(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement);
        void TriggerOnDoubleClick(VelraVexInfo velraVexInfo, int mouseButtonsPressed, IComHtmlElement comHtmlElement);
        void TriggerOnDataSourceEmpty(VelraVexInfo velraVexInfo);
        bool TriggerOnMouseDown(VelraVexInfo velraVexInfo, int key, IComHtmlElement comHtmlElement);
        bool TriggerOnMouseWheelEvent(VelraVexInfo velraVexInfo, int wheelDelta, bool shiftKey, bool ctrlKey, bool altKey);
        void TriggerOnMouseOver(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement);
        void TriggerOnMouseOut(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement);
        void TriggerOnDisplayChange(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement);
        void TriggerOnTokensChanged(VelraVexInfo velraVexInfo, Dictionary<string, object> values);
        bool TriggerOnTokenClicked(VelraVexInfo velraVexInfo, string value, int rowNumber);
        void TriggerOnGridFilterChanged(VelraVexInfo velraVexInfo, string findString, string activeFilterString);
        void TriggerUpdateRow(VelraVexInfo velraVexInfo, Dictionary<string, object> dictionary);
        /// <summary>
        /// TriggerBackgroundReady carries the VelraVexInfo in addition to hWnd, layoutId, option
        /// and started.
        /// </summary>
        void TriggerBackgroundReady(VelraVexInfo velraVexInfo, int hWnd, int layoutId, int option, DateTime started);
        /// <summary>
        /// TriggerRefreshBoss takes no VelraVexInfo. The window is identified by hWnd and layoutid
        /// alone.
        /// </summary>
        void TriggerRefreshBoss(int hWnd, int layoutid, int option, DateTime started);
        /// <summary>
        /// TriggerHelpStatus takes only the bool status, with no window or screen information.
        /// </summary>
        void TriggerHelpStatus(bool status);
        void TriggerOnScreenEnter(VelraVexInfo myVelravexInfo);
        /// <summary>
        /// TriggerContextMenuClick identifies its window by hWnd and passes the sender and event
        /// arguments on as plain object and EventArgs.
        /// </summary>
        void TriggerContextMenuClick(int hWnd, object cs, EventArgs ce);
        void TriggerGridCustomized(VelraVexInfo velraVexInfo, object sender);
        bool TriggerOnColorValueChanged(VelraVexInfo velraVexInfo, string oldValue, string newValue);
        /// <summary>
        /// The three TriggerRecordStep overloads share hWnd and a leading CommandEnum and differ in
        /// the rest: a menu name with MenuObject and mouse button, a button name with a command, or
        /// an origin with action, key, field and mouse button.
        /// </summary>
        void TriggerRecordStep(int hWnd, CommandEnum desktop, string menuName, MenuObject e, MouseButtons button);
        void TriggerRecordStep(int hWnd, CommandEnum ribbon, string buttonName, string command);
        void TriggerRecordStep(int hWnd, CommandEnum select, OriginEnum origin, string action, string key, string selectedOrField, MouseButtons button);
        /// <summary>
        /// selectedFiles is an array passed alongside the single currentFile and the int key.
        /// </summary>
        void TriggerOnSelectedFileChanged(VelraVexInfo velraVexInfo, int key, string currentFile, string[] selectedFiles);
    }
}
