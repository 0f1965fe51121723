using DevExpress.XtraGrid.Columns;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using _selraLio.Interfaces;
using _selraLio.General;
using _selraLio.Enums;

namespace _selraLio
{
	/// <summary>
	/// Data panel base. Subclasses override loading, filling, validating and saving. The defaults
	/// here return null, false or empty results.
	/// </summary>
	public class UserPanelBase : UserControlBase, IUserPanelBase
	{
		public event OnScreenCompletedDelegate ScreenCompleted;
		public event OnChangeFollowDelegate ChangeFollow;
		public event ChangeCaptionDelegate ChangeCaption;
		public event ScreenDataChangedDelegate ScreenDataChanged;

		public virtual Dictionary<string, Control> AllControls { get; protected set; }


		public virtual Dictionary<string, dynamic> LoadData(int actionInsertUpdate, string keyId, Dictionary<string, dynamic> initial = null)
		{
			return null;
		}

		public virtual List<string> FillScreen(Dictionary<string, dynamic> screenData)
		{
			return null;
		}

		public int HWnd { get; set; }
		public virtual bool EvalSetting(string settingName)
		{
			return false;
		}

		public Form MainForm { get; set; }
		public virtual int RequestedHeight => Height;

		public int PanelLayoutId { get; protected set; }
		public FormViewType PanelType { get; protected set; }

		public virtual bool DeleteData()
		{
			return false;
		}
		/// <summary>
		/// With this default a panel always counts as dirty, so in CleanUp the autosave setting
		/// alone decides whether Save runs.
		/// </summary>
		public virtual bool IsDirty => true;

		public virtual bool Validate()
		{
			return false;
		}

		public virtual Dictionary<string, dynamic> CollectScreenData()
		{
			return new Dictionary<string, dynamic>();
		}

		protected void AlertDataChanged()
		{
            // Listeners receive a freshly collected snapshot. With the base CollectScreenData this
            // is always an empty dictionary.
            ScreenDataChanged?.Invoke(CollectScreenData());
		}

		protected void AlertScreenCompleted(string layoutId)
		{
            ScreenCompleted?.Invoke(layoutId);
		}

		public override void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler handler, VelraVexInfo velravexInfo, string openArgs = "")
		{
			base.Initialize(sqlBase, velraVexLayout, evalManager, handler, velravexInfo, openArgs);
			// Without velravexInfo, PanelLayoutId and HWnd keep their previous values.
			if (velravexInfo != null)
			{
				PanelLayoutId = velravexInfo.LayoutId;
				HWnd = velravexInfo.hWnd;
			}
		}


		public virtual void InitScreenData(Dictionary<string, dynamic> screenData)
		{

		}

		/// <summary>
		/// Exporteer het scherm naar een html tbv andere gebruikers en opname in de logfile
		/// </summary>
		/// <returns></returns>
		public virtual string ExportData()
		{
			return "";
		}

		// Recursive method to get all controls
		public IEnumerable<Control> GetAllControls(Control container)
		{
			IEnumerable<Control> controls = container.Controls.Cast<Control>();
			// Descendants come before their parent, and the container itself is not included. The
			// sequence is lazy, so it reflects the controls at the time it is enumerated.
			return controls.SelectMany(cont => GetAllControls(cont)).Concat(controls);
		}

		/// <summary>
		/// dit event vuurt als de data van het scherm veranderd is tbv het
		/// opslaan, ook triggert dit het meenemen met het browseformulier
		/// </summary>
		/// <param name="doFollow"></param>
		protected void TriggerOnChangeFollow(bool doFollow)
		{
            ChangeFollow?.Invoke(doFollow);
		}

		protected void TriggerOnChangeCaption(string newCaption)
		{
            ChangeCaption?.Invoke(newCaption);
		}


		protected Dictionary<string, Control> CollectControls(Control control)
		{
			Dictionary<string, Control> controls = new Dictionary<string, Control>();

			foreach (var item in control.Controls.Cast<Control>())
			{
				// A container with no tag, or an empty one, is searched recursively. A tagged
				// container counts as one field and its children are not visited. Controls whose
				// tag is not a string are skipped.
				if (item.HasChildren && string.IsNullOrEmpty(item.Tag?.ToString()))
				{
					controls.AddRange(CollectControls(item));
				}
				else if (item.Tag is string controltag && !string.IsNullOrEmpty(controltag))
				{
					//old <span id="id_contactorganisatie_id">Naam organisatie</span>
					//new <span tag="field=contactorganisatie_id&fieldtype=0">Naam organisatie</span>
					Dictionary<string, dynamic> organizedtag = controltag.ToValueDictionary(removequotation:true);
					// The key is the field value from the tag. Two controls naming the same field,
					// or a tag without a field, make Dictionary.Add throw.
					controls.Add(organizedtag.GetAs("field", (string)null), item);
				}
			}
			return controls;
		}

