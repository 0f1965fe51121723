using System.Collections.Generic;
using _selraLio.Enums;
using _selraLio.General;

namespace _selraLio.Interfaces
{
    /// <summary>
    /// The layout engine as the other parts reach it (implemented by _ixsaZo.Helpers.VelraVexLayout):
    /// runs command lines, answers to the screen, decides DisplayIf conditions and builds menus.
    /// </summary>
    public interface IZWorkLayout
    {
        string Owner { get; set; }

        bool ProcessCommand(string commandLine, out string errors, int hWnd = 0, string panel = "", object senderObject = null, params object[] extraParams);
        bool ProcessCommand(int hWnd, string panel, string commandLine, MenuObject menuItem = null, DesktopKinds kindId = DesktopKinds.unknown, object senderObject = null, params object[] extraParams);
        bool ProcessCommand(int hWnd, string panel, string commandLine, ref Dictionary<string, string> Tellers, out Dictionary<string, object> Processed, MenuObject menuItem = null, DesktopKinds kindId = DesktopKinds.unknown, object SenderObject = null, int progressTaskId = 0, params object[] extraParams);

        void EchoResponse(int hwnd, string what, string report, string title, int done, bool onlySoundAsGood = false);

        bool DisplayAllowed(string displayIf, int hWnd = 0);

        Dictionary<string, object> GetItemDetails(DesktopKinds kindId, string key);

        List<MenuObject> CreateTabMenu(string menuRootIds, int hWnd = 0, bool zoom = false, int selectedTab = 0, int selectedKey = 0);

        void Ask2Service(int hWnd, string functionSettings, params string[] Aansturing);
    }
}
