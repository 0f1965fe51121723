/*
 * Plain holder for one printer's data, filled by Printers.GetPrinters from one Win32_Printer WMI
 * row.
 */
namespace _elmeVik;

public class Printer
{
    /// <summary>
    /// The Win32_Printer ManagementObject the other values were read from.
    /// </summary>
    public System.Management.ManagementObject? PrinterObj { get; set; }
    public string? ShareName { get; set; }
    public string? Name { get; set; }
    public string? Status { get; set; }
    public bool Network { get; set; }
    public bool Default { get; set; }
    public string? Location { get; set; }
    public string? PortName { get; set; }
    public ushort[]? PaperSizesSupported { get; set; }
    public string[]? PaperTypesAvailable { get; set; }
    public string[]? PrinterPaperNames { get; set; }
    /// <summary>
    /// Color and Duplex are derived from the WMI Capabilities array, not read directly.
    /// </summary>
    public bool Color { get; set; }
    public bool Duplex { get; set; }
}
