/*
 * Defines a grid component that receives its SQL access, evaluator, handler, layout and screen
 * info through Initialize, with gridSettings defaulting to null, renders for a window and panel
 * through LoadPage, and maps a string identifier to an int key through GetKeyByIdentifier.
 */
using _selraLio.Enums;
using _selraLio.General;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace _selraLio.Interfaces;

public interface IComGridView
{
    void Initialize(ISqlBase sqlBase, IEvalManager evalmanager, IZWorkHandler velravexHandler, IZWorkLayout velravexLayout, VelraVexInfo velravexInfo,
                                    Dictionary<string, object> gridSettings = null);

    string LoadPage(int hWnd, string panel, IsLayout forLayout, bool initial);

    bool ColumnAutoWidth { get; set; }
    bool AllowSort { get; set; }
    string Name { get; set; }
    string GridName { get; set; }

    int GetKeyByIdentifier(string identifierValue);
}
