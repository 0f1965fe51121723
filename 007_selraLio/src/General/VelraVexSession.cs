/*
 * Holds the state shared by one running client session: user and database settings, cached lookup
 * lists loaded from SQL, per-window menus and focus, and named variable dictionaries. One instance
 * is normally created through CreateInstance and then read everywhere through Instance. The Reload
 * methods query through the injected ISqlBase and build their SQL from DesignDb, DataDb, UserId
 * and the visibility settings, so those must be set before any reload runs. ReplaceVerbs fills
 * "[&name]" tokens in text by looking them up in the registered dictionaries in a fixed order,
 * from the calling window's own values out to the global ones.
 */
using _selraLio.Archive;
using _selraLio.Dossiers;
using _selraLio.Document;
using _selraLio.Enums;
using _selraLio.Interfaces;
using _selraLio.Objects;
using _selraLio.Users;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using System.Collections.ObjectModel;
using _2WorkResources;
using System.Text.RegularExpressions;
using System.Threading;

namespace _selraLio.General {
	public sealed class VelraVexSession {
		/// <summary>
		/// With detached set, the new session is only returned and the static Instance is left as
		/// it was; otherwise the new session replaces the shared Instance, so Instance stays null
		/// until the first non-detached call.
		/// </summary>
		public static VelraVexSession CreateInstance(ISqlBase sqlBase, bool detached = false) {
			if (detached) {
				return new VelraVexSession(sqlBase);
			}
			else {
				instance = new VelraVexSession(sqlBase);
				return instance;
			}
		}

		public static VelraVexSession Instance => instance;

		/// <summary>
		/// Nine fixed two-letter panel codes, kept in this order.
		/// </summary>
		public readonly string[] allPanels = new[] { "rt", "rc", "rb", "ct", "cc", "cb", "lt", "lc", "lb" };
		public int CascadeDelta { get; } = 25;

		/// <summary>
		/// Both registries compare keys with OrdinalIgnoreCase, so "UserSettings" and
		/// "usersettings" refer to the same entry.
		/// </summary>
		public Dictionary<string, SqlQueryResult> RegisteredQueries { get; } = new Dictionary<string, SqlQueryResult>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, Dictionary<string, object>> RegisteredDictionaries { get; } = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);

		private readonly ISqlBase sqlBase;

		/// <summary>
		/// Creates the collections read by other members, so those never start as null. Lists such
		/// as Relations, CompanyList, IsLayouts, TableDefinitions and Ribbons stay null until their
		/// Reload method has run.
		/// </summary>
		private VelraVexSession(ISqlBase sqlBase) {
			this.sqlBase		= sqlBase;

			ActiveMenu			= new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
			BookMarks			= new Dictionary<string, BookMark>();
			Collaborations		= new List<Collaboration>();
            WhatMayI			= new List<int>();
			ErrorLog			= new List<ErrorItem>();
			Clipboards			= new ObservableCollection<ClipboardItem>();
			ManagementForms		= new Dictionary<string, IManagementForm>();
			ScreenData			= new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
			StopWords			= new List<string>();
			FileExtensions		= new List<FileExtension>();
			ContextMenuItems	= new List<ContextMenuItem>();
			Dossiers			= new List<Dossier>();
			Environments		= new List<string>();
			FieldDefinitions	= new List<FieldDefinition>();
			UserList			= new List<User>();
			SavedLayouts		= new List<ScreenLayout>();
			RazorData			= new Dictionary<string, IEnumerable<Dictionary<string, object>>>();
			TabMenu				= new Dictionary<int, List<MenuObject>>();
			ButtonMenu			= new Dictionary<int, List<MenuObject>>();
			BossMenu			= new Dictionary<int, List<BossObject>>();
			FocusedControl		= new Dictionary<int, Control>();
			CurrentCollaboration= new Dictionary<int, Focus>();
			Parents				= new Dictionary<int, IPortal>();
			CancelationTokens	= new Dictionary<int, CancellationTokenSource>();

			DocumentViewers		= new List<IDocumentViewer>();

			// The synthesizer is created once per session and sends its output to the default
			// audio device.
			SpeechSynthesizer	= new SpeechSynthesizer();
			SpeechSynthesizer.SetOutputToDefaultAudioDevice();

			MaxClipboardItems = 5;
		}

		public Dictionary<int,CancellationTokenSource> CancelationTokens { get; }

		public Dictionary<string, BookMark> BookMarks { get; set; }

		public List<Collaboration> Collaborations { get; set; }

		private List<ComboItem> comboLists;
		/// <summary>
		/// Loaded on first read and cached for the rest of the session; no member shown here
		/// reloads it. A null volgnummer becomes 0 and comboid is lowercased in SQL.
		/// </summary>
		public List<ComboItem> ComboLists => comboLists ?? (comboLists = sqlBase.RetrieveObjects<ComboItem>("select isnull(volgnummer,0) as volgnummer, cid, inhoud, specificatie, verderetoelichting as toelichting, lower(comboid) as comboid from a4combo"));

