namespace _selraLio.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
	using DevExpress.Utils.Layout;
	using Enums;
	using General;

    /// <summary>	Interface for button 2 menu. </summary>
    public interface IButtonMenu2Work
    {
        /// <summary>	Gets or sets a value indicating whether this object is visible. </summary>
        ///
        /// <value>	True if visible, false if not. </value>
        bool Visible { get; set; }

        /// <summary>	Gets or sets a value indicating whether this object is enabled. </summary>
        ///
        /// <value>	True if enabled, false if not. </value>
        bool Enabled { get; set; }
        /// <summary>
        /// There is one background color per list entry, held as System.Drawing.Color and not as a
        /// string.
        /// </summary>
        List<Color> ButtonBackgroundColors { get; set; }
        Size ButtonSize { get; set; }
        /// <summary>
        /// ButtonSizeUniform is a flag that goes with ButtonSize.
        /// </summary>
        bool ButtonSizeUniform { get; set; }

        string ControlName { get; set; }

        /// <summary>
        /// The direction type comes from DevExpress.Utils.Layout.
        /// </summary>
        StackPanelLayoutDirection LayoutDirection { get; set; }

        /// <summary>	Event queue for all listeners interested in MenuButtonClick events. </summary>
        event EventHandler<MenuObject> MenuButtonClick;

        /// <summary>	Event queue for all listeners interested in MenuButtonRightClick events. </summary>
        event EventHandler<MenuObject> MenuButtonRightClick;

        /// <summary>	Determines whether the specified button name contains key. </summary>
        ///
        /// <param name="buttonName">	Name of the button. </param>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool ContainsKey(string buttonName);

        /// <summary>	Clicks a button. </summary>
        ///
        /// <param name="buttonName">	Name of the button. </param>
        void ClickButton(string buttonName);

        /// <summary>	(Re)Builds a button menu. </summary>
        ///
        /// <param name="hWnd">					 	The window target. </param>
        /// <param name="mnuName">					Name of the menu. </param>
        /// <param name="menuObjects">				List of menu objects. </param>
        /// <param name="withImages">				The withImages. </param>
        /// <param name="large">					The large. </param>
        /// <param name="buttonBackColor">			Color of the button back. </param>
        void BuildButtonMenu(int hWnd, string mnuName, List<MenuObject> menuObjects, bool withImages = false, bool large = false, string buttonBackColor = null);

        /// <summary>	Sets a button state. </summary>
        ///
        /// <param name="buttonName"> 	Name of the button. </param>
        /// <param name="buttonState">	State of the button. </param>
        // ReSharper disable once UnusedMember.Global
        void SetButtonState(string buttonName, VelraVexButtonState buttonState);

        /// <summary>	Verkrijgt a button state. </summary>
        ///
        /// <param name="name">	The name. </param>
        ///
        /// <returns>	The button state. </returns>
        VelraVexButtonState GetButtonState(string name);
    }
}
