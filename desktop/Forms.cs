using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using _selraLio;
using _selraLio.Document;
using _selraLio.Enums;
using _selraLio.FormGenerator;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _zalvitor
{
    /// <summary>A secondary window of the portal; CloseMe hears its handle when it has closed.</summary>
    public class ExtraForm : UserFormBase, IExtraForm
    {
        public ExtraForm()
        {
            FormClosed += (s, e) => CloseMe?.Invoke(new IntPtr(hWnd));
        }

        public Action<IntPtr> CloseMe { get; set; }

        public virtual void Initialize(string openArgs, int hWnd, ISqlBase sqlBase, IZWorkLayout velravexLayout, IEvalManager evalManager, IZWorkHandler velraVexHandler)
        {
            Initialize(sqlBase, velravexLayout, evalManager, velraVexHandler, new VelraVexInfo { hWnd = hWnd }, openArgs);
        }

        void IExtraForm.Show(IWin32Window owner)
        {
            if (owner == null)
                Show();
            else
                Show(owner);
        }
    }

    /// <summary>
    /// The document viewer: the files it was given in a list, the chosen one shown beside it (a PDF
    /// in 007's PdfViewer, an image, a text; other kinds by name). A following viewer (Follow) is the
    /// one that the layout reuses for the next document.
    /// </summary>
    public class DocumentViewer : ExtraForm, IDocumentViewer
    {
        private static readonly string[] images = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tif", ".tiff" };
        private static readonly string[] texts = { ".txt", ".log", ".csv", ".xml", ".html", ".htm", ".ini", ".json", ".sql", ".eml" };
        private readonly ListBox files = new ListBox { Dock = DockStyle.Left, Width = 200, DisplayMember = "Title" };
        private readonly Panel view = new Panel { Dock = DockStyle.Fill };

        private class Entry
        {
            public string Title { get; set; }
            public string Key { get; set; }
            public string FileName { get; set; }
        }

        public DocumentViewer()
        {
            Size = new Size(900, 700);
            Controls.Add(view);
            Controls.Add(files);
            files.SelectedIndexChanged += (s, e) =>
            {
                if (files.SelectedItem is Entry entry)
                    Display(entry.FileName);
            };
        }

        public bool Follow { get; private set; } = true;
        public string FilesLocation { get; set; }
        public string Title { get => Text; set => Text = value; }

        /// <summary>What is shown now, for the tests.</summary>
        public Control Shown => view.Controls.Count > 0 ? view.Controls[0] : null;

        public void SetFollow(bool following) => Follow = following;

        public void OpenStream(string key, Stream value, string extensie)
        {
            string folder = FilesLocation ?? Path.Combine(Path.GetTempPath(), "zalvitor");
            Directory.CreateDirectory(folder);
            string fileName = Path.Combine(folder, Path.GetFileNameWithoutExtension(key) + "." + (extensie ?? "").Trim('.'));
            using (FileStream file = File.Create(fileName))
            {
                value.Seek(0, SeekOrigin.Begin);
                value.CopyTo(file);
            }
            OpenFile(fileName);
        }

        public void OpenFile(string fileName, int viewer = -1) => AddFile(Path.GetFileName(fileName), fileName, fileName, null, 0, null, false, true);

        public void OpenClipboardItem(ClipboardItem clipboardItem)
        {
            clipboardItem.DocViewer = this;
            AddFile(clipboardItem.Naam, clipboardItem.KlembordId, clipboardItem.Bestand, null, 0, null, clipboardItem.Pinnen != 0, true);
        }

        /// <summary>contents, when given, is written to filename first.</summary>
        public void AddFile(string title, string key, string filename, string contents, int status, string mime, bool pinned, bool open)
        {
            if (contents != null)
                File.WriteAllText(filename, contents);
            Entry entry = files.Items.Cast<Entry>().FirstOrDefault(e => e.Key == key);
            if (entry == null)
            {
                entry = new Entry { Title = title, Key = key, FileName = filename };
                files.Items.Add(entry);
            }
            if (open)
            {
                files.SelectedItem = entry;
                Display(filename);
            }
        }

        private void Display(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToLower();
            Control shown;
            if (extension == ".pdf")
            {
                var pdf = new _selraLio.PdfViewer();
                pdf.LoadDocument(fileName);
                shown = pdf;
            }
            else if (images.Contains(extension))
            {
                shown = new PictureBox { Image = Image.FromFile(fileName), SizeMode = PictureBoxSizeMode.Zoom };
            }
            else if (texts.Contains(extension))
            {
                shown = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Text = File.ReadAllText(fileName) };
            }
            else
            {
                shown = new Label { Text = fileName, TextAlign = ContentAlignment.MiddleCenter };
            }
            shown.Dock = DockStyle.Fill;
            foreach (Control old in view.Controls.Cast<Control>().ToList())
                old.Dispose();
            view.Controls.Add(shown);
            Text = Path.GetFileName(fileName);
        }
    }

    /// <summary>
    /// The window in which a record is managed: it holds a panel (AddPanel), loads the record
    /// into it (LoadData), bears the panel's caption and shows the commands of its menu as buttons
    /// (DrawMenu).
    /// </summary>
    public class ManagementForm : UserFormBase, IManagementForm
    {
        private readonly ToolStrip menu = new ToolStrip { Dock = DockStyle.Bottom };
        private UserPanelBase panel;

        public ManagementForm()
        {
            Size = new Size(640, 400);
            Controls.Add(menu);
        }

        public bool Follow { get; set; }
        public string Panel { get; set; }

        public void AddPanel(UserPanelBase userControlBase)
        {
            panel = userControlBase;
            panel.Dock = DockStyle.Fill;
            panel.MainForm = this;
            panel.ChangeCaption += caption => Text = caption;
            Controls.Add(panel);
            panel.BringToFront();
        }

        /// <summary>Replaces the buttons with the menu's commands, each run by the layout in this window.</summary>
        public void DrawMenu(int action, List<MenuObject> menuObjects)
        {
            menu.Items.Clear();
            foreach (MenuObject item in menuObjects ?? new List<MenuObject>())
            {
                MenuObject choice = item;
                menu.Items.Add(new ToolStripButton(item.Name, null, (s, e) => velraVexLayout.ProcessCommand(velraVexInfo?.hWnd ?? 0, Panel, (choice.Action as MenuAction)?.Content, choice)) { ToolTipText = item.ToolTip });
            }
        }

        public override void LoadData(int actionInsertUpdate, int keyId)
        {
            panel?.FillScreen(panel.LoadData(actionInsertUpdate, keyId.ToString()));
        }
    }

    /// <summary>
    /// The form of a table, screen or model (IFormView: Initialize, SetListener, then CreatePanel):
    /// per component of its screen definition (ScreenDetailsData) a label and a text editor tagged with
    /// the component, whose validations Field_Validating checks, read back by CollectScreenData, under
    /// the data buttons (the DataButtonNew caption, save, delete). The record
    /// of a key is read with the retrieve script (DataButtonRetrieve, a model's RowSelect); a change
    /// is stored with the modify script (DataButtonModify, RowUpdate), a new record with the save
    /// script (DataButtonSave, RowInsert), which gives the new key as "VAR id=", and the delete
    /// script removes it: each run by the layout with the form's values as [&amp;field] and
    /// [&amp;field.quote] and the key as [&amp;id].
    /// </summary>
    public class FormView : UserPanelBase, IFormView
    {
        private readonly TableLayoutPanel fields = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
        private readonly ToolStrip dataButtons = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        private Dictionary<string, object> record = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public FormView()
        {
            AutoScroll = true;
            Controls.Add(fields);
            Controls.Add(dataButtons);
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AllControls = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The screen definition shown.</summary>
        public ScreenDetailsData Screen { get; private set; }

        /// <summary>The key of the record shown ("0" while new), and 1 once it is stored (0: new).</summary>
        public string Key { get; private set; } = "0";
        public int Operation { get; private set; }

        /// <summary>The data buttons, for the tests.</summary>
        public ToolStrip DataButtons => dataButtons;

        public Control Control => this;
        public IButtonMenu2Work Menu2Work { get; set; }

        public void SetListener(IZWorkHandler listener) => velraVexHandler = listener;

        public void CreatePanel(VelraVexInfo velravexInfo, ScreenDetailsData screenInfo, Size baseSize, bool preview = true, int zoomFactor = 1, bool readOnly = false)
        {
            velraVexInfo = velravexInfo;
            Screen = screenInfo;
            foreach (FormComponent component in screenInfo?.FormComponents ?? new List<FormComponent>())
            {
                var box = new TextEdit { Dock = DockStyle.Fill, Tag = component, ReadOnly = readOnly };
                box.Validating += Field_Validating;
                fields.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                fields.Controls.Add(new Label { Text = string.IsNullOrEmpty(component.Label) ? component.Identification : component.Label, AutoSize = true, Anchor = AnchorStyles.Left });
                fields.Controls.Add(box);
                AllControls[component.Identification] = box;
            }
            dataButtons.Items.Add(new ToolStripButton(Script(ScriptEvents.DataButtonNew) ?? "Nieuw", null, (s, e) => NewRecord()));
            if (!readOnly)
            {
                dataButtons.Items.Add(new ToolStripButton("Bewaar", null, (s, e) => Save()));
                if (Script(ScriptEvents.DataButtonDelete) != null)
                    dataButtons.Items.Add(new ToolStripButton("Verwijder", null, (s, e) => DeleteData()));
            }
        }

        /// <summary>The first of the screen's scripts of these events that is given.</summary>
        private string Script(params ScriptEvents[] events) => events.Select(e => Screen?.FormScripts?.FirstOrDefault(s => s.EventId == e)?.Script).FirstOrDefault(s => !string.IsNullOrWhiteSpace(s));

        /// <summary>The caption of a new record (DataButtonNew) or of the one stored (DataButtonEdit, with its key).</summary>
        private string Caption => Operation == 1 ? Script(ScriptEvents.DataButtonEdit)?.ReplaceVariables(new Dictionary<string, object> { { "id", Key } }) : Script(ScriptEvents.DataButtonNew);

        /// <summary>An empty form for a new record.</summary>
        public void NewRecord() => FillScreen(LoadData(0, "0"));

        /// <summary>actionInsertUpdate 1: the record of keyId; 0: a new one, its fields at their defaults.</summary>
        public override Dictionary<string, dynamic> LoadData(int actionInsertUpdate, string keyId, Dictionary<string, dynamic> initial = null)
        {
            Operation = actionInsertUpdate;
            Key = string.IsNullOrEmpty(keyId) ? "0" : keyId;
            record = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (FormComponent component in Screen?.FormComponents ?? new List<FormComponent>())
                record[component.Identification] = Operation == 1 || component.Default == "null" ? "" : component.Default.UnQuote();
            if (Operation == 1)
            {
                foreach (string statement in evalManager.SplitonCrLf(Script(ScriptEvents.DataButtonRetrieve, ScriptEvents.RowSelect) ?? ""))
                    record.AddRange(sqlBase.RetrieveData(Prepare(statement, new Dictionary<string, object> { { "id", Key } })).FirstOrDefault());
            }
            record.AddRange(initial);
            TriggerOnChangeCaption(Caption);
            return record;
        }

        /// <summary>The values in the script ([&amp;field], [&amp;field.quote]), then the window's verbs.</summary>
        private string Prepare(string script, Dictionary<string, object> values) => VelraVexSession.Instance.ReplaceVerbs(script.ReplaceVariables(new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase).Extend2Works()), HWnd);

        /// <summary>
        /// Runs a script of the form through the layout with the record as changed on the form (an
        /// empty field is null); the key is [&amp;id] (for a new record the script sets it: "VAR id=").
        /// The values are also handed on as the dictionary that an eval method of the script may take
        /// (such as a dialog's data: CreatePaymentAdvice([&amp;hwnd]) of a form with spoed, direct, contracten).
        /// </summary>
        private bool Run(string script)
        {
            if (string.IsNullOrWhiteSpace(script))
                return false;
            var values = new Dictionary<string, object>(record, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> value in CollectScreenData())
                values[value.Key] = Equals(value.Value, "") ? null : value.Value;
            values.Remove("id");
            if (Operation == 1)
                values["id"] = Key;
            var tellers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "id", Key } };
            if (!velraVexLayout.ProcessCommand(HWnd, velraVexInfo?.Panel ?? "", Prepare(script, values), ref tellers, out Dictionary<string, object> processed, null, DesktopKinds.unknown, this, 0, values))
            {
                ErrorText = Convert.ToString(processed.GetAs<object>("errors", null));
                Utilities.Utility?.AlertShow(ErrorText, Screen?.FormName, "", "error");
                return false;
            }
            Key = tellers.GetAs("id", Key);
            values.Remove("id");
            record = values;
            return true;
        }

        /// <summary>Stores the record: a change with the modify script, a new one with the save script.</summary>
        public override bool Save()
        {
            if (!Validate() || !Run(Operation == 1 ? Script(ScriptEvents.DataButtonModify, ScriptEvents.RowUpdate) : Script(ScriptEvents.DataButtonSave, ScriptEvents.RowInsert)))
                return false;
            Operation = 1;
            TriggerOnChangeCaption(Caption);
            return true;
        }

        /// <summary>Removes the stored record with the delete script; the form is then empty for a new one.</summary>
        public override bool DeleteData()
        {
            if (Operation != 1 || !Run(Script(ScriptEvents.DataButtonDelete)))
                return false;
            NewRecord();
            return true;
        }

        /// <summary>Runs each field's validations (Field_Validating); the messages of those that fail are shown.</summary>
        public override bool Validate()
        {
            foreach (Control field in AllControls.Values)
                Field_Validating(field, new CancelEventArgs());
            ErrorText = string.Join(Environment.NewLine, AllControls.Values.OfType<BaseEdit>().Where(f => f.ErrorText != "").Select(f => $"{(f.Tag as FormComponent)?.Label}: {f.ErrorText}"));
            if (ErrorText != "")
                Utilities.Utility?.AlertShow(ErrorText, Screen?.FormName, "", "error");
            return ErrorText == "";
        }

        /// <summary>Each value in the user's culture, a date without a time of 0:00.</summary>
        public override List<string> FillScreen(Dictionary<string, dynamic> screenData)
        {
            foreach (KeyValuePair<string, dynamic> value in screenData ?? new Dictionary<string, dynamic>())
                if (AllControls.TryGetValue(value.Key, out Control control))
                    control.Text = value.Value is DateTime date ? date.ToString(date.TimeOfDay == TimeSpan.Zero ? "d" : "G") : Convert.ToString(value.Value);
            return AllControls.Keys.Where(k => !(screenData?.ContainsKey(k) ?? false)).ToList();
        }

        /// <summary>Each field's text as the type of its value (as loaded, else a date or an amount by its kind); text that is no such value stays text.</summary>
        public override Dictionary<string, dynamic> CollectScreenData() => AllControls.ToDictionary(c => c.Key, c => (dynamic)Typed(c.Key, c.Value.Text));

        private object Typed(string field, string text)
        {
            Type type = record.TryGetValue(field, out object loaded) && (loaded is DateTime || loaded is decimal || loaded is double) ? loaded.GetType()
                : (AllControls[field].Tag as FormComponent)?.TypeId switch
                {
                    RubriekEnum.Datum or RubriekEnum.DatumTijd => typeof(DateTime),
                    RubriekEnum.DecimaalGetal or RubriekEnum.Bedrag or RubriekEnum.CelEuroCalc => typeof(decimal),
                    _ => null
                };
            try
            {
                return type == null ? text : text.Trim() == "" ? "" : Convert.ChangeType(text, type);
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }
}