		public List<ContextMenuItem> ContextMenuItems { get; set; }

		public List<Dossier> Dossiers { get; set; }
		public List<String> Environments { get; set; }

		public List<Fasering> Faseringen { get; set; }

		public List<FieldDefinition> FieldDefinitions { get; set; }

		public Dictionary<int,Focus> CurrentCollaboration { get; set; }

		public int FocusedHwnd { get; set; }

		public List<FileExtension> FileExtensions { get; set; }

		public List<IsLayout> IsLayouts { get; set; }

		public List<IsHelpId> IsHelpIds { get; set; }
		public List<ScreenLayout> SavedLayouts { get; set; }

		public Dictionary<string, IManagementForm> ManagementForms { get; }

		public List<MemberHousehold> MembersHousehold { get; set; }

		public List<Relation> Relations { get; set; }

		public List<Company> CompanyList { get; set; }
		public List<IsRibbon> Ribbons { get; set; }

		public List<ServiceDefinition> ServiceDefinitions { get; set; }

		public List<string> StopWords { get; set; }

		public List<TableDefinition> TableDefinitions { get; set; }

		public List<ViewDefinition> ViewDefinitions { get; set; }

		public List<User> UserList { get; set; }

		public List<int> WhatMayI { get; set; }

        private DateTime? testDate;

        /// <summary>
        /// Reads the work date once from the database and caches it in testDate. 1900-01-01 is used
        /// as the "no work date" marker, and in that case the current time is returned.
        /// </summary>
        public DateTime WorkDate {

            get {
                string errors;
				// Queries only while nothing is cached and the connection string has a non-empty
				// "server=" value. First() throws if the connection string has no server key at
				// all.
				if (!testDate.HasValue && !string.IsNullOrEmpty(sqlBase.ConnectionString.Split(';').Select(el => el.Split('=')).Where(q => q[0].ToLower() == "server").First().Last())) {
					try {
						// If the query against a2database throws, a1database is tried instead.
						// errors is not inspected.
						testDate = sqlBase.RetrieveScalar<DateTime?>("SELECT cast(werkdatum as DateTime) from a2database", out errors);
					}
					catch (Exception) {
						testDate = sqlBase.RetrieveScalar<DateTime?>("SELECT cast(werkdatum as DateTime) from a1database", out errors);
					}
					// A null result is stored as 1900-01-01. After that, later calls take the last
					// branch and return DateTime.Now without querying again.
					testDate = (testDate.HasValue && testDate.Value.Date != new DateTime(1900, 1, 1).Date) ? testDate : new DateTime(1900, 1, 1);
					return testDate.Value.Date != new DateTime(1900, 1, 1).Date ? testDate.Value.Werkmoment() : DateTime.Now;
				}
				else if (testDate.HasValue && testDate.Value.Date != new DateTime(1900, 1, 1).Date){
					return testDate.Value.Werkmoment();
				}
				else {
					return DateTime.Now;
				}

            }
        }

        public string Environment { get; set; }

		public int ConcurrentUsers { get; set; }

		public int WorkPlaceId { get; set; }

		public int DbIs2Show { get; set; }

		public int Within2work { get; set; }

		public int TestMode { get; set; }

		public string DataBase { get; set; }

		public int VelravexId { get; set; }

		public string StyleSheet {
			// If the VelravexStyleSheet resource is missing, the null interpolates as empty text
			// and an empty style element is returned.
			get {
				return $@"<style>
{Resources.GetObject("VelravexStyleSheet")?.ToString()}
</style>
";
			}
		}
		public string ClipboardMap { get; set; }

		public int ClipboardKind { get; set; }

		public string FullSystemName { get; set; }

		public Dictionary<int, IPortal> Parents { get; }

		public DateTime LastUse { get; private set; }

		public void SetLastUse() {
			LastUse = DateTime.Now;
		}

		public bool Inited { get; set; }

		#region weergave settings
		public int EditFontSize { get; set; }

		public string EditFontName { get; set; }

		public int DisplayFontSize { get; set; }

		public string DisplayFontName { get; set; }

		public string SkinColor { get; set; }

		public int Skin { get; set; }

		public string SkinBright { get; set; }

		public string SkinFade { get; set; }

		#endregion

		public Dictionary<string, IExtraForm> Forms { get; set; }

		public event MaintainViewsDelegate OnMaintainViews;

		public List<IDocumentViewer> DocumentViewers { get; set; }

		#region reloads

