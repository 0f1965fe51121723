/*
 * Declares the contract of a WinForms panel that is initialized with an ISqlBase, a layout, an
 * eval manager, a handler, an info object and an optional openArgs string. Screen content moves as
 * string-keyed dictionaries: LoadData, CollectScreenData and CreateScreenData return them, and
 * FillScreen and InitScreenData take them. Four events report caption, follow, completion and data
 * changes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using _selraLio.Enums;
using _selraLio.General;

namespace _selraLio.Interfaces;

public interface IUserPanelBase
{
    Dictionary<string, Control> AllControls { get; }
    int HWnd { get; set; }
    bool IsDirty { get; }
    Form MainForm { get; set; }
    int PanelLayoutId { get; }
    FormViewType PanelType { get; }
    int RequestedHeight { get; }
    event ChangeCaptionDelegate ChangeCaption;
    event OnChangeFollowDelegate ChangeFollow;
    event OnScreenCompletedDelegate ScreenCompleted;
    event ScreenDataChangedDelegate ScreenDataChanged;
    void CancelSave();
    void CleanUp();
    Dictionary<string, object> CollectScreenData();
    Dictionary<string, object> CreateScreenData(string fieldName, object value);
    bool DeleteData();
    bool EvalSetting(string settingName);
    string ExportData();
    List<string> FillScreen(Dictionary<string, object> screenData);
    IEnumerable<Control> GetAllControls(Control container);
    List<MenuObject> GetExtraMenuOptions();
    List<HelpComponent> GetHelpComponents();
    void HandleMenuOption(MenuObject e);
    void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler handler,
        VelraVexInfo velravexInfo, string openArgs = "");
    void InitScreenData(Dictionary<string, object> screenData);
    Dictionary<string, object> LoadData(int actionInsertUpdate, string keyId,
        Dictionary<string, object> initial = null);
    void RefreshData();
    bool Save();
    /// <summary>
    /// The window handle can be set both through the HWnd property and through SetHwnd.
    /// </summary>
    void SetHwnd(int hWnd);
    bool Validate();
}
