/*
 * Registers the MsaSQLEditor.dll that sits beside this assembly as a COM component when the
 * product is installed, and removes that registration on uninstall or rollback. Install runs
 * RegAsm for each bitness whose RegAsm exists, then writes the registry entries through
 * InstallHelper. Uninstall and Rollback run the reverse steps, show a message for each failed step
 * and carry on, and finally delete the exported type library. Each RegAsm call runs as a hidden
 * child process, and a nonzero exit code becomes an exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Permissions;
using System.Configuration;
using System.Configuration.Install;
using System.Diagnostics;


namespace MsaSQLEditorInstallLib
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil find this class and call its
    /// Install, Commit, Rollback and Uninstall overrides.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class InstallerFunctions : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;
        public InstallerFunctions()
        {
            // This call is required by the Designer.
            InitializeComponent();            
        }

        /// <summary>
        /// The path is built from the folder holding the executing assembly, so for an assembly in
        /// &lt;folder&gt;\Lib.dll it gives &lt;folder&gt;\MsaSQLEditor.dll.
        /// </summary>
        private string AssemblyName()
        {          
            return System.IO.Path.Combine(AssemblyFolder(), GetAssemblyNameNoExt() + ".dll");
        }

        private string AssemblyFolder()
        {
            return System.IO.Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
        }

        private string GetTypeLibName()
        {
            // The .tlb has the same folder and base name as the DLL, and DeleteTypeLib removes
            // this file during cleanup.
            string File = System.IO.Path.Combine(AssemblyFolder(), GetAssemblyNameNoExt() + ".tlb");
            return File;
        }

        private string GetAssemblyNameNoExt()
        {
            return "MsaSQLEditor";
        }


        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Rollback(System.Collections.IDictionary savedState)
        {
            // Rollback uses the same tolerant unregister path as Uninstall, so a registration that
            // was only partly completed is still undone.
            UnregisterAll(this.Context);
            base.Rollback(savedState);
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // Registration runs before base.Install, so a RegAsm failure aborts the install and
            // lets the installer start Rollback.
            RegisterAll(this.Context);
            base.Install(stateSaver);
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            UnregisterAll(this.Context);
            base.Uninstall(savedState);
        }

        #region RegisterFunctions
        /// <summary>
        /// Each step has its own try block, so a failure in one (for example a nonzero RegAsm exit)
        /// is shown and the remaining steps still run; nothing is rethrown.
        /// </summary>
        internal void UnregisterAll(InstallContext context)
        {
            try
            {
                if (InstallHelper.SystemHasRegasm(32))
                {
                    UnregisterCom(AssemblyName(), 32);
                }
            }
            catch
            {
                InstallHelper.ShowMessage("Can't unregister 32 bit DLL");
            }
            try
            {
                if (InstallHelper.SystemHasRegasm(64))
                {
                    UnregisterCom(AssemblyName(), 64);
                }
            }
            catch
            {
                InstallHelper.ShowMessage("Can't unregister 64 bit DLL");
            }
            try
            {
                InstallHelper.InstallRegistry(true, context);
            }
            catch
            {
                InstallHelper.ShowMessage("Can't remove registry key");
            }
            // DeleteTypeLib sits outside any try block, so a file error here still reaches the
            // caller.
            DeleteTypeLib();
        }

        /// <summary>
        /// Unlike UnregisterAll, this method catches nothing: the first exception stops the
        /// remaining steps and propagates.
        /// </summary>
        internal void RegisterAll(InstallContext context)
        {
            if (InstallHelper.SystemHasRegasm(32))
            {
                RegisterCom(AssemblyName(), 32);
            }
            if (InstallHelper.SystemHasRegasm(64))
            {
                RegisterCom(AssemblyName(), 64);
            }
            // UnregisterAll makes the same call but passes true.
            InstallHelper.InstallRegistry(false, context);
        }

        /// <summary>
        /// Returns false and runs nothing when RegAsm for this bitness (32 or 64) is absent, and
        /// true once RegAsm has exited with code 0.
        /// </summary>
        internal bool RegisterCom(string componentPath, int Bitness)
        {
            if (!InstallHelper.SystemHasRegasm(Bitness))
            {
                return false;
            }
            // /codebase records the DLL's path so COM can load it from the install folder, and
            // /tlb exports and registers a type library; the quotes keep paths with spaces intact.
            string cmd = "/codebase /tlb \"" + componentPath + "\"";
            RunExecutable(InstallHelper.RegAsmPath(Bitness), cmd);
            return true;            
        }

        internal bool DeleteTypeLib()
        {
            string TlbFile = GetTypeLibName();
            if (System.IO.File.Exists(TlbFile))
            {
                System.IO.File.Delete(TlbFile);
            }
            return true;
        }

        internal bool UnregisterCom(string componentPath, int Bitness)
        {
            if (!InstallHelper.SystemHasRegasm(Bitness))
            {
                return false;
            }
            // /u undoes a registration made with the same /codebase /tlb switches.
            string cmd = "/u /codebase /tlb \"" + componentPath + "\"";
            RunExecutable(InstallHelper.RegAsmPath(Bitness), cmd);
            return true;
        }

        internal void RunExecutable(string program, string args)
        {
            // Start the child process.
            ProcessStartInfo info = new ProcessStartInfo(program, args); 
            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.RedirectStandardOutput = true;

            // Both output streams are read to the end before the wait, so their text is available
            // for the exception message.
            using (Process p = Process.Start(info))
            {
               string output = p.StandardOutput.ReadToEnd();
               string errorOutput = p.StandardError.ReadToEnd();
               p.WaitForExit();

               // A nonzero exit code becomes an exception carrying the code and both outputs,
               // which RegisterAll lets through and UnregisterAll catches.
               if (p.ExitCode != 0)
                  throw new Exception(string.Format("Execution Error. Exit Code: {0}\r\nOutput:\r\n{1}\r\n{2}", p.ExitCode, output, errorOutput));
            }
       }

    #endregion RegisterFunctions


    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }
                
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        // components is created in InitializeComponent and is released only on the Dispose(true)
        // path.
        if( disposing )
        {
            if (components != null) 
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }
        #endregion
    }
}