		/// <summary>
		/// Replaces CompanyList with every row of ilbedrijven. The pending argument is not read.
		/// </summary>
		public void ReloadCompanies(bool pending) {

			CompanyList = sqlBase.RetrieveObjects<Company>("select * from ilbedrijven");
			// When DbIs2Show is 1, one specific PkioKvkNumber is swapped for another. The change
			// is made only in the loaded list, not in the database.
			if (DbIs2Show == 1) {
				foreach (var c in CompanyList) {
					if (c.PkioKvkNumber == "62432597") {
						c.PkioKvkNumber = "14051036"; // stap 6 in  https://pkio.pleio.nl/Documents/Document_bekijken?groupId=2361399&guid=d2735ac0-f6a5-4f57-9c9d-45c80fecb9d2&collectionContentGuid=6b99b9a1-d4e4-42c2-931b-cbd0f1a558cd
                    }
				}
			}
		}

		public void ReloadRelations(bool pending) {
			var sql = $"select * from relaties({UserId})";
			string errors;
			// Relations are loaded through the relaties table function for the current user. When
			// the query reports errors, the listed view ids are passed to OnMaintainViews, if a
			// handler is attached.
			Relations = sqlBase.RetrieveObjects<Relation>(sql, out errors);
			if (!string.IsNullOrEmpty(errors)) {
                OnMaintainViews?.Invoke("822,788,354,739");
            }
			// After reloading, the user's pending row for service 3 is deleted.
			sqlBase.ExecuteQuery($"DELETE FROM gepending where serviceid=3 and gebruikerid={UserId}");
		}

		public void ReloadDossiers(bool pending) {
			// Keeps only the numeric entries of "focus.allids", so the text put into the SQL IN
			// list is digits and commas, or null when there are none.
			var colleagues = string.Join(",", (UserDictionary.GetAs<string>("focus.allids", null) ?? "").Split(',')
								.Select(s => s.Trim()).Where(s => int.TryParse(s, out _)));
			// With no valid colleague ids, "in (null)" still parses as SQL and matches no row, so
			// such dossiers fall through to the "Anderen" ranking.
			if (string.IsNullOrEmpty(colleagues)) {
				colleagues = "null";
			}
			int userId = UserId;
			// Ranks each open dossier for sorting: the user's own dossiers get prefix 1, dossiers
			// managed by colleagues get 2, and all others get 3 in afstand and 4 in eigenaar.
			var sql = $@"select *, case when beheerderid = {userId} then '1~Eigen' when beheerderid in ({colleagues}) then '2~Kring'
                          else '3&Anderen' end as afstand,
                          case when beheerderid = {userId} then '1~Zelf' when beheerderid in ({colleagues}) then '2~Kring' 
                          else '4~Anderen'  end as eigenaar from #dossiers where onderhanden=1";
			string errors;
            Dossiers = sqlBase.RetrieveObjects<Dossier>(sql, out errors);
			
			MembersHousehold = sqlBase.RetrieveObjects<MemberHousehold>("select * from ledenhuishouden");

			// Groups 30 and 40 set hascompanydossiers and group 60 sets haspersonaldossiers, each
			// stored as 1 or 0 in the user dictionary so that "[&...]" tokens and lookups can read
			// them.
			UserDictionary.Set("hascompanydossiers", (Dossiers.Where(s => s.groepid == 30 || s.groepid == 40)).Any() ? 1 : 0, false);
			UserDictionary.Set("haspersonaldossiers", (Dossiers.Where(s => s.groepid == 60)).Any() ? 1 : 0, false);

			// As with relations, clears the user's pending row, here for service 1, once the
			// reload is done.
			sqlBase.ExecuteQuery($"DELETE FROM gepending where serviceid=1 and gebruikerid={UserId}");
		}

		public void ReloadHelpIds() {
			// Keeps only help rows that have a non-empty layoutids value.
			IsHelpIds = sqlBase.RetrieveObjects<IsHelpId>($"select helpid, layoutids, volgnummer, tonenals from {DesignDb}ishelp where isnull(layoutids,'')> ''");
		}

		public bool ReLoadISlayout() {
			string errors;
			// heefthandeling is 1 when the layout needs no handeling (id 0) or the user has it
			// through myhandelingen. toegang is 1 only when toshow, bij2work and beheernivo (null
			// counts as 0) are all within DbIs2Show, Within2work and ControlLevel.
			IsLayouts = sqlBase.RetrieveObjects<IsLayout>($@"select l.*, case when h.handelingid is not null or l.handelingid = 0 then 1 else 0 end 
                                            as heefthandeling, case when l.toshow <= {DbIs2Show} 
                                                                     and l.bij2work <={Within2work}
                                                                     and isnull(beheernivo,0)<={ControlLevel} then 1 else 0 end as toegang
                                            from {DesignDb}isLayoutlist l left join {DataDb}myhandelingen({UserId}) h on l.handelingid=h.handelingid"
												, out errors);
			if (!string.IsNullOrEmpty(errors)) {
				OnMaintainViews?.Invoke("791,755,856");
			}
			// Returns true even when the query reported errors; those are only passed on to
			// OnMaintainViews.
			return true;
		}

