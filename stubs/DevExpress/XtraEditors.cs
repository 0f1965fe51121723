// Stand-in for DevExpress.XtraEditors (DevExpress is not served), built on System.Windows.Forms.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
	public enum AnimationMode { Default, Auto, EnableAll, DisableAll }

	/// <summary>Application-wide look settings: kept, not applied.</summary>
	public static class WindowsFormsSettings
	{
		public static Controls.PopupMenuStyle PopupMenuStyle { get; set; }
		public static AnimationMode AnimationMode { get; set; }
		public static Utils.DefaultBoolean AllowHoverAnimation { get; set; } = Utils.DefaultBoolean.Default;

		public static void LoadApplicationSettings() { }
	}

	public class XtraUserControl : UserControl { }

	public class ErrorImageOptions
	{
		public System.Drawing.Image Image { get; set; }
	}

	/// <summary>Base of the editors: an edit value and an error text shown through an ErrorProvider.</summary>
	public class BaseEdit : Control
	{
		private readonly ErrorProvider errorProvider = new ErrorProvider();
		private string errorText = "";

		public virtual object EditValue { get; set; }

		public ErrorImageOptions ErrorImageOptions { get; } = new ErrorImageOptions();

		public string ErrorText
		{
			get => errorText;
			set
			{
				errorText = value ?? "";
				errorProvider.SetError(this, errorText);
			}
		}
	}

	/// <summary>Text editor on a text box: the edit value is its text; a change of it clears the error text.</summary>
	public class TextEdit : BaseEdit
	{
		protected readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill };

		public TextEdit()
		{
			Height = textBox.PreferredHeight;
			Controls.Add(textBox);
			textBox.TextChanged += (sender, e) => ErrorText = "";
			textBox.Validating += (sender, e) => OnValidating(e);
		}

		public override object EditValue
		{
			get => textBox.Text;
			set => textBox.Text = value?.ToString() ?? "";
		}

		public override string Text
		{
			get => textBox.Text;
			set => textBox.Text = value;
		}

		public bool ReadOnly
		{
			get => textBox.ReadOnly;
			set => textBox.ReadOnly = value;
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum PopupMenuStyle { Classic, Flat, Default }
}
