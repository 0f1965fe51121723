// Example host for the Access SQL Editor plug-ins: opens an editor with a SQL text, finds the IPlugin classes in
// TabsToSpacesPlugin.dll, runs each in turn through PerformAction and prints the text, caret and scroll position after it.
// Without arguments it closes itself when done; with --interactive the window stays open and its Plug-ins menu runs them.
using System;
using System.Linq;
using System.Windows.Forms;
using MsaSQLEditor;
using ScintillaNET;

namespace PluginHost
{
    class EditorContext : IPluginContext
    {
        public Scintilla Editor { get; set; }

        public int TabWidth { get { return Editor.Indentation.TabWidth; } }
    }

    static class Program
    {
        const string SampleText = "select a,\r\n\tb,\t-- a tab inside the line\r\n\t\tc\r\n  from t\r\n      where a = 1";

        [STAThread]
        static void Main(string[] args)
        {
            bool interactive = args.Contains("--interactive");
            var editor = new Scintilla { Dock = DockStyle.Fill, Text = SampleText };
            editor.Indentation.TabWidth = 4;
            var context = new EditorContext { Editor = editor };

            var plugins = typeof(TabsToSpacesPlugin.TabsToSpacesPlugin).Assembly.GetTypes()
                .Where(t => typeof(IPlugin).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (IPlugin)Activator.CreateInstance(t)).ToList();

            var form = new Form { Text = "Access SQL Editor - plug-in host", Width = 640, Height = 360 };
            var menu = new MenuStrip();
            var pluginMenu = new ToolStripMenuItem("Plug-ins");
            foreach (var plugin in plugins)
            {
                var item = new ToolStripMenuItem(plugin.Name) { ShortcutKeys = plugin.ShortcutKeys };
                item.Click += (s, e) => Run(plugin, context);
                pluginMenu.DropDownItems.Add(item);
            }
            menu.Items.Add(pluginMenu);
            form.Controls.Add(editor);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;

            form.Shown += (s, e) =>
            {
                // the caret on line 3 after "c", the view scrolled down a line and a little to the right
                editor.CurrentPos = editor.Text.IndexOf("\t\tc") + 3;
                editor.Lines.FirstVisibleIndex = 1;
                editor.Scrolling.HorizontalScrollOffset = 5;
                Print("text in the editor", editor);
                foreach (var plugin in plugins)
                {
                    Run(plugin, context);
                }
                if (!interactive)
                {
                    form.Close();
                }
            };
            Application.Run(form);
        }

        static void Run(IPlugin plugin, IPluginContext context)
        {
            plugin.PerformAction(context);
            Print("after \"" + plugin.Name + "\"", context.Editor);
        }

        static void Print(string title, Scintilla editor)
        {
            Console.WriteLine("--- {0} (tab = \\t, space = .) ---", title);
            Console.WriteLine(editor.Text.Replace("\r\n", "\n").Replace(" ", ".").Replace("\t", "\\t"));
            Console.WriteLine("caret {0}, first visible line {1}, horizontal scroll {2}",
                editor.CurrentPos, editor.Lines.FirstVisibleIndex, editor.Scrolling.HorizontalScrollOffset);
            Console.WriteLine();
        }
    }
}
