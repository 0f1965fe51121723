using System;
using System.ComponentModel;
using System.Windows.Forms;
using GarveNex.ClipboardHelper.Enums;

namespace GarveNex.ClipboardHelper
{
    /// <summary>
    /// Component facade that forwards BeginCopy, GetClipboardObject and paste events to an
    /// IInternalDelayedRenderingControl, which owns the window handle.
    /// </summary>
    public sealed class DelayedRenderingClipboard : Component, IDelayedRenderingClipboard
    {
        #region Event Declarations

        public delegate void DelayedRendering(object sender, DelayedRenderingEventArgs e);

        public event DelayedRendering PasteDelayedRendering;

        #endregion

        #region Fields
        /// <summary>
        /// Null until a constructor or Init supplies a control; every public operation goes through
        /// GetInternalRenderingControl and throws while it is null.
        /// </summary>
        private IInternalDelayedRenderingControl _InternalControl;
        private ContainerControl _ContainerControl;
        private String _CustomFormatString;
        private IContainer components;
        #endregion

        #region Initialization
        private void Init()
        {
            InitializeComponent();
        }

        private void Init(IInternalDelayedRenderingControl delayedRenderingControl)
        {
            Init();

            SetInternalRenderingControl(delayedRenderingControl);
        }

        /// <summary>
        /// Order matters: SetContainerControl reads the internal control, so it must be set first.
        /// This overload does not call InitializeComponent, so components stays null when the
        /// parameterless constructor was not used.
        /// </summary>
        public void Init(ContainerControl container, IInternalDelayedRenderingControl delayedRenderingControl)
        {
            SetInternalRenderingControl(delayedRenderingControl);
            SetContainerControl(container);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Leaves the internal control unset; Init must be called before any clipboard operation.
        /// </summary>
        public DelayedRenderingClipboard()
        {
            Init();
        }

        public DelayedRenderingClipboard(IInternalDelayedRenderingControl delayedRenderingControl)
        {
            Init(delayedRenderingControl);
        }

        #endregion
        #region Properties
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public String CustomFormatString
        {
            get
            {
                return _CustomFormatString;
            }
            set
            {
                // The value is cached here so it can be read back; it reaches the internal control
                // only if one is already set, and is not pushed again when a control is attached
                // later.
                _CustomFormatString = value;
                if (_InternalControl != null)
                {
                    GetInternalRenderingControl().CustomFormatString = value;
                }

            }
        }
        #endregion

        #region Copy To Clipboard

        /// <summary>
        /// This method prepares a clipboard for DelayedRendering events.  It must be called
        /// prior to putting anything onto the clipboard for your program.  This object will
        /// replace any clipboard contents with itself and then internally handle the events
        /// that are fired off by windows later when a paste occurs from another application.
        /// </summary>        
        public void BeginCopy(bool isString = false)
        {
            GetInternalRenderingControl().BeginCopy(isString);
        }

        /// <summary>
        /// Re-raises with this component as sender so listeners never see the internal control.
        /// </summary>
        private void _InternalControl_DelayedRenderingHandler(object sender,
                                                              DelayedRenderingEventArgs e)
        {
            //forward DelayedRendering events on to anyone who is listening
            if (PasteDelayedRendering != null)
            {
                PasteDelayedRendering(this, e);
            }
        }

        /// <summary>
        /// This method will attempt to retrieve an object from the clipboard based on its type.  If
        /// the clipboard doesn't contain an object of the type supplied, then the method return null/default type
        /// </summary>
        /// <typeparam name="T">The object type you want to attempt to retrieve from the clipboard</typeparam>
        /// <returns>If successful, then it will return the desired object. If not, it will return the
        /// nulled/defaulted object</returns>
        public T GetClipboardObject<T>()
        {
            return GetInternalRenderingControl().GetClipboardObject<T>();
        }

        #endregion
        #region Properties

        /// <summary>
        /// This property is a reference to the internal rendering control that handles the clipboard messages.
        /// If the reference is null, a NullReferenceException is thrown.
        /// </summary>
        public IInternalDelayedRenderingControl GetInternalRenderingControl()
        {
            if (_InternalControl == null)
            {
                throw new NullReferenceException("You must call Init() to supply a ContainerControl and an InternalRenderingControl");
            }

            return _InternalControl;
        }

        /// <summary>
        /// This property is a reference to the internal rendering control that handles the clipboard messages.
        /// If the reference is null, a NullReferenceException is thrown.
        /// </summary>
        private void SetInternalRenderingControl(IInternalDelayedRenderingControl value)
        {
            // The field is assigned before the null check, so the unsubscribe always runs against
            // the new value; passing null makes the subscribe line throw NullReferenceException.
            _InternalControl = value;

            if (_InternalControl != null)
            {
                // Removing first keeps the handler attached once even if the same control is set
                // twice.
                _InternalControl.PasteDelayedRendering -= _InternalControl_DelayedRenderingHandler;
            }

            _InternalControl.PasteDelayedRendering += _InternalControl_DelayedRenderingHandler;

        }

        /// <summary>
        /// Requires the internal control to be set, and passing null throws when reading Handle.
        /// Reading Handle forces creation of the container's window.
        /// </summary>
        public void SetContainerControl(ContainerControl value)
        {
            var control = GetInternalRenderingControl();
            _ContainerControl = value;
            // The internal control subclasses this window so it receives the container's clipboard
            // render messages.
            control.Handle = _ContainerControl.Handle;
          
        }




        /// <summary>
        /// This property is a reference to the container control that holds the handle for this component.
        /// If the reference is null, a NullReferenceException is thrown.
        /// </summary>
        public ContainerControl GetContainerControl()
        {
            if (_ContainerControl == null)
            {
                throw new NullReferenceException("You must call Init() to supply a ContainerControl and an InternalRenderingControl");
            }

            return _ContainerControl;

        }
        #endregion
        #region IDisposable
        /// <summary>
        /// This method exists so that the component can clean up after itself. If the "dispose" parameter is true,
        /// then it attempt to explicitly (and deterministically) clean up any resources that can be (managed and unmanaged). 
        /// If the "disposing" parameter is false, it is being called from a destructor implying non-determistic disposing 
        /// (i.e. Garbage Collector) and does not explicitly disposed of managed objects. Only unmanaged resources are safey cleaned 
        /// up in this case.
        /// </summary>
        /// <param name="disposing">True if called from Dispose(), false if called from destructor</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
