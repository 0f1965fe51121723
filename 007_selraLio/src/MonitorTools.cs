/*
 * Maps screens to 1-based display numbers and finds their bounds by walking the device list from
 * EnumDisplayDevices, index by index, until the call fails. A device counts toward the number only
 * when its StateFlags are non-zero. GetXPDisplayNumber and GetXPBounds pick a process by name and
 * window title and resolve the screen that holds its main window. GetDisplayBounds turns a number
 * back into a rectangle from the current display settings, and ShowDisplayIndicator draws that
 * number centred on its display in a modal window.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Remoting;

namespace _selraLio
{
    public class MonitorTools
    {
        #region Public_Methods

        public static int GetXPDisplayNumber()
        {
            int DisplayCount = 0;
            int DisplayNumber = 1;

            // Only the first process whose lower-cased title passes the test below is examined.
            // The break after the device loop ends the search even when no device name matched,
            // which returns -1.
            Process[] processes = Process.GetProcessesByName("MSACCESS");
            foreach (Process process in processes)
            {
                if (!process.MainWindowTitle.ToLower().Contains("productie") && (process.MainWindowTitle.ToLower().Contains("26 juli 202") || process.MainWindowTitle.ToLower().Contains("26 july 202")))
                {
                    String DeviceName = System.Windows.Forms.Screen.FromHandle(process.MainWindowHandle).DeviceName;
                    DISPLAY_DEVICE DisplayDevice = new DISPLAY_DEVICE();
                    DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);
                    while (NativeMethods.EnumDisplayDevices(null, (uint)DisplayCount, ref DisplayDevice, 0))
                    {
                        if (DisplayDevice.DeviceName == DeviceName)
                        {
                            return DisplayNumber;
                        }
                        // The number rises after the name check, so a match gets 1 plus the count
                        // of earlier devices with non-zero flags. Example: with devices A (flags
                        // 1), B (flags 0) and C (flags 1), C gets 2, the same as in GetDisplayId,
                        // while B gets 2 here but is never matched by GetDisplayId.
                        DisplayNumber += (DisplayDevice.StateFlags == 0) ? 0 : 1;
                        DisplayCount++;
                    }
                    break;
                } else if (process.MainWindowTitle.ToLower().Contains("testcee") && System.Environment.MachineName.ToLower() == "devstation")
                {
                    return 2;
                }
            }
            return -1;
        }

        public static System.Drawing.Rectangle GetXPBounds()
        {
            Process[] processes = Process.GetProcessesByName("MSACCESS");
            foreach (Process process in processes)
            {
                if (process.MainWindowTitle.ToLower().Contains("2show"))
                {
                    return System.Windows.Forms.Screen.FromHandle(process.MainWindowHandle).Bounds;
                }
            }
            // An empty rectangle signals that no matching process was found.
            return new System.Drawing.Rectangle(0, 0, 0, 0);
        }

        public static System.Drawing.Rectangle GetDisplayBounds(int DisplayNumber)
        {
            UInt32 DisplayCount = 0;
            int i = 0;
            DISPLAY_DEVICE DisplayDevice = new DISPLAY_DEVICE();
            DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);
            while (NativeMethods.EnumDisplayDevices(null, (UInt32)DisplayCount, ref DisplayDevice, 0))
            {
                if (DisplayDevice.StateFlags != 0)
                {
                    i++;
                    // DisplayNumber is 1-based, so 0 or a negative value never matches and yields
                    // the empty rectangle.
                    if (i == DisplayNumber)
                    {
                        DEVMODE DevMode = new DEVMODE();
                        // If reading the current settings fails, the counter has already reached
                        // DisplayNumber, so no later device can match and the empty rectangle is
                        // returned.
                        if (NativeMethods.EnumDisplaySettings(DisplayDevice.DeviceName, -1, ref DevMode) == true) // ENUM_CURRENT_SETTINGS
                        {
                            return new System.Drawing.Rectangle(DevMode.dmPosition.x, DevMode.dmPosition.y, DevMode.dmPelsWidth, DevMode.dmPelsHeight);
                        }
                    }
                }
                DisplayCount++;
            }
            return new System.Drawing.Rectangle(0, 0, 0, 0);
        }

        public static int GetDisplayId(string deviceName)
        {
            uint i = 0;
            int displayNr = 0;
            DISPLAY_DEVICE displayDevice = new DISPLAY_DEVICE();
            displayDevice.cb = Marshal.SizeOf(displayDevice);
            while (NativeMethods.EnumDisplayDevices(null, i, ref displayDevice, 0))
            {
                if (displayDevice.StateFlags != 0)
                {
                    displayNr++;
                    if (displayDevice.DeviceName == deviceName)
                    {
                        DEVMODE devMode = new DEVMODE();
                        // The settings read here are discarded, and only the count reaches the
                        // caller.
                        NativeMethods.EnumDisplaySettings(deviceName, -1, ref devMode); // ENUM_CURRENT_SETTINGS
                        return displayNr;
                    }
                }
                i++;
            }
            return -1;
        }
        public static void ShowDisplayIndicator(int displayId)
        {
            System.Drawing.Rectangle bounds = GetDisplayBounds(displayId);

            // For an unknown display the bounds are empty, so the location becomes (0, 0).
            System.Drawing.Point location = new System.Drawing.Point((bounds.Left + (bounds.Width / 2)), (bounds.Top + (bounds.Height / 2)));
            System.Drawing.Font font = new System.Drawing.Font("Ubuntu", 256, System.Drawing.FontStyle.Bold);
            System.Drawing.Image image = Utilities.Utility.CreateStringImage(displayId.ToString(), font, System.Drawing.Color.Red);
            ActivityIndicator ai = new ActivityIndicator(location, image, 500);
            ai.TopMost = true;

            // ShowDialog blocks until the indicator window closes, and the window is disposed
            // right after.
            ai.ShowDialog();
            ai.Dispose();
        }
        #endregion
    }
}
