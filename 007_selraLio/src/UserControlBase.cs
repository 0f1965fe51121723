/*
 * Base for the program's DevExpress user controls. The constructor applies global DevExpress
 * look-and-feel settings and hooks the application-wide thread exception event, which it unhooks
 * when the control is disposed. Initialize stores the shared services, the info object and the
 * open arguments, turns the arguments into a settings dictionary and only then sets Initialized.
 * Setting Font pushes the font down to every nested child, and ErrorText raises PropertyChanged
 * only on a real change.
 */
using _elmeVik;
using _selraLio.General;
using _selraLio.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;

namespace _selraLio
{
    public class UserControlBase : DevExpress.XtraEditors.XtraUserControl
    {
        protected ISqlBase sqlBase;
        protected IZWorkLayout velraVexLayout;
        public IZWorkHandler velraVexHandler;
        protected IEvalManager evalManager;

        protected string openArgs;
        protected Dictionary<string, dynamic> settings;

        public VelraVexInfo velraVexInfo { get; set; }


        private string errorText = "";
        public string ErrorText
        {
            get => errorText;
            set
            {
                if (errorText != value)
                {
                    errorText = value;
                    OnPropertyChanged("ErrorText");
                }
            }
        }

        public override System.Drawing.Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                // This runs after base.Font is set and assigns the font to every descendant
                // explicitly, so descendants that set their own font are overwritten too.
                ResizeFont(this.Controls, value);
            }
        }

        private void ResizeFont(Control.ControlCollection controls, System.Drawing.Font value)
        {
            foreach (Control item in controls)
            {
                // Children are handled before the item itself, and the recursion reaches every
                // depth.
                if (item.HasChildren)
                {
                    ResizeFont(item.Controls, value);
                }
                item.Font = value;
            }
        }

        public virtual bool Initialized { get; set; } = false;

        public UserControlBase()
        {
            // These settings are static, so each new instance reapplies them to the whole
            // application.
            DevExpress.XtraEditors.WindowsFormsSettings.LoadApplicationSettings();
            DevExpress.Utils.DragDrop.DragWindow.DefaultOpacity = 1;
            DevExpress.XtraBars.Controls.Animator.AllowFadeAnimation = false;
            DevExpress.XtraEditors.WindowsFormsSettings.PopupMenuStyle = DevExpress.XtraEditors.Controls.PopupMenuStyle.Flat;
            DevExpress.XtraEditors.WindowsFormsSettings.AnimationMode = DevExpress.XtraEditors.AnimationMode.Auto;
            DevExpress.XtraEditors.WindowsFormsSettings.AllowHoverAnimation = DevExpress.Utils.DefaultBoolean.True;
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            // Unhooking on dispose stops the static event from keeping a disposed control alive
            // and from logging on its behalf.
            Disposed += (s, e) => Application.ThreadException -= Application_ThreadException;

        }



        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            if (e.Exception is System.ComponentModel.Win32Exception winEx && winEx.ErrorCode == unchecked((int)0x80004005))
            {
                // Win32 exceptions reporting E_FAIL are ignored
            }
            else
            {
                // Every other exception raised on the UI thread is logged with the concrete
                // control type and not rethrown.
                Logger.Error(e.Exception, $"Unhandled Thread Exception in {GetType()}");
            }
        }

        public virtual void InitControl(FormComponent item)
        {
            // Nothing
        }

        private void CurrentDomain_FirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            Logger.Error(e.Exception, $"Unhandled Exception in {GetType()}: {e.Exception}");
        }

        public ComInMemoryFile ReadToMemory(string path)
        {
            if (path == null)
            {
                // A null path yields null, and read errors from ReadAllBytes are not caught here,
                // so they reach the caller.
                return null;
            }
            var bytes = System.IO.File.ReadAllBytes(path);
            var fi = new System.IO.FileInfo(path);
            var imf = ComInMemoryFile.CreateInMemoryFile(bytes, fi.Name);
            // Only the directory is kept as OriginalPath; the file name goes to CreateInMemoryFile
            // separately.
            imf.OriginalPath = System.IO.Path.GetDirectoryName(path);
            return imf;
        }
        // Create the OnPropertyChanged method to raise the event

        protected event PropertyChangedDelegate PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(propertyName);
        }

        /// <summary>
        /// Initialize must be called after initialization
        /// </summary>
        public virtual void Initialize(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, IZWorkHandler handler, VelraVexInfo velravexInfo, string openArgs = "")
        {
            this.sqlBase = sqlBase;
            this.velraVexLayout = velraVexLayout;
            this.velraVexHandler = handler;
            this.velraVexInfo = velravexInfo;
            this.evalManager = evalManager;
            this.openArgs = openArgs;

            // Convert openArgs to a dictionary and assign to settings
            var organizedOpenArgs = openArgs.ToValueDictionary();
            // The parsed result is copied into a new dictionary with the same keys and values.
            // UserFormBase passes defaultBool: true at this point, while this call relies on the
            // extension's default.
            this.settings = organizedOpenArgs.ToDictionary(k => k.Key, v => v.Value);

            // The flag is set last, so it becomes true only after every field above has been
            // assigned.
            this.Initialized = true;
        }

        public virtual void CleanUp()
        {
            // empty slate
        }
    }
}
