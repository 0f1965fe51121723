/*
 * Two editor plugins rewrite the leading whitespace of each line in the whole editor text, using
 * the context's tab width: one expands tabs into spaces and the other collapses space groups into
 * tabs. Each action saves the view, replaces the text, then restores the view from the saved
 * object.
 */
using System;
using MsaSQLEditor;
using ScintillaNET;
using System.Text.RegularExpressions;

namespace TabsToSpacesPlugin
{
	public class TabsToSpacesPlugin : IPlugin
	{
		public string Name
		{
			get { return "Convert Tabs To Spaces"; }
		}

        public System.Windows.Forms.Keys ShortcutKeys
		{
			get { return System.Windows.Forms.Keys.None; }
		}

        public object Options
        {
            get { return null; }
        }

		public void PerformAction(IPluginContext context)
		{
            dynamic viewPos = StaticLogic.SaveViewPosition(context.Editor);

			context.Editor.Text = StaticLogic.ConvertTabsToSpaces(context.Editor.Text, context.TabWidth);

            StaticLogic.RestoreViewPosition(context.Editor, viewPos);
		}
	}

    public class SpacesToTabsPlugin : IPlugin
    {
        public string Name
        {
            get { return "Convert Spaces to Tabs"; }
        }

        public System.Windows.Forms.Keys ShortcutKeys
        {
            get { return System.Windows.Forms.Keys.None; }
        }

        public object Options
        {
            get { return null; }
        }

        public void PerformAction(IPluginContext context)
        {
            dynamic viewPos = StaticLogic.SaveViewPosition(context.Editor);

            context.Editor.Text = StaticLogic.ConvertSpacesToTabs(context.Editor.Text, context.TabWidth);

            StaticLogic.RestoreViewPosition(context.Editor, viewPos);
        }
    }

    class StaticLogic
    {
        internal static string ConvertTabsToSpaces(string Text, int tabWidth)
        {
            var SpaceTab = new String(' ', tabWidth);

            // Multiline makes ^ match at every line start, so only each line's leading run of
            // spaces and tabs is touched; each tab becomes tabWidth spaces regardless of column,
            // so with width 4 a line starting " \t" gets five spaces.
            string text2 = Regex.Replace(
                Text,
                "^( |\\t)+",
                m => m.Value.Replace("\t", SpaceTab),
                RegexOptions.Multiline
            );

            return text2;
        }

        internal static string ConvertSpacesToTabs(String Text, int tabWidth)
        {
            var SpaceTab = new String(' ', tabWidth);

            // we first convert all tabs to spaces.
            // if a tab is inserted it creates a misalignment with the spaced, and we then get the case of a spaces followed by a tab followed by 
            Text = ConvertTabsToSpaces(Text, tabWidth);

            // Each whole group of tabWidth spaces in the leading run becomes one tab and a shorter
            // remainder stays as spaces, so with width 4 six leading spaces give a tab and two
            // spaces.
            string text2 = Regex.Replace(
                Text,
                "^(\\t|" + SpaceTab + ")+",
                m => m.Value.Replace(SpaceTab, '\t'.ToString()),
                RegexOptions.Multiline
            );

            return text2;
        }


        internal static dynamic SaveViewPosition(Scintilla Editor)
        {
            // The caret is kept as pixel coordinates rather than a character offset, because
            // replacing the text changes the offsets.
            return new
                {
                    CurX = Editor.PointXFromPosition(Editor.CurrentPos),
                    CurY = Editor.PointYFromPosition(Editor.CurrentPos),
                    ScrollPos = Editor.Lines.FirstVisibleIndex,
                    HscrollPos = Editor.Scrolling.HorizontalScrollOffset,
                };
        }

        internal static void RestoreViewPosition(Scintilla Editor, dynamic viewPos)
        {
            // The first visible line is set before the caret is mapped back from its pixel point,
            // so the point refers to the same scrolled view.
            Editor.Lines.FirstVisibleIndex = viewPos.ScrollPos;
            Editor.CurrentPos = Editor.PositionFromPoint(viewPos.CurX, viewPos.CurY);
            Editor.Scrolling.HorizontalScrollOffset = viewPos.HscrollPos;
        }


    }
}
