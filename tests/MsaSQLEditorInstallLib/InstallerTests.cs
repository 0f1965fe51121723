using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using MsaSQLEditorInstallLib;
using Xunit;

namespace Tests.MsaSQLEditorInstallLib
{
    public class InstallerTests
    {
        const string AccessKey = @"Software\Microsoft\Office\16.0\Access";
        const string AddInKey = AccessKey + @"\Menu Add-Ins\&Access SQL Editor";

        [Fact]
        public void InstallRegistersTheAddInAndUninstallRemovesIt()
        {
            // What an installed Windows has: the framework's regasm and the Office Access key.
            var root = Path.Combine(Path.GetTempPath(), "msasql-" + Guid.NewGuid().ToString("N"));
            var version = $"v{Environment.Version.Major}.{Environment.Version.Minor}.{Environment.Version.Build}";
            var regasm = Path.Combine(root, version, "regasm.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(regasm));
            File.WriteAllText(regasm, "#!/bin/sh\necho \"$@\" >> \"$0.log\"\n");
            System.Diagnostics.Process.Start("chmod", $"+x \"{regasm}\"").WaitForExit();
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\.NetFramework")) key.SetValue("InstallRoot", root);
            Registry.LocalMachine.CreateSubKey(AccessKey).Dispose();
            try
            {
                // Mono's InstallContext does not parse "/targetdir=…" itself, so the parameter is set as an MSI would pass it.
                var installer = new InstallerFunctions { Context = new InstallContext() };
                installer.Context.Parameters["targetdir"] = root + "/";
                installer.Install(new Hashtable());
                using (var addIn = Registry.LocalMachine.OpenSubKey(AddInKey))
                {
                    Assert.Equal("=MsaSQLEditorOpen()", addIn.GetValue("Expression"));
                    Assert.Equal(Path.Combine(root, "MsaSQLEditor.mda"), addIn.GetValue("Library"));
                }
                Assert.Contains("/codebase /tlb", File.ReadAllText(regasm + ".log"));

                installer.Uninstall(new Hashtable());
                Assert.Null(Registry.LocalMachine.OpenSubKey(AddInKey));
                Assert.Contains("/u /codebase", File.ReadAllText(regasm + ".log"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Office\16.0", false);
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\.NetFramework", false);
                Directory.Delete(root, true);
            }
        }
    }
}
