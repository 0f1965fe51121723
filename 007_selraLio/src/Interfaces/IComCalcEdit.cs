using _selraLio.Enums;

namespace _selraLio.Interfaces
{
    /// <summary>	Interface for eigen calculate edit. </summary>
    public interface IComCalcEdit: IValidator
    {
        /// <summary>	Gets or sets the size of the font. </summary>
        ///
        /// <value>	The size of the font. </value>
        float FontSize { get; set; }
        /// <summary>	Gets or sets the name of the font. </summary>
        ///
        /// <value>	The name of the font. </value>
        string FontName { get; set; }
        /// <summary>	Gets or sets the color of the fore. </summary>
        ///
        /// <value>	The color of the fore. </value>
        string ForeColor { get; set; }
        /// <summary>	Gets or sets the color of the back. </summary>
        ///
        /// <value>	The color of the back. </value>
        string BackColor { get; set; }
        /// <summary>	Gets or sets the color of the border. </summary>
        ///
        /// <value>	The color of the border. </value>
        string BorderColor { get; set; }
        /// <summary>	Gets or sets the border style. </summary>
        ///
        /// <value>	The border style. </value>
        int BorderStyle { get; set; }
        /// <summary>	Gets or sets the width of the border. </summary>
        ///
        /// <value>	The width of the border. </value>
        int BorderWidth { get; set; }
        /// <summary>	Gets or sets the tool tip. </summary>
        ///
        /// <value>	The tool tip. </value>
        string ToolTip { get; set; }
        /// <summary>	Gets or sets a value indicating whether the alleen lezen. </summary>
        ///
        /// <value>	True if read only, false if not. </value>
        bool ReadOnly { get; set; }
        /// <summary>	Resizes the given ComboBox. </summary>
        ///
        /// <param name="width">   	Zichtbare breedte. </param>
        /// <param name="height">  	Hoogte van dit object. </param>
        void Resize(int width, int height);
        /// <summary>	Releases the resources used by this <see cref="IComCalcEdit" />. </summary>
        void Dispose();
        /// <summary>	Sets the focus. </summary>
        ///
        /// <returns>	True if it succeeds, false if it fails. </returns>
        bool SetFocus();
        /// <summary>	Gets or sets the value. </summary>
        ///
        /// <value>	The value. </value>
        object Value { get; set; }
        /// <summary>	Gets the format. </summary>
        ///
        /// <value>	The format. </value>
        string Format { get; set; }

        /// <summary>	Set VelraVexController as listener. </summary>
        ///
        /// <param name="listener">	The listener. </param>
        void SetListener(IZWorkHandler listener);

        /// <summary>	Sets the defaults. </summary>
        void SetDefaults();
    }
}
