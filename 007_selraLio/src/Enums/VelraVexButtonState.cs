namespace _selraLio.Enums;

/// <summary>
/// Values from Disabled to Unknown are single bits (1, 2, 4, 8, 16), so they can be OR-ed together.
/// For example Disabled|Bold is 5. Normal (0) means no bit is set.
/// </summary>
public enum VelraVexButtonState
{
    /// <summary>
    /// Show it on normal button, command is normally active
    /// </summary>
    Normal = 0,

    /// <summary>
    /// Disable the button, command not relevant
    /// </summary>
    Disabled = 1,

    /// <summary>
    /// Enable d the button, button pressed last command
    /// </summary>
    Enabled = 2,

    /// <summary>
    /// Text in the button should be bold faced
    /// </summary>
    Bold = 4,

    /// <summary>
    /// Button is not visible, command not executed
    /// </summary>
    Invisible = 8,

    /// <summary>
    /// Button state is not relevant or Unknown
    /// </summary>
    Unknown = 16

}
