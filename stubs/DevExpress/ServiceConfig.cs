// Stand-in for DevExpress.XtraEditors TokenEdit and ListBoxControl (DevExpress is not served), built on System.Windows.Forms: the members 011 ServiceConfig calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	/// <summary>Token editor on a text editor: the edit value is the text, the tokens apart by the separators.</summary>
	public class TokenEdit : TextEdit
	{
		public TokenEdit()
		{
			textBox.TextChanged += (sender, e) => EditValueChanged?.Invoke(this, EventArgs.Empty);
		}

		public RepositoryItemTokenEdit Properties { get; } = new RepositoryItemTokenEdit();

		public event EventHandler EditValueChanged;
	}

	/// <summary>List box (Mono's ListBox draws each item's text anew, so Refresh shows a changed item).</summary>
	public class ListBoxControl : ListBox, ISupportInitialize
	{
		public void BeginInit() { }

		public void EndInit() { }
	}
}

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemTokenEdit : ISupportInitialize
	{
		/// <summary>The tokens to choose from.</summary>
		public object DataSource { get; set; }

		public List<string> Separators { get; } = new List<string>();

		public void BeginInit() { }

		public void EndInit() { }
	}
}
