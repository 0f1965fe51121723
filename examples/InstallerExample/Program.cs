// Example for MsaSQLEditorInstallLib (015): does what the Access SQL Editor's setup does with its custom action.
// It first gives the machine what an installed Windows has (the framework's InstallRoot with a regasm, and an Office
// Access key), then runs InstallerFunctions' Install and Commit with the setup's TARGETDIR, prints the add-in key it
// wrote, runs Uninstall and shows the key gone. Under Mono the registry is Mono's own (MONO_REGISTRY_PATH chooses
// where; it has one view, so the 32 and 64 bit steps both run), and regasm is a small script that logs its calls.
// The keys it made are removed at the end.
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using MsaSQLEditorInstallLib;

namespace InstallerExample
{
    static class Program
    {
        const string FrameworkKey = @"Software\Microsoft\.NetFramework";
        const string OfficeKey = @"Software\Microsoft\Office\16.0";
        const string AddInKey = OfficeKey + @"\Access\Menu Add-Ins\&Access SQL Editor";

        static int Main()
        {
            string root = Path.Combine(Path.GetTempPath(), "msasqleditor-example");
            string targetDir = Path.Combine(root, "Program Files", "Access SQL Editor");
            string frameworkDir = Path.Combine(root, "Framework");
            string regasm = Path.Combine(frameworkDir,
                string.Format("v{0}.{1}.{2}", Environment.Version.Major, Environment.Version.Minor, Environment.Version.Build),
                "regasm.exe");
            string regasmLog = regasm + ".log";

            // The machine: a .NET framework with regasm, and Access 2016 (Office 16.0)
            Directory.CreateDirectory(targetDir);
            Directory.CreateDirectory(Path.GetDirectoryName(regasm));
            File.WriteAllText(regasm, "#!/bin/sh\necho \"regasm $*\" >> \"$0.log\"\n");
            Process.Start("chmod", "+x \"" + regasm + "\"").WaitForExit();
            File.Delete(regasmLog);
            using (var key = Registry.LocalMachine.CreateSubKey(FrameworkKey))
            {
                key.SetValue("InstallRoot", frameworkDir);
            }
            Registry.LocalMachine.CreateSubKey(OfficeKey + @"\Access").Dispose();
            Console.WriteLine("registry: HKLM\\{0} InstallRoot = {1}", FrameworkKey, frameworkDir);
            Console.WriteLine("registry: HKLM\\{0}\\Access present", OfficeKey);

            try
            {
                // The setup hands TARGETDIR over with a closing separator, as an MSI's [TARGETDIR] is. Mono's
                // TransactedInstaller does not run the installers it holds, so the custom action's own Install,
                // Commit and Uninstall are called in the order the setup calls them.
                var installer = new InstallerFunctions();
                installer.Context = new InstallContext();
                installer.Context.Parameters["targetdir"] = targetDir + Path.DirectorySeparatorChar;
                var state = new Hashtable();

                Console.WriteLine();
                Console.WriteLine("== install (targetdir {0}) ==", installer.Context.Parameters["targetdir"]);
                installer.Install(state);
                installer.Commit(state);
                PrintAddInKey();
                PrintLog(regasmLog);

                Console.WriteLine();
                Console.WriteLine("== uninstall ==");
                File.Delete(regasmLog);
                installer.Uninstall(state);
                PrintAddInKey();
                PrintLog(regasmLog);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("failed: " + ex);
                return 1;
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(OfficeKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(FrameworkKey, false);
                Directory.Delete(root, true);
            }
        }

        static void PrintAddInKey()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(AddInKey))
            {
                if (key == null)
                {
                    Console.WriteLine("HKLM\\{0}: not there", AddInKey);
                    return;
                }
                Console.WriteLine("HKLM\\{0}:", AddInKey);
                foreach (var name in key.GetValueNames())
                {
                    Console.WriteLine("  {0} = {1}", name, key.GetValue(name));
                }
            }
        }

        static void PrintLog(string regasmLog)
        {
            if (File.Exists(regasmLog))
            {
                Console.Write(File.ReadAllText(regasmLog));
            }
        }
    }
}