		/// <summary>
		/// DesignDb is used as a prefix for the table names, so it must already hold the
		/// "catalog.dbo." form before this runs.
		/// </summary>
		public bool ReloadDataDictionary() {
			FieldDefinitions = sqlBase.RetrieveObjects<FieldDefinition>("SELECT * from " + DesignDb + "a8velden");
			TableDefinitions = sqlBase.RetrieveObjects<TableDefinition>("SELECT * from " + DesignDb + "a8tabellen");
			ViewDefinitions = sqlBase.RetrieveObjects<ViewDefinition>("SELECT * from " + DesignDb + "a8views");
			ServiceDefinitions = sqlBase.RetrieveObjects<ServiceDefinition>("SELECT * from " + DesignDb + "a8service");
			// Binds each table definition to a database by its DataBase value; anything other than
			// "intern" or "design" goes to DataDb. The catalog name strips ".dbo.", so "X.dbo."
			// becomes "X".
			foreach (var tabDef in TableDefinitions) {
				switch (tabDef.DataBase) {
					case "intern":
						tabDef.Catalog = InternDb.Replace(".dbo.", "");
						tabDef.DbDbo = InternDb;
						break;

					case "design":
						tabDef.Catalog = DesignDb.Replace(".dbo.", "");
						tabDef.DbDbo = DesignDb;
						break;

					default:
						tabDef.Catalog = DataDb.Replace(".dbo.", "");
						tabDef.DbDbo = DataDb;
						break;
				}
			}
			return true;
		}

		public bool ReloadRibbon(bool RefreshPortal = true) {
			if(Ribbons != null){
				Ribbons.Clear();
			}
			// The old list is cleared before the new one is assigned, so other holders of the old
			// list reference also see it empty. RefreshPortal is not read.
			Ribbons = sqlBase.RetrieveObjects<IsRibbon>("SELECT * from " + DesignDb + "isribbons");
			return true;
		}

		public bool ReloadUsers(bool noPending = true) {
			UserList = sqlBase.RetrieveObjects<User>("SELECT * from " + DataDb + "ilgebruikers");
			return true;
		}

		#endregion
		#region dictionaries

		/// <summary>
		/// The getter creates "systemverbs" on first use, so it never returns null. A dictionary
		/// created here compares keys case-sensitively, unlike those made by
		/// GetRegisteredDictionary.
		/// </summary>
		public Dictionary<string, object> SystemDictionary {
			get {
				if (!RegisteredDictionaries.ContainsKey("systemverbs")) {
					RegisteredDictionaries.Add("systemverbs", new Dictionary<string, object>());
				}
				return RegisteredDictionaries["systemverbs"];
			}
			set {
				if (!RegisteredDictionaries.ContainsKey("systemverbs")) {
					RegisteredDictionaries.Add("systemverbs", new Dictionary<string, object>());
				}
				RegisteredDictionaries["systemverbs"] = value;
			}
		}

		/// <summary>
		/// Same lazy creation as SystemDictionary, under the "usersettings" key. ReplaceVerbs,
		/// MyOwn, MyGroup, IntValue and StringValue all read from it.
		/// </summary>
		public Dictionary<string, object> UserDictionary {
			get {
				if (!RegisteredDictionaries.ContainsKey("usersettings")) {
					RegisteredDictionaries.Add("usersettings", new Dictionary<string, object>());
				}
				return RegisteredDictionaries["usersettings"];
			}
			set {
				if (!RegisteredDictionaries.ContainsKey("usersettings")) {
					RegisteredDictionaries.Add("usersettings", new Dictionary<string, object>());
				}
				RegisteredDictionaries["usersettings"] = value;
			}
		}

		public Dictionary<string, object> SettingsDictionary {
			get {
				if (!RegisteredDictionaries.ContainsKey("settings")) {
					RegisteredDictionaries.Add("settings", new Dictionary<string, object>());
				}
				return RegisteredDictionaries["settings"];
			}
			set {
				if (!RegisteredDictionaries.ContainsKey("settings")) {
					RegisteredDictionaries.Add("settings", new Dictionary<string, object>());
				}
				RegisteredDictionaries["settings"] = value;
			}
		}

