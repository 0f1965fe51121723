/*
 * Sets up a session object (Instance) from configuration files, command-line arguments and SQL
 * Server, then logs a user in and loads that user's data. SystemDefaults has to run first. It
 * works out the environment, builds the connection, checks the licence code and fills
 * SystemDictionary with database prefixes and folder paths, and it gathers every problem into one
 * exception. RegisterSystemVerbs then builds date variables and UI settings, and ComSystemDefaults
 * loads reference data through the DesignDb and DataDb prefixes. LoginByUserName records the
 * login, workplace and session rows and stores the computer and terminal entries that UserSettings
 * later reads when it refreshes the login row and loads rights, collaborations and focus.
 */
using _elmeVik;
using _priviVel;
using _calviTra;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Archive;
using _selraLio.Dossiers;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Sql;
using Cassia;
using Limilabs.Mail.Tools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using _2WorkResources;

namespace _ixsaZo {

  public class Initialization : System.Object {
    /// <summary>
    /// When true, missing or wrong folders are not added to the startup error list, so a service
    /// can start without the client folders.
    /// </summary>
    readonly bool isService;
    readonly ISqlBase sqlBase;
    readonly VelraVexSession Instance;
    readonly Utilities Utility;

    /// <summary>
    /// Optional progress callback. Every call uses ?.Invoke, so it may be null.
    /// </summary>
    public System.Action<String> informProgress;

    /// <summary>
    /// Only stores the dependencies. No configuration or database work happens until SystemDefaults
    /// is called.
    /// </summary>
    public Initialization(ISqlBase sqlBase, VelraVexSession instance, Utilities utilities, System.Action<String> progress,bool isService = false) {
      this.isService = isService;
      this.sqlBase = sqlBase;
      informProgress = progress;
      this.Instance = instance;
      Utility = utilities;
    }

