/*
 * Edits the .exe.config file of a Windows service through a Windows Forms screen. On Load, each
 * connection string that has a matching "<name>.bestanden" app setting becomes one WorkSettings
 * entry, keyed by its lowercase name. The combo box selects which environment the controls show:
 * LoadScreen fills the controls, and SaveData copies edits back into the entry. isDirty tracks
 * control edits not yet copied back, and isChanged tracks whether the file must be rewritten.
 * Browsing to an ini file builds a production environment from it, plus a practice environment
 * when the ini has that section. Save rewrites the file from the dictionary, updates it through
 * ConfigTool and restarts the service unless Test2workService.exe sits in the install folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ServiceConfig
{
    public class ServiceConfigForm : Form
    {
        /// <summary>
        /// Holds one WorkSettings per environment, keyed by the lowercase connection string name
        /// such as "productie" or "2practice". Save writes the file from this dictionary and
        /// nothing else.
        /// </summary>
        private readonly Dictionary<string, WorkSettings> workEnvironments = null;
        private readonly string[] args;
        string configFileName;
        string version;
        string subversion;
        /// <summary>
        /// Set when the dictionary differs from the file on disk. Save rewrites the config only
        /// while this is true.
        /// </summary>
        bool isChanged = false;
        /// <summary>
        /// The folder this program runs from. Both the edited config file and the
        /// Test2workService.exe check are resolved against it.
        /// </summary>
        private string installFolder;
        const string Register = "rem runas administrator \r\n" +
                                "sc create 2serve_{0}_{1} binpath=\"%~dp0\\2serve.exe\"\r\n\"%~dp0\\ServiceConfig.exe\"";
        const string UnRegister = "rem runas adminstrator\r\nsc delete 2serve_{0}_{1}";
        const string Install = "rem runas administrator \r\nmkdir %2\r\nXcopy %1 %2 /s\r\n" +
                               "sc create 2Serve_{0}_{1} binpath=%2\\2Serve.exe start=auto";
        /// <summary>
        /// Set when a control was edited after LoadScreen last filled it. SaveData copies the
        /// controls into the current environment only while this is true.
        /// </summary>
        private bool isDirty = false;
        /// <summary>
        /// The environment key the controls currently show. It stays empty until the first
        /// LoadScreen with a non-blank key.
        /// </summary>
        string currentEnvironment;

        private Label label1;
        private Label label2;
        private TextBox txtBerichten;
        private Label label4;
        private TextBox txtFiles;
        private Label label5;
        private TextBox txtConfig;
        private Button Cancel;
        private Button Save;
        private Button browse;
        private Label label7;
        private TextBox txtConnection;
        private Label label6;
        private TextBox txtArchive;
        private Label label8;
        private TextBox txtVersion;
        private DevExpress.XtraEditors.TokenEdit txtTasks;
        private Label label3;
        private ComboBox cboEnvironment;
        private Label label9;
        private CheckBox chkPractice;
        private Label lblTextEmail;
        private TextBox txtTestEmail;
        private Label label10;
        private DevExpress.XtraEditors.ListBoxControl mappings;
        private Button addMap;
        private Button removeMap;
        private System.ComponentModel.IContainer components = null;

        public ServiceConfigForm(string[] args)
        {
            this.args = args;
            InitializeComponent();
            this.workEnvironments = new Dictionary<string, WorkSettings>();
            // LoadConfig runs from the Load event, after the constructor has read the install
            // folder that it needs.
            this.Load += this.LoadConfig;

            version = ConfigurationManager.AppSettings.Get("Version");
            subversion = ConfigurationManager.AppSettings.Get("SubVersion");
            installFolder = AppDomain.CurrentDomain.BaseDirectory;

            addMap.Click += AddMap_Click;
            removeMap.Click += RemoveMap_Click;
            mappings.DoubleClick += EditMapping_Click;
            // These names are the tokens the task editor offers. The chosen tokens become the
            // comma-separated Tasks string, for example "QueueTask,MailTask".
            txtTasks.Properties.DataSource = new List<string>
            {
                "QueueTask",
                "MailTask",
                "ToezichtTask",
                "VelravexTask"
            };
        }

        private void EditMapping_Click(object sender, EventArgs e)
        {
            // The selected MappingElement is the same instance that LoadScreen took from the
            // environment's Mappings list. The edit therefore shows there at once, and isDirty
            // makes SaveData rebuild the list from the control.
            if (mappings.SelectedItem is MappingElement item)
            {
                string mapping = item.MapLetter;
                string netMap = item.UncPath;
                if (Dialog.InputBox(this, "Mapping bewerken", "Mapnaam", ref mapping, "Doelmap", ref netMap) == DialogResult.OK)
                {
                    item.MapLetter = mapping;
                    item.UncPath = netMap;
                    // Refresh redraws the list so the item shows its changed letter and path.
                    mappings.Refresh();
                    isDirty = true;
                }
            }
        }

        private void RemoveMap_Click(object sender, EventArgs e)
        {
            if (mappings.SelectedItem is MappingElement item)
            {
                if (MessageBox.Show("Weet u zeker dat u deze mapping wilt verwijderen?", "Bevestigen", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Only the list control changes here. The environment's Mappings list is
                    // replaced from the control items when SaveData runs.
                    mappings.Items.Remove(item);
                    isDirty = true;
                    mappings.SelectedItem = null;
                }
            }
        }

        private void AddMap_Click(object sender, EventArgs e)
        {
            string mapping = string.Empty;
            string netMap = string.Empty;
            // The name is not checked. LoadConfig only reads back keys whose part after "<env>."
            // is one character, so a name such as "XY" is saved but not loaded again, and "X"
            // comes back as "x".
            if (Dialog.InputBox(this, "Mapping toevoegen", "Mapnaam", ref mapping, "Doelmap", ref netMap) == DialogResult.OK)
            {
                var item = new MappingElement
                {
                    MapLetter = mapping,
                    UncPath = netMap
                };
                mappings.Items.Add(item);
                isDirty = true;
                mappings.SelectedItem = item;
            }
        }

        private void LoadConfig(object sender, EventArgs e)
        {
            lblTextEmail.Visible = false;
            txtTestEmail.Visible = false;
            // The service's config file is edited, not this program's own. When
            // Test2workService.exe is present, that executable's config is used instead.
            configFileName = "2serve.exe.config";
            if (File.Exists(Path.Combine(installFolder, "Test2workService.exe")))
            {
                configFileName = "Test2workService.exe.config";
            }
            else if (args.Count() > 1 && args[0] == "-add")
            {
            }

            var fileMap = new ExeConfigurationFileMap
            {
                LocalUserConfigFilename = Path.Combine(installFolder, configFileName),
                ExeConfigFilename = Path.Combine(installFolder, configFileName)
            };

            var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            KeyValueConfigurationCollection appsettings = config.AppSettings.Settings;
            // Maps each lowercased key to its spelling in the file, so lookups ignore case. For
            // example, "Productie.Bestanden" is found under "productie.bestanden".
            Dictionary<string, string> keys = config.AppSettings.Settings.AllKeys.ToDictionary(s => s.ToLower(), s => s);
            this.workEnvironments.Clear();
            foreach (ConnectionStringSettings cs in config.ConnectionStrings.ConnectionStrings)
            {
                // Only connection strings with a "<name>.bestanden" setting become environments.
                // Any other connection string visible in the opened configuration is ignored.
                if (keys.ContainsKey((cs.Name + ".bestanden").ToLower()))
                {
                    var setting = cs.Name.ToLower();
                    var networkString = appsettings.GetAppSetting("tasks", setting, keys);
                    if (!networkString.ToLower().Contains("velravextask"))
                    {
                        // VelravexTask is always added when missing. "QueueTask,MailTask" becomes
                        // "QueueTask,MailTask,VelravexTask", "QueueTask," becomes
                        // "QueueTask,VelravexTask", and an empty value becomes "VelravexTask".
                        networkString += networkString.EndsWith(",") || string.IsNullOrWhiteSpace(networkString) ? "VelravexTask" : ",VelravexTask";
                    }
                    
                    var mappings = new List<MappingElement>();
                    // Mapping keys are "<env>.<one character>". For env "productie", the key
                    // "productie.p" gives MapLetter "p", while "productie.tasks" is skipped
                    // because "tasks" is longer than one character.
                    foreach (var map in keys.Where(x => x.Key.StartsWith(setting + ".") && x.Key.Replace(setting + ".", "").Length == 1).Select(x => x.Key.Replace(setting + ".", "")).ToList())
                    {
                        var mapping = new MappingElement
                            {
                                MapLetter = map, 
                                UncPath = appsettings.GetAppSetting(map, setting, keys)
                            };
                        mappings.Add(mapping);
                    }
                    var settings = new WorkSettings()
                    {
                        ConnectionString = cs.ConnectionString,
                        Files = appsettings.GetAppSetting("bestanden", setting, keys),
                        Messages = appsettings.GetAppSetting("berichten", setting, keys),
                        Archive = appsettings.GetAppSetting("archief", setting, keys),
                        PracticeDB = appsettings.GetAppSetting("oefendatabase", setting, keys) == "ja",
                        RemoveServerMail = appsettings.GetAppSetting("removeservermail", setting, keys) == "ja",
                        SendMailDirect = appsettings.GetAppSetting("sendmaildirect", setting, keys),
                        VersionDir = appsettings.GetAppSetting("installatiedir", setting, keys),
                        Mappings = mappings,
                        Tasks = networkString
                    };
                    this.workEnvironments.Add(setting, settings);
                    // Items are added without clearing the combo box first, so this method assumes
                    // it runs only once per form.
                    cboEnvironment.Items.Add(setting);
                }
            }
            if (workEnvironments.Count > 0)
            {

                // Setting SelectedItem raises SelectedIndexChanged, which already calls LoadScreen
                // for this key. The direct call that follows reloads the same entry, and SaveData
                // is skipped because the key does not change.
                cboEnvironment.SelectedItem = workEnvironments.First().Key;
                LoadScreen(this.workEnvironments.First().Key);
            }
        }

        private void LoadScreen(string environment)
        {
            // When the user switches environment, pending edits of the one being left are stored
            // first. Without this, switching would drop them.
            if (!string.IsNullOrEmpty(currentEnvironment) && currentEnvironment != environment)
            {
                SaveData();
            }

            if (!string.IsNullOrWhiteSpace(environment))
            {
                currentEnvironment = environment;
                // Throws KeyNotFoundException for a key that is not in the dictionary. Callers
                // pass only keys they added or took from the combo box.
                WorkSettings workSettings = workEnvironments[environment];
                this.txtBerichten.Text = workSettings.Messages;
                this.txtConnection.Text = workSettings.ConnectionString;

                txtVersion.Text = workSettings.VersionDir;
                this.txtArchive.Text = workSettings.Archive;
                // This raises chkPractice_CheckedChanged when the value changes, which shows or
                // hides the test email fields.
                this.chkPractice.Checked = workSettings.PracticeDB;

                this.txtTestEmail.Text = workSettings.SendMailDirect;
                this.txtTasks.EditValue = workSettings.Tasks;

                this.txtFiles.Text = workSettings.Files;

                // Filling the text boxes and the token editor fires their change handlers, which
                // set isDirty. Clearing it here keeps a freshly loaded environment from counting
                // as edited.
                isDirty = false;
                mappings.Items.Clear();
                foreach (var mapping in workSettings.Mappings)
                {
                    mappings.Items.Add(mapping);
                }

            }
            // When LoadScreen is called from the combo box event, the item is already selected and
            // no second event follows.
            cboEnvironment.SelectedItem = environment;
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            var browser = new OpenFileDialog()
            {
                Title = "selecteer 2work.ini bestand",
                Filter = "configbestand|*.ini|alle bestanden|*.*",
                Multiselect = false,
                AddExtension = true
            };

            if (browser.ShowDialog() == DialogResult.OK)
            {
                var iniHandler = new _selraLio.IniReaderWriter(browser.FileName);
                txtConfig.Text = browser.FileName;
                // The "omgeving" entry of the "defaults" section names the ini section that holds
                // the production sqlserver, database, archief and berichten values. The
                // "installatie" section supplies the third argument of these lookups.
                string sqlServer = iniHandler.GetValue("omgeving", "defaults");
                string files = iniHandler.GetValue("bestanden", sqlServer, iniHandler.GetValue("bestanden", "installatie"));

                // Built entirely from the ini file, so earlier values are not kept: Tasks is reset
                // to the three standard tasks and Mappings to an empty list.
                var production = new WorkSettings()
                {
                    ConnectionString = "Server=" + iniHandler.GetValue("sqlserver", sqlServer)
                        + ";Database=" + iniHandler.GetValue("database", sqlServer, iniHandler.GetValue("database", "installatie"))
                        + ";Integrated Security=SSPI;MultipleActiveResultSets=True;",
                    IniFile = txtConfig.Text,
                    Files = files,
                    PracticeDB = false,
                    RemoveServerMail = true,
                    SendMailDirect = "ja",
                    Archive = iniHandler.GetValue("archief", sqlServer, Path.Combine(iniHandler.GetValue("archief", "installatie", files), "Archief")),
                    Messages = iniHandler.GetValue("berichten", sqlServer, Path.Combine(iniHandler.GetValue("berichten", "installatie", files), "Berichten")),
                    VersionDir = iniHandler.GetValue("versiedirectory", "installatie"),
                    Tasks = "QueueTask,MailTask,VelravexTask",
                    Mappings = new List<MappingElement>()
                };
                // The new production settings replace the first environment in the dictionary,
                // whatever its key is. The "productie" key is created only when the dictionary is
                // empty.
                if (this.workEnvironments.Count > 0)
                {
                    this.workEnvironments[this.workEnvironments.First().Key] = production;
                    // If that first environment is already on screen, LoadScreen does not call
                    // SaveData, so its unsaved edits are replaced by the ini values.
                    LoadScreen(this.workEnvironments.First().Key);
                }
                else
                {
                    this.workEnvironments.Add("productie", production);
                    if (!this.cboEnvironment.Items.Contains("productie"))
                    {
                        this.cboEnvironment.Items.Add("productie");
                    }
                    LoadScreen("productie");
                }

                // Section names are compared in lowercase, so a section spelled "2Practice" also
                // creates or replaces the "2practice" environment. That environment's own
                // sqlserver falls back to the production server.
                if (iniHandler.GetSections().Select(x => x.ToLower()).Contains("2practice"))
                {
                    var practice = new WorkSettings()
                        {
                            ConnectionString = "Server=" + iniHandler.GetValue("sqlserver", "2practice", iniHandler.GetValue("sqlserver", sqlServer))
                                + ";Database=" + iniHandler.GetValue("database", "2practice", "topractice")
                                + ";Integrated Security=SSPI;MultipleActiveResultSets=True;",
                            IniFile = txtConfig.Text,
                            Files = files,
                            Archive = iniHandler.GetValue("archief", "2practice", Path.Combine(iniHandler.GetValue("archief", "installatie", files), "Archief")),
                            Messages = iniHandler.GetValue("berichten", "2practice", Path.Combine(iniHandler.GetValue("berichten", "installatie", files), "Berichten")),
                            PracticeDB = true,
                            RemoveServerMail = false,
                            SendMailDirect = iniHandler.GetValue("sendmaildirect", "2practice"),
                            VersionDir = iniHandler.GetValue("versiedirectory", "installatie"),
                            Tasks = "QueueTask,MailTask,VelravexTask",
                            Mappings = new List<MappingElement>()
                        };

                    if (this.workEnvironments.ContainsKey("2practice"))
                    {
                        this.workEnvironments["2practice"] = practice;
                    }
                    else
                    {
                        this.workEnvironments.Add("2practice", practice);
                    }

                    if (!this.cboEnvironment.Items.Contains("2practice"))
                    {
                        this.cboEnvironment.Items.Add("2practice");
                    }
                }
                // Forces Save to rewrite the file even when no control is edited afterwards.
                isChanged = true;
            }
            else
            {
                MessageBox.Show("niet alle benodigde gegevens ingevoerd");
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // The service check is skipped when Test2workService.exe is present. Without it,
            // Cancel offers to start the service when it is installed but not running, and then
            // closes without saving.
            if (!File.Exists(Path.Combine(installFolder, "Test2workService.exe")))
            {
                string TwowayWinsServiceName = CheckServiceStatus("2Serve");

                // CheckServiceStatus returns "NotInstalled" when querying the service throws.
                // Stopped, paused and pending states all lead to the prompt.
                if (TwowayWinsServiceName != "Running" && TwowayWinsServiceName != "NotInstalled")
                {
                    if (MessageBox.Show("de service draait nu niet, moet deze gestart worden", "2Serve", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        var sc = new ServiceController("2Serve");
                        try
                        {
                            sc.Start();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Kan de service niet starten, mogelijk geen administrator rechten, controleer anders de eventlog/error.log voor mogelijke oorzaken.");
                        }
                    }
                }
            }

            this.Close();
        }

        private void Save_Click(object sender, EventArgs e)
        {
            string folder = this.installFolder;
            {
                // SaveData is always called first, so the pending edits of the current
                // environment are copied even when isChanged is already true.
                this.isChanged = SaveData() || this.isChanged;

                if (this.isChanged)
                {
                    var fileMap = new ExeConfigurationFileMap
                    {
                        LocalUserConfigFilename = Path.Combine(folder, configFileName),
                        ExeConfigFilename = Path.Combine(folder, configFileName)
                    };

                    var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                    // Both collections are cleared and rebuilt from the dictionary. Any app
                    // setting in the file that this form does not manage is therefore dropped when
                    // the file is saved.
                    config.ConnectionStrings.ConnectionStrings.Clear();
                    config.AppSettings.Settings.Clear();

                    foreach (var workEnvironment in this.workEnvironments)
                    {
                        config.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings
                        {
                            Name = workEnvironment.Key,
                            ConnectionString = workEnvironment.Value.ConnectionString
                        });

                        if (workEnvironment.Value.PracticeDB && string.IsNullOrEmpty(workEnvironment.Value.SendMailDirect))
                        {
                            // voor VP is dit het beste moment (of klikken ze vergeten)
                             workEnvironment.Value.SendMailDirect = "nee";
                        }
                        
                        config.AppSettings.Settings.Add((workEnvironment.Key + ".bestanden").ToLower(), workEnvironment.Value.Files);
                        config.AppSettings.Settings.Add((workEnvironment.Key + ".berichten").ToLower(), workEnvironment.Value.Messages);
                        config.AppSettings.Settings.Add((workEnvironment.Key + ".archief").ToLower(), workEnvironment.Value.Archive);
                        config.AppSettings.Settings.Add((workEnvironment.Key + ".tasks").ToLower(), workEnvironment.Value.Tasks);
                        // Optional keys are written only when they differ from their usual value:
                        // oefendatabase only as "ja", and removeservermail only as "nee".
                        if (workEnvironment.Value.PracticeDB)
                        {
                            config.AppSettings.Settings.Add((workEnvironment.Key + ".oefendatabase").ToLower(), workEnvironment.Value.PracticeDB ? "ja" : "nee");
                        }
                        config.AppSettings.Settings.Add((workEnvironment.Key + ".installatiedir").ToLower(), workEnvironment.Value.VersionDir);
                        if (!workEnvironment.Value.RemoveServerMail)
                        {
                            config.AppSettings.Settings.Add((workEnvironment.Key + ".removeservermail").ToLower(), workEnvironment.Value.RemoveServerMail ? "ja" : "nee");
                        }
                        // sendmaildirect is omitted when it is empty or equals "ja" in any letter
                        // case. A practice environment left empty was set to "nee" just above, so
                        // that value is written.
                        if (!string.IsNullOrEmpty(workEnvironment.Value.SendMailDirect) && !workEnvironment.Value.SendMailDirect.Equals("ja", StringComparison.OrdinalIgnoreCase))
                        {
                            config.AppSettings.Settings.Add((workEnvironment.Key + ".sendmaildirect").ToLower(), workEnvironment.Value.SendMailDirect);
                        }

                        foreach (var mapping in workEnvironment.Value.Mappings)
                        {
                            // Unlike the other keys, mapping keys keep the case of the letter the
                            // user typed. LoadConfig lowercases them when it reads them back.
                            config.AppSettings.Settings.Add(workEnvironment.Key + "." + mapping.MapLetter, mapping.UncPath);
                        }
                    }
                    try
                    {
                        config.Save();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Kan de instellingen niet opslaan, mogelijk geen administrator rechten");
                        // Returning here leaves the form open, so the user can retry after a
                        // failed write.
                        return;
                    }
                }

                try
                {
                    // These two updates run on every Save, even when the file was not rewritten.
                    ConfigTool.UpdateHttpsTransport(Path.Combine(folder, configFileName));
                    ConfigTool.UpdateEndpoints(Path.Combine(folder, configFileName));
                }
                catch
                {
                    MessageBox.Show("Kan de instellingen niet opslaan, mogelijk geen administrator rechten");
                }

                if (!File.Exists(Path.Combine(installFolder, "Test2workService.exe")))
                {
                    string TwowayWinsServiceName = CheckServiceStatus("2Serve");
                    var sc = new ServiceController("2Serve");
                    // The service is stopped first and then started again, so it reads the new
                    // settings. WaitForStatus blocks until it reports Stopped.
                    if (TwowayWinsServiceName == "Running")
                    {
                        try
                        {
                            sc.Stop();
                            sc.WaitForStatus(ServiceControllerStatus.Stopped);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Kan de service niet stoppen, mogelijk geen administrator rechten");
                        }
                    }

                    if (TwowayWinsServiceName != "NotInstalled")
                    {
                        // Status reflects the refreshed state after WaitForStatus. A service that
                        // was already stopped also gets started here, while one that is still
                        // pending or paused gets the message below.
                        if (sc.Status == ServiceControllerStatus.Stopped)
                        {
                            try
                            {
                                sc.Start();
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("Kan de service niet starten, mogelijk geen administrator rechten");
                            }

                        }
                        else if (TwowayWinsServiceName != "NotInstalled")
                        {
                            // Applying GetFileNameWithoutExtension twice turns "2serve.exe.config"
                            // into "2serve" for the message.
                            MessageBox.Show("kan de service " + Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(configFileName)) + " niet starten, hij draait al of is in een onbekende status");
                        }
                    }
                }
                // The form closes after every Save that did not fail to write the config, even
                // when stopping or starting the service failed.
                Close();
            }
        }

        private bool SaveData()
        {
            // Nothing is copied unless a control was edited or no environment is shown yet.
            // RemoveServerMail and IniFile have no control, so they keep their stored values.
            if (this.isDirty && !string.IsNullOrEmpty(this.currentEnvironment))
            {
                WorkSettings currentWorkSettings = this.workEnvironments[this.currentEnvironment];
                currentWorkSettings.ConnectionString = txtConnection.Text;

                currentWorkSettings.Messages = txtBerichten.Text;

                currentWorkSettings.Files = txtFiles.Text;
                currentWorkSettings.Archive = txtArchive.Text;
                currentWorkSettings.Tasks = txtTasks.EditValue.ToString();
                currentWorkSettings.VersionDir = txtVersion.Text;
                currentWorkSettings.PracticeDB = chkPractice.Checked;
                currentWorkSettings.SendMailDirect = txtTestEmail.Text;

                // Rebuilds the mapping list from the control, which picks up mappings that were
                // added or removed.
                currentWorkSettings.Mappings = mappings.Items.Cast<MappingElement>().ToList();

                this.isDirty = false;

                this.isChanged = true;
            };
            // Returns the form-wide isChanged flag rather than whether this call copied anything.
            // A returned true can therefore come from an earlier Browse or an earlier copy.
            return this.isChanged;
        }

        private string CheckServiceStatus(string serviceName)
        {
            var sc = new ServiceController(serviceName);
            try
            {
                // The service state becomes the short strings that Save_Click and Cancel_Click
                // compare against. ContinuePending falls to the default text.
                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        return "Running";
                    case ServiceControllerStatus.Stopped:
                        return "Stopped";
                    case ServiceControllerStatus.Paused:
                        return ("Paused");
                    case ServiceControllerStatus.StopPending:
                        return ("Stopping");
                    case ServiceControllerStatus.StartPending:
                        return ("Starting");
                    default:
                        return ("Status Changing");

                }
            }
            catch (Exception)
            {
                // ServiceController throws when the named service does not exist, and this catch
                // treats any failure to read its status as not installed.
                return ("NotInstalled");
            }
        }

        private void Text_Changed(object sender, EventArgs e)
        {
            // This handler is shared by every text box and by the task editor, wired up in
            // InitializeComponent.
            isDirty = true;
        }

        private void cboEnvironment_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Leaving one environment for another stores the old one's edits, through LoadScreen's
            // call to SaveData.
            LoadScreen(cboEnvironment.SelectedItem.ToString());
        }

        private void chkPractice_CheckedChanged(object sender, EventArgs e)
        {
            // The test email fields are shown only for a practice database, which is the only case
            // where Save gives an empty value "nee".
            lblTextEmail.Visible = chkPractice.Checked;
            txtTestEmail.Visible = chkPractice.Checked;
            isDirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls and wires the change handlers that set isDirty. txtConfig is not
        /// wired, so typing a path there marks nothing as edited, and the mapping buttons get their
        /// Click handlers in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBerichten = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtFiles = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtConfig = new System.Windows.Forms.TextBox();
            this.Cancel = new System.Windows.Forms.Button();
            this.Save = new System.Windows.Forms.Button();
            this.browse = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtConnection = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtArchive = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.txtTasks = new DevExpress.XtraEditors.TokenEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.cboEnvironment = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.chkPractice = new System.Windows.Forms.CheckBox();
            this.lblTextEmail = new System.Windows.Forms.Label();
            this.txtTestEmail = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.mappings = new DevExpress.XtraEditors.ListBoxControl();
            this.addMap = new System.Windows.Forms.Button();
            this.removeMap = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.txtTasks.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mappings)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(35, 285);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = "Taken";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 176);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 19);
            this.label2.TabIndex = 1;
            this.label2.Text = "Locatie berichten";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtBerichten
            // 
            this.txtBerichten.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBerichten.Location = new System.Drawing.Point(116, 175);
            this.txtBerichten.Margin = new System.Windows.Forms.Padding(2);
            this.txtBerichten.Name = "txtBerichten";
            this.txtBerichten.Size = new System.Drawing.Size(388, 20);
            this.txtBerichten.TabIndex = 2;
            this.txtBerichten.TextChanged += new System.EventHandler(this.Text_Changed);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(-1, 147);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(101, 19);
            this.label4.TabIndex = 1;
            this.label4.Text = "Locatie bestanden";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtFiles
            // 
            this.txtFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFiles.Location = new System.Drawing.Point(116, 146);
            this.txtFiles.Margin = new System.Windows.Forms.Padding(2);
            this.txtFiles.Name = "txtFiles";
            this.txtFiles.Size = new System.Drawing.Size(388, 20);
            this.txtFiles.TabIndex = 2;
            this.txtFiles.TextChanged += new System.EventHandler(this.Text_Changed);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 33);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(75, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Kies 2Work.ini";
            // 
            // txtConfig
            // 
            this.txtConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConfig.Location = new System.Drawing.Point(101, 31);
            this.txtConfig.Margin = new System.Windows.Forms.Padding(2);
            this.txtConfig.Name = "txtConfig";
            this.txtConfig.Size = new System.Drawing.Size(368, 20);
            this.txtConfig.TabIndex = 2;
            // 
            // Cancel
            // 
            this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancel.Location = new System.Drawing.Point(356, 398);
            this.Cancel.Margin = new System.Windows.Forms.Padding(2);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(76, 23);
            this.Cancel.TabIndex = 3;
            this.Cancel.Text = "Annuleer";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // Save
            // 
            this.Save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Save.Location = new System.Drawing.Point(441, 398);
            this.Save.Margin = new System.Windows.Forms.Padding(2);
            this.Save.Name = "Save";
            this.Save.Size = new System.Drawing.Size(76, 23);
            this.Save.TabIndex = 4;
            this.Save.Text = "Opslaan";
            this.Save.UseVisualStyleBackColor = true;
            this.Save.Click += new System.EventHandler(this.Save_Click);
            // 
            // browse
            // 
            this.browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.browse.Location = new System.Drawing.Point(473, 31);
            this.browse.Margin = new System.Windows.Forms.Padding(2);
            this.browse.Name = "browse";
            this.browse.Size = new System.Drawing.Size(31, 20);
            this.browse.TabIndex = 4;
            this.browse.Text = "...";
            this.browse.UseVisualStyleBackColor = true;
            this.browse.Click += new System.EventHandler(this.Browse_Click);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(-4, 118);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 19);
            this.label7.TabIndex = 1;
            this.label7.Text = "DB connectie string";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtConnection
            // 
            this.txtConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConnection.Location = new System.Drawing.Point(116, 117);
            this.txtConnection.Margin = new System.Windows.Forms.Padding(2);
            this.txtConnection.Name = "txtConnection";
            this.txtConnection.Size = new System.Drawing.Size(388, 20);
            this.txtConnection.TabIndex = 2;
            this.txtConnection.TextChanged += new System.EventHandler(this.Text_Changed);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(2, 205);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(98, 19);
            this.label6.TabIndex = 1;
            this.label6.Text = "Archief bestanden";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtArchive
            // 
            this.txtArchive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtArchive.Location = new System.Drawing.Point(116, 204);
            this.txtArchive.Margin = new System.Windows.Forms.Padding(2);
            this.txtArchive.Name = "txtArchive";
            this.txtArchive.Size = new System.Drawing.Size(388, 20);
            this.txtArchive.TabIndex = 2;
            this.txtArchive.TextChanged += new System.EventHandler(this.Text_Changed);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(2, 234);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(98, 19);
            this.label8.TabIndex = 1;
            this.label8.Text = "installatie folder";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtVersion
            // 
            this.txtVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVersion.Location = new System.Drawing.Point(116, 233);
            this.txtVersion.Margin = new System.Windows.Forms.Padding(2);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(388, 20);
            this.txtVersion.TabIndex = 2;
            this.txtVersion.TextChanged += new System.EventHandler(this.Text_Changed);
            // 
            // txtTasks
            // 
            this.txtTasks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTasks.Location = new System.Drawing.Point(116, 284);
            this.txtTasks.Name = "txtTasks";
            this.txtTasks.Properties.Separators.AddRange(new string[] {
            ","});
            this.txtTasks.Size = new System.Drawing.Size(387, 20);
            this.txtTasks.TabIndex = 5;
            this.txtTasks.EditValueChanged += new System.EventHandler(this.Text_Changed);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(34, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Omgeving";
            // 
            // cboEnvironment
            // 
            this.cboEnvironment.FormattingEnabled = true;
            this.cboEnvironment.Location = new System.Drawing.Point(101, 64);
            this.cboEnvironment.Name = "cboEnvironment";
            this.cboEnvironment.Size = new System.Drawing.Size(177, 21);
            this.cboEnvironment.TabIndex = 7;
            this.cboEnvironment.SelectedIndexChanged += new System.EventHandler(this.cboEnvironment_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(9, 259);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(91, 19);
            this.label9.TabIndex = 1;
            this.label9.Text = "Is een oefen DB";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chkPractice
            // 
            this.chkPractice.AutoSize = true;
            this.chkPractice.Location = new System.Drawing.Point(116, 261);
            this.chkPractice.Name = "chkPractice";
            this.chkPractice.Size = new System.Drawing.Size(15, 14);
            this.chkPractice.TabIndex = 8;
            this.chkPractice.UseVisualStyleBackColor = true;
            this.chkPractice.CheckedChanged += new System.EventHandler(this.chkPractice_CheckedChanged);
            // 
            // lblTextEmail
            // 
            this.lblTextEmail.Location = new System.Drawing.Point(180, 259);
            this.lblTextEmail.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTextEmail.Name = "lblTextEmail";
            this.lblTextEmail.Size = new System.Drawing.Size(98, 19);
            this.lblTextEmail.TabIndex = 1;
            this.lblTextEmail.Text = "Test email adres";
            this.lblTextEmail.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtTestEmail
            // 
            this.txtTestEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTestEmail.Location = new System.Drawing.Point(288, 258);
            this.txtTestEmail.Margin = new System.Windows.Forms.Padding(2);
            this.txtTestEmail.Name = "txtTestEmail";
            this.txtTestEmail.Size = new System.Drawing.Size(216, 20);
            this.txtTestEmail.TabIndex = 2;
            this.txtTestEmail.TextChanged += new System.EventHandler(this.Text_Changed);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(9, 320);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(91, 19);
            this.label10.TabIndex = 1;
            this.label10.Text = "Netwerkshares";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mappings
            // 
            this.mappings.Location = new System.Drawing.Point(116, 320);
            this.mappings.Name = "listBoxControl1";
            this.mappings.Size = new System.Drawing.Size(191, 95);
            this.mappings.TabIndex = 9;
            // 
            // addMap
            // 
            this.addMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.addMap.Location = new System.Drawing.Point(325, 320);
            this.addMap.Margin = new System.Windows.Forms.Padding(2);
            this.addMap.Name = "addMap";
            this.addMap.Size = new System.Drawing.Size(76, 23);
            this.addMap.TabIndex = 3;
            this.addMap.Text = "Toevoegen";
            this.addMap.UseVisualStyleBackColor = true;
            // 
            // removeMap
            // 
            this.removeMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.removeMap.Location = new System.Drawing.Point(325, 347);
            this.removeMap.Margin = new System.Windows.Forms.Padding(2);
            this.removeMap.Name = "removeMap";
            this.removeMap.Size = new System.Drawing.Size(76, 23);
            this.removeMap.TabIndex = 3;
            this.removeMap.Text = "verwijderen";
            this.removeMap.UseVisualStyleBackColor = true;
            // 
            // ServiceConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 431);
            this.Controls.Add(this.mappings);
            this.Controls.Add(this.chkPractice);
            this.Controls.Add(this.cboEnvironment);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtTasks);
            this.Controls.Add(this.browse);
            this.Controls.Add(this.Save);
            this.Controls.Add(this.addMap);
            this.Controls.Add(this.removeMap);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.txtConfig);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtTestEmail);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.lblTextEmail);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txtArchive);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtFiles);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtBerichten);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtConnection);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ServiceConfigForm";
            this.Text = "2Serve instellingen";
            ((System.ComponentModel.ISupportInitialize)(this.txtTasks.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mappings)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
