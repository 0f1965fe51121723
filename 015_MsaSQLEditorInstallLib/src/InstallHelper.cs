using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MsaSQLEditorInstallLib
{
    static class InstallHelper
    {
        static internal string RegAsmPath(int Bitness)
        {
            string DotNetPath = Get6432BitRegistry(@"Software\Microsoft\.NetFramework", "InstallRoot", ref Bitness);
            if (!String.IsNullOrEmpty(DotNetPath))
            {
                string path = System.IO.Path.Combine(DotNetPath, FrameworkVersion(), "regasm.exe");
                if (File.Exists(path))
                { 
                    return path;
                }
            }
            return String.Empty;
        }

        static internal string FrameworkVersion()
        {
            return string.Format("v{0}.{1}.{2}",
                System.Environment.Version.Major, System.Environment.Version.Minor,
                 System.Environment.Version.Build);
        }

        static internal string GetFrameworkDirectory()
        {
            string path = @"Software\Microsoft\.NetFramework";
            RegistryKey netFx4key = Registry.LocalMachine.OpenSubKey(path, false);
            string dotNetPath = netFx4key.GetValue("InstallRoot").ToString();
            string version = string.Format("v{0}.{1}.{2}\\",
                System.Environment.Version.Major, System.Environment.Version.Minor,
                 System.Environment.Version.Build);
            return System.IO.Path.Combine(dotNetPath, version);

        }
        static string Get6432BitRegistry(string Key, string Value, ref int Bitness)
        {
            string rtnstr = null;
            try
            {
                if (Environment.Is64BitOperatingSystem && (Bitness != 32))
                {
                    using (RegistryKey BaseKey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    using (RegistryKey key64 = BaseKey64.OpenSubKey(Key))
                    {
                        object value64 = (key64 == null) ? null : key64.GetValue(Value);
                        rtnstr = (value64 == null) ? null : value64.ToString();
                        if (rtnstr != null)
                        {
                            Bitness = 64;
                            return rtnstr;
                        }
                    }
                }

                if ((rtnstr == null) && (Bitness != 64))
                {
                    using (RegistryKey BaseKey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    using (RegistryKey key32 = BaseKey32.OpenSubKey(Key))
                    {
                        rtnstr = key32.GetValue(Value).ToString();
                        if (rtnstr != null)
                        {
                            Bitness = 32;
                        }
                    }
                }
            }
            catch
            {
            }
            return rtnstr ?? String.Empty;
        }

        static internal RegistryView[] Platforms() {
            List<RegistryView> Platforms = new List<RegistryView>();
            if (SystemHasRegasm(32))
            {
                Platforms.Add(RegistryView.Registry32);
            }
            if (SystemHasRegasm(64))
            {
                Platforms.Add(RegistryView.Registry64);
            }
            return Platforms.ToArray();
        }

        static internal void InstallRegistry(bool delete, InstallContext context)
        {
            string baseKeyName = @"Software\Microsoft\Office\{0}.0\Access";
            string subKeyName = @"\Menu Add-Ins\&Access SQL Editor";

            bool Installed = false;
            foreach (var platform in Platforms())
            {
                using (RegistryKey regroot = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, platform))
                {
                    for (int Version = 19; Version >= 10; Version--)
                    {
                        bool VersionExists = false;
                        string VersionKey = string.Format(baseKeyName, Version);
                        using (RegistryKey regver = regroot.OpenSubKey(VersionKey))
                        {
                            if (regver != null)
                            { 
                                VersionExists = true;
                            }
                        }
                        if (VersionExists)
                        {
                            string SubKey = VersionKey + subKeyName;
                            if (delete)
                            {
                                regroot.DeleteSubKeyTree(SubKey, false);
                            }
                            else
                            {
                                string targetPath = context.Parameters["targetdir"];
                                targetPath = new string(targetPath.Take(targetPath.Length - 1).ToArray());
                                string fullPath = System.IO.Path.Combine(targetPath, "MsaSQLEditor.mda");
                                using (RegistryKey regsubkey = regroot.CreateSubKey(SubKey))
                                {
                                    regsubkey.SetValue("Expression", "=MsaSQLEditorOpen()");
                                    regsubkey.SetValue("Library", fullPath);
                                    regsubkey.SetValue("Version", "1");
                                }
                            }

                            Installed = true;
                        }
                    }
                }

            }
            if (!Installed)
            {
                ShowMessage("Warning: Couldn't find registry keys to install the add-in.\r\n"+
                    "You must install it manually:\r\n" +
                    "1. Open MS-Access as an Administrator (Right-click MSACCESS.EXE and choose Run As Administrator)\r\n" +
                    "2. Go to the Add-Ins Menu\r\n" +
                    "3. Choose 'Add-In Manager'\r\n" +
                    "4. Click 'Add New...'\r\n" +
                    "5. Browse to " + context.Parameters["targetdir"] + "\r\n"+
                    "6. Choose MsaSQLEditor.mda\r\n" +
                    "7. Click Open\r\n" +
                    "8. Click Close on the Add-In Manager\r\n" +
                    "9. Restart Access");
            }
        }

        static internal double AccessVersion()
        {
            string KeyFmt = @"Software\Microsoft\Office\{0:0.0}\Access\InstallRoot";
            int Bitness = 0;
            for( int i=18; i>=10; i--)
            {
                Get6432BitRegistry(string.Format(KeyFmt, i), "Path", ref  Bitness);
                if (Bitness != 0)
                {
                    return i;
                }
            }
            return 0;
        }

        static internal string GetPathToAccess(out int Bitness)
        {
            string appguid = String.Empty;
            string DllPath = String.Empty;
            Bitness = 0;
            appguid = Get6432BitRegistry(@"Software\Classes\Access.Application\CLSID", null, ref Bitness);
            if (appguid != null)
            {
                DllPath = Get6432BitRegistry(@"Software\Classes\CLSID\" + appguid + @"\LocalServer32", null, ref Bitness);
            }
            if (File.Exists(DllPath))
            {
                return DllPath;
            }
            return string.Empty;
        }
        static public void ShowMessage(string format, params object[] args)
        {
            IntPtr installerWindow = InstallerWindow();
            NativeWindow window = new NativeWindow(); 
            window.AssignHandle(installerWindow);
            MessageBox.Show(window,
                string.Format(format, args));
        }
        static public bool SystemHasRegasm(int Bitness)
        {
            return !String.IsNullOrEmpty(RegAsmPath(Bitness));
        }

        static internal IntPtr InstallerWindow()
        {
            // Locate the msiexec process
            IntPtr installerHandle = IntPtr.Zero;
            foreach (var process in Process.GetProcessesByName("msiexec"))
            {
                using (process)
                {
                    if (process.MainWindowHandle == IntPtr.Zero)
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(process.MainWindowTitle))
                    {
                        continue;
                    }
                    installerHandle = process.MainWindowHandle;
                    break;
                }
            }
            return installerHandle;
        }

    }
}
