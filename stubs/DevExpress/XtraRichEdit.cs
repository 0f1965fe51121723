// Stand-in for DevExpress.XtraRichEdit (DevExpress is not served): the rich-text document engine is a renderer, a plain text document here;
// the editor control is a RichTextBox.
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.XtraRichEdit.API.Native
{
	public class CharacterStyle { }

	public partial class Document { }
}

namespace DevExpress.XtraRichEdit.UI
{
	public class RichEditBarController : Component { }
}

namespace DevExpress.XtraRichEdit.SpellChecker
{
	/// <summary>The spell check controller the spell checker uses for a rich edit control.</summary>
	public class RichEditSpellCheckController { }
}

namespace DevExpress.XtraRichEdit.Menu
{
	public class RichEditMenuItem : ToolStripMenuItem
	{
		public RichEditMenuItem(string caption, EventHandler click) : base(caption, null, click) { }

		public string Caption { get => Text; set => Text = value; }
	}

	public class RichEditPopupMenu : ContextMenuStrip { }
}

namespace DevExpress.XtraRichEdit
{
	public enum AutoSizeMode { None, Horizontal, Vertical, Both }

	public enum RichEditViewType { PrintLayout, Draft, Simple, WebLayout }

	public class SpellCheckerOptions
	{
		public bool AutoDetectDocumentCulture { get; set; } = true;
	}

	public class RichEditControlOptions
	{
		public SpellCheckerOptions SpellChecker { get; } = new SpellCheckerOptions();
	}

	public class PopupMenuShowingEventArgs : EventArgs
	{
		public PopupMenuShowingEventArgs(Menu.RichEditPopupMenu menu) { Menu = menu; }
		public Menu.RichEditPopupMenu Menu { get; set; }
	}

	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	/// <summary>The rich edit control: a RichTextBox holding the text; HTML comes in and goes out as plain paragraphs.</summary>
	public partial class RichEditControl : RichTextBox
	{
		private AutoSizeMode autoSizeMode = AutoSizeMode.None;

		public RichEditControl()
		{
			ContentsResized += (s, e) =>
			{
				if (autoSizeMode == AutoSizeMode.Vertical || autoSizeMode == AutoSizeMode.Both)
					Height = e.NewRectangle.Height + Margin.Vertical;
			};
			MouseUp += (s, e) =>
			{
				if (e.Button == MouseButtons.Right)
					ShowPopupMenu(e.Location);
			};
		}

		public new AutoSizeMode AutoSizeMode
		{
			get => autoSizeMode;
			set { autoSizeMode = value; ScrollBars = value == AutoSizeMode.None ? RichTextBoxScrollBars.Both : RichTextBoxScrollBars.None; }
		}

		public RichEditViewType ActiveViewType { get; set; } = RichEditViewType.PrintLayout;

		public XtraSpellChecker.ISpellChecker SpellChecker { get; set; }

		public RichEditControlOptions Options { get; } = new RichEditControlOptions();

		public event PopupMenuShowingEventHandler PopupMenuShowing;

		/// <summary>The text as HTML: one paragraph per line. Set: the HTML's text, paragraphs and breaks as lines.</summary>
		public string HtmlText
		{
			get => "<html><body>" + string.Concat(Lines.Select(l => "<p>" + WebUtility.HtmlEncode(l) + "</p>")) + "</body></html>";
			set
			{
				var html = value ?? "";
				html = Regex.Replace(html, @"<(head|style|script)\b.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				html = Regex.Replace(html, @"\r?\n", " ");
				html = Regex.Replace(html, @"<br\s*/?>|</p>|</div>|</tr>|</li>|</h\d>", "\n", RegexOptions.IgnoreCase);
				html = Regex.Replace(html, "<[^>]*>", "");
				Text = WebUtility.HtmlDecode(html).Trim('\n');
			}
		}

		private void ShowPopupMenu(System.Drawing.Point location)
		{
			var menu = new Menu.RichEditPopupMenu();
			menu.Items.Add(new Menu.RichEditMenuItem("Cut", (s, e) => Cut()) { Enabled = !ReadOnly && SelectionLength > 0 });
			menu.Items.Add(new Menu.RichEditMenuItem("Copy", (s, e) => Copy()) { Enabled = SelectionLength > 0 });
			menu.Items.Add(new Menu.RichEditMenuItem("Paste", (s, e) => Paste()) { Enabled = !ReadOnly });
			menu.Items.Add(new Menu.RichEditMenuItem("Font...", (s, e) => { using (var d = new FontDialog { Font = SelectionFont }) if (d.ShowDialog() == DialogResult.OK) SelectionFont = d.Font; }));
			menu.Items.Add(new Menu.RichEditMenuItem("Paragraph...", null) { Enabled = false });
			menu.Items.Add(new Menu.RichEditMenuItem("Bookmark...", null) { Enabled = false });
			PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(menu));
			menu.Show(this, location);
		}
	}
}
