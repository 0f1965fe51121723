// Stand-in for the Access SQL Editor host (MsaSQLEditor): what the host hands a plug-in when it runs it.
using ScintillaNET;

namespace MsaSQLEditor
{
    public interface IPluginContext
    {
        /// <summary>The SQL editor the plug-in works on.</summary>
        Scintilla Editor { get; }

        /// <summary>The tab width the host's editor is set to.</summary>
        int TabWidth { get; }
    }
}
