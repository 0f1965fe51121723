using MsaSQLEditor;
using ScintillaNET;
using Xunit;

namespace Tests.TabsToSpaces
{
    /// <summary>
    /// The plug-ins run as the Access SQL Editor runs them: PerformAction on an editor (the ScintillaNET stand-in, a
    /// WinForms control, so these tests need an X display: run the runner under xvfb-run).
    /// </summary>
    public class TabsToSpacesPluginTests
    {
        class Context : IPluginContext
        {
            public Scintilla Editor { get; set; }
            public int TabWidth { get { return Editor.Indentation.TabWidth; } }
        }

        static Context Editor(string text)
        {
            var editor = new Scintilla { Text = text };
            editor.Indentation.TabWidth = 4;
            return new Context { Editor = editor };
        }

        [Fact]
        public void TabsToSpaces_TurnsLeadingTabsIntoFourSpaces_AndLeavesInnerTabs()
        {
            var context = Editor("select a,\r\n\tb,\tc\r\n\t\tfrom t\r\n \twhere x");

            new TabsToSpacesPlugin.TabsToSpacesPlugin().PerformAction(context);

            // a tab is always four spaces, not up to the next tab stop: " \t" gives five
            Assert.Equal("select a,\r\n    b,\tc\r\n        from t\r\n     where x", context.Editor.Text);
        }

        [Fact]
        public void SpacesToTabs_TurnsLeadingGroupsOfFourSpacesIntoTabs_AndKeepsAShortRun()
        {
            var context = Editor("    b,\tc\r\n        from t\r\n      where x\r\n  and y\r\n \torder by z");

            new TabsToSpacesPlugin.SpacesToTabsPlugin().PerformAction(context);

            Assert.Equal("\tb,\tc\r\n\t\tfrom t\r\n\t  where x\r\n  and y\r\n\t order by z", context.Editor.Text);
        }

        [Fact]
        public void TabsToSpaces_PutsTheCaretAndScrollPositionBack()
        {
            var context = Editor("select a,\r\n\tb,\r\n\t\tc,\r\n\t\td\r\nfrom t");
            var editor = context.Editor;
            editor.CurrentPos = editor.Text.IndexOf("\t\tc") + 3;   // after "c"
            editor.Lines.FirstVisibleIndex = 1;
            editor.Scrolling.HorizontalScrollOffset = 5;

            new TabsToSpacesPlugin.TabsToSpacesPlugin().PerformAction(context);

            // the caret stays behind "c", now after eight spaces; the view is where it was
            Assert.Equal(editor.Text.IndexOf("        c") + 9, editor.CurrentPos);
            Assert.Equal(1, editor.Lines.FirstVisibleIndex);
            Assert.Equal(5, editor.Scrolling.HorizontalScrollOffset);
        }
    }
}