		/// <summary>
		/// For an empty or null name, a new detached dictionary is returned, and anything written
		/// to it is lost. Otherwise, a missing name is registered with a new case-insensitive
		/// dictionary, so the call never returns null.
		/// </summary>
		public Dictionary<string, object> GetRegisteredDictionary(string dictionaryName) {
			if (string.IsNullOrEmpty(dictionaryName)) {
				return new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
			}
			if (!RegisteredDictionaries.ContainsKey(dictionaryName.ToLower())) {
				RegisteredDictionaries.Add(dictionaryName.ToLower(), new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase));
			}
			return RegisteredDictionaries[dictionaryName.ToLower()];
		}

		/// <summary>
		/// An empty or null name is ignored. An existing entry under the lowercased name is
		/// replaced, not merged.
		/// </summary>
		public void SetRegisteredDictionary(string dictionaryName, Dictionary<string, object> newDictionary) {
			if (string.IsNullOrEmpty(dictionaryName)) return;
			if (RegisteredDictionaries.ContainsKey(dictionaryName.ToLower())) {
				RegisteredDictionaries[dictionaryName.ToLower()] = newDictionary;
			}
			else {
				RegisteredDictionaries.Add(dictionaryName.ToLower(), newDictionary);
			}
		}

		public void UnregisterDictionary(string dictionaryName) {
			if (!string.IsNullOrEmpty(dictionaryName) && RegisteredDictionaries.ContainsKey(dictionaryName.ToLower())) {
				RegisteredDictionaries.Remove(dictionaryName.ToLower());
			}
		}

		#endregion

		#region dictionary fill procedures
		/// <summary>
		/// Token lookup order: [&amp;hwnd], then workmoment and realmoment, the window's own
		/// kennis{hwnd} and var{hwnd} dictionaries, the user settings, the system verbs, and
		/// finally every other window's var dictionary. The first source that has a token wins.
		/// Each later step runs only while "[&amp;" is still present.
		/// </summary>
		public string ReplaceVerbs(string inputString, int hwnd = 0, bool ForceReplace = false, bool forCSharp = false) {
			var returnString = inputString;
			if (string.IsNullOrEmpty(returnString)) {
				return returnString;
			}
			if (!returnString.Contains("[&")) {
				return returnString;
			}
			// Culture is switched to en-US while values are turned into text, for example so that
			// numbers use a decimal point. It is restored before returning.
			var currentCulture = Application.CurrentCulture;
			Application.CurrentCulture = new CultureInfo("en-US");

			if (returnString.ToLower().Contains("[&hwnd]")) {
				returnString = returnString.Replace("[&hwnd]", hwnd.ToString());
			}

			if (returnString.ToLower().Contains("[&workmoment")) {
				// Requires SystemDictionary to hold a DateTime under "workDate"; otherwise the
				// lookup or the cast throws. The ".quote" variant is the same value passed through
				// Quote.
				returnString = returnString.ReplaceVariables(new Dictionary<string, object> {
					{ "workmoment", ((DateTime)SystemDictionary["workDate"]).Werkmoment(TestMode) },
					{ "workmoment.quote", ((DateTime)SystemDictionary["workDate"]).Werkmoment(TestMode).Quote(null, 1) }
				},false ,false);
			}
			if (returnString.ToLower().Contains("[&realmoment")) {
				returnString = returnString.ReplaceVariables(new Dictionary<string, object> {
					{ "realmoment", DateTime.Now.Date.Werkmoment(TestMode) },
					{ "realmoment.quote", DateTime.Now.Date.Werkmoment(TestMode).Quote(null, 1) }
				}, false, false);
			}


			if (returnString.Contains("[&")) {
				// GetRegisteredDictionary registers an empty dictionary when none exists, so
				// calling this for a new hwnd leaves an empty kennis and var entry behind.
				var knowledge = GetRegisteredDictionary($"kennis{hwnd}");
				if (knowledge != null) {
					returnString = returnString.ReplaceVariables(knowledge.ToCaseInsensitiveDictionary(), false);
				}
			}
			if (returnString.Contains("[&")) {
				var variables = GetRegisteredDictionary($"var{hwnd}");
				if (variables != null) {
					returnString = returnString.ReplaceVariables(variables.ToCaseInsensitiveDictionary(), false);
				}
			}
			if (returnString.Contains("[&") && UserDictionary !=null) {
				returnString = returnString.ReplaceVariables(UserDictionary.ToCaseInsensitiveDictionary(), false);
			}
			if (returnString.Contains("[&") && SystemDictionary != null) {
				returnString = returnString.ReplaceVariables(SystemDictionary.ToCaseInsensitiveDictionary(), false);
			}
			if (returnString.Contains("[&") && SystemDictionary != null) {
				// Lets a token be taken from another window's variables when the caller's own
				// sources do not define it; these dictionaries are tried in registry order.
				foreach (var dct in RegisteredDictionaries.Where(r => r.Key.StartsWith("var", StringComparison.CurrentCultureIgnoreCase)
													&& r.Key != $"var{hwnd}")) {
					returnString = returnString.ReplaceVariables(dct.Value.ToCaseInsensitiveDictionary(), false);
				}
			}

			// With ForceReplace, every remaining token is replaced by the SQL literal '0'; for
			// example "id=[&x]" becomes "id='0'". Without it, unresolved tokens stay in the text.
			if (returnString.Contains("[&") & ForceReplace) {
				// remove all remaining tokens (with '0')
				var rxp = new Regex(@"(?'item'\[\&(?:[^\]]+)\])");
				foreach (Match el in rxp.Matches(returnString)) {
					returnString = returnString.Replace(el.Value, "'0'");
				}
			}
			Application.CurrentCulture = currentCulture;
			return returnString;
		}

		/// <summary>
		/// Only the given words are applied, and nothing is done when inputString holds no
		/// "[&amp;". A null inputString throws on Contains.
		/// </summary>
		public string FillWithDictionarie(Dictionary<string, string> words, string inputString) {
			string returnString = inputString;
			if (returnString.Contains("[&")) {
				if (words != null) {
					returnString = returnString.ReplaceVariables(words, false);
				} 
			}
			return returnString;
		}

		/// <summary>
		/// Runs the statement and stores the resulting table under dictionaryName.
		/// </summary>
		public void RegisterQuery(string dictionaryName, string sqlStatement, string IndexName="") {
			var dataTable = sqlBase.RetrieveDataTable(sqlStatement);
			RegisterQuery(dictionaryName, dataTable, IndexName);
		}

		/// <summary>
		/// Registering an existing name replaces its earlier result. Names compare
		/// case-insensitively through RegisteredQueries. IndexName does not change the stored
		/// result.
		/// </summary>
		public void RegisterQuery(string dictionaryName, DataTable TableData, string IndexName = "") {
			if (!RegisteredQueries.ContainsKey(dictionaryName)) {
				RegisteredQueries.Add(dictionaryName, default(SqlQueryResult));
			}
			var zts = new VelraVexTable(TableData);
			if (string.IsNullOrEmpty(IndexName)) {
				RegisteredQueries[dictionaryName] = new SqlQueryResult { ComTable = zts};
			}
			else {
				RegisteredQueries[dictionaryName] = new SqlQueryResult { ComTable = zts};
			}
		}
		#endregion

		public string Version {
			get {
				if (string.IsNullOrEmpty(version)) {
					var v = Application.ProductVersion.Split('.');
					version = $"{v[0]}.{int.Parse(v[1]):00}.{int.Parse(v[2]):00}";
				}
				return version;
			}
			set { version = value; }
		}

		public Dictionary<string, object> InitialScreendata { get; set; }

		public List<FormComponent> FormComponents { get; set; }

		private string version;
		private static VelraVexSession instance;

		public int UserId { get; set; }
		public string ShortName { get; set; }
		public string UserName { get; set; }
		public int ControlLevel { get; set; }
		/// <summary>
		/// Both values come from the user dictionary, with null passed as the fallback.
		/// </summary>
		public string MyOwn { get => UserDictionary.GetAs<string>("myOwn", null); }
		public string MyGroup { get => UserDictionary.GetAs<string>("myGroup", null); }

		public string ServiceServer { get; set; }
		public string DesignDb { get; set; }
		public string DataDb { get; set; }
		public string InternDb { get; set; }
		public string SqlServer { get; set; }
		public string LicenceDb { get; set; }


		public string DesignCatalog { get; set; }
		public string DataCatalog { get; set; }
		public string InternCatalog { get; set; }
		public string LicenceCatalog { get; set; }
		public Dictionary<string, object> ActiveMenu { get; }

		public Dictionary<int, List<BossObject>> BossMenu { get; set; }

		public Dictionary<int, List<MenuObject>> ButtonMenu { get; set; }

		public Dictionary<int, List<MenuObject>> TabMenu { get; set; }

		public string Command { get; set; }

		public Dictionary<int, Control> FocusedControl { get; set; }

		public int Sessie { get; set; }

		public List<MenuObject> DeskTopMenu {
			get; set;
		}


		public ObservableCollection<ClipboardItem> Clipboards { get; set; }

		public Dictionary<string, object> ScreenData { get; set; }

		public System.Speech.Synthesis.SpeechSynthesizer SpeechSynthesizer;

		#region Old properties


        public List<ErrorItem> ErrorLog { get; set; }

        public bool DocumentViewerStatus { get; set; }
        public Control ActiveControl { get; set; }= null;

        /// <summary>
        /// The setter requires a parent registered under key 0 (otherwise the dictionary lookup
        /// throws) and tells it about the change before storing the flag.
        /// </summary>
        public bool TestModus {
			get => testModus;
				set {
					Parents[0].SetTestmodus(value);
					testModus = value;
			}
		}

		private bool testModus;


        public List<FormScript> FormScripts { get; set; }

        public List<FormLogic> FormLogics { get; set; }
        public string FileDir { get; set; }
        public string IniFile { get; set; }

        public SetProgressDelegate SetProgress { get; set; }
        public ClearProgressDelegate ClearProgress { get; set; }
        public IncrementProgressDelegate IncrementProgress { get; set; }
        public InformProgressDelegate InformProgress { get; set; }
        public UserFormBase TestBench { get; set; }
        public Color HeaderColor { get; set; }

        public Dictionary<string, IEnumerable<Dictionary<string, object>>> RazorData {
			get; set;
        }

		public VelravexVersions Destination {
			get; set;
        }

        public string DBVersion {
            get; set;
        }

		public int MaxClipboardItems {
			get; set;
		}

		#endregion

		#region Visual Logic
		public List<FieldRelation> FieldRelations { get; set; }
		#endregion

		public string Owner { get; set; }

		public bool PracticeDB { get; set; }

		public string TaskName { get; set; }

		#region shortcuts user values

		/// <summary>
		/// Shortcut readers over the user dictionary; 0 and null are passed as the fallbacks.
		/// </summary>
		public int IntValue(string dictkey) {
			return UserDictionary.GetAs<int>(dictkey, 0);
		}
		public string StringValue(string dictkey) {
			return UserDictionary.GetAs<string>(dictkey, null);
		}

		/// <summary>
		/// Relations must have been loaded by ReloadRelations first. afgeslotenid 0 marks an open
		/// relation, and aardid 0, 1 and 2 select persons, households and organisations. "actual"
		/// and "closed" take aardid below 3, split by open or closed. Any other value returns every
		/// relation. The projections feed dropdowns, and "persons" leaves out keten.
		/// </summary>
		public List<object> RelationList(string whereClause) {
			
			switch (whereClause) {
				case "actual":
					return Relations.Where(r => r.afgeslotenid == 0 && r.aardid < 3).Select(x => new { id = x.relatieid, naam = x.relatie, aard = x.aard, officielenaam=x.officielenaam, keten=x.keten, plaats=x.plaats, aardid=x.aardid }).ToList<object>();
				case "persons":
					return Relations.Where(r => r.afgeslotenid == 0 && r.aardid == 0).Select(x => new { id = x.relatieid, naam = x.relatie, aard=x.aard, officielenaam=x.officielenaam, plaats=x.plaats, aardid=x.aardid }).ToList<object>();
                case "organisations":
					return Relations.Where(r => r.afgeslotenid == 0 && r.aardid == 2).Select(x => new { id = x.relatieid, naam = x.relatie, aard=x.aard, officielenaam=x.officielenaam, keten=x.keten, plaats=x.plaats, aardid=x.aardid }).ToList<object>();
				case "households":
					return Relations.Where(r => r.afgeslotenid == 0 && r.aardid == 1).Select(x => new { id = x.relatieid, naam = x.relatie, aard = x.aard, officielenaam = x.officielenaam, keten = x.keten, plaats = x.plaats, aardid = x.aardid }).ToList<object>();
				case "closed":
					return Relations.Where(r => r.afgeslotenid != 0 && r.aardid < 3).Select(x => new { id = x.relatieid, naam = x.relatie, aard = x.aard, officielenaam = x.officielenaam, keten = x.keten, plaats = x.plaats, aardid = x.aardid }).ToList<object>();
				default:
					return Relations.Select(x => new { id = x.relatieid, naam = x.relatie, aard = x.aard, officielenaam = x.officielenaam, keten = x.keten, plaats = x.plaats, aardid = x.aardid }).ToList<object>();
			}
		}

		#endregion

		#region Dossier methods
		public void SetFocus(int hwnd, List<int> focusList) {
			// True when any loaded dossier has a focused user as its beheerder, second beheerder
			// or support person.
			var hasDossiers = Dossiers.FirstOrDefault(d => focusList.Contains(d.beheerderid) ||
												focusList.Contains(d.beheerder2id) ||
												focusList.Contains(d.ondersteuningid)) != null;
			// Collects the mail accounts of the focused users, excluding soortid 2, plus the
			// current user's own soortid 2 accounts, as a comma-separated id list.
			var fullList = sqlBase.RetrieveDataTable($"select distinct a.mailaccountid from ilmail m inner join ilmailaccount a on m.mailaccountid = a.mailaccountid " +
						$" where ((gebruikerid in ({focusList.ToCsvString(",")}) and soortid<>2) or (gebruikerid={UserId} and soortid=2))")
							.ToList<int>("mailaccountid").ToCsvString(",");

			var status = 0;
			// Status 0 means nobody is focused, 1 means only the current user, 2 means the current
			// user plus others, and 3 means only others. For example, [UserId, 7] gives 2.
			if (focusList.Count == 0) {
				status = 0;
			}
			else if (focusList.Contains(UserId)) {
				status = focusList.Count() == 1 ? 1 : 2;
			}
			else {
				status = 3;
			}

			// Stored per window handle, replacing any earlier focus for that window.
			CurrentCollaboration[hwnd] = new Focus { FocusList = focusList, FocusIds = focusList.ToCsvString(","), 
												FocusStatus = status, HasDossiers = hasDossiers, MailAccountIds = fullList };
		}
		#endregion


		#region dossier dropdown data
		public List<object> DossierList(string whereClause) {
			return DossierList(Dossiers, whereClause);
		}
		/// <summary>
		/// Filters by dossier group or model and projects to the fields each dropdown shows.
		/// "knowledge" is "work" minus projects, and "company" excludes employee-model dossiers.
		/// "full" returns the Dossier objects themselves, and any other value returns every dossier
		/// with its group.
		/// </summary>
		public List<object> DossierList(List<Dossier> dossiers, string whereClause) {
			switch (whereClause) {
				case "clients":
					return dossiers.Where(d=>d.groepid == (int)DossierGroup.Clienten)
						.Select(x => new { id = x.dossierid,  dossier = x.dossier, plaats = x.plaats, beheerder=x.beheerder, ondersteuning=x.ondersteuning, onderwerp=x.onderwerp, fase=x.fase, certificaat=x.certificaat, bedrijf=x.bedrijf, telefoon = x.telefoon, correspondentie=x.correspondentie, ingeschreven=x.ingeschreven })
						.ToList<object>();
				case "company":
					return dossiers.Where(d => ((d.groepid == (int)DossierGroup.Bedrijven) || (d.groepid == (int)DossierGroup.Klantbedrijven) || (d.groepid == (int)DossierGroup.Contactpersonen) || (d.groepid == (int)DossierGroup.MijnMedewerkers)) && (d.modelid != DossierModel.Medewerker))
						.Select(x => new { id = x.dossierid, icon = x.icon, dossier = x.dossier, onderwerp = x.onderwerp,
							fase = x.fase, certificaat = x.certificaat, bedrijf = x.bedrijf})
						.ToList<object>();
				case "work":
					return dossiers.Where(d => (d.groepid == (int)DossierGroup.Werkmap) && (d.modelid != DossierModel.Mailinglijst))
						.Select(x => new { id = x.dossierid, dossier = x.dossier, beheerder = x.beheerder, onderwerp = x.onderwerp,
						fase = x.fase, certificaat = x.certificaat, bedrijf = x.bedrijf, trefwoorden = x.trefwoorden })
						.ToList<object>() ;
				case "knowledge":
					return dossiers.Where(d => (d.groepid == (int)DossierGroup.Werkmap) && (d.modelid != DossierModel.Project) && (d.modelid != DossierModel.Mailinglijst))
						.Select(x => new { id = x.dossierid, dossier = x.dossier, beheerder = x.beheerder, onderwerp = x.onderwerp,
						fase = x.fase, certificaat = x.certificaat, bedrijf = x.bedrijf, trefwoorden = x.trefwoorden })
						.ToList<object>();
				case "mailinglists":
					return dossiers.Where(d => (d.modelid == DossierModel.Mailinglijst))
						.Select(x => new { id = x.dossierid, dossier = x.dossier, beheerder = x.beheerder, onderwerp = x.onderwerp,
						fase = x.fase, certificaat = x.certificaat, bedrijf = x.bedrijf, trefwoorden = x.trefwoorden })
						.ToList<object>();
				case "projects":
					return dossiers.Where(d => (d.modelid == DossierModel.Project))
						.Select(x => new { id = x.dossierid, dossier = x.dossier, beheerder = x.beheerder, onderwerp = x.onderwerp,
						fase = x.fase, certificaat = x.certificaat, bedrijf = x.bedrijf, trefwoorden = x.trefwoorden })
						.ToList<object>();
				case "employees":
					return dossiers.Where(d => (d.modelid == DossierModel.Medewerker))
						.Select(x => new { id = x.dossierid, dossier = x.dossier, beheerder = x.beheerder, onderwerp = x.onderwerp,
						fase = x.fase, certificaat = x.certificaat, bedrijf = x.bedrijf, trefwoorden = x.trefwoorden })
						.ToList<object>();
				case "full":
					return dossiers.ToList<object>();
				default:
					return dossiers.Select(x=>new { id=x.dossierid, groep = x.groep, dossier=x.dossier, beheerder= x.beheerder, onderwerp=x.onderwerp, fase=x.fase, certificaat=x.certificaat, bedrijf=x.bedrijf  })
						.ToList<object>();
			}
		}

		#endregion

		#region license
		/// <summary>
		/// With the default -1, the id of the shared Instance is used, not this object's own, so a
		/// detached session still derives from the shared one.
		/// </summary>
		public string GetZwkPassword(int velravexId = -1) {
			if(velravexId == -1) {
				velravexId = VelraVexSession.Instance.VelravexId;
            }
			string hexWachtwoord;
			// Concatenates the id with its double and triple. For example, 1234 gives
			// "123424683702". The substrings below require at least six characters, so small ids
			// throw.
			string zwkId = velravexId.ToString() + (velravexId * 2).ToString() + (velravexId * 3).ToString();
			// Four four- or three-digit slices are parsed as decimals and written in hex, then
			// joined: for 1234, "3702", "3424", "1234" and "424" give "E76D604D21A8".
			hexWachtwoord = Int32.Parse(zwkId.Substring(zwkId.Length-4,4)).ToString("X") + Int32.Parse(zwkId.Substring(2, 4)).ToString("X") 
					+ Int32.Parse(zwkId.Substring(0, 4)).ToString("X") + Int32.Parse(zwkId.Substring(3, 3)).ToString("X");
			return hexWachtwoord;
		}
		#endregion
	}

}
