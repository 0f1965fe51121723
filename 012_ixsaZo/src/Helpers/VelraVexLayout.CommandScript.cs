/*
 * Runs multi-line command scripts for one window. ProcessCommand walks the script line by line and
 * handles comments, VAR assignments and if/else/endif/resume blocks itself. Every other line goes
 * to the string overload of ProcessSingleCommand, which sends SQL statements straight to the
 * database or parses the line into one function name and a parameter list. The list overload then
 * dispatches that call through a switch of built-in commands, or passes it to evalManager.Execute
 * and turns the result into success plus a message. Commands share per-window state in the
 * registered dictionary "var"+hWnd, which UpdateBookmarkVar copies into the window's bookmark once
 * the whole script has succeeded.
 */
using _selraLio.General;
using _priviVel;
using _selraLio;
using _2WorkResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using _elmeVik;
using _selraLio.Enums;
using _selraLio.Interfaces;

namespace _ixsaZo.Helpers {
    public partial class VelraVexLayout : IZWorkLayout {

        /// <summary>
        /// Een volledige opdracht wordt verdeeld in losse opdrachten. Daarbij wordt gekeken of het een ondersteunde methode is, zoniet zit er een query in. Sommige opdrachten zijn aan elkaar gekoppeld. Deze worden
        /// in een nieuwe loop gesplitst.
        /// </summary>
        public bool ProcessCommand(int hWnd, string panel, string commandLine, ref Dictionary<string, string> Tellers, out Dictionary<string, object> Processed, MenuObject menuItem = null, DesktopKinds kindId = DesktopKinds.unknown, object SenderObject = null, int progressTaskId = 0, params object[] extraParams) {
            // Each element is one script line; blank and comment lines still count toward the line
            // numbers and the progress steps.
            var commands = evalManager.SplitonCrLf(commandLine);
            // Holds the outcome of the last executed command. When the refreshscreen check below
            // skips a command, the previous value (initially true) is what gets counted for that
            // line.
            var done = true;
            // condition and doBlock decide whether a line runs: it runs only while they are equal.
            // Trace: after a successful "if X" both are "if", so lines run until "else" sets
            // condition to "else" and the rest is skipped. After a failed "if X", doBlock is
            // "else", so lines are skipped until "else" makes them match. Both start empty, so a
            // script without if runs every line.
            string condition = "";
            string doBlock = "";
            // One-based position in the script, used as the "#n" prefix in results and errors.
            var lineNumber = 0;
            string reden = string.Empty;
            // Callers read these four keys. done and wrong are counters, and results and errors
            // collect one "#line: message" entry per reported line.
            Processed = new Dictionary<string, object>() { { "done", 0 }, { "wrong", 0 }, { "results", new StringBuilder() }, { "errors", new StringBuilder() } };
            // Snapshot of Instance.LastUse. It is compared before every command when the script
            // mentions refreshscreen.
            var LastUse = Instance.LastUse;
            // The progress bar gets one step per script line. Steps are added at the bottom of the
            // loop, so "//" lines (which use continue) and an early return leave it short.
            if (progressTaskId > 0) {
                Instance.SetProgress?.Invoke(progressTaskId, ProgressBarType.steps, commands.Count, "", false);
            }
            foreach (var originalCommand in commands) {
                // Only leading newlines and spaces are removed. Trailing whitespace stays part of
                // the command, so "endif " would not match the control words.
                var command = originalCommand.TrimStart('\n', '\r', ' ');
                lineNumber++;
                //if zin waar dan bij tweede if of else  ignoreren
                if (condition == doBlock || command == "resume" || command == "else" || command == "endif") {
                    // A "//" line is skipped before anything else and also bypasses the progress
                    // increment at the end of the loop.
                    if (command.StartsWith("//")) {
                        continue;
                    }

                    // The text after "VAR " is split at the first "=" only, so the value may
                    // contain "=". Example: "VAR n = select count(*) from t where a=1" gives name
                    // "n" and value "select count(*) from t where a=1".
                    if (command.StartsWith("VAR ", StringComparison.OrdinalIgnoreCase) && command.Contains("=")) {
                        string[] tellerArray = command.Substring(4).Split(new[] { "=" }, 2, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                        string val = string.Empty;
                        // The value forms are tested in this order: "#name" for a primary key, a
                        // select/insert query, a double-quoted literal, an expression with
                        // parentheses, then plain text. Because of this order, "\"f(x)\"" is
                        // stored as the literal f(x) and is not evaluated.
                        if (tellerArray[1].StartsWith("#")) {
                            // The text after "#" is passed to sqlBase.GetPrimaryKey together with
                            // 0, and the result is stored as a string.
                            val = sqlBase.GetPrimaryKey(tellerArray[1].Substring(1), 0).ToString();
                        }
                        else if (tellerArray[1].ToLower().StartsWith("select ") || tellerArray[1].ToLower().StartsWith("insert ")) {
                            // A query error ends the whole script at once with false. Only
                            // query-valued VARs add to the done counter; the other VAR forms count
                            // nowhere.
                            val = sqlBase.RetrieveScalar<string>(tellerArray[1], out string error, null, "", true);
                            if (!string.IsNullOrEmpty(error)) {
                                Processed.Set("wrong", Processed.GetAs<int>("wrong") + 1);
                                Processed.GetAs<StringBuilder>("errors").AppendLine($"#{lineNumber}: {error}");
                                return false;
                            }
                            else {
                                Processed.Set("done", Processed.GetAs<int>("done") + 1);
                                Processed.GetAs<StringBuilder>("results").AppendLine($"#{lineNumber}: ok");
                            }
                        }
                        else if (tellerArray[1].StartsWith("\"") && tellerArray[1].EndsWith("\"")) {
                            val = tellerArray[1].Substring(1, tellerArray[1].Length - 2);
                        }
                        else if (tellerArray[1].Contains('(') && tellerArray[1].Contains(')')) {
                            val = evalManager.Execute(hWnd, tellerArray[1]).ToString();
                        }
                        else {
                            val = tellerArray[1];
                        }

                        // The value goes into the caller's Tellers dictionary. Lines after this
                        // one see it through ReplaceVariables; earlier lines do not.
                        Tellers.Set(tellerArray[0], val);
                    }

                    else if (command.Left(3) == "if ") {
                        command = command.Substring(3);
                        // Variables are substituted only after the "if " prefix has been removed,
                        // so a variable value cannot turn the line into a different control word.
                        command = command.ReplaceVariables(Tellers);
                        // Both values are set before the call because ProcessSingleCommand
                        // receives them by ref and, on an SQL error, overwrites them with "Error"
                        // and the error text.
                        condition = "if";
                        doBlock = "if";
                        // The condition text after "if " is run as a command; when it fails, doBlock
                        // becomes "else" so the lines up to "else" are skipped and the lines after
                        // it run until "endif" or "resume".
                        if (!ProcessSingleCommand(hWnd, panel, command, ref condition, ref doBlock, out reden, menuItem, kindId, SenderObject)) {
                            doBlock = "else";
                        }
                    }
                    else if (command.Length > 1 && command.Substring(0, 2) != "--" && command.Substring(0, 2) != "//") {
                        switch (command) {
                            // A bare "if" has no condition and changes no state.
                            case "if":
                                break;
                            case "else":
                                // After a successful if, doBlock is still "if", so the lines after
                                // else no longer match and are skipped. After a failed if, doBlock
                                // is "else", so they now run.
                                condition = "else";
                                break;
                            case "resume":
                            case "endif":
                                // Both words clear the block state, so every following line runs.
                                // There is no nesting: a second "if" simply replaces the current
                                // state.
                                condition = "";
                                doBlock = "";
                                break;
                            default:
                                // Placeholders from Tellers are filled in just before execution,
                                // so VAR values set on earlier lines are used.
                                command = command.ReplaceVariables(Tellers);
                                // The check looks at the whole script text, not at this line. If
                                // the script mentions refreshscreen anywhere, a command runs only
                                // while Instance.LastUse still equals the snapshot, and the
                                // snapshot is renewed after each run.
                                if (!commandLine.Contains("refreshscreen", StringComparison.OrdinalIgnoreCase) || LastUse == Instance.LastUse) {
                                    done = ProcessSingleCommand(hWnd, panel, command, ref condition, ref doBlock, out reden, menuItem, kindId, SenderObject, extraParams);
                                    if (commandLine.Contains("refreshscreen", StringComparison.OrdinalIgnoreCase)) {
                                        LastUse = Instance.LastUse;
                                    }

                                }

                                // A line counts as done even when it gives no message. Only
                                // non-empty messages are written to results.
                                if (done) {
                                    Processed.Set("done", Processed.GetAs<int>("done") + 1);
                                    if (!string.IsNullOrWhiteSpace(reden)) {
                                        Processed.GetAs<StringBuilder>("results").AppendLine($"#{lineNumber}: {reden}");
                                    }
                                }
                                else {
                                    Processed.Set("wrong", Processed.GetAs<int>("wrong") + 1);
                                    if (!string.IsNullOrWhiteSpace(reden)) {
                                        // A message starting with "#" loses everything up to its
                                        // first space. For example, "#7 invalid column" is stored
                                        // as "invalid column" behind this script's own line
                                        // prefix.
                                        if (reden.StartsWith("#")) {
                                            reden = reden.Substring(reden.IndexOf(" ")).Trim();
                                        }
                                        Processed.GetAs<StringBuilder>("errors").AppendLine($"#{lineNumber}: {reden}");
                                    }

                                    // The first failing command stops the script: later lines do
                                    // not run and the bookmark is not synchronised.
                                    return false;
                                }

                                break;
                        }
                    }
                }

                if (progressTaskId > 0) {
                    Instance.IncrementProgress?.Invoke(progressTaskId, ProgressBarType.steps, "");
                }
            }
            // Reached only when no line failed, so a partly run script leaves the bookmark as it
            // was.
            UpdateBookmarkVar(hWnd);
            return true;
        }

        /// <summary>
        /// Als een waarde een aanpassing bij de andere dictionaries heeft veroorzaakt moet deze synchroon gemaakt worden.
        /// </summary>
        private void UpdateBookmarkVar(int hWnd) {
            // The bookmark is found through the string Tag of the window's parent. A missing
            // parent or a non-string Tag looks up "", which matches only a bookmark stored under
            // that key.
            if (Instance.Parents.ContainsKey(hWnd) && Instance.BookMarks.ContainsKey(Instance.Parents[hWnd]?.Tag as string ?? "")) {
                BookMark bookmark = Instance.BookMarks[Instance.Parents[hWnd].Tag as string];
                // A bookmark that holds the window's variables themselves: clearing them would empty
                // both.
                if (!ReferenceEquals(bookmark.Variables, Instance.RegisteredDictionaries[$"var{hWnd}"])) {
                    // The bookmark keeps its own dictionary object; only its contents are replaced
                    // by those of the window's variable dictionary.
                    bookmark.Variables.Clear();
                    bookmark.Variables.AddRange(Instance.RegisteredDictionaries[$"var{hWnd}"], "");
                }
            }
        }

        /// <summary>
        /// Decides whether one script line is SQL or a function call. isblok and doblok are the
        /// caller's condition and doBlock.
        /// </summary>
        public bool ProcessSingleCommand(int hWnd, string panel, string commandLine, ref string isblok, ref string doblok, out string ProcessMessage, MenuObject menuItem = null, DesktopKinds kindId = DesktopKinds.unknown, object senderObject = null, params object[] extraParams) {
            string wherepanel = string.IsNullOrEmpty(panel) ? "" : " for panel {panel}";
            commandLine = commandLine.TrimStart('\n', '\r', ' ');
            ProcessMessage = string.Empty;
            // The first word, cut at a space or "(" and upper-cased, picks the SQL path. Thus
            // "exec(...)" and "update t set ..." both go to the database unchanged.
            if (new List<string>() { "UPDATE", "BULKINSERT", "INSERT", "DELETE", "SET", "WITH", "CREATE", "ALTER", "DECLARE", "TRUNCATE", "USE", "EXECUTE", "EXEC" }.Contains(commandLine.Split(' ', '(')[0].ToUpper())) {
                // INSERT into intpdftypexref (pdftypeid,doortype,doorcode) values (2,'Opdr','VK')
                // INSERT into product (kindid, code, inhoudid, eenheidid, rang, omschrijving) values ((select top 1 kindid from productkind where code='VK'),'vkchefonbereid6','2','stuk',1,'Vleeskalfsmuis')
                // wordt: set identity_insert product on insert into product (kindid, code, inhoudid, eenheidid, rang, omschrijving) values (6,'vkchefonbereid6','2','stuk',1,'Vleeskalfsmuis') set identity_insert product off
                if (commandLine.StartsWith("INSERT ", StringComparison.OrdinalIgnoreCase) && commandLine.Contains("identity_insert", StringComparison.OrdinalIgnoreCase) == false) {
                    // The table name is the text between "into" and the first "(", compared
                    // case-insensitively with the known table definitions.
                    TableDefinition? table = Instance.TableDefinitions.FirstOrDefault(t => t.Table.Equals(commandLine.Between("into", "(").Trim(), StringComparison.InvariantCultureIgnoreCase));
                    // The statement is wrapped only when the definition has KeyType 397 and its
                    // KeyField appears in the column list. SQL Server then accepts an explicit
                    // value for that key through set identity_insert on/off.
                    if (table != null && table.KeyType == 397 && commandLine.Between("(", ")").Contains(table.KeyField, StringComparison.OrdinalIgnoreCase)) {
                        // "data" selects DataDb, "intern" selects InternDb, and any other value
                        // selects DesignDb. The prefix is put directly before the table name, so
                        // it must end with its own separator.
                        string db = table.DataBase == "data" ? Instance.DataDb : table.DataBase == "intern" ? Instance.InternDb : Instance.DesignDb;
                        commandLine = "set identity_insert " + db + table.Table + " on" + Environment.NewLine + " " + commandLine + " set identity_insert " + db + table.Table + " off" + Environment.NewLine;
                    }
                }

                // The integer returned here is shown as the number of affected lines in the
                // success message.
                int result = sqlBase.ExecuteQuery(commandLine, out string error, "", true);
                if (!string.IsNullOrWhiteSpace(error)) {
                    Logger.Warn(commandLine + " returns " + error);
                    Resources.PlaySound("error");
                    // On error the block state is replaced. In ProcessCommand a failing
                    // if-condition therefore leaves condition as "Error" until else, endif or
                    // resume.
                    isblok = "Error";
                    doblok = error;
                    ProcessMessage = error;
                }
                else if (new List<string>() { "SET", "CREATE", "ALTER", "DECLARE" }.Contains(commandLine.Split(' ')[0].ToUpper())) {
                    ProcessMessage = "ok";
                }
                else {
                    ProcessMessage = $"{result} regels";
                }
                // Success depends only on whether the error text is empty.
                return string.IsNullOrWhiteSpace(error);
            }
            else {
                // Script lines that are not SQL must consist of exactly one function call; its
                // name and parameters come back as tagged parts.
                List<KeyValuePair<MethodElements, string>> commandParts = EvalManager.AnalyseCommand(commandLine);
                if (commandParts.Count(f => f.Key == MethodElements.functionName) != 1) {
                    Logger.Warn("[VelravexLayout.ProcessCommand] " + commandLine + " bevat geen of meerdere functie aanroepen.");
                    Resources.PlaySound("error");
                    isblok = "Error";
                    doblok = commandLine + " bevat geen of meerdere functie aanroepen.";
                    return false;
                }
                else {
                    // Script parameters lose their surrounding double quotes and stay strings.
                    // extraParams are appended after them, so commands find them by position after
                    // the script's own parameters.
                    List<object> paramList = commandParts.Where(c => c.Key == MethodElements.parameter).Select(x => RemoveQuote(x.Value)).ToList<object>();
                    if (extraParams != null && extraParams.Count() > 0) {
                        foreach (var param in extraParams) {
                            paramList.Add(param);
                        }
                    }
                    // The name is lower-cased, which is why every case in the dispatcher is
                    // lower-case.
                    string call = commandParts.First(c => c.Key == MethodElements.functionName).Value.ToLower();
                    return ProcessSingleCommand(hWnd, panel, call, paramList, ref isblok, ref doblok, ref ProcessMessage, menuItem, senderObject);
                }
            }
        }

        /// <summary>
        /// split de stand alone commandos meteen op
        /// als het geen behaald wordt is het soms een eval commando , deze worden doorgegeven aan Eval()
        /// </summary>
        public bool ProcessSingleCommand(int hWnd, string panel, string call, List<object> paramList, ref string isblok, ref string doblok, ref string processMessage, MenuObject menuItem = null, object senderObject = null) {
            // The enum match is case-insensitive. suspendlayout has no case of its own, so after
            // suspending the form's layout the call continues to the default branch and is also
            // given to evalManager.Execute.
            if (Enum.TryParse<EnumEvalMethod>(call, true, out EnumEvalMethod enumValue) && enumValue == EnumEvalMethod.suspendlayout) {
                ((Form)Instance.Parents[hWnd]).SuspendLayout();
            }

            switch (call) {
                case "resumelayout":
                    ((Form)Instance.Parents[hWnd]).ResumeLayout();
                    break;
                case "copytoclipboard"://bv voor het maken van een export script
                    // Only a non-empty string is put on the clipboard; otherwise the clipboard is
                    // left as it was.
                    if (paramList.Count > 0 && !string.IsNullOrEmpty(paramList[0] as string)) {
                        Clipboard.SetText(paramList[0] as string);
                    }
                    break;
                case "find":
                    PerformSearch(hWnd, paramList[0] as string);
                    break;
                case "createdictionary":
                    // An existing key keeps its value; a new key starts at 0.
                    if (!Instance.GetRegisteredDictionary($"var{hWnd}").ContainsKey(paramList[0] as string)) {
                        Instance.GetRegisteredDictionary($"var{hWnd}").Set(paramList[0] as string, 0);
                    }
                    break;
                case "sql2dictionary":
                    // The query is run after ReplaceVerbs. Only the first row is used, each column
                    // becoming a key in the window's variable dictionary, and an empty result
                    // changes nothing.
                    System.Data.DataTable datatable = sqlBase.RetrieveDataTable(Instance.ReplaceVerbs(paramList[0] as string, hWnd, false, false), 40, "", true);
                    if (datatable != null && datatable.Rows.Count > 0) {
                        DataRow row = datatable.Rows[0];
                        foreach (DataColumn column in datatable.Columns) {
                            Instance.GetRegisteredDictionary($"var{hWnd}").Set(column.ColumnName, row[column.ColumnName]);
                        }
                    }
                    break;
                case "setdictionary":
                    // Overwrites any existing value, and the value keeps its original type instead
                    // of being turned into a string.
                    Instance.GetRegisteredDictionary($"var{hWnd}").Set(paramList[0] as string, paramList[1]);
                    break;
                case "go2":
                    // The first parameter is put in front of the pending Instance.Command before
                    // desktop navigation handles it.
                    Instance.Command = paramList[0]?.ToString() + " " + Instance.Command;
                    HandleCommand(NavigationType.Desktop, hWnd);
                    break;
                case "addtoclipboard":
                    if (paramList.Count > 0) {
                        // A missing second or third parameter is read as null; a numeric
                        // second parameter is taken as a container id for the document viewer.
                        bool isnumeric = int.TryParse((paramList.ElementAtOrDefault(1) as string)?.Trim(new[] { '\"', '\'' }), out int containerId);
                        if (isnumeric)
                            ToDocumentViewer(containerId, hWnd, paramList[0] as string,
                                                paramList.ElementAtOrDefault(2) as string);
                        else
                            AddToClipboard(hWnd, paramList[0] as string, paramList.ElementAtOrDefault(1) as string, paramList.ElementAtOrDefault(2) as string, "");
                    }

                    break;
                case "eval":
                    // The script result is cast straight to bool and returned, so the script must
                    // produce a boolean.
                    return (bool)evalManager.RunScript(paramList[0] as string);
                case "togglevalue":
                    ToggleValue(hWnd, senderObject, paramList[0] as string, paramList[1] as string, paramList[2] as string);
                    break;
                case "initiatevalue":
                    InitiateValue(senderObject, hWnd, paramList[0] as string, paramList[1] as string, paramList[2] as string);
                    break;
                case "execpendingonclient"://wordt gebruikt in teller programma om weergaven te verversen na een opdracht
                    ExecPendingOnClient();
                    break;
                case "setpending"://wordt gebruikt door scanner om pendingottser te tellen
                    // The first two parameters must be integer text; int.Parse throws otherwise.
                    SetPending(int.Parse(paramList[0] as string), int.Parse(paramList[1] as string), paramList[2] as string);
                    break;
                case "speakmoney":
                    string text = ("");
                    // With exactly two parameters the second is passed on; any other count passes
                    // "" instead. Nothing is spoken when MoneyToWords returns an empty text.
                    if (paramList.Count == 2) {
                        text = MoneyToWords(paramList[0] as string, paramList[1] as string);
                    }
                    else {
                        text = MoneyToWords(paramList[0] as string, "");
                    }

                    if (!string.IsNullOrEmpty(text)) {
                        Utility.SpeakAsync(text, true);
                    }

                    break;
                case "spreek":
                case "speak":
                    if (paramList.Count == 2) {
                        // The second parameter must be the text "true" or "false" (any case),
                        // because it is passed through bool.Parse.
                        Utility.Speak(paramList[0] as string, bool.Parse((string)paramList[1]));
                    }
                    else {
                        Utility.Speak(paramList[0] as string, false);
                    }
                    break;
                case "ping":
                    string VersionString = Instance.Version;
                    // A trailing "X" on the version is dropped only when Within2work equals 1.
                    if (VersionString.EndsWith("X", StringComparison.OrdinalIgnoreCase) && Instance.Within2work == 1) {
                        VersionString = VersionString.Substring(0, VersionString.Length - 1);
                    }

                    // The reply reports whether the folder stored under "bestanden" in the system
                    // dictionary can be reached.
                    if (!Directory.Exists(Instance.SystemDictionary.GetAs<string>("bestanden"))) {
                        processMessage = "Fout: bestanden map is niet bereikbaar! " + Environment.MachineName.Trim() + " versie " + VersionString;
                    }
                    else {
                        string disabled = "";
                        // The "temporarily disabled" suffix needs exactly three parameters with
                        // "uit" as the third.
                        if (paramList.Count == 3 && paramList[2] as string == "uit") {
                            disabled = " tijdelijk uitgeschakeld";
                        }

                        processMessage = Environment.MachineName.Trim() + " versie " + VersionString + disabled;
                    }

                    // ping always succeeds; an unreachable folder is reported only in the message
                    // text.
                    return true;
                case "checkmailaccounts":
                    // The check always runs through Parents[0], whatever hWnd is. The XML output
                    // is not used further.
                    Instance.Parents[0].MailServer.CheckMailAccounts(paramList[0] as string, out string xmlString);
                    break;
                case "save":
                    //in a grid to be precise
                    string gridcodes = "l,r,c";
                    if (paramList.Count == 1) {
                        gridcodes = (paramList[0] as string).ToLower();
                    }

                    string[] grids = gridcodes.Split(',');
                    for (var i = 0; i < grids.Length; i++) {
                        string griddef = grids[i];
                        var userPanel = (Instance.Parents[hWnd].GetMainControl(griddef) as UserPanelBase);
                        userPanel?.Save();
                    }
                    break;
                case "createmytables":
                    // Each command builds a new SqlFunctions over the same shared services and the
                    // window's parent.
                    SqlFunctions sql = new SqlFunctions(sqlBase, this, Instance.Parents[hWnd], evalManager, velraVexHandler, Instance, Utility);
                    sql.CreateMyTables("");
                    break;
                case "createourtables":
                    SqlFunctions sql2 = new SqlFunctions(sqlBase, this, Instance.Parents[hWnd], evalManager, velraVexHandler, Instance, Utility);
                    sql2.CreateOurTables("");
                    break;
                case "executescripts":
                    sqlBase.ExecuteScripts(paramList[0] as string, "", true);
                    break;
                case "dropdependencies":
                    sqlBase.DropDependencies(paramList[0] as string);
                    break;
                case "restoredependencies":
                    sqlBase.RestoreDependencies(paramList[0] as string);
                    break;
                case "canask2service":
                    // This is a direct cast, so the parameter must be a boxed bool, such as one
                    // passed in extraParams; a string taken from the script text does not satisfy
                    // it.
                    CanAsk2Service((bool)paramList[0]);
                    break;
                case "ask2service":
                    // The first parameter is passed as a string; the remaining parameters are
                    // turned into strings with ToString.
                    Ask2Service(hWnd, (string)paramList[0], paramList.Skip(1).Select(q => q.ToString()).ToArray());
                    break;
                case "openfilebyextension":
                    try {
                        // Process.Start opens the file with its associated program. A failure
                        // shows an alert, and the command still reports success.
                        Process process = Process.Start(paramList[0] as string);
                    }
                    catch (Exception ex) {
                        Utility.AlertShow(paramList[0] + ": " + ex.Message, "", "", "error");
                    }

                    break;
                case "processzipcodemutations":
                    ProcessZipcodeMutations();
                    break;
                default:
                    // Names starting with "reload" that are not listed below do nothing and report
                    // success.
                    if (call.Left(6) == "reload") {
                        // f.i. reloadRibbon
                        // f.i. reloaddatadictionary
                        switch (call) {
                            case "reloadribbon":
                                Instance.ReloadRibbon(true);
                                break;
                            case "reloaddatadictionary":
                                Instance.ReloadDataDictionary();
                                break;
                            case "reloaddossiers":
                                // reloaddossiers and reloadrelations need "true" or "false" as
                                // their first parameter.
                                Instance.ReloadDossiers(bool.Parse(paramList[0] as string));
                                break;
                            case "reloadrelations":
                                Instance.ReloadRelations(bool.Parse(paramList[0] as string));
                                break;
                            case "reloadusers":
                                Instance.ReloadUsers(true);
                                break;
                            case "reloadislayout":
                                Instance.ReLoadISlayout();
                                break;
                            case "reloadhelp":
                                Instance.ReloadHelpIds();
                                break;
                        }
                    }
                    else if (call.ToLower() == "execpendingservices") {
                        // The work is started in the background under the name "execservices", and
                        // the command reports success without waiting for it.
                        Task.Run(() => evalManager.Execute(hWnd, "execservices", paramList.ToArray()));
                    }
                    else {
                        // Result mapping: null gives true; a bool is returned as is; a dictionary
                        // with wrong > 0 gives false with its errors; a string list is joined with
                        // commas and gives true. Example: "error: timeout" becomes false with
                        // message "timeout", because Substring(6) followed by Trim removes
                        // "error:".
                        var result = evalManager.Execute(hWnd, call, paramList.ToArray());
                        if (result != null) {
                            if (result is bool) {
                                return (bool)result;
                            }
                            else if (result is Dictionary<string, object> dict) {
                                // The dictionary is expected to use the same keys that
                                // ProcessCommand fills, so a nested script can report through
                                // here. With both counters at 0 it falls through and reports
                                // success with no message.
                                if (dict.GetAs<int>("wrong") > 0) {
                                    processMessage = dict["errors"].ToString();
                                    return false;
                                }
                                else if (dict.GetAs<int>("done") > 0) {
                                    processMessage = dict["results"].ToString();
                                    return true;
                                }
                            }
                            else if (result is List<string> list) {
                                processMessage = string.Join(",", list);
                                return true;
                            }
                            else if (result is string s) {
                                if (s.StartsWith("error", StringComparison.OrdinalIgnoreCase)) {
                                    processMessage = s.Substring(6).Trim();
                                    return false;
                                }
                                else if (s.StartsWith("fout:", StringComparison.OrdinalIgnoreCase)) {
                                    processMessage = s.Substring(5).Trim();
                                    return false;
                                }

                                processMessage = s;
                                return true;
                            }
                        }
                    }
                    break;
            }

            // Every command that did not return earlier counts as successful.
            return true;
        }

        /// <summary>
        /// Verwijder de quote aan het einde en begin van het paramerter
        /// </summary>
        private string RemoveQuote(string value) {
            // Only double quotes are removed, and only when they are at both ends. Single-quoted
            // parameters keep their quotes.
            if (value.StartsWith("\"") && value.EndsWith("\"")) {
                value = value.Substring(1, value.Length - 2);
            }

            return value;
        }

        /// <summary>
        /// toggelt een waarde in een dictionary
        /// </summary>
        private string ToggleValue(int hWnd, object sender, string vardictname, string uit, string aan) {
            // The current value is read with uit as the default, and anything other than aan
            // becomes aan. Example: a missing key reads as uit and is set to aan; the next call
            // sets it back to uit.
            var registeredDictionary = Instance.GetRegisteredDictionary($"var{hWnd}");
            string fancyname = registeredDictionary.GetAs<string>(vardictname, uit);

            if (fancyname == aan) {
                fancyname = uit;
            }
            else {
                fancyname = aan;
            }

            registeredDictionary.Set(vardictname, fancyname);
            return fancyname;
        }

        private void InitiateValue(object sender, int hWnd, string vardictname, string uit, string aan) {
            var key = $"var{hWnd}";
            var registeredDictionary = Instance.GetRegisteredDictionary(key);

            // The variable is set to uit only when it does not exist yet, so values set earlier
            // are kept.
            if (!registeredDictionary.ContainsKey(vardictname)) {
                registeredDictionary.Set(vardictname, (object)uit);
            }
        }

        private bool ProcessZipcodeMutations() {
            // Three-part name prefix placed before both the pcdata and the mut_pcdata table.
            string database = "[SQL\\zestien].postcodetabel.dbo.";
            // Unprocessed batches are read in ascending id order, so older batches are applied
            // before newer ones.
            var result = sqlBase.RetrieveDataTable("SELECT DISTINCT inleesbestandid from [SQL\\zestien].postcodetabel.dbo.mut_pcdata WHERE verwerkt=0 ORDER BY inleesbestandid", out string error, 40, "", true);
            foreach (DataRow line in result.Rows) {
                // Rows whose id does not parse as an integer are skipped.
                if (!int.TryParse(Convert.ToString(line["inleesbestandid"]), out int id)) {
                    continue;
                }
                // The MERGE matches on reeksid: matched 'delete' rows are removed, matched
                // 'update' rows are overwritten, and source rows not yet in pcdata are inserted
                // whatever their type. The INSERT has no column list, so pcdata's columns must
                // follow this order. SQL Server rejects a MERGE in which one target row matches
                // several source rows.
                sqlBase.ExecuteQuery($@"MERGE {database}pcdata as pd
                                            USING (SELECT [type]
                                                  ,[reeksid]
                                                  ,[wijkcode]
                                                  ,[lettercombinatie]
                                                  ,[huisnr_van]
                                                  ,[huisnr_tm]
                                                  ,[reeksindicatie]
                                                  ,[straatnaam]
                                                  ,[straatnaam_nen]
                                                  ,[straatnaam_utf8]
                                                  ,[straatnaam_utf8_nen]
                                                  ,[plaatsnaam]
                                                  ,[plaatsnaam_utf8]
                                                  ,[plaatsnaam_utf8_nen]
                                                  ,[gemeentenaam]
                                                  ,[gemeentenaam_utf8]
                                                  ,[gemeentenaam_utf8_nen]
                                                  ,[provincienaam]
                                            FROM {database}mut_pcdata
                                            WHERE type in ('update','insert','delete')
                                              AND [verwerkt] = 0
                                              AND [inleesbestandid] = {id}
                                            ) md ON [pd].[reeksid] = [md].[reeksid]
                                            WHEN MATCHED AND [md].[type] = 'delete' THEN 
                                            DELETE
                                            WHEN MATCHED AND [md].[type] = 'update' THEN 
                                            UPDATE SET
                                                   [pd].[wijkcode] = [md].wijkcode
                                                  ,[pd].[lettercombinatie] = [md].[lettercombinatie]
                                                  ,[pd].[huisnr_van] = [md].[huisnr_van]
                                                  ,[pd].[huisnr_tm] = [md].[huisnr_tm]
                                                  ,[pd].[reeksindicatie] = [md].[reeksindicatie]
                                                  ,[pd].[straatnaam] = [md].[straatnaam]
                                                  ,[pd].[straatnaam_nen] = [md].[straatnaam_nen]
                                                  ,[pd].[straatnaam_utf8] = [md].[straatnaam_utf8]
                                                  ,[pd].[straatnaam_utf8_nen] = [md].[straatnaam_utf8_nen]
                                                  ,[pd].[plaatsnaam] = [md].[plaatsnaam]
                                                  ,[pd].[plaatsnaam_utf8] = [md].[plaatsnaam_utf8]
                                                  ,[pd].[plaatsnaam_utf8_nen] = [md].[plaatsnaam_utf8_nen]
                                                  ,[pd].[gemeentenaam] = [md].[gemeentenaam]
                                                  ,[pd].[gemeentenaam_utf8] = [md].[gemeentenaam_utf8]
                                                  ,[pd].[gemeentenaam_utf8_nen] = [md].[gemeentenaam_utf8_nen]
                                                  ,[pd].[provincienaam] = [md].[provincienaam]
                                            WHEN NOT MATCHED BY TARGET THEN
                                            INSERT VALUES([md].[reeksid]
                                                  ,[md].[wijkcode]
                                                  ,[md].[lettercombinatie]
                                                  ,[md].[huisnr_van]
                                                  ,[md].[huisnr_tm]
                                                  ,[md].[reeksindicatie]
                                                  ,[md].[straatnaam]
                                                  ,[md].[straatnaam_nen]
                                                  ,[md].[straatnaam_utf8]
                                                  ,[md].[straatnaam_utf8_nen]
                                                  ,[md].[plaatsnaam]
                                                  ,[md].[plaatsnaam_utf8]
                                                  ,[md].[plaatsnaam_utf8_nen]
                                                  ,[md].[gemeentenaam]
                                                  ,[md].[gemeentenaam_utf8]
                                                  ,[md].[gemeentenaam_utf8_nen]
                                                  ,[md].[provincienaam])", out error, "", true);
                // A batch is marked processed only when its MERGE succeeded. A failed batch keeps
                // verwerkt = 0, is picked up again on the next run, and the loop continues with
                // the next id.
                if (string.IsNullOrEmpty(error)) {
                    sqlBase.ExecuteQuery($"UPDATE {database}mut_pcdata SET verwerkt = 1 WHERE inleesbestandid={id}", "", true);
                }
            }
            // The method reports success whether or not any batch failed.
            return true;
        }
    }
}
