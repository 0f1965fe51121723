/*
 * Declares the main portal window and its ribbon and grid-selector helpers. IPortal covers menus,
 * desktop items, ribbon commands, status and title display, panel loading and separate windows. It
 * exposes its ribbon as an IRibbonPortal through MainRibbon and a picker as an IGridSelector
 * through GetGridSelector. A portal can hand out another IPortal through GetSeparateForm, and
 * IEvalManager.Parent holds an IPortal.
 */
using DevExpress.XtraBars;


using DevExpress.XtraBars.Navigation;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ToolbarForm;

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;


using _selraLio.Document;
using _selraLio.Enums;
using _selraLio.General;

using Cursor = System.Windows.Forms.Cursor;




namespace _selraLio.Interfaces;

public interface IPortal
{
    /// <summary>
    /// Me exposes the portal as an IWin32Window, the type that owner parameters such as
    /// IExtraForm.Show and IGridSelector.ShowAndWaitforAnswer accept.
    /// </summary>
    System.Windows.Forms.IWin32Window Me { get; }

    ToolbarForm HelpScreen { get; set; }

    void ResetScreenLocation();

    void ReLoadBossScreen();

   
    IVelravexMailer MailServer { get; set; }
    string Name { get; set; }
    int hWnd { get; }
    int screenDelta { get; set; }
    bool CanClose { get; set; }
    INavigation2Work DesktopMenu { get; }
    void SetHelpStatus(bool status);

    MenuObject SelectDeskTopMenuItem { get; set; }

    void AddDeskTopMenuElement(MenuObject menuItem, bool checkExists);
    void MainMenu_ElementClick(object sender, MenuObject e);
    void BuildTabMenu(string menuRootIds, bool Zoom = false, bool doSelected = true, int selectedLayoutId = 0, int selectedKeyId = 0);
    void BuildButtonMenu(int layoutId, VelraVexInfo velravexInfo, bool append = false);
    void AddButton(MenuObject newButton);

    List<MenuObject> GetMainMenuItems();
    void CreateSeparate(MenuObject startItem, BookMark separateBookmark);
    IGridSelector GetGridSelector { get; }
    void ReloadPanel(VelraVexInfo velraVexInfo, string panel, string settings = "");
    void EchoInformation(string to);
    void HandleSeparateClosing(object sender, string itemName, bool closeBookmarks);
    IPortal GetSeparateForm();
    void Close();
    void BringToFront();
    /// <summary>
    /// CloseMe holds a single CloseSeparateFormDelegate, and assigning it replaces any earlier one.
    /// </summary>
    CloseSeparateFormDelegate CloseMe { get; set; }
    Object Tag { get; set; }

    string Text { get; set; }
    /// <summary>
    /// Top, Height, Left and Width are read-only here. Position and size change through
    /// SetLocation, where width and height default to 0.
    /// </summary>
    int Top { get; }
    int Height { get; }
    int Left { get; }
    int Width { get; }

    _ixsaZoInterfaces.IComWebView DemoView { get; }

    Form ParentForm { get; set; }

    void HandleFunctionKeys(object sender, System.Windows.Forms.KeyEventArgs e);

    Cursor Cursor { get; set; }

    void Show();
    void Show(IWin32Window owner);

    void SetLocation(int top, int left, int width = 0, int height = 0);

    void GotoMainMenu(string option, bool separate);
    void CreateDesktopItem(string desktopGroup, Dictionary<string, object> dossierData);
    /// <summary>
    /// A desktop item is created either from a group and dossier data or from a group, zoom layout
    /// id, kind and key.
    /// </summary>
    void CreateDesktopItem(string desktopGroup, int zoomLayoutId, DesktopKinds kindId, string key);
    void RemoveDesktopItem(MenuObject menuItem);
    /// <summary>
    /// RemoveDesktopItem accepts either a MenuObject or a name string.
    /// </summary>
    void RemoveDesktopItem(string itemName);
    System.Drawing.Size PanelSize(string panel);   
    void GotoTabMenu(string tabOption);
    void UpdateSearchCommand(string command, bool alert = true, string hint = null);
    void GotoBossMenu(BossObject bossChoice);
    void SetTitle(string panel, string title, System.Drawing.Color titleColor);
    IRibbonPortal MainRibbon { get; }

    /// <summary>
    /// StatusMessage is write-only, so callers cannot read back the current text.
    /// </summary>
    string StatusMessage { set; }
    bool IgnoreMainMenuSelectionEvent { get; set; }

