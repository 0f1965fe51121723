/*
 * Declares a modal management dialog that collects screen data, and a management form that hosts
 * panels, draws a menu and loads a record by key.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using _selraLio.Enums;
using _selraLio.FormGenerator;
using _selraLio.General;

namespace _selraLio.Interfaces;

public interface IManagementDialog
{
    void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler handler, VelraVexInfo velravexInfo, string openArgs = "");
    Dictionary<string, object> CollectScreenData(bool force);

    /// <summary>
    /// Both ShowDialog overloads return a dictionary and default to OK and Cancel buttons. They
    /// differ only in whether the opening arguments arrive as one string or as a string dictionary.
    /// </summary>
    Dictionary<string, object> ShowDialog(IWin32Window owner, FormViewType layoutType, string Layout, string openArgs, int hWnd, string panel, MessageBoxButtons buttons = MessageBoxButtons.OKCancel);
    Dictionary<string, object> ShowDialog(IWin32Window owner, FormViewType layoutType, string Layout, Dictionary<string, string> args, int hWnd, string panel, MessageBoxButtons buttons = MessageBoxButtons.OKCancel);
}

public interface IManagementForm
{
    object Tag { get; set; }
    /// <summary>
    /// hWnd is read-only, so a form's window number cannot be reassigned through this interface.
    /// </summary>
    int hWnd { get; }
    bool Follow { get; set; }
    string Panel { get; set; }

    VelraVexInfo VelravexInfo { get; set; }

    Form ParentForm { get; set; }
    Form Owner { get; set; }
    System.Drawing.Size Size { get; set; }
    System.Drawing.Point Location { get; set; }


    void AddPanel(UserPanelBase userControlBase);
    void DrawMenu(int action, List<MenuObject> menuObjects);
    void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexInfo velraVexInfo, string openArgs = "");
    void LoadData(int actionInsertUpdate, int keyId);
}
