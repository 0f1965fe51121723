/*
 * Declares a generated form panel that gets its services through Initialize and SetListener, is
 * built with CreatePanel and is filled through LoadData. AllControls maps string keys to WinForms
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _selraLio;
using _selraLio.Enums;
using _selraLio.FormGenerator;
using _selraLio.General;

namespace _selraLio.Interfaces;

public interface IFormView
{
    void SetListener(IZWorkHandler listener);

    /// <summary>
    /// By default CreatePanel builds in preview mode, with zoom factor 1, and not read-only.
    /// </summary>
    void CreatePanel(VelraVexInfo velravexInfo, ScreenDetailsData screenInfo, Size baseSize, bool preview = true, int zoomFactor = 1, bool readOnly = false);
    Dictionary<string, Control> AllControls { get; }
    Dictionary<string, object> LoadData(int action, string id, Dictionary<string, object> initial = null);

    Control Control { get; }

    Object Tag { get; set; }

    void Dispose();

    void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler instance, VelraVexInfo velravexInfo, string openargs = "");

    IButtonMenu2Work Menu2Work { get; set; }

    Form MainForm { get; set; }
}