		protected Dictionary<string, dynamic> GatherScreenData(Control control1)
		{
			Dictionary<string, dynamic> controls = new Dictionary<string, dynamic>();

			foreach (var item in control1.Controls.Cast<Control>())
			{
				// Only containers whose Tag is null are searched. Unlike CollectControls, a
				// container with an empty-string tag is neither searched nor collected.
				if (item.HasChildren && item.Tag == null)
				{
					controls.AddRange(GatherScreenData(item));
				}
				else if (item.Tag is string controltag && !string.IsNullOrEmpty(controltag))
				{
					//old <span id="id_contactorganisatie_id">Naam organisatie</span>
					//new <span tag="field=contactorganisatie_id&fieldtype=0">Naam organisatie</span>
					var organizedtag = controltag.ToValueDictionary(removequotation: true);
					// The values are placeholders, not the controls' contents. For example,
					// "field=naam&fieldType=700" gives naam:"", naam.quote:"null" and
					// naam.lang:"null".
					controls.Add(organizedtag.GetAs("field", (string)null), "");
					//delete operation, implement for other datatypes (check fieldInfo not needed)
					if (organizedtag.GetAs("fieldType", 0) == 800|| organizedtag.GetAs("fieldType", 0) == 302)
					{
						controls.Add(organizedtag.GetAs("field", (string)null) + ".quote", "null");
					} else if (organizedtag.GetAs("fieldType", 0) == 700 || organizedtag.GetAs("fieldType", 0) == 703)
					{
						//translation
						controls.Add(organizedtag.GetAs("field", (string)null) + ".quote", "null");
						controls.Add(organizedtag.GetAs("field", (string)null) + ".lang", "null");
					}
				}
			}
			return controls;
		}

		/// <summary>
		/// Valideer of het scherm datatypes
		/// klopt.
		/// </summary>
		/// <param name="e"></param>
		protected void Field_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string validation = string.Empty;
			string validationResult = string.Empty;
			if (sender is DevExpress.XtraEditors.BaseEdit control)
			{
				if (control.Tag == null)
				{
					return;
				}

				if (control.Tag is FormComponent fce)
				{
					// A length of 0 turns off the length check, and so does an empty value.
					if (control.EditValue == null || fce.Length == 0)
					{
					}
					else
					{
						if (control.EditValue.ToString().Length > fce.Length)
						{
							control.ErrorText = "Veldwaarde is te lang";
							// Returning here skips the remaining validations and the warning
							// image.
							return;
						}
					}
					validation = fce.ValidationsString ?? "";
					if (!string.IsNullOrEmpty(fce.FieldValidation))
					{
						// The validation list is the component's ValidationsString followed by its
						// FieldValidation, joined by a comma.
						validation = validation + "," + fce.FieldValidation;
					}
				}
				else
				{
					if (control.Tag is string fceTag)
					{
						//Old format validation
						if (fceTag.Contains('&') && fceTag.Contains('='))
						{
							// A tag holding both '&' and '=' is read as key/value pairs. Any other
							// string tag is taken as the validation list as a whole.
							var controltag = fceTag.ToValueDictionary();

							if (controltag.ContainsKey("validation"))
							{
								validation = controltag.GetAs("validation", (string)null);
							}
						}
						else
						{
							validation = control.Tag.ToString();
						}
					}
				}
				// Only entries that parse as integers run NumberProof, and other entries are
				// ignored. The first non-empty result stops the loop.
				var validations = validation.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (var item in validations)
				{
					if (int.TryParse(item, out int y))
					{
						//the value y should be the parameter 
						validationResult = Utilities.Utility.NumberProof(control.Text, y);
					}
					if (!string.IsNullOrEmpty(validationResult))
					{
						control.ErrorText = validationResult;
						break;
					}
				}

				// If there is an error, show the warning image.
				if (string.IsNullOrEmpty(control.ErrorText) == false)
				{
					control.ErrorImageOptions.Image = Utilities.Utility.GetImage("warning", true);
				}
			}
		}

		public override void CleanUp()
		{
			if (IsDirty)
			{
				// Save runs only when the option string sets autosave. The base Save only shows a
				// warning and returns false.
				if (settings.GetAs<bool>("autosave"))
				{
					Save();
				}
			}
		}

		/// <summary>
		/// Sometimes a data refresh is necessary
		/// when something had been changed in the
		/// code, like a save action etc.
		/// </summary>
		public virtual void RefreshData()
		{

			//empty slate
		}

		public virtual List<MenuObject> GetExtraMenuOptions()
		{
			return new List<MenuObject>();
		}

		/// <summary>
		/// Handle an menu option from an optional menu
		/// only if you've applied GetExtraMenuOptions
		/// </summary>
		/// <param name="e"></param>
		public virtual void HandleMenuOption(MenuObject e)
		{
			//empty slate
		}

		public virtual Dictionary<string, dynamic> CreateScreenData(string fieldName, dynamic value)
		{
			return null;
		}

		/// <summary>
		/// this save is special and needs overriding,
		/// if not, it's the developers fault
		/// </summary>
		/// <returns></returns>
		public virtual bool Save()
		{
			Utilities.Utility.AlertShow("Save is niet geimplementeerd voor dit object", "", "", "warning", null);
			return false;
		}

		public virtual void SetHwnd(int hWnd)
		{
			HWnd = hWnd;
		}

		public virtual List<HelpComponent> GetHelpComponents()
		{
			return new List<HelpComponent>();
		}

		public virtual void CancelSave()
		{
		}
	}
}