    void UserSettings(int userId);
    void ExecuteRibbonCommand(string command);
    string FindRibbonItemCommand(string commandName);
    void ShowIssues(int layoutId = 0);
    void SetEcho(string echoText);
    void SetPageTitles(string title, string subTitle = "", string superTitle = "");
    void SetSystemStatus(SystemStatusEnum statusElement, int status);
    void PinDesktop(MenuObject item);
    IDocumentViewer OpenDocumentViewer(string openArgs, int hWnd);
    UserControlBase GetMainControl(string panel);
    void SetMainControl(string panel, UserControlBase userControl);
    void DisableUI(bool v);
    void GotoButton(MenuObject buttonChoice);
    void SetTestmodus(bool value);
    void RefreshBoss(int hWnd, int layoutId, int option, System.DateTime started);
    /// <summary>
    /// SetRibbon and RepairRibbon both address a RibbonDestinationGroup. SetRibbon also takes a
    /// layout id, an append flag and an optional menu name.
    /// </summary>
    void SetRibbon(RibbonDestinationGroup destination, int layoutId, bool appendstring, string MenuName = "");
    void RepairRibbon(RibbonDestinationGroup destination);
}

/// <summary>
/// Wraps a DevExpress RibbonControl, exposed as Ribbon, with lookup, display and value members for
/// its pages, groups and items. It raises item clicks, system status changes and the
/// string-carrying ZoekCommandEntered as events.
/// </summary>
public interface IRibbonPortal
{
    string DesignToolsItem { get; set; }
    bool Minimized { get; set; }

    RibbonControl Ribbon { get; }
    DevExpress.XtraRichEdit.UI.RichEditBarController richEditBarController { get; set; }

    event RibbonItemClickDelegate ItemClick;
    event SystemStatusChangedDelegate SystemStatusChanged;
    event System.EventHandler<string> ZoekCommandEntered;

    string GetRibbonItemCommand(string commandName);
    int GetSamenWerkingStatus();
    bool GetSystemStatus(SystemStatusEnum item);
    /// <summary>
    /// Pages, groups and items can each be looked up by number or by text, and unConditional
    /// defaults to true on every one of these lookups.
    /// </summary>
    RibbonPage Menu(int menuId, bool unConditional = true);
    RibbonPage Menu(string menuText, bool unConditional = true);
    RibbonPageGroup Group(int groupId, bool unConditional = true);
    RibbonPageGroup Group(string text, bool unConditional = true);
    BarItem GetItem(string itemText, bool unConditional = true);
    BarItem GetItem(int itemNumber, bool unConditional = true);
    void HideRibbon(bool hide = true);
    void InitRibbon(bool seperate, int hWnd);
    /// <summary>
    /// Item display state and item value are both set and read as ints, addressed by item id or by
    /// item text.
    /// </summary>
    void SetItemDisplay(int itemId, int status);
    void SetItemDisplay(string itemText, int status);
    int GetItemDisplay(int itemId);
    int GetItemDisplay(string itemText);
    void SetItemValue(int itemId, int value);
    void SetItemValue(string itemText, int value);
    int GetItemValue(int itemId);
    int GetItemValue(string itemText);

    void SetFocusToSearch();
    void SetSearchText(string text, bool showAsError = false, string hint = null);
    void SetSystemStatus(SystemStatusEnum item, int status);
    void ViewRibbonMenu(string viewName);
    void HideRibbonMenu(string viewName);

    void ClearRibbon();

    RibbonPageGroup AddMenuGroup(string menu, string group, string caption);


    /// <summary>
    /// The two AddMenuItem overloads differ in taking a single command string or a list of
    /// OptionItem entries.
    /// </summary>
    BarItem AddMenuItem(string menu, string group, string name, string caption, string command, int visibility, string imageName = null);
    BarItem AddMenuItem(string menu, string group, string name, string caption, List<_selraLio.Objects.OptionItem> options, int visibility, string imageName = null);

    void RemoveMenuItem(string menu, string group, string name);
}

/// <summary>
/// Declares a grid-based picker. LoadData takes either a layout id with a DataTable and two
/// settings strings, or a data-source string with optional find and filter strings.
/// </summary>
public interface IGridSelector
{
    string Title { get; set; }
    void CloseDialog();
    void Initilialize(ISqlBase sqlBase, IZWorkHandler velravexHandler, IZWorkLayout velravexLayout, IEvalManager evalManager,  VelraVexInfo velravexInfo);
    void LoadData(int layoutId, DataTable dataSource, string specification, string pageSettings);
    void LoadData(string dataSource, string findString = null, string filterString = null);

    /// <summary>
    /// ShowAndWaitforAnswer returns a DesktopKinds value, a string and a list of ints together as
    /// one Tuple.
    /// </summary>
    Tuple<DesktopKinds, string, List<int>> ShowAndWaitforAnswer(IWin32Window owner = null);
}
