/*
 * Most Trigger methods raise one same-named public event, passing their arguments through
 * unchanged, so grid, editor, HTML, menu and recording code can report activity to whoever
 * subscribed. Subscribers attach to the events and callers invoke Trigger methods on the same
 * object, either the lazily created shared Instance or a separate object from PrivateHandler. Each
 * Trigger method checks its event for subscribers and, if any exist, invokes them synchronously on
 * the calling thread. With no subscribers the call does nothing and returns a default. A few
 * methods return a value gathered from subscribers through a ref flag or list, or report whether
 * anyone was listening.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _selraLio;
using _selraLio.Enums;
using _selraLio._ixsaZoInterfaces;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _ixsaZo.Helpers
{

    /// <summary>
    /// Implements IZWorkHandler. The private constructor means instances come only from Instance or
    /// PrivateHandler, and each instance holds its own subscriber lists for every event below.
    /// </summary>
    public sealed class VelraVexHandler : IZWorkHandler
    {
        /// <summary>
        /// Holds the shared handler. It is assigned on the first read of Instance and never reset.
        /// </summary>
        private static IZWorkHandler theVelravexHandler;
        /// <summary>
        /// Every read after the first returns the same object, so a subscriber attached through
        /// Instance is notified by any Trigger call made through Instance anywhere in the process.
        /// </summary>
        public static IZWorkHandler Instance
        {
            get
            {
                // Lazy creation: no shared handler exists until something first asks for it.
                if (theVelravexHandler == null)
                {
                    theVelravexHandler = new VelraVexHandler();
                }
                return theVelravexHandler;
            }
        }
        /// <summary>
        /// Builds a new handler on every read. Triggers on one handler never reach subscribers of
        /// another or of Instance, so a caller must keep the returned reference and use it for both
        /// subscribing and triggering.
        /// </summary>
        public static IZWorkHandler PrivateHandler
        {
            get
            {
                return new VelraVexHandler();
            }
        }
        private VelraVexHandler() { }

        /// <summary>
        /// Passes jsonObject to subscribers without parsing it. With several subscribers, the
        /// multicast delegate calls them in subscription order, and an exception thrown by one
        /// skips the rest and propagates to the caller of this method.
        /// </summary>
        public void TriggerOntrace(VelraVexInfo sender, string jsonObject)
        {
            if (OnTraceEvent != null)
            {
                OnTraceEvent(sender, jsonObject);
            }
        }
        public void TriggerOnDataLoaded(VelraVexInfo sender, string gridName)
        {
            if (OnDataLoaded != null)
            {
                OnDataLoaded(sender, gridName);
            }
        }

        /// <summary>
        /// Passes value as object, so subscribers must cast it themselves. No type check is made
        /// here.
        /// </summary>
        public void TriggerOnValueChanged(VelraVexInfo sender, string key, string fieldName, object value)
        {
            if (OnValueChanged != null)
            {
                OnValueChanged(sender, key, fieldName, value);
            }
        }

        public void TriggerOnGrouping(VelraVexInfo sender, string groupName)
        {
            if (OnGrouping != null)
            {
                OnGrouping(sender, groupName);
            }
        }

        public void TriggerOnFilterChanged(VelraVexInfo sender, string filterString, string findstring)
        {
            if (OnFilterChanged != null)
            {
                OnFilterChanged(sender, filterString, findstring);
            }
        }

        public void TriggerOnRowDoubleClicked(VelraVexInfo sender, string key, string fieldName, string keyColumnName, string gridName, bool leftMouse)
        {
            if (OnRowDoubleClicked != null)
            {
                OnRowDoubleClicked(sender, key, fieldName, keyColumnName, gridName, leftMouse);
            }
        }

        /// <summary>
        /// Optional parameters let callers pass only origin, row handle and key. For example,
        /// TriggerOnRowSelected(info, origin, 3, "A1") delivers rowcount 0, force false, selected
        /// "" and senderObject null.
        /// </summary>
        public void TriggerOnRowSelected(VelraVexInfo sender, OriginEnum origin, int focusedRowHandle, string key, int rowcount = 0, bool force = false, string selected = "", object senderObject = null)
        {
            if (OnRowSelected != null)
            {
                OnRowSelected(sender, origin, focusedRowHandle, key, rowcount, force, selected, senderObject);
            }
        }

        /// <summary>
        /// The done flag starts false and is passed by ref through the whole invocation list. Each
        /// subscriber sees the value left by the one before it, and the value after the last
        /// subscriber is returned. If the first sets it true and the second leaves it, the result
        /// is true, but a later subscriber can set it back to false.
        /// </summary>
        public bool TriggerOnKeyPress(VelraVexInfo sender, int keyCode, bool shift, bool control, bool alt)
        {
            var done = false;
            if (OnKeyPress != null)
            {
                OnKeyPress(sender, keyCode, shift, control, alt, ref done);
            }
            return done;
        }

        public void TriggerOnRowUnSelected(VelraVexInfo sender, int controllerRow)
        {
            if (OnRowUnSelected != null)
            {
                OnRowUnSelected(sender, controllerRow);
            }
        }

        public void TriggerOnLoaded(VelraVexInfo sender)
        {
            if (OnLoaded != null)
            {
                OnLoaded(sender);
            }
        }

        /// <summary>
        /// Forwards the MenuAction and the originating object untouched. Any interpretation of the
        /// action is left to subscribers.
        /// </summary>
        public void TriggerButtonClicked(VelraVexInfo sender, MenuAction menuAction, object senderObject)
        {
            if (OnButtonClicked != null)
            {
                OnButtonClicked(sender, menuAction, senderObject);
            }
        }

        public void TriggerOnOptionChanged(VelraVexInfo velraVexInfo, string optionName, int optionNumber, int focusStatus)
        {
            if (OnOptionChanged != null)
            {
                OnOptionChanged(velraVexInfo, optionName, optionNumber, focusStatus);
            }
        }

        public void TriggerOnRedrawOption(VelraVexInfo velraVexInfo, BossScreenType optionType)
        {
            if (OnRedrawOption != null)
            {
                OnRedrawOption(velraVexInfo, optionType);
            }
        }

        public void TriggerOnAction(VelraVexInfo sender, string action, object value)
        {
            if (OnAction != null)
            {
                OnAction(sender, action, value);
            }
        }

        /// <summary>
        /// layoutType defaults to "portal" when the caller omits it. TriggerOnLostFocus uses the
        /// same default.
        /// </summary>
        public void TriggerOnGotFocus(VelraVexInfo sender, int layoutId, string layoutType = "portal")
        {
            if (OnGotFocus != null)
            {
                OnGotFocus(sender, layoutId, layoutType);
            }
        }

        public void TriggerOnDetailGridShowing(VelraVexInfo sender, IComGridView detailGrid, string gridName)
        {
            if (OnDetailGridShowing != null)
            {
                OnDetailGridShowing(sender, detailGrid, gridName);
            }
        }

        public void TriggerOnLostFocus(VelraVexInfo sender, int layoutId, string layoutType = "portal")
        {
            if (OnLostFocus != null)
            {
                OnLostFocus(sender, layoutId, layoutType);
            }
        }

        /// <summary>
        /// OnSizeChanged and OnZoomChanged share OnSizeDelegate but are separate events, so height
        /// and zoom factor never reach each other's subscribers.
        /// </summary>
        public void TriggerOnSizeChanged(VelraVexInfo velraVexInfo, int height)
        {
            if (OnSizeChanged != null)
            {
                OnSizeChanged(velraVexInfo, height);
            }
        }

        public void TriggerOnZoomChanged(VelraVexInfo velraVexInfo, int zoomFactor)
        {
            if (OnZoomChanged != null)
            {
                OnZoomChanged(velraVexInfo, zoomFactor);
            }
        }

        public void TriggerOnSelectionChanged(VelraVexInfo velraVexInfo, IComEditorRange comEditorRange)
        {
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(velraVexInfo, comEditorRange);
            }
        }

        public void TriggerOnRibbonClicked(VelraVexInfo velraVexInfo, string command, bool leftmouse)
        {
            if (OnRibbonClicked != null)
            {
                OnRibbonClicked(velraVexInfo, command, leftmouse);
            }
        }

        /// <summary>
        /// A fresh empty list is created on every call and handed by ref to each subscriber in
        /// turn, so each can add menu items or replace the list. The result is never null: with no
        /// subscribers the caller gets an empty list.
        /// </summary>
        public List<ContextMenuItem> TriggerOnRowClicked(VelraVexInfo sender, OriginEnum origin, string key, string fieldName, string keyColummnName, string gridName, bool leftMouse)
        {
            List<ContextMenuItem> contextMenuItems = new List<ContextMenuItem>();
            if (OnRowClicked != null)
            {
                OnRowClicked(sender, origin, key, fieldName, keyColummnName, gridName, leftMouse, ref contextMenuItems);
            }
            return contextMenuItems;

        }

        public void TriggerOnCheckChanged(VelraVexInfo velraVexInfo, string name, bool ischecked)
        {
            if (OnCheckChanged != null)
            {
                OnCheckChanged(velraVexInfo, name, ischecked);
            }
        }

        public void TriggerOnMouseClicked(VelraVexInfo velraVexInfo, string selectedRows, string v1, bool v2)
        {
            if (OnMouseClicked != null)
            {
                OnMouseClicked(velraVexInfo, selectedRows, v1, v2);
            }
        }

        public void TriggerTabMenuClicked(VelraVexInfo velraVexInfo, int layoutId)
        {
            if (OnTabMenuClicked != null)
            {
                OnTabMenuClicked(velraVexInfo, layoutId);
            }
        }

        /// <summary>
        /// Raises OnDrawingEror. The event name differs from this method's name, so search for the
        /// event name when tracing subscribers.
        /// </summary>
        public void TriggerErrorDrawingscreen(VelraVexInfo velravexInfo, string message)
        {
            if (OnDrawingEror != null)
            {
                OnDrawingEror(velravexInfo, message);
            }
        }

        /// <summary>
        /// Raises OnFocusLost, a different event from OnLostFocus raised by TriggerOnLostFocus.
        /// Subscribing to one does not deliver the other.
        /// </summary>
        public void TriggerOnFocusLost(VelraVexInfo velraVexInfo, bool lastKeyTab, bool lastKeyShift)
        {
            if (OnFocusLost != null)
            {
                OnFocusLost(velraVexInfo, lastKeyTab, lastKeyShift);
            }
        }

        /// <summary>
        /// Same ref-flag pattern as TriggerOnKeyPress. It starts false, and the last subscriber's
        /// value decides the result. With no subscribers it returns false.
        /// </summary>
        public bool TriggerOnCalcValueChanged(VelraVexInfo velraVexInfo, decimal oldValue, decimal newValue)
        {
            bool done = false;
            if (OnCalcValueChanged != null)
            {
                OnCalcValueChanged(velraVexInfo, oldValue, newValue, ref done);
            }
            return done;
        }

        public void TriggerOnPageReady(VelraVexInfo velraVexInfo)
        {
            if (OnPageReady != null)
            {
                OnPageReady(velraVexInfo);
            }
        }

        /// <summary>
        /// OnTextEditReady, OnPageReady and OnLoaded share OnLoadedDelegate but keep separate
        /// subscriber lists, so each ready signal reaches only its own subscribers.
        /// </summary>
        public void TriggerTextEditReady(VelraVexInfo velraVexInfo)
        {
            if (OnTextEditReady != null)
            {
                OnTextEditReady(velraVexInfo);
            }
        }

        public void TriggerOnWarning(VelraVexInfo velraVexInfo, string warning)
        {
            if (OnWarning != null)
            {
                OnWarning(velraVexInfo, warning);
            }
        }

        public void TriggerOnError(VelraVexInfo velraVexInfo, string error)
        {
            if (OnError != null)
            {
                OnError(velraVexInfo, error);
            }
        }

        public void TriggerOnUpdate(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement)
        {
            if (OnUpdate != null)
            {
                OnUpdate(velraVexInfo, comHtmlElement);
            }
        }

        public void TriggerOnDoubleClick(VelraVexInfo velraVexInfo, int mouseButtonsPressed, IComHtmlElement comHtmlElement)
        {
            if (OnDoubleClick != null)
            {
                OnDoubleClick(velraVexInfo, mouseButtonsPressed, comHtmlElement);
            }
        }

        /// <summary>
        /// The return value only reports whether anyone was subscribed. It is true even if every
        /// subscriber ignores the click, because the delegate returns nothing.
        /// </summary>
        public bool TriggerOnMouseDown(VelraVexInfo velraVexInfo, int key, IComHtmlElement comHtmlElement)
        {
            if (OnMouseDown != null)
            {
                OnMouseDown(velraVexInfo, key, comHtmlElement);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule as TriggerOnMouseDown. True means at least one subscriber received the wheel
        /// event, not that it was handled.
        /// </summary>
        public bool TriggerOnMouseWheelEvent(VelraVexInfo velraVexInfo, int wheelDelta, bool shiftKey, bool ctrlKey, bool altKey)
        {
            if (OnMouseWheelEvent != null)
            {
                OnMouseWheelEvent(velraVexInfo, wheelDelta, shiftKey, ctrlKey, altKey);
                return true;
            }
            return false;
        }

        public void TriggerOnMouseOver(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement)
        {
            if (OnMouseOver != null)
            {
                OnMouseOver(velraVexInfo, comHtmlElement);
            }
        }

        public void TriggerOnMouseOut(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement)
        {
            if (OnMouseOut != null)
            {
                OnMouseOut(velraVexInfo, comHtmlElement);
            }
        }

        public void TriggerOnDisplayChange(VelraVexInfo velraVexInfo, IComHtmlElement comHtmlElement)
        {
            if (OnDisplayChange != null)
            {
                OnDisplayChange(velraVexInfo, comHtmlElement);
            }
        }

        public void TriggerOnTokensChanged(VelraVexInfo velraVexInfo, Dictionary<string, object> values)
        {
            if (OnTokensChanged != null)
            {
                OnTokensChanged(velraVexInfo, values);
            }
        }

        /// <summary>
        /// Unlike the other ref-flag triggers, done starts true here. With no subscribers, or with
        /// subscribers that leave it untouched, the caller gets true, and a subscriber must set it
        /// false explicitly to change the result.
        /// </summary>
        public bool TriggerOnTokenClicked(VelraVexInfo velraVexInfo, string value, int rowNumber)
        {
            var done = true;
            if (OnTokenClicked != null)
            {
                OnTokenClicked(velraVexInfo, value, rowNumber, ref done);
            }
            return done;
        }

        public void TriggerOnPivotSelectionChanged(VelraVexInfo velraVexInfo, Dictionary<string, object> dict)
        {
        }

        /// <summary>
        /// The argument order is findString, then activeFilterString. TriggerOnFilterChanged takes
        /// the filter string first, so arguments must not be swapped between the two.
        /// </summary>
        public void TriggerOnGridFilterChanged(VelraVexInfo velraVexInfo, string findString, string activeFilterString)
        {
            if (OnGridFilterChanged != null)
            {
                OnGridFilterChanged(velraVexInfo, findString, activeFilterString);
            }
        }

        /// <summary>
        /// Raises OnRowUpdate. The dictionary reference itself is passed, so changes a subscriber
        /// makes to it are visible to later subscribers and to the caller.
        /// </summary>
        public void TriggerUpdateRow(VelraVexInfo velraVexInfo, Dictionary<string, object> dictionary)
        {
            if (OnRowUpdate != null)
            {
                OnRowUpdate(velraVexInfo, dictionary);
            }
        }

        /// <summary>
        /// The started timestamp is passed through unchanged. Subscribers can compare it with the
        /// current time.
        /// </summary>
        public void TriggerBackgroundReady(VelraVexInfo velraVexInfo, int hWnd, int layoutId, int option, DateTime started)
        {
            if (OnBackgroundReady != null)
            {
                OnBackgroundReady(velraVexInfo, hWnd, layoutId, option, started);
            }
        }

        /// <summary>
        /// Takes no VelraVexInfo. Handlers identify the target only by window handle, layout id and
        /// option.
        /// </summary>
        public void TriggerRefreshBoss(int hWnd, int layoutid, int option, DateTime started)
        {
            // Same null check as the other triggers, so a refresh with no subscribers is silently
            // dropped.
            if (OnRefreshBoss != null)
            {
                OnRefreshBoss(hWnd, layoutid, option, started);
            }
        }

        /// <summary>
        /// Takes no VelraVexInfo, so handlers receive only the new help status.
        /// </summary>
        public void TriggerHelpStatus(bool status)
        {
            // Delivers only the boolean to subscribers of OnHelpStatusChanged.
            if (OnHelpStatusChanged != null)
            {
                OnHelpStatusChanged(status);
            }
        }

        public void TriggerOnDataSourceEmpty(VelraVexInfo velraVexInfo)
        {
            if (OnDataSourceEmpty != null)
            {
                OnDataSourceEmpty(velraVexInfo);
            }
        }

        /// <summary>
        /// OnScreenEnter is raised only here. It shares a delegate type with OnDataSourceEmpty but
        /// not its subscribers.
        /// </summary>
        public void TriggerOnScreenEnter(VelraVexInfo velraVexInfo)
        {
            if (OnScreenEnter != null)
            {
                OnScreenEnter(velraVexInfo);
            }
        }

        /// <summary>
        /// Takes no VelraVexInfo. Handlers get the window handle plus the original Windows Forms
        /// sender and event args.
        /// </summary>
        public void TriggerContextMenuClick(int hWnd, object cs, EventArgs ce)
        {
            // The Windows Forms sender and event args are forwarded as received, so subscribers
            // can inspect the original menu item.
            if (ContextMenuClick != null)
            {
                ContextMenuClick(hWnd, cs, ce);
            }
        }

        /// <summary>
        /// The sender is typed object. Subscribers must know the concrete grid type to use it.
        /// </summary>
        public void TriggerGridCustomized(VelraVexInfo velraVexInfo, object sender)
        {
            if (GridCustomized != null)
            {
                GridCustomized(velraVexInfo, sender);
            }
        }

        /// <summary>
        /// Same ref-flag rule as TriggerOnCalcValueChanged, starting false. OnColorValueChanged is
        /// a separate event from OnCalcValueChanged, although both use OnCalcValueChangedDelegate.
        /// </summary>
        public bool TriggerOnColorValueChanged(VelraVexInfo velraVexInfo, string oldValue, string newValue)
        {
            bool done = false;
            if (OnColorValueChanged != null)
            {
                OnColorValueChanged(velraVexInfo, oldValue, newValue, ref done);
            }
            return done;
        }

        /// <summary>
        /// The three TriggerRecordStep overloads are chosen by argument list and raise three
        /// distinct events, RecordStep, RecordStep2 and RecordStep3. A recorder must subscribe to
        /// all three to see every step.
        /// </summary>
        public void TriggerRecordStep(int hWnd, CommandEnum command, string menuName, MenuObject menuObject, MouseButtons button)
        {
            if (RecordStep != null)
            {
                RecordStep(hWnd, command, menuName, menuObject, button);
            }
        }

        /// <summary>
        /// The overload with two strings, button name and command, raises RecordStep2.
        /// </summary>
        public void TriggerRecordStep(int hWnd, CommandEnum enumCommand, string buttonName, string command)
        {
            if (RecordStep2 != null)
            {
                RecordStep2(hWnd, enumCommand, buttonName, command);
            }
        }

        /// <summary>
        /// The overload with origin, action, key and selection or field raises RecordStep3.
        /// </summary>
        public void TriggerRecordStep(int hWnd, CommandEnum enumCommand, OriginEnum origin, string action, string key, string selectedOrField, MouseButtons button)
        {
            if (RecordStep3 != null)
            {
                RecordStep3(hWnd, enumCommand, origin, action, key, selectedOrField, button);
            }
        }

        /// <summary>
        /// The selectedFiles array is passed by reference, so subscribers share the caller's array.
        /// </summary>
        public void TriggerOnSelectedFileChanged(VelraVexInfo velraVexInfo, int key, string currentFile, string[] selectedFiles)
        {
            if (OnSelectedFileChanged != null)
            {
                OnSelectedFileChanged(velraVexInfo, key, currentFile, selectedFiles);

            }
        }

        /// <summary>
        /// OnTraceEvent, OnGrouping and OnDrawingEror all use ExceptionDelegateString. Any method
        /// with that signature can subscribe to any of them.
        /// </summary>
        public event ExceptionDelegateString OnTraceEvent;
        public event OnLoadedDelegate OnLoaded;
        public event OnDataLoadedDelegate OnDataLoaded;
        /// <summary>
        /// OnRowClicked's delegate carries a ref list, which TriggerOnRowClicked uses to collect
        /// context menu items.
        /// </summary>
        public event OnClickedDelegate OnRowClicked;
        public event OnRowDoubleClickedDelegate OnRowDoubleClicked;
        public event ExceptionDelegateString OnGrouping;
        /// <summary>
        /// The delegate ends with a ref bool, which TriggerOnKeyPress returns as its result.
        /// </summary>
        public event OnKeyPressDelegate OnKeyPress;
        public event OnUnSelectedDelegate OnRowUnSelected;
        public event OnFilterChangedDelegate OnFilterChanged;
        public event OnDetailShowingDelegate OnDetailGridShowing;
        public event OnActionDelegate OnAction;
        public event OnValueChangedDelegate OnValueChanged;
        public event OnSelectedDelegate OnRowSelected;
        public event OnOptionChangedDelegate OnOptionChanged;
        public event OnRedrawOptionDelegate OnRedrawOption;
        public event OnButtonClickedDelegate OnButtonClicked;
        /// <summary>
        /// OnGotFocus and OnLostFocus share OnFocusDelegate, each receiving a layout id and a
        /// layout type string.
        /// </summary>
        public event OnFocusDelegate OnGotFocus;
        public event OnFocusDelegate OnLostFocus;
        public event OnSizeDelegate OnZoomChanged;
        public event OnSizeDelegate OnSizeChanged;
        public event OnSelectionChangedDelegate OnSelectionChanged;
        public event OnRibbonClickedDelegate OnRibbonClicked;
        public event ExceptionDelegateString OnDrawingEror;
        public event OnMouseClickedDelegate OnMouseClicked;
        public event OnCheckChangedDelegate OnCheckChanged;
        public event OnFocusLostDelegate OnFocusLost;
        public event OnCalcValueChangedDelegate OnCalcValueChanged;
        public event OnCalcValueChangedDelegate OnColorValueChanged;
        public event OnTabMenuClickedDelegate OnTabMenuClicked;
        public event OnLoadedDelegate OnPageReady;
        public event OnLoadedDelegate OnTextEditReady;
        public event OnWarningDelegate OnWarning;
        public event OnErrorDelegate OnError;
        public event OnUpdateDelegate OnUpdate;
        public event OnDoubleClickedDelegate OnDoubleClick;
        public event OnMouseDownDelegate OnMouseDown;
        public event OnMouseWheelEventDelegate OnMouseWheelEvent;
        /// <summary>
        /// OnMouseOver, OnMouseOut and OnDisplayChange share OnMouseActionDelegate and each receive
        /// the HTML element concerned.
        /// </summary>
        public event OnMouseActionDelegate OnMouseOver;
        public event OnMouseActionDelegate OnMouseOut;
        public event OnMouseActionDelegate OnDisplayChange;
        public event OnTokensChangedDelegate OnTokensChanged;
        /// <summary>
        /// The delegate takes a ref bool, which TriggerOnTokenClicked initialises to true.
        /// </summary>
        public event OnTokenClickedDelegate OnTokenClicked;
        public event OnGridFilterChangedDelegate OnGridFilterChanged;
        public event OnRowUpdateDelegate OnRowUpdate;
        public event OnBackgroundReadyDelegate OnBackgroundReady;
        /// <summary>
        /// OnRefreshBoss and OnHelpStatusChanged are the only events in this block whose delegates
        /// take no VelraVexInfo.
        /// </summary>
        public event OnRefreshBossDelegate OnRefreshBoss;
        public event OnHelpStatusChangedDelegate OnHelpStatusChanged;
        /// <summary>
        /// OnDataSourceEmpty and OnScreenEnter share VelravexInfoOnlyDelegate but keep separate
        /// subscriber lists.
        /// </summary>
        public event VelravexInfoOnlyDelegate OnDataSourceEmpty;
        public event VelravexInfoOnlyDelegate OnScreenEnter;
        /// <summary>
        /// ContextMenuClick, like the RecordStep events, identifies its source by window handle
        /// rather than by VelraVexInfo.
        /// </summary>
        public event ContextMenuClickDelegate ContextMenuClick;
        public event GridCustomizedDelegate GridCustomized;
        /// <summary>
        /// RecordStep, RecordStep2 and RecordStep3 each have their own delegate type, matching the
        /// three TriggerRecordStep overloads.
        /// </summary>
        public event RecordStepDelegate RecordStep;
        public event RecordStep2Delegate RecordStep2;
        public event RecordStep3Delegate RecordStep3;
        /// <summary>
        /// Raised only by TriggerOnSelectedFileChanged, with the key, the current file and the
        /// selected files.
        /// </summary>
        public event OnSelectedFileChangedDelegate OnSelectedFileChanged;
    }
}