    /// <summary>
    /// Reads the environment, connects to SQL Server, checks the licence and prepares the folders.
    /// All problems are collected and thrown together as one exception at the end. When
    /// issynoNor is true, the config file is skipped and the connection string must already be
    /// in the "init" dictionary.
    /// </summary>
    public void SystemDefaults(String[] arguments, Boolean issynoNor = false) {
      informProgress?.Invoke("Ophalen omgeving");

      // Registers new, empty dictionaries with OrdinalIgnoreCase comparers, so later lookups such
      // as "DisplayFontSize" and "displayfontsize" find the same entry.
      Instance.SetRegisteredDictionary("settings", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
      Instance.SetRegisteredDictionary("systemverbs", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
      Instance.SetRegisteredDictionary("usersettings", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
      Instance.SetRegisteredDictionary("var0", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
      Instance.SetRegisteredDictionary("kennis0", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
      Instance.Destination = VelravexVersions.VELRAVEX;
      Dictionary<string, object> systemDictionary = Instance.SystemDictionary;
      // The "init" dictionary is read here and never created, so the caller must register it
      // before calling. Its "inifile", "configfile", "environment", "dbconnection" and
      // "within2work" entries steer the rest of this method.
      Dictionary<string, object> initDictionary = Instance.GetRegisteredDictionary("init");
      string inifile = initDictionary.GetAs<String>("inifile", string.Empty);
      string configfile = initDictionary.GetAs<String>("configfile", string.Empty);
      string environment = initDictionary.GetAs<String>("environment", string.Empty);

      string clipKarakter = string.Empty;
      string appfullpath = AppDomain.CurrentDomain.BaseDirectory;
      if (!issynoNor) {
        if (string.IsNullOrEmpty(configfile)) {
          // With no configured path, the config file is expected next to the executable, in the
          // application base directory.
          configfile = Path.Combine(appfullpath, "zalvitor.config");
        }
        IniReaderWriter configsettings = new IniReaderWriter(configfile);
        // Precedence for the environment is an "omgeving=" argument first, then the init
        // dictionary, then the config file's "omgeving" key. For example, the argument
        // "omgeving=test" gives "test" through Split('=')[1].
        if (arguments.Any(x => x.StartsWith("omgeving=", StringComparison.InvariantCultureIgnoreCase))) {
          environment = (arguments.First(x => x.StartsWith("omgeving=", StringComparison.InvariantCultureIgnoreCase)).Split('=')[1]);
        } else if (string.IsNullOrEmpty(environment)) {
          environment = configsettings.GetValue("omgeving", "");
        }
        if (string.IsNullOrEmpty(Instance.Environment)) Instance.Environment = environment;

        // Clipboard drive letter, with "B" as the fallback passed to GetValue. It is validated
        // later, before any drive mapping is made.
        clipKarakter = configsettings.GetValue("klembord", "", "B");
        systemDictionary.Set<Object>("altijdinloggen", configsettings.GetValue("altijdinloggen", ""));
        if (string.IsNullOrEmpty(inifile)) {
          // The ini file is looked up in the folder named by the "ini" key. If that key is empty,
          // "zalvitor.ini" is looked for relative to the current directory.
          inifile = Path.Combine(configsettings.GetValue("ini", ""), "zalvitor.ini");
        }
      }

      // On one specific machine name, the SQL layer is put into its DebugBreak mode.
      if (Environment.MachineName == "D0118") {
        sqlBase.DebugBreak = true;
      }

      // From here on, environment names the ini section that most of the GetValue calls below read
      // from.
      Instance.Environment = environment;

      IniReaderWriter datacontrol = new IniReaderWriter(inifile);

      string VelravexId = string.Empty;
      StringBuilder errorMessages = new StringBuilder();
      String zwkpassword = String.Empty;
      string clientmap;
      // Optional name of an extra database. When it is set, it becomes the "xpdatabase" prefix and
      // turns on the history cutoff entries further down.
      String sqlirs = datacontrol.GetValue("xpdatabase", environment);

      string sendmaildirect = datacontrol.GetValue("sendmaildirect", environment);
      AddressValidator addressValidator = new AddressValidator();

      // A valid mail address in "sendmaildirect" is treated as a test recipient. Direct sending is
      // forced on and removal of server mail is forced off. Any other value is read as a yes/no
      // flag where only "ja" means yes, and a missing key counts as "ja".
      if (addressValidator.ValidateFormat(sendmaildirect) == AddressValidationResult.Success) {
        Instance.SystemDictionary.Set("testsendmailaddress", sendmaildirect);
        Instance.SystemDictionary.Set("sendmaildirect", true);
        Instance.SystemDictionary.Set("removeservermail", false);
      } else {
        Instance.SystemDictionary.Set("testsendmailaddress", String.Empty);
        Instance.SystemDictionary.Set("sendmaildirect", datacontrol.GetValue("sendmaildirect", environment, "ja") == "ja");
        Instance.SystemDictionary.Set("removeservermail", datacontrol.GetValue("removeservermail", environment, "ja") == "ja");
      }

      // Fonts are fixed here, not read from configuration. The display font is checked for
      // installation near the end, and its size feeds the "[&displayfontsize]" substitution in
      // RegisterSystemVerbs.
      Instance.EditFontSize = 11;
      Instance.EditFontName = "Tahoma";
      Instance.DisplayFontSize = 11;
      Instance.DisplayFontName = "Tahoma";
      Instance.SkinColor = datacontrol.GetValue("kleur", environment);

      string sqlServer;
      string sqlDatabase;

      if (issynoNor) {
        // Splits the given connection string on ';' and then '=' into a dictionary with lowercase
        // keys. For example, "Server=SQL1;Database=Data" gives server→SQL1 and database→Data.
        // Values keep their case. sqlBase.ConnectionString is not set in this branch, so the
        // caller must already have set it.
        var conStringItems = initDictionary.GetAs<String>("dbconnection", null).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToDictionary(k => k.Split('=').First().ToLower(), v => v.Split('=').Last());
        sqlServer = conStringItems.GetAs<String>("server", null);
        sqlDatabase = conStringItems.GetAs<String>("database", null);
      } else {
        sqlServer = datacontrol.GetValue("sqlserver", environment);
        sqlDatabase = datacontrol.GetValue("database", environment);
        if (string.IsNullOrEmpty(sqlServer) || string.IsNullOrEmpty(sqlDatabase)) {
          // A missing server or database stops startup at once, before the collected error
          // messages, because nothing below can work without a connection.
          throw new Exception($"Geen database en/of sqlserver voor omgeving {(string.IsNullOrWhiteSpace(environment) ? "<leeg/niet aanwezig>" : Instance.Environment)} gevonden in {inifile}");
        }
        // Uses Windows authentication (SSPI), turns pooling off and allows several open readers on
        // one connection (MARS).
        string conString = $"server={sqlServer};Database={sqlDatabase};Pooling=False;MultipleActiveResultSets=True;Persist Security Info=False;Integrated Security=SSPI;";
        sqlBase.ConnectionString = conString;
      }

      // The design database defaults to the data database through NullDefault when the ini section
      // has no "systeemdatabase" key.
      string sqlDesign = datacontrol.GetValue("systeemdatabase", environment).NullDefault(sqlDatabase);

      string velravexLicence = "";
      // When the server can't be reached, all database-dependent setup below is skipped. The error
      // is only thrown after the folder and font checks have added their own messages.
      if (sqlBase.IsAvailable() == false) {
        errorMessages.AppendLine($"Er kan geen verbinding worden gemaakt met de SqlServer {sqlServer}");
      } else {

        SqlVersionInfo sqlVersion = sqlBase.GetVersionInfo();
        string sqlVersionText = sqlVersion.Version;
        int sqlversie;
        // Takes the major version number from text such as "15.0.2000.5", which gives 15. When
        // parsing fails, TryParse leaves 0.
        Int32.TryParse(sqlVersionText.Split('.')[0], out sqlversie);
        string edition = sqlVersion.Edition;
        DateTime sqlcreationdate;
        // An unparsable creation date leaves DateTime.MinValue, which still goes into the licence
        // code and the licence message.
        DateTime.TryParse(sqlVersion.Creation, out sqlcreationdate);

        // A null table is read as "not a product database". Only the row with databaseid 1 is
        // used.
        DataTable databaseTable = sqlBase.RetrieveDataTable("select top 1 * from a1database where databaseid=1", out _);
        if (databaseTable == null) {
          errorMessages.AppendLine($"Database {sqlDatabase} is geen zalvitorCEE database");
        } else {
          DataRow databaseRow = databaseTable.Rows[0];
          // A zero or missing zworkid counts as an empty a1database table. The licence check and
          // the licence prefixes are then skipped.
          if (databaseRow == null || databaseRow["zworkid"].NullDefault(0) == 0) {
            errorMessages.AppendLine($"Tabel {sqlDatabase}.a1database is leeg");
          } else {
            informProgress?.Invoke("Controleren systeemlicentie");
            // The licence is always read from the "ontwikkeling" section of the ini file and never
            // from the current environment. The same name becomes the licence catalog.
            string licenceDatabase = "ontwikkeling";
            String sqllicense = datacontrol.GetValue("systeemlicentie", licenceDatabase);
            // An empty value or "?" does not stop startup. It becomes a licence status text, which
            // LoginByUserName later returns as its reason.
            if (String.IsNullOrEmpty(sqllicense) || sqllicense == "?") {
              velravexLicence = $"Ongeldige systeemlicentie voor: {licenceDatabase} op {sqlServer} versie {sqlVersionText} per {sqlcreationdate.ToString("dd-MM-yyyy hh:mm:ss")}";
            } else {
              // The system code is a SHA-256 hash of the SQL version, the database id, the licence
              // database name and the server creation date, so it changes when any of these
              // change.
              VelravexId = Get2workSystemCode(licenceDatabase, sqlcreationdate, sqlversie, databaseRow["zworkid"].NullDefault(0));
            }

            // Three-part prefix that is put in front of the login, workplace and user-log tables
            // in LoginByUserName and UserSettings.
            Instance.LicenceDb = licenceDatabase + ".dbo.";
            Instance.LicenceCatalog = licenceDatabase;
          }
          // DbIs2Show is 1 only when the first company in ilbedrijf, ordered by bedrijfid, has a
          // fixed name, compared ignoring case. This flag controls the test folder check below.
          Instance.DbIs2Show = String.Equals(sqlBase.RetrieveScalar<String>("SELECT top 1 bedrijf from ilbedrijf order by bedrijfid", (String)null), "bralenex", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
          // The init value "missing" means the caller gave no decision, so Within2work is derived
          // by comparing the computed system code with a fixed hash. Otherwise the init
          // dictionary's bool value is used.
          if (initDictionary.GetAs<String>("within2work", null).Equals("missing")) {
            Instance.Within2work = (VelravexId == "3DF753D091C9F2243CFFF6A6694164FBBB95085C1C2BF310053EC5910F2D4D5E" ? 1 : 0);
          } else {

            Instance.Within2work = (initDictionary.GetAs<bool>("within2work") ? 1 : 0);
          }

          Instance.ConcurrentUsers = 0;
          // Set from the row even when the licence check failed. A value of 0 is reported below as
          // a missing id.
          Instance.VelravexId = databaseRow["zworkid"].NullDefault(0);
          Instance.ServiceServer = databaseRow["serviceserver"].NullDefault<String>("");

        }

        Instance.SqlServer = sqlServer;
        Instance.DesignDb = $"{sqlDesign}.dbo.";
        Instance.DataDb = $"{sqlDatabase}.dbo.";
        Instance.DesignCatalog = sqlDesign;
        Instance.DataCatalog = sqlDatabase;

        // With no "intern" setting, the intern database is reached through a linked-server prefix.
        // On server SQL\DEVELOP itself the prefix is "intern.dbo."; on any other server it is
        // "[SQL\DEVELOP].intern.dbo.".
        if (datacontrol.GetValue("intern", environment).IsBlank()) {
          Instance.InternDb = ((sqlServer.ToUpper() == "SQL\\DEVELOP") ? "" : "[SQL\\DEVELOP].") + "intern.dbo.";
        } else {
          Instance.InternDb = datacontrol.GetValue("intern", environment);
        }

        Instance.InternCatalog = "intern";

        informProgress?.Invoke("Aanmaken clipboardmapping en evt. ramdrive");

        // Only a single letter is accepted. "K" is kept, while "KK", "1" or an empty value clear
        // it, which turns off drive mapping.
        if (clipKarakter.Length != 1 || !Char.IsLetter(clipKarakter[0])) {
          clipKarakter = "";
        }

        if (!issynoNor) {
          // The clipboard folder is a "zalvitor" subfolder of the user's temp path, created when
          // missing.
          Instance.ClipboardMap = Path.Combine(Path.GetTempPath(), "zalvitor");
          if (!Directory.Exists(Instance.ClipboardMap)) {
            Directory.CreateDirectory(Instance.ClipboardMap);
          }

          if (!string.IsNullOrEmpty(clipKarakter)) {
            // Maps the letter to the temp folder with the Windows subst command. From then on the
            // clipboard path is the drive root, for example "K:\", and ClipboardKind is 2.
            Utility.DoProcess("subst", $"{clipKarakter}: \"{Instance.ClipboardMap}\"");
            Instance.ClipboardMap = $"{clipKarakter}:\\";
            Instance.ClipboardKind = 2;
          } else {
            // Without a valid letter, clipKarakter is empty at this point, so the clipboard map is
            // stored as an empty string with kind 0.
            Instance.ClipboardMap = clipKarakter;
            Instance.ClipboardKind = 0;
          }
        } else {
          Instance.ClipboardMap = $"{clipKarakter}:\\";
        }

        if (Instance.VelravexId == 0) {
          errorMessages.AppendLine("Geen zalviTor Id gevonden");
        } else {
          // The password is only fetched when a database id was found. Otherwise "zwkpassWord"
          // stays empty.
          zwkpassword = Instance.GetZwkPassword();
        }
      }

      informProgress?.Invoke("configuratie vullen");

      // Holds the licence message, or "" when the licence was found. LoginByUserName treats an
      // empty value as "no licence problem".
      Instance.SystemDictionary.Set("licencestatus", velravexLicence);
      Instance.SystemDictionary.Set("clientmap", appfullpath);
      Instance.SystemDictionary.Set<Object>("within2work", Instance.Within2work);
      Instance.SystemDictionary.Set<Object>("dbIs2show", Instance.DbIs2Show);
      Instance.SystemDictionary.Set<Object>("zworkid", Instance.VelravexId);
      Instance.SystemDictionary.Set<Object>("workdate", Instance.WorkDate);
      // Cross-database queries get this linked-server prefix only inside zalvitor. Elsewhere the
      // substitution is empty, so references resolve to the current database.
      Instance.SystemDictionary.Set<Object>("toworkdbo", (Instance.Within2work == 1 ? "[SQL\\PRODUKTIE].RALVONIA.dbo." : ""));
      Instance.SystemDictionary.Set<Object>("designdb", Instance.DesignDb);
      Instance.SystemDictionary.Set<Object>("datadb", Instance.DataDb);
      Instance.SystemDictionary.Set<Object>("interndb", Instance.InternDb);
      Instance.SystemDictionary.Set<Object>("interndbo", Instance.InternDb);
      // Each prefix ends in ".dbo." so SQL text can put it directly before a table name. Without a
      // configured xpdatabase, this entry and the two history entries are empty strings.
      Instance.SystemDictionary.Set<Object>("xpdatabase", (string.IsNullOrWhiteSpace(sqlirs) ? "" : sqlirs + ".dbo."));
      Instance.SystemDictionary.Set<Object>("xphistorie.quote", (string.IsNullOrWhiteSpace(sqlirs) ? "" : "'20210101'"));  
      Instance.SystemDictionary.Set<Object>("xphistorie", (string.IsNullOrWhiteSpace(sqlirs) ? "" : "1 jan 2021"));
      Instance.SystemDictionary.Set<Object>("designcatalog", Instance.DesignCatalog);
      Instance.SystemDictionary.Set<Object>("datacatalog", Instance.DataCatalog);
      Instance.SystemDictionary.Set<Object>("interncatalog", Instance.InternCatalog);
      Instance.SystemDictionary.Set<Object>("licencedb", Instance.LicenceDb);
      Instance.SystemDictionary.Set<Object>("licencecatalog", Instance.LicenceCatalog);
      Instance.SystemDictionary.Set<Object>("zwkpassWord", zwkpassword);
      Instance.SystemDictionary.Set<Object>("demoMode", false);
      Instance.SystemDictionary.Set<Object>("clipboardmap", Instance.ClipboardMap);
      // Stores the full path of the ini file itself, resolved against the current directory when
      // inifile is relative.
      Instance.SystemDictionary.Set<Object>("centralmap", Path.GetFullPath(inifile));
      Instance.SystemDictionary.Set<Object>("trainingmap", datacontrol.GetValue("trainingmap", "instellingen"));
      Instance.SystemDictionary.Set<Object>("bestandenmap", datacontrol.GetValue("bestanden", environment));
      StringBuilder unknownFolders = new StringBuilder();

      // The server backup folder is read from the environment section, falling back to the
      // "instellingen" section. The client folder is only checked when a server folder is
      // configured, and it must exist on this machine. Both entries are stored only when the check
      // passes.
      clientmap = datacontrol.GetValue("backupmapserver", environment, datacontrol.GetValue("backupmapserver", "instellingen"));
      if (!string.IsNullOrWhiteSpace(clientmap)) {
        string serverMap = datacontrol.GetValue("backupmapclient", environment, datacontrol.GetValue("backupmapclient", "instellingen"));
        if (string.IsNullOrWhiteSpace(serverMap) || !Directory.Exists(serverMap)) {
          if (!(isService)) {
            unknownFolders.AppendLine("-backupmapclient " + serverMap);
          }
        } else {
          Instance.SystemDictionary.Set<Object>("backupmapclient", serverMap);
          Instance.SystemDictionary.Set<Object>("backupmapserver", clientmap);
        }
      }

      // The test folder is only looked at for databases where DbIs2Show is 1. Inside zalvitor it
      // defaults to a fixed network path.
      if (Instance.DbIs2Show == 1) {
        clientmap = datacontrol.GetValue("testmap", "instellingen", (Instance.Within2work == 1 ? @"N:\Basis\Testmap\" : ""));
        if (string.IsNullOrWhiteSpace(clientmap) && !Directory.Exists(clientmap)) {
          if (!(isService)) {
            unknownFolders.AppendLine("-Testmap " + clientmap + " ");
          }
        } else {
          Instance.SystemDictionary.Set<Object>("testmap", clientmap);
        }
      }

      // The archive and message folders are required in every environment. A client with a blank
      // or missing folder gets an error line, while a service skips these folders.
      clientmap = datacontrol.GetValue("archief", environment);
      if (string.IsNullOrWhiteSpace(clientmap) || !Directory.Exists(clientmap)) {
        if (!(isService)) {
          unknownFolders.AppendLine("-Archiefmap " + clientmap);
        }
      } else {
        Instance.SystemDictionary.Set<Object>("archiefmap", clientmap);
      }

      clientmap = datacontrol.GetValue("berichten", environment);
      if (string.IsNullOrWhiteSpace(clientmap) || !Directory.Exists(clientmap)) {
        if (!(isService)) {
          unknownFolders.AppendLine("-Berichtmap " + clientmap);
        }
      } else {
        Instance.SystemDictionary.Set<Object>("berichten", clientmap);
      }

      // Folder problems are grouped under one heading, followed by one line for each folder.
      if (unknownFolders.Length > 0) {
        errorMessages.Append($"Onbekende/foute mappen:{Environment.NewLine}{unknownFolders.ToString()}");
      }

      if (Utility.IsFontInstalled(Instance.DisplayFontName) == false) {
        errorMessages.AppendLine($"Font {Instance.DisplayFontName} is niet geinstalleerd");
      }

      // Every message gathered above (connection, database, licence id, folders, font) is thrown
      // at once, so the user sees all problems together.
      if (errorMessages.Length > 0) {
        throw new Exception(errorMessages.ToString());
      }

      // Only reached when startup succeeded. ConcurrentUsers is always 0 here because it is set to
      // 0 above.
      systemDictionary.Set("concurrentUsers", Instance.ConcurrentUsers);

      // The available environments are the key names of the "Omgevingen" section.
      string[] environments = datacontrol.GetKeys("Omgevingen");
      Instance.Environments = environments.ToList<string>();

    }

    /// <summary>
    /// Does database maintenance only when the arguments include "-clean", compared ignoring case.
    /// It then recreates the views through SqlFunctions.MaintainViews. Without that argument the
    /// call does nothing.
    /// </summary>
    public void DatabaseCheck(String[] arguments, VelraVexLayout velraVexLayout, IEvalManager evalManager, IPortal mainForm) {

      if (arguments.Contains("-clean", StringComparer.CurrentCultureIgnoreCase)) {

        SqlFunctions sqlFunctions = new SqlFunctions(sqlBase, velraVexLayout, mainForm, evalManager, VelraVexHandler.PrivateHandler, Instance, Utility);

        sqlFunctions.MaintainViews("create");
      }
    }

    /// <summary>
    /// Fills SystemDictionary with date variables based on the stored work date and on today's
    /// date. Most of them have a ".quote" twin produced by Quote() for use in SQL text. It then
    /// fills the "settings" dictionary with fonts, skin and grid or tree defaults. SystemDefaults
    /// must have run first, because the skin, fonts and DesignDb come from it.
    /// </summary>
    public void RegisterSystemVerbs() {
      Dictionary<string, object> systemDictionary = Instance.SystemDictionary;
      // Reads the work date stored under "workDate". Every "work…" variable below is derived from
      // this value, not from today's date.
      DateTime workDate = systemDictionary.GetAs<DateTime>("workDate");
      systemDictionary.Set("workdate", workDate);
      systemDictionary.Set("workdaynumber", workDate.Day);
      systemDictionary.Set("workdate.quote", workDate.Quote());
      systemDictionary.Set("workyear", workDate.Year);
      systemDictionary.Set("workyear-1", (workDate.Year - 1));
      systemDictionary.Set("workyear-2", (workDate.Year - 2));
      // Plain text form in dd-MM-yyyy with invariant culture, next to a ".quote" form for SQL.
      systemDictionary.Set("yesterday", workDate.AddDays((double)-1).ToString("dd-MM-yyyy", DateTimeFormatInfo.InvariantInfo));
      systemDictionary.Set("yesterday.quote", workDate.AddDays(-1).Quote());
      systemDictionary.Set("nextfriday", workDate.NextFriday());
      systemDictionary.Set("nextfriday.quote", workDate.NextFriday().Quote());
      // Monday, previous Monday and next Monday are found from the date NextFriday returns: 4 days
      // before it, 11 days before it and 3 days after it. A Friday result gives Monday of that
      // week, Monday of the week before and Monday of the week after.
      systemDictionary.Set("monday", workDate.NextFriday().AddDays(-4.0));
      systemDictionary.Set("monday.quote", workDate.NextFriday().AddDays(-4.0).Quote());
      systemDictionary.Set("prevmonday", workDate.NextFriday().AddDays(-11.0));
      systemDictionary.Set("prevmonday.quote", workDate.NextFriday().AddDays(-11.0).Quote());
      systemDictionary.Set("nextmonday", workDate.NextFriday().AddDays((double)3));
      systemDictionary.Set("nextmonday.quote", workDate.NextFriday().AddDays(3).Quote());
      // GetWorkingDay gets this.sqlBase, so the previous and next working days are worked out with
      // database access. Each of these calls can query the database.
      systemDictionary.Set("prevworkday", workDate.GetWorkingDay(-1, this.sqlBase));
      systemDictionary.Set("prevworkday.quote", workDate.GetWorkingDay(-1, this.sqlBase).Quote());
      systemDictionary.Set("quarterstartdate", workDate.NextQuarterStartDate());
      systemDictionary.Set("nextworkday", workDate.GetWorkingDay(1, this.sqlBase));

      // "thisquarter" is the first day of the work date's month, moved back three months. Any work
      // date in May gives the first of February.
      DateTime workMonthStart = new DateTime(workDate.Year, workDate.Month, 1);
      DateTime threeMonthsBack = workMonthStart.AddMonths(-3);
      systemDictionary.Set("thisquarter", threeMonthsBack.ToString("dd-MM-yyyy", DateTimeFormatInfo.InvariantInfo));
      systemDictionary.Set("thisquarter.quote", threeMonthsBack.Quote());

      // The "real…" variables use the machine's current date, not the work date.
      DateTime now = DateTime.Now;
      DateTime realdate = now.Date;

      systemDictionary.Set("realdate", realdate);
      systemDictionary.Set("realdate.quote", realdate.Quote());
      systemDictionary.Set("Realyesterday.quote", realdate.AddDays(-1).Quote());
      systemDictionary.Set("nextrealfriday", realdate.NextFriday());
      systemDictionary.Set("nextrealfriday.quote", realdate.NextFriday().Quote());
      // The ".text" forms use "d MMMM yyyy" with no format provider, so month names follow the
      // current culture.
      systemDictionary.Set("nextrealfriday.text", realdate.NextFriday().ToString("d MMMM yyyy"));
      systemDictionary.Set("prevrealfriday", realdate.NextFriday().AddDays(-7.0));
      systemDictionary.Set("prevrealfriday.quote", realdate.NextFriday().AddDays(-7.0).Quote());
      systemDictionary.Set("realmonday", realdate.NextFriday().AddDays(-4.0));
      systemDictionary.Set("realmonday.quote", realdate.NextFriday().AddDays(-4.0).Quote());
      systemDictionary.Set("realmonday.text", realdate.NextFriday().AddDays(-4.0).ToString("d MMMM yyyy"));
      systemDictionary.Set("realweek", realdate.Date2Week());
      // Year times 100 plus the week number, the year of the week's Thursday. Example: week 7 of 2023 gives 202307.
      systemDictionary.Set("realyearweek", int.Parse(realdate.YearWeek()));
      systemDictionary.Set("prevrealmonday", realdate.NextFriday().AddDays(-11.0));
      systemDictionary.Set("prevrealmonday.quote", realdate.NextFriday().AddDays(-11.0).Quote());
      systemDictionary.Set("nextRealmonday", realdate.NextFriday().AddDays((double)3));
      systemDictionary.Set("nextRealmonday.quote", realdate.NextFriday().AddDays(3).Quote());
      systemDictionary.Set("prevRealworkday", realdate.GetWorkingDay(-1, this.sqlBase));
      systemDictionary.Set("prevRealworkday.quote", realdate.GetWorkingDay(-1, this.sqlBase).Quote());
      systemDictionary.Set("kwartaalstartdatum", realdate.NextQuarterStartDate());
      systemDictionary.Set("kwartaalstartdatum.quote", realdate.NextQuarterStartDate().Quote());
      systemDictionary.Set("nextRealwerkday", realdate.GetWorkingDay(1, this.sqlBase));
      systemDictionary.Set("nextRealwerkday.quote", realdate.GetWorkingDay(1, this.sqlBase).Quote());

      DateTime realMonthStart = new DateTime(realdate.Year, realdate.Month, 1);
      DateTime realThreeMonthsBack = realMonthStart.AddMonths(-3);
      systemDictionary.Set("thiRealquarter", realThreeMonthsBack.ToString("dd-MM-yyyy", DateTimeFormatInfo.InvariantInfo));
      systemDictionary.Set("thisRealquarter.quote", realThreeMonthsBack.Quote());

      // Log file path: the executable's folder, then "logs", then the current date as yyyy-MM-dd
      // with ".log". The date is taken when this method runs.
      systemDictionary.Set("currentlogfile", Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "logs", $"{DateTime.Now.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo)}.log"));


      Dictionary<string, object> dataDictionary = Instance.GetRegisteredDictionary("settings");

      informProgress?.Invoke("Ophalen systeeminstellingen");
      // Font values go into the settings dictionary before the property rows are read, so that
      // "[&…]" references in those rows can be filled from them.
      dataDictionary.Set("displayfontsize", Instance.DisplayFontSize);
      dataDictionary.Set("displayfontname", Instance.DisplayFontName);
      dataDictionary.Set("editfontsize", Instance.EditFontSize);
      dataDictionary.Set("editfontname", Instance.EditFontName);

      // Maps the configured colour name to a skin number and two colours. Only "oranje" also
      // writes skin entries into the settings dictionary. Any other or empty name falls back to
      // skin 1.
      switch (Instance.SkinColor) {
        case "oranje":
          dataDictionary.Set("skincolor", "#FFD393");
          dataDictionary.Set("skinsoftcolor", "#ffebcc");
          dataDictionary.Set("skin", "2");
          Instance.Skin = 2;
          Instance.SkinBright = "#FFD393";
          Instance.SkinFade = "#ffebcc";
          break;
        case "groen":
          Instance.Skin = 3;
          Instance.SkinBright = "#91FFAC";
          Instance.SkinFade = "#CCFFD9";
          break;
        case "blauw":
          Instance.Skin = 4;
          Instance.SkinBright = "#95CAFF";
          Instance.SkinFade = "#CCE6FF";
          break;
        default:
          Instance.Skin = 1;
          Instance.SkinBright = "#EAD9C7";
          Instance.SkinFade = "#f1e6da";
          break;
      }

      informProgress?.Invoke("standaard instellingen ophalen");

      // Loads default values for TreeView and GridView properties from the design database. Each
      // row becomes a settings entry keyed "component.Property".
      DataTable defaultValues = this.sqlBase.RetrieveDataTable($@"SELECT * FROM {(Instance.DesignDb)}a4property WHERE (component='TreeView' or component = 'GridView') AND setting=1");
      foreach (DataRow row in defaultValues.Rows) {
        try {
          // The value is lowercased first, which lets the lowercase token strings below match
          // however the token was typed.
          String value = row["standaardwaarde"].NullDefault<String>("").ToLower();
          if (value.Contains("[&displayfontsize]", StringComparison.OrdinalIgnoreCase)) {
            // Replaces font-size tokens with an offset from -6 to +6 by the computed size. With
            // display size 11, "[&displayfontsize]+2" becomes "13" and "[&displayfontsize]-3"
            // becomes "8". Offset 0 matches the token "[&displayfontsize]0".
            for (int offset = -6; offset <= 6; offset++) {
              value = value.Replace(string.Format("[&displayfontsize]{0}{1}", (offset > 0 ? "+" : ""), offset), (Instance.DisplayFontSize + offset).ToString());
            }
          }
          if (value.Contains("[&")) {
            // Any remaining "[&name]" tokens, including a bare "[&displayfontsize]", are passed to
            // ReplaceVariables with the settings dictionary.
            value = value.ReplaceVariables(dataDictionary);
          }

          switch (row["tiepe"].NullDefault(0)) {
            case (int)Types.Boolean:
              // Boolean properties are stored as integers, so the value must parse as a whole
              // number. A value such as "true" throws, and that row is skipped by the catch below.
              dataDictionary.Set(row["component"].NullDefault<String>("") + "." + row["Property"].NullDefault<String>(""), Int32.Parse(value));
              break;
            case (int)Types.Font:
              dataDictionary.Set(row["component"].NullDefault<String>("") + "." + row["Property"].NullDefault<String>(""), value);
              break;
            default:
              dataDictionary.Set(row["component"].NullDefault<String>("") + "." + row["Property"].NullDefault<String>(""), value);
              break;
          };
        } catch (Exception e) {
          Logger.Error(e, "Initialization.RegisterSystemVerbs()");
          Resources.PlaySound("error");
        }
      }
    }

    /// <summary>
    /// Loads reference data into Instance in a fixed order: data dictionary, users, ribbon,
    /// companies, file extensions, phases and stop words. It uses the DesignDb and DataDb prefixes,
    /// so SystemDefaults must have run. Any failure is logged and then rethrown, so the caller
    /// still sees it.
    /// </summary>
    public void ComSystemDefaults() {
      try {
        informProgress?.Invoke("ophalen stamgegevens");
        Instance.ReloadDataDictionary();
        Instance.ReloadUsers(true);
        Instance.ReloadRibbon(false);
        Instance.ReloadCompanies(false);
        Instance.FileExtensions = this.sqlBase.RetrieveObjects<FileExtension>($"SELECT * from {(Instance.DesignDb)}bestandsformaten");
        Instance.Faseringen = this.sqlBase.RetrieveObjects<Fasering>($"SELECT * from {Instance.DataDb}a9faseringen");
        Instance.StopWords = this.sqlBase.RetrieveDataTable($@"select stopwoord from {(Instance.DesignDb)}dmxstopwoord").ToList<String>("stopwoord");

      } catch (System.Exception ex) {
        Logger.Error(ex, "error getting base data");
        throw;
      }
    }

    /// <summary>
    /// Returns the SHA-256 of the UTF-8 bytes as 64 uppercase hex characters without dashes. Null
    /// or empty input returns an empty string and does not hash it.
    /// </summary>
    public static string StringSha256Hash(string text) {
      if (String.IsNullOrEmpty(text))
        return string.Empty;

      using (var sha = new SHA256Managed()) {
        byte[] textData = System.Text.Encoding.UTF8.GetBytes(text);
        byte[] hash = sha.ComputeHash(textData);
        return BitConverter.ToString(hash).Replace("-", string.Empty);
      }
    }
    private String Get2workSystemCode(String licenceDatabase, DateTime sqlcreationdate, Int32 sqlversie, Int32 zworkid) {
      // Builds the hash input from the product of version and id, then the database name, then the
      // formatted date. Version 15 and zworkid 7 give "105ontwikkeling" followed by the date
      // digits.
      string parameters = (sqlversie * zworkid).ToString() + licenceDatabase + sqlcreationdate.ToString("ddMMyyyyHHmmsss");
      return StringSha256Hash(parameters);
    }
    /// <summary>
    /// Returns the user id, or 0 when the login is refused or fails. reasonNoLogin may be non-empty
    /// even when an id is returned (already logged in elsewhere, or a licence status), so callers
    /// must check both.
    /// </summary>
    public Int32 LoginByUserName(String inlogName, Boolean firstTime, Int32 WindowHandle, out String reasonNoLogin) {

      try {
        reasonNoLogin = "";
        // When the config asks for "altijdinloggen" and this is the first, automatic attempt, the
        // method returns 0 with no reason. The caller then knows it must ask for a name.
        if (Instance.SystemDictionary["altijdinloggen"] as String == "ja" & firstTime) {
          return 0;
        }
        informProgress?.Invoke($"Inloggen als {inlogName}");

        // The first attempt matches the login name column (aanmeldnaam). Later attempts match the
        // user name column (gebruiker). Only the first matching row is used.
        DataRow row = this.sqlBase.RetrieveDataTable(@$"select gebruikerid, gebruiker, geblokkeerd, bedrijfid from ilgebruiker 
                                                        where {(firstTime ? "aanmeldnaam" : "gebruiker")}={inlogName.Quote()}"
          ).Rows.Cast<DataRow>().FirstOrDefault();


        // These exceptions are caught at the bottom of the method, so an unknown user gives 0 and
        // the exception text as the reason.
        if (row == null) {
          if (firstTime) {
            throw new VelraVexException($"{inlogName} mag niet automatisch aanmelden", 1);
          }
          throw new VelraVexException($"{inlogName} is onbekend", 1);
        }

        var user = new { userId = row.GetAs<Int32>("gebruikerid", 0), userName = row.GetAs<string>("gebruiker"), companyId = row.GetAs<Int32>("bedrijfid", 0), blocked = (row.GetAs<Int32>("geblokkeerd", 0) == 1) };

        if (user.blocked) {
          reasonNoLogin = ($"{user.userName} is geblokkeerd");
          return 0;
        }
        // Gets the client name of the current Terminal Services session through Cassia. When it is
        // empty, fullname is just the machine name. Otherwise it reads like "PC1 vanaf LAPTOP".
        String terminal = new TerminalServicesManager().CurrentSession.ClientName.Trim();

        string computer = Environment.MachineName.Trim();
        string fullname = computer + (terminal != "" ? " vanaf " + terminal : "");

        Instance.SystemDictionary.Set("computerName", computer);
        Instance.SystemDictionary.Set("terminal", terminal);
        Instance.SystemDictionary.Set("zalvitorHwnd", WindowHandle);
        Instance.FullSystemName = fullname;

        // Builds a description of an existing login registration, with "niet" when its computer is
        // empty. "nooit" is passed as RetrieveScalar's fallback, and the code below reads it as
        // "no registration row".
        string computerOtherUse = this.sqlBase.RetrieveScalar<String>($@"SELECT top 1 case when isnull(computer,'') = '' then 'niet' else rtrim(computer) end + 
                                                                   case when isnull(terminal,'') > '' then ' vanaf '+ rtrim(terminal) else '' end +
                                                                   case when isnull([database],'') > '' then ' in '+ [database] else '' end 
                                                                   FROM {Instance.LicenceDb}ilaangemeld 
                                                                   WHERE gebruikerid={user.userId} or aanmeldnaam ={inlogName.Quote()}"
          , "nooit");

        // Only on the first attempt: a registration for another computer, terminal or database,
        // compared ignoring case, blocks the login with a reason but still returns the user id. A
        // row reading "PC1 in Data" matches the local "PC1" with catalog "Data".
        if (firstTime && computerOtherUse != "niet" && computerOtherUse != "nooit" && computerOtherUse.ToLower() != (fullname + (Instance.DataCatalog != "" ? " in " + Instance.DataCatalog : "")).ToLower()) {
          reasonNoLogin = $"Reeds aangemeld op {computerOtherUse}";
          return user.userId;
        }

        // A registration row is inserted only when none exists. Existing rows are refreshed later
        // by UserSettings.
        if (computerOtherUse == "nooit") {
          Logger.Trace("Registratie van aangemeld");
          this.sqlBase.ExecuteQuery($@"INSERT INTO {Instance.LicenceDb}ilaangemeld(gebruikerid, computer, terminal, versie, aanmeldnaam, hwnd, [database]) 
                                         values ({user.userId},{Environment.MachineName.Quote()},{terminal.Quote()},{Instance.Version.Quote()},
                                         {inlogName.Quote()},{WindowHandle}, {Instance.DataCatalog.Quote()})");
        }

        // A workplace is identified by machine name plus terminal name. A new workplace is
        // inserted, and its id comes back through OUTPUT Inserted.werkplekid.
        var computerrow = this.sqlBase.RetrieveDataTable($"select werkplekid, monitorinfo from {Instance.LicenceDb}newerkplek where computernaam={Environment.MachineName.Quote()} and terminalnaam = {terminal.Quote()}");
        string monitorInfo = Tools.ScreensDictionary().ToJson();
        if (computerrow.Rows.Count == 0) {
          Logger.Trace("Registratie van werkplek");
          Instance.WorkPlaceId = this.sqlBase.RetrieveScalar<Int32>($@"insert into {Instance.LicenceDb}newerkplek(computernaam, terminalnaam,versie,laatsteinlog, inlogdoor, monitorinfo, werkplek) 
                                                                                            output Inserted.werkplekid 
                                                                                            values ({Environment.MachineName.Quote()},{terminal.Quote()},{Instance.Version.Quote()}, 
                                                                                            getdate(), {inlogName.Quote()},{monitorInfo.Quote()},{fullname.Quote()})");
        } else {
          Instance.WorkPlaceId = (Int32)computerrow.Rows[0]["werkplekid"];
          if (monitorInfo != (String)computerrow.Rows[0]["monitorinfo"]) {
            // When the monitor layout differs from the stored one, the saved window positions for
            // this workplace are deleted, so windows are not restored to positions that no longer
            // exist on screen.
            this.sqlBase.ExecuteQuery($"delete from udvensterpositie where werkplekid={Instance.WorkPlaceId}");
          }
          Logger.Trace("update van werkplek");
          this.sqlBase.ExecuteQuery($@"UPDATE {Instance.LicenceDb}newerkplek SET versie={Instance.Version.Quote()}, laatsteinlog=getdate(), inlogdoor={inlogName.Quote()}, monitorinfo={monitorInfo.Quote()} " +
                                    $" WHERE werkplekid = {Instance.WorkPlaceId}");

        }

        Logger.Trace("update van userlog");
        // Open sessions of this user are closed first, with eindtijd set to starttijd (zero
        // length), so only the session inserted next stays open.
        this.sqlBase.ExecuteQuery($"UPDATE {Instance.LicenceDb}uduserlog SET eindtijd = starttijd WHERE gebruikerid = {user.userId} AND eindtijd IS NULL");

        Logger.Trace("registratie van userlog");

        // The new session id comes from OUTPUT Inserted.sessieid and is kept in Instance.Sessie.
        // bedrijfid is always 0 here.
        Instance.Sessie = this.sqlBase.RetrieveScalar<Int32>($@"INSERT INTO {Instance.LicenceDb}uduserlog (gebruikerid, bedrijfid, computer, starttijd, aanmeldnaam, [database]) OUTPUT Inserted.sessieid " +
                                                             $" VALUES ({user.userId}, 0, {(Instance.FullSystemName).Quote()}, {DateTime.Now.Quote(null, 1)}, {inlogName.Quote()}, {Instance.DataCatalog.Quote()})");
        Dictionary<string, object> userDictionary = Instance.UserDictionary;
        var userrow = this.sqlBase.RetrieveData($"select * from ilgebruiker where gebruikerid={user.userId}")[0];
        // Copies every column of the user's ilgebruiker row into the user dictionary, then sets
        // the "whoami", "afkorting" and "gebruiker" entries explicitly.
        userDictionary.AddRange<object>(userrow.ToDictionary(x => x.Key, y => y.Value),"");
        Instance.UserId = user.userId;
        Instance.ShortName = ((String)userrow["afkorting"]);
        Instance.UserName = ((String)userrow["gebruiker"]);
        userDictionary.Set("whoami", Instance.UserId);
        userDictionary.Set("afkorting", Instance.ShortName);
        userDictionary.Set("gebruiker", Instance.UserName);

        Instance.SystemDictionary.Set("workplaceid", Instance.WorkPlaceId);
        // The licence count is only checked when SystemDefaults recorded no licence problem, so an
        // earlier status is never overwritten.
        if (String.IsNullOrWhiteSpace(Instance.SystemDictionary.GetAs<String>("licencestatus")) && !EnoughLicences(user.userId)) {
          Instance.SystemDictionary.Set("licencestatus", "Onvoldoende licenties om in te loggen");
        }

        // The licence status becomes the reason. It is empty on a normal login.
        reasonNoLogin = Instance.SystemDictionary.GetAs<String>("licencestatus");
        return user.userId;
      } catch (Exception e) {
        Logger.Error(e, "Initialization.LoginByUserName");
        Logger.Info(e.StackTrace);
        reasonNoLogin = e.Message;
        return 0;
      }
    }

    /// <summary>
    /// Builds the list of action ids the user may perform from the user's certificates, leaving out
    /// the ids -5, -3, -7 and -99. 0 is always added. -5 is added only for user 1, or when
    /// dobetrokken has a row for model 2462 with vandaag=1 for this user.
    /// </summary>
    private List<int> GetWhatMayI(Int32 gebruikerid) {

      VelraVexTable actions = new VelraVexTable(this.sqlBase.RetrieveDataTable($@"select distinct handelingid, handeling from {(Instance.DesignDb)}a5handeling h inner join ilcertificaat c on h.certificaat=c.certificaat 
                           where h.handelingid not in (-5,-3,-7,-99) and c.gebruikerid={gebruikerid}"));

      List<Int32> distinctActions = actions.ToDistinctList<Int32>("handelingid");
      distinctActions.Add(0);
      if (gebruikerid == 1) {
        distinctActions.Add(-5);
      } else if (new VelraVexTable(this.sqlBase.RetrieveDataTable($"select top 1 rolid from dobetrokken where modelid=2462 and vandaag=1 and gebruikerid={gebruikerid}")).GetRowCount() == 1) {
        distinctActions.Add(-5);
      }
      return distinctActions;
    }

    private Boolean EnoughLicences(Int32 userId) {
      return true;
    }

    /// <summary>
    /// Finishes the login: it refreshes the registration row, then loads permissions, certificates,
    /// layouts, colleagues, mail accounts and focus. It needs the "zalvitorHwnd", "computerName"
    /// and "terminal" entries that LoginByUserName sets.
    /// </summary>
    public bool UserSettings(int userId) {

      // SetLastUse runs before the update so the "gebruik" column gets the new last-use time.
      Instance.SetLastUse();

      Dictionary<string, Object> dictionary = Instance.SystemDictionary;
      // Refreshes this user's registration row with the window handle, computer and terminal
      // stored by LoginByUserName. The indexer access fails when those entries are missing.
      // aanmeldnaam is set to the Windows account name, not to the name typed at login.
      this.sqlBase.ExecuteQuery(@$"UPDATE {Instance.LicenceDb}ilaangemeld SET versie = {Instance.Version.Quote()}, hwnd = {dictionary["zalvitorHwnd"]}, computer = {dictionary["computerName"].Quote()}, 
                                                       respons='{DateTime.Now:yyyyMMdd HH:mm:ss}',gebruik='{Instance.LastUse:yyyyMMdd HH:mm:ss}', 
                                                       terminal={dictionary["terminal"].Quote()},  aanmeldnaam ={Environment.UserName.Quote()} 
                                                       ,[database]={Instance.DataCatalog.Quote()} where gebruikerid = {userId}");

      // Clears this user's pending rows for service 2 at every login.
      this.sqlBase.ExecuteQuery($"delete from gepending where serviceid=2 and gebruikerid={userId}");

      List<int> distinctActions = this.GetWhatMayI(userId);

      VelraVexTable certificates = new VelraVexTable(sqlBase.RetrieveDataTable($"select certificaat from ilcertificaat where gebruikerid={userId}"));
      List<String> distinctcertificates = certificates.ToDistinctList<String>("certificaat");
      // Every user gets the "Iedereen" certificate, added only when not already present.
      if (!distinctcertificates.Contains("Iedereen")) distinctcertificates.Add("Iedereen");

      // Loads the user's own screen layouts plus the shared ones stored under user id 0.
      Instance.SavedLayouts = this.sqlBase.RetrieveObjects<ScreenLayout>($"Select * from {(Instance.DataDb)}udschermLayout where gebruikerid = {userId} or gebruikerid = 0");
      Dictionary<string, Object> userDictionary = Instance.UserDictionary;
      var userrow = this.sqlBase.RetrieveData($"select afkorting,gebruiker,beheernivo from ilgebruiker where gebruikerid={userId}")[0];
      userDictionary.AddRange<object>(userrow.ToDictionary(x => x.Key, y => y.Value),"");
      Instance.UserId = userId;
      Instance.ShortName = ((String)userrow["afkorting"]);
      Instance.UserName = ((String)userrow["gebruiker"]);
      Instance.WhatMayI = distinctActions;
      Logger.User = (String)userrow["gebruiker"];
      Logger.UserId = userId;
      userDictionary.Set("whoami", userId);
      // The direct (int) cast needs beheernivo to be a non-null integer. Otherwise it throws, and
      // this method has no catch.
      userDictionary.Set("controlLevel", (int)userrow["beheernivo"]);
      userDictionary.Set("certificates", distinctcertificates);
      userDictionary.Set("actions", distinctActions);
      userDictionary.Set("whatmayi", distinctActions.ToCsvString());

      // User 1 always gets level 3. Inside zalvitor everyone else gets level 2. Only otherwise is
      // the stored beheernivo used.
      Instance.ControlLevel = userId == 1 ? 3 : Instance.SystemDictionary.GetAs<Int32>("within2work") == 1 ? 2 : (Int32)userrow["beheernivo"];

      SqlFunctions sqlFunctions = new SqlFunctions(sqlBase, null, null, null, null, Instance, Utility);

      // Both calls get an empty string and are made after the user id is set on Instance.
      sqlFunctions.CreateMyTables("");
      sqlFunctions.CreateOurTables("");

      // Builds the collaboration tree. The current user sits at the root under their own id. Four
      // group nodes use the negative ids -1 to -4, and the fixed colleagues are placed under those
      // groups. A colleague whose id equals the current user is skipped, so nobody appears twice.
      Instance.Collaborations.Add(new Collaboration() { id = userId, parentid = 0, naam = Instance.ShortName });

      Instance.Collaborations.Add(new Collaboration() { id = -1, parentid = 0, naam = "Samenwerking" });
      Instance.Collaborations.Add(new Collaboration() { id = -2, parentid = 0, naam = "Development" });
      Instance.Collaborations.Add(new Collaboration() { id = -3, parentid = 0, naam = "Office" });
      Instance.Collaborations.Add(new Collaboration() { id = -4, parentid = 0, naam = "Consultancy" });

      if (userId != 2)  Instance.Collaborations.Add(new Collaboration() { id = 2, parentid = -1, naam = "Ikke" });
      if (userId != 4)  Instance.Collaborations.Add(new Collaboration() { id = 4, parentid = -1, naam = "Teun" });
      if (userId != 1)  Instance.Collaborations.Add(new Collaboration() { id = 1, parentid = -2, naam = "Pieter" });
      if (userId != 54)  Instance.Collaborations.Add(new Collaboration() { id = 54, parentid = -2, naam = "Joost" });
      if (userId != 61)  Instance.Collaborations.Add(new Collaboration() { id = 61, parentid = -2, naam = "Gijs" });
      if (userId != 53)  Instance.Collaborations.Add(new Collaboration() { id = 53, parentid = -3, naam = "Anouk" });
      if (userId != 14)  Instance.Collaborations.Add(new Collaboration() { id = 14, parentid = -3, naam = "Femke" });
      if (userId != 5)  Instance.Collaborations.Add(new Collaboration() { id = 5, parentid = -3, naam = "Lotte" });
      if (userId != 35) Instance.Collaborations.Add(new Collaboration() { id = 35, parentid = -4, naam = "Marloes" });
      if (userId != 38) Instance.Collaborations.Add(new Collaboration() { id = 38, parentid = -4, naam = "Daan" });

      // A comma list of every collaboration id, including the negative group ids, for example
      // "7,-1,-2,-3,-4,2,4,…". It goes into SQL "in" clauses and into "focus.allids".
      string collaborationIds = String.Join(",", Instance.Collaborations.Select(c => c.id.ToString()));
      // Mail accounts of every kind except 2 come from all collaboration ids. Accounts of kind 2
      // come only from the current user.
      string mailAccountIds = String.Join(",", sqlBase.RetrieveDataTable("select distinct a.mailaccountid from " +
                                                               "ilmail m " +
                                                               "inner join ilmailaccount a on m.mailaccountid = a.mailaccountid" +
                                                              $" where ((gebruikerid in ({collaborationIds}) and soortid<>2) or (gebruikerid={(Instance.UserId)} and soortid=2))").ToList<Int32>("mailaccountid"));

      userDictionary.Set("focus.allids", collaborationIds);
      userDictionary.Set("focus.allmailids", mailAccountIds);

      Instance.ReloadRelations(false);
      Instance.ReLoadISlayout();
      Instance.ReloadDossiers(false);
      Instance.ReloadHelpIds();

      String focusIdsBef;
      // Uses the user's stored "focusids", or the user's own id when none is set. Every
      // comma-separated entry must parse as an integer, otherwise Int32.Parse throws.
      focusIdsBef = userDictionary["focusids"].NullDefault<String>(Instance.UserId.ToString());

      var focusIds = focusIdsBef.Split(',').Select(x => Int32.Parse(x)).ToList();
      if (Instance.Within2work == 1) {
        string dbsource = this.sqlBase.RetrieveScalar<String>($"SELECT json FROM {(Instance.DataDb)}udsetting where betreft='xpfilmdatabase' and gebruikerid={userId}", "");
        // Inside zalvitor, a per-user setting can point the xp queries at another database. It
        // gets the same ".dbo." suffix as line 243.
        if (!string.IsNullOrWhiteSpace(dbsource)) {
          dictionary.Set("xpfilmdatabase", dbsource + ".dbo.");
        }
      }
      // Applies the focus ids after the relations, dossiers and xp database setting are loaded.
      // The method only reaches its return when no step threw, and it then returns true.
      Instance.SetFocus(0, focusIds);

      return true;
    }
  }
}
