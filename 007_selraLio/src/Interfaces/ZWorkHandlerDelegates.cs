using _selraLio._ixsaZoInterfaces;
using _selraLio.Enums;
using _selraLio.General;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace _selraLio.Interfaces;

/// <summary>
/// Event types of IZWorkHandler; the parameters are those the VelraVexHandler Trigger methods pass.
/// A ref bool carries the handler's answer back to the Trigger method.
/// </summary>
public delegate void OnRowUpdateDelegate(VelraVexInfo sender, Dictionary<string, object> dictionary);
public delegate void OnLoadedDelegate(VelraVexInfo sender);
public delegate void OnDataLoadedDelegate(VelraVexInfo sender, string gridName);
public delegate void OnClickedDelegate(VelraVexInfo sender, OriginEnum origin, string key, string fieldName, string keyColumnName, string gridName, bool leftMouse, ref List<ContextMenuItem> contextMenuItems);
public delegate void OnRowDoubleClickedDelegate(VelraVexInfo sender, string key, string fieldName, string keyColumnName, string gridName, bool leftMouse);
public delegate void OnKeyPressDelegate(VelraVexInfo sender, int keyCode, bool shift, bool control, bool alt, ref bool done);
public delegate void OnUnSelectedDelegate(VelraVexInfo sender, int controllerRow);
public delegate void OnFilterChangedDelegate(VelraVexInfo sender, string filterString, string findString);
public delegate void OnDetailShowingDelegate(VelraVexInfo sender, IComGridView detailGrid, string gridName);
public delegate void OnActionDelegate(VelraVexInfo sender, string action, object value);
public delegate void OnValueChangedDelegate(VelraVexInfo sender, string key, string fieldName, object value);
public delegate void OnSelectedDelegate(VelraVexInfo sender, OriginEnum origin, int focusedRowHandle, string key, int rowcount, bool force, string selected, object senderObject);
public delegate void OnOptionChangedDelegate(VelraVexInfo sender, string optionName, int optionNumber, int focusStatus);
public delegate void OnRedrawOptionDelegate(VelraVexInfo sender, BossScreenType optionType);
public delegate void OnButtonClickedDelegate(VelraVexInfo sender, MenuAction menuAction, object senderObject);
public delegate void OnFocusDelegate(VelraVexInfo sender, int layoutId, string layoutType);
public delegate void OnSizeDelegate(VelraVexInfo sender, int size);
public delegate void OnSelectionChangedDelegate(VelraVexInfo sender, IComEditorRange comEditorRange);
public delegate void OnRibbonClickedDelegate(VelraVexInfo sender, string command, bool leftMouse);
public delegate void OnMouseClickedDelegate(VelraVexInfo sender, string selectedRows, string v1, bool v2);
public delegate void OnCheckChangedDelegate(VelraVexInfo sender, string name, bool isChecked);
public delegate void OnFocusLostDelegate(VelraVexInfo sender, bool lastKeyTab, bool lastKeyShift);
/// <summary>
/// The values are objects: OnCalcValueChanged passes decimals, OnColorValueChanged strings.
/// </summary>
public delegate void OnCalcValueChangedDelegate(VelraVexInfo sender, object oldValue, object newValue, ref bool done);
public delegate void OnTabMenuClickedDelegate(VelraVexInfo sender, int layoutId);
public delegate void OnWarningDelegate(VelraVexInfo sender, string warning);
public delegate void OnErrorDelegate(VelraVexInfo sender, string error);
public delegate void OnUpdateDelegate(VelraVexInfo sender, IComHtmlElement comHtmlElement);
public delegate void OnDoubleClickedDelegate(VelraVexInfo sender, int mouseButtonsPressed, IComHtmlElement comHtmlElement);
public delegate void OnMouseDownDelegate(VelraVexInfo sender, int key, IComHtmlElement comHtmlElement);
public delegate void OnMouseWheelEventDelegate(VelraVexInfo sender, int wheelDelta, bool shiftKey, bool ctrlKey, bool altKey);
public delegate void OnMouseActionDelegate(VelraVexInfo sender, IComHtmlElement comHtmlElement);
public delegate void OnTokensChangedDelegate(VelraVexInfo sender, Dictionary<string, object> values);
public delegate void OnTokenClickedDelegate(VelraVexInfo sender, string value, int rowNumber, ref bool done);
public delegate void OnGridFilterChangedDelegate(VelraVexInfo sender, string findString, string activeFilterString);
public delegate void OnBackgroundReadyDelegate(VelraVexInfo sender, int hWnd, int layoutId, int option, DateTime started);
public delegate void OnRefreshBossDelegate(int hWnd, int layoutId, int option, DateTime started);
public delegate void OnHelpStatusChangedDelegate(bool status);
public delegate void VelravexInfoOnlyDelegate(VelraVexInfo sender);
public delegate void RecordStepDelegate(int hWnd, CommandEnum command, string menuName, MenuObject menuObject, MouseButtons button);
public delegate void RecordStep2Delegate(int hWnd, CommandEnum enumCommand, string buttonName, string command);
public delegate void RecordStep3Delegate(int hWnd, CommandEnum enumCommand, OriginEnum origin, string action, string key, string selectedOrField, MouseButtons button);
public delegate void OnSelectedFileChangedDelegate(VelraVexInfo sender, int key, string currentFile, string[] selectedFiles);

public delegate void RibbonItemClickDelegate(object sender, string command, bool leftMouse);
public delegate void SystemStatusChangedDelegate(SystemStatusEnum item, int status);
public delegate void SendMailDelegate(int berichtId, string result);

/// <summary>
/// Progress reporting of the session: SetProgress starts a bar with its maximum and, when
/// cancellable, hands back the token that stops the work; InformProgress sets the position and
/// IncrementProgress moves it one step. processId is Task.CurrentId or a task id.
/// </summary>
public delegate CancellationToken SetProgressDelegate(int? processId, ProgressBarType progressBar = ProgressBarType.Main, int maximum = 100, string caption = "", bool cancellable = false);
public delegate void InformProgressDelegate(int? processId, ProgressBarType progressBar, int progress, string caption);
public delegate void IncrementProgressDelegate(int? processId, ProgressBarType progressBar, string caption = "");
