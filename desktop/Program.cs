using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using _elmeVik;
using _ixsaZo;
using _ixsaZo.Helpers;
using _priviVel;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _zalvitor
{
    /// <summary>
    /// The zalviTor desktop: Initialization's start-up and login on a new session, then the layout
    /// engine joined to it as 2Serve joins it (010 Installation.Initialize), and the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            // paths given on the command line are taken from where the program is started; then it works in
            // its own folder, where zalvitor.config names zalvitor.ini (and zalvitor.ini its folders)
            string[] arguments = args.Select(a => Regex.Replace(a, "^((?:inifile|configfile)=)(.+)$", m => m.Groups[1].Value + Path.GetFullPath(m.Groups[2].Value), RegexOptions.IgnoreCase)).ToArray();
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            Portal portal = Start(arguments, out string refusal);
            if (portal == null)
            {
                MessageBox.Show(refusal, "zalviTor", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return 1;
            }
            Application.Run(portal);
            return 0;
        }

        /// <summary>
        /// Returns the main window, ready to show, or null with the reason when start-up or login is
        /// refused. The command line may give "inifile=", "configfile=" and "omgeving=" (the
        /// environment, which Initialization also reads from it), and "-clean".
        /// </summary>
        public static Portal Start(string[] arguments, out string refusal)
        {
            // "within2work" missing: Initialization decides it from the installation's system code
            var init = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "within2work", "missing" } };
            foreach (string argument in arguments.Where(a => a.Contains("=")))
            {
                string key = argument.Substring(0, argument.IndexOf('=')).ToLower();
                string value = argument.Substring(argument.IndexOf('=') + 1);
                if (key == "inifile" || key == "configfile")
                    init[key] = value;
                else if (key == "omgeving")
                    init["environment"] = value;
            }

            var sqlBase = new SqlBase();
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase);
            sqlBase.Instance = instance;
            instance.SetRegisteredDictionary("init", init);
            Utilities utility = Utilities.CreateInstance(sqlBase, instance);
            sqlBase.Utility = utility;
            var initialization = new Initialization(sqlBase, instance, utility, null);

            Portal portal = null;
            try
            {
                initialization.SystemDefaults(arguments);
                initialization.RegisterSystemVerbs();
                initialization.ComSystemDefaults();

                // the first login is the automatic one: the system account as the user's aanmeldnaam
                portal = new Portal(instance);
                int userId = initialization.LoginByUserName(Environment.UserName, true, portal.Handle.ToInt32(), out refusal);
                if (userId == 0 || !string.IsNullOrEmpty(refusal))
                {
                    if (string.IsNullOrEmpty(refusal))
                        refusal = $"{Environment.UserName} is niet aangemeld";
                    portal.Dispose();
                    return null;
                }
                initialization.UserSettings(userId);
            }
            catch (Exception e)
            {
                Logger.Error(e, "start");
                refusal = e.Message;
                portal?.Dispose();
                return null;
            }

            Join(portal, sqlBase, instance, utility, arguments.Contains("-clean", StringComparer.OrdinalIgnoreCase));
            refusal = null;
            return portal;
        }

        /// <summary>
        /// After the login: the eval manager, the layout engine and the event hub joined to the
        /// session as 010 Installation.Initialize joins them, and the main window as window 0
        /// (Instance.Parents[0]) with its desktop menu (clean: without the saved bookmarks).
        /// </summary>
        public static VelraVexLayout Join(Portal portal, ISqlBase sqlBase, VelraVexSession instance, Utilities utility, bool clean)
        {
            IZWorkHandler handler = VelraVexHandler.Instance;
            var evalManager = new EvalManager(sqlBase, handler, instance, utility);
            var layout = new VelraVexLayout(portal.Location, portal.Width, portal.Height, sqlBase, evalManager, handler, instance, utility);
            evalManager.VelravexLayout = layout;
            evalManager.Parent = portal;
            evalManager.AnalyseAllEvalClasses();
            SqlBaseUtility.sqlBase = sqlBase;
            // who uses the connection, ending in the environment that the KEI functions are asked for; the
            // table relations that they store KEI's objects by
            sqlBase.Owner = "zalvitor " + instance.Environment;
            instance.FieldRelations = sqlBase.RetrieveObjects<FieldRelation>("select * from a8tabelrelaties");

            instance.Parents[0] = portal;
            portal.Initialize(sqlBase, layout, evalManager, handler, new VelraVexInfo { hWnd = 0, Panel = "cc" }, clean ? "clean=1" : "");
            return layout;
        }
    }
}
