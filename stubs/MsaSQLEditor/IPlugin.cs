// Stand-in for the Access SQL Editor host (MsaSQLEditor): the plug-in contract the host loads plug-ins by.
using System.Windows.Forms;

namespace MsaSQLEditor
{
    public interface IPlugin
    {
        /// <summary>The text of the plug-in's menu item.</summary>
        string Name { get; }

        /// <summary>The shortcut of the menu item, Keys.None for none.</summary>
        Keys ShortcutKeys { get; }

        /// <summary>The plug-in's settings object, null for none.</summary>
        object Options { get; }

        /// <summary>Runs the plug-in on the editor the context hands over.</summary>
        void PerformAction(IPluginContext context);
    }
}
