/*
 * Base toolbar form that builds its own toolbar and dock controls in InitializeComponent, fixes
 * its native window handle at construction and forwards key presses to an owning portal form.
 * Initialize stores the shared services and parses the open arguments into settings. Open then
 * shows the form either modally or modelessly, with ParentForm as owner. Derived forms override
 * the empty virtual methods for data loading, HTML content and zoom, and FramePositie and
 * CurrentInMemoryFilename report the window position and the current file's full path as strings.
 */
using DevExpress.XtraBars.ToolbarForm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using _selraLio.Interfaces;
using _selraLio.General;
using System.IO;

namespace _selraLio
{
    public class UserFormBase : ToolbarForm
    {
        protected ISqlBase sqlBase;
        protected IZWorkLayout velraVexLayout;
        protected IZWorkHandler velraVexHandler;
        protected VelraVexInfo velraVexInfo;
        protected IEvalManager evalManager;

        protected string openArgs;
        protected Dictionary<string, dynamic> settings;

        public DevExpress.XtraBars.ToolbarForm.ToolbarFormControl toolbarFormControl1;
        public DevExpress.XtraBars.ToolbarForm.ToolbarFormManager toolbarFormManager1;
        public DevExpress.XtraBars.BarDockControl barDockControlTop;
        public DevExpress.XtraBars.BarDockControl barDockControlBottom;
        public DevExpress.XtraBars.BarDockControl barDockControlLeft;
        public DevExpress.XtraBars.BarDockControl barDockControlRight;

        public string CurrentItemName { get; set; }
        public ComInMemoryFile CurrentInMemoryFile { get; set; }

        public List<IsLayout> Layouts { get; set; }
        /// <summary>
        /// This is set by the caller, not by WinForms, and serves as the owner passed to Show and
        /// the target of forwarded keys.
        /// </summary>
        public System.Windows.Forms.Form ParentForm { get; set; }
        public int hWnd { get; }

        public VelraVexInfo VelravexInfo { get => velraVexInfo; set => velraVexInfo = value; }

        private System.ComponentModel.IContainer components = null;

        public UserFormBase()
        {
            InitializeComponent();
            // Reading Handle forces the native window to be created now, so hWnd holds a value
            // from construction on.
            hWnd = this.Handle.ToInt32();
            // KeyPreview lets the form see key presses before the focused control does.
            KeyPreview = true;
            this.KeyDown += HandleKeyDown;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // Return and Escape stay with this form, and other keys go to the parent only when it
            // implements IPortal.
            if (ParentForm != null && e.KeyCode != Keys.Return && e.KeyCode != Keys.Escape)
            {
                if (ParentForm is IPortal portalForm)
                {
                    portalForm.HandleFunctionKeys(sender, e);
                }
            }
        }

        public virtual void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler handler, VelraVexInfo velravexInfo, string openArgs = "")
        {
            this.sqlBase = sqlBase;
            this.velraVexLayout = velraVexLayout;
            this.velraVexHandler = handler;
            this.velraVexInfo = velravexInfo;
            this.evalManager = evalManager;
            this.openArgs = openArgs;
            var organizedOpenArgs = openArgs.ToValueDictionary(defaultBool: true);
            settings = organizedOpenArgs.ToDictionary(k => k.Key, v => v.Value);
        }

        public void Open(bool openModal)
        {
            if (openModal)
            {
                ShowDialog();
            }
            else
            {
                // A form that is already visible is not shown again, and Show with an owner keeps
                // it above the parent.
                if (!Visible)
                {
                    Show(ParentForm);
                }
            }
        }

        public string FramePositie()
        {
            // Example: Left 10, Top 20, Width 300 and Height 200 give x=10&y=20&b=300&h=200, with
            // &maximised appended when the window is maximised.
            var positionText = $"x={Bounds.Left}&y={Bounds.Top}&b={Width}&h={Height}";
            if (WindowState == FormWindowState.Maximized){
                positionText += $"&maximised";
            }
            return positionText;
        }

        public string CurrentInMemoryFilename ()
        {
            string retVal = string.Empty;
            // Without a current file the result is the empty string, not null.
            if (CurrentInMemoryFile != null)
            {
                retVal = Path.Combine(CurrentInMemoryFile.OriginalPath, CurrentInMemoryFile.OriginalName);
            }
            return retVal;
        }

        /// <summary>
        /// base class not implemented
        /// </summary>
        /// <param name="htmlString"></param>
        public virtual void LoadHtml(string htmlString)
        {
            // Intentionally left empty - should be implemented by derived class
        }

        /// <summary>
        /// Rarely used, only in Notules
        /// </summary>
        /// <param name="Hwnd"></param>
        public virtual void Zoom(int Hwnd, string tekst)
        {
            // Intentionally left empty - should be implemented by derived class
        }


        public static void SetEnableOnAllChildControls(Control parentControl, bool enable)
        {
            foreach (Control control in parentControl.Controls)
            {
                // The parent itself is left unchanged, and each child is set before its own
                // children, at every depth.
                control.Enabled = enable;
                SetEnableOnAllChildControls(control, enable);
            }
        }

        /// <summary>
        /// responsible for retrieving the data
        /// </summary>
        /// <param name="keyId"></param>
        public virtual void LoadData(int actionInsertUpdate, int keyId)
        {
            // Intentionally left empty - should be implemented by derived class
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns the toolbar manager created with it in InitializeComponent,
                // so disposing the container releases the manager.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the designer layout: the toolbar control sits at the top, 27 pixels high, and
        /// the four dock areas start with zero thickness around a 298 by 268 client area.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolbarFormControl1 = new DevExpress.XtraBars.ToolbarForm.ToolbarFormControl();
            this.toolbarFormManager1 = new DevExpress.XtraBars.ToolbarForm.ToolbarFormManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolbarFormControl1
            // 
            this.toolbarFormControl1.Location = new System.Drawing.Point(0, 0);
            this.toolbarFormControl1.Manager = this.toolbarFormManager1;
            this.toolbarFormControl1.Name = "toolbarFormControl1";
            this.toolbarFormControl1.Size = new System.Drawing.Size(298, 27);
            this.toolbarFormControl1.TabIndex = 0;
            this.toolbarFormControl1.TabStop = false;
            this.toolbarFormControl1.ToolbarForm = this;
            // 
            // toolbarFormManager1
            // 
            this.toolbarFormManager1.DockControls.Add(this.barDockControlTop);
            this.toolbarFormManager1.DockControls.Add(this.barDockControlBottom);
            this.toolbarFormManager1.DockControls.Add(this.barDockControlLeft);
            this.toolbarFormManager1.DockControls.Add(this.barDockControlRight);
            this.toolbarFormManager1.Form = this;
            this.toolbarFormManager1.MaxItemId = 1;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 27);
            this.barDockControlTop.Manager = this.toolbarFormManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(298, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 268);
            this.barDockControlBottom.Manager = this.toolbarFormManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(298, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 27);
            this.barDockControlLeft.Manager = this.toolbarFormManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 241);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(298, 27);
            this.barDockControlRight.Manager = this.toolbarFormManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 241);
            // 
            // UserFormBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(298, 268);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.toolbarFormControl1);
            this.Name = "UserFormBase";
            this.ToolbarFormControl = this.toolbarFormControl1;
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
