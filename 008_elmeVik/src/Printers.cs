/*
 * Reads printer data through WMI and System.Drawing. GetPrinters maps each local Win32_Printer to
 * a Printer, and GetPaperBins lists one printer's paper sources by name. PrintTestPage connects to
 * a WMI scope on a given or the local machine, finds one printer and invokes its PrintTestPage
 * method. The two private option builders are used only by PrintTestPage; GetPrinters uses the
 * searcher's default scope and options.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _elmeVik;

public static class Printers
{
    /// <summary>
    /// Runs one WQL query on the default local scope and adds each returned row to the list, so no
    /// printers means an empty list.
    /// </summary>
    public static List<Printer> GetPrinters()
    {
        Logger.Trace("Printers.GetPrinters()");
        // Capabilities is selected only so Color and Duplex can be derived below; properties not
        // listed here are not fetched.
        var mos = new System.Management.ManagementObjectSearcher(@"SELECT  
                    ShareName,
                    Name,
                    Status,
                    Default,
                    Network,
                    PaperSizesSupported,
                    PaperTypesAvailable,
                    PortName,
                    Location,
                    Capabilities
                FROM Win32_Printer");
        var list = new List<Printer>();
        foreach (System.Management.ManagementObject mo in mos.Get())
        {
            // Capabilities is a uint16 array: containing 2 sets Color and containing 3 sets
            // Duplex, so {2, 3} makes both true.
            var printer = new Printer
            {
                PrinterObj = mo,
                ShareName = (string)mo.GetPropertyValue("ShareName"),
                Name = (string)mo.GetPropertyValue("Name"),
                Status = (string)mo.GetPropertyValue("Status"),
                Default = (bool)mo.GetPropertyValue("Default"),
                Network = (bool)mo.GetPropertyValue("Network"),
                PaperSizesSupported = (ushort[])mo.GetPropertyValue("PaperSizesSupported"),
                PaperTypesAvailable = (string[])mo.GetPropertyValue("PaperTypesAvailable"),
                Location = (string)mo.GetPropertyValue("Location"),
                PortName = (string)mo.GetPropertyValue("PortName"),
                Color = ((ushort[])mo.GetPropertyValue("Capabilities")).ToList().Contains(0x2), // Check if colour is enabled for printer
                Duplex = ((ushort[])mo.GetPropertyValue("Capabilities")).ToList().Contains(0x3) // Check if Duplex is enabled for printer
            };
            list.Add(printer);
        }
        return list;
    }

    /// <summary>
    /// Keys are PaperSource.RawKind and values the source names; Dictionary.Add throws
    /// ArgumentException if two sources report the same RawKind.
    /// </summary>
    public static Dictionary<int, string> GetPaperBins(string printerName)
    {
        var dict = new Dictionary<int, string>();
        var pSettings = new System.Drawing.Printing.PrinterSettings
        {
            PrinterName = printerName
        };
        foreach (System.Drawing.Printing.PaperSource PaperSrc in pSettings.PaperSources)
        {
            dict.Add(PaperSrc.RawKind, PaperSrc.SourceName);
        }
        return dict;
    }

    /// <summary>
    /// Forward-only options: with Rewindable false and ReturnImmediately true, results stream in
    /// and the collection can be walked once; DirectRead and EnumerateDeep false keep results to
    /// the queried class.
    /// </summary>
    private static System.Management.EnumerationOptions GetEnumerationOptions(bool DeepScan)
    {
        var pEnumOptions = new System.Management.EnumerationOptions
        {
            Rewindable = false,
            ReturnImmediately = true,
            DirectRead = true,
            EnumerateDeep = DeepScan
        };
        return pEnumOptions;
    }

    /// <summary>
    /// PacketPrivacy encrypts WMI traffic, Impersonate runs calls as the caller, and
    /// InfiniteTimeout lets Connect wait without limit.
    /// </summary>
    private static System.Management.ConnectionOptions GetConnectionOptions()
    {
        var connectoptions = new System.Management.ConnectionOptions
        {
            EnablePrivileges = true,
            Timeout = System.Management.ManagementOptions.InfiniteTimeout,
            Authentication = System.Management.AuthenticationLevel.PacketPrivacy,
            Impersonation = System.Management.ImpersonationLevel.Impersonate
        };
        return connectoptions;
    }

    /// <summary>
    /// A null or empty printerName targets the default printer, and a null or empty MachineName
    /// targets the local machine; returns the WMI method's uint ReturnValue as is.
    /// </summary>
    public static uint PrintTestPage(string printerName, string? MachineName = null)
    {
        var pOption = GetConnectionOptions();
        var enumerator = GetEnumerationOptions(false);
        string machineName = String.IsNullOrEmpty(MachineName) ? Environment.MachineName : MachineName;
        // For machine PC1 this gives \\PC1\root\CIMV2.
        var ScopePath = @"\\" + machineName + @"\root\CIMV2";

        var ObjectScope = new System.Management.ManagementScope(ScopePath, pOption);

        // -- Let's prepare for the search
        var selectQuery = new System.Management.SelectQuery("SELECT * FROM Win32_Printer");
        // Backslashes and single quotes are escaped for the WQL string literal, so \\srv\it's
        // becomes '\\\\srv\\it\'s'.
        selectQuery.QueryString += string.IsNullOrEmpty(printerName) ? " WHERE Default = True" : " WHERE Name = '" + printerName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";

        // -- We connect to the scope
        ObjectScope.Connect();

        // -- Search routine
        using var winPrinterSearcher = new System.Management.ManagementObjectSearcher(ObjectScope, selectQuery, enumerator);
        // -- Cast the returned objects to Win32_Printer objects
        var winPrinter = winPrinterSearcher.Get().OfType<System.Management.ManagementObject>().FirstOrDefault();
        // Only the first match is kept; no match throws before any method is invoked.
        if (winPrinter == null)
        {
            throw new InvalidOperationException("Printer not found");
        }
        // No timeout on the call, so this thread blocks until WMI returns.
        var invokeOptions = new System.Management.InvokeMethodOptions(null, System.Management.ManagementOptions.InfiniteTimeout);
        using var inParams = winPrinter.GetMethodParameters("PrintTestPage");
        using var outParams = winPrinter.InvokeMethod("PrintTestPage", inParams, invokeOptions);
        return (uint)outParams["ReturnValue"];
    }
}
