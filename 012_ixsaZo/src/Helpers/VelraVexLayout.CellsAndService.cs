/*
 * Covers a set of layout tasks: it builds context-menu items for grid cells, spells money amounts
 * in words, and dispatches services. A service can run locally through ProcessCommand, go to
 * logged-in users or an application server as gepending rows, or go to a remote Windows service as
 * a gequeue row with optional file blobs, which is then polled until it finishes. CanAsk2Service
 * stores the service's availability and a status text in Instance.SystemDictionary. Ask2Service
 * reads that cached flag first and calls CanAsk2Service only when no flag is stored yet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows.Forms;
using _elmeVik;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;
using static _selraLio.Settings;
using DevExpress.Utils;
using NReco.PdfGenerator;
using DevExpress.XtraRichEdit;

namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {
        public bool Grid2Clipboard(int format)
        {
            // Every format value, including ones not listed, reaches the alert and warning below,
            // and the method returns true in all cases.
            switch (format)
            {
                case 1:
                    break;
                case 2: break;
                case 3: break;
                case 4: break;
            }
            Utility.AlertShow("not implemented yet", "Grid2Clipboard");
            Logger.Warn("[commandprocessing.Grid2Clipboard] Not implemented yet.");
            return true;
        }

        public void ExecPendingOnClient()
        {
            bool pendingIsEnabled = false;
            string pendingApplicatieServerString = string.Empty;
            // pendingIsEnabled is set to false just above, so this branch always runs. It builds a
            // filter fragment that matches rows entered by the current user and addressed to an
            // application server.
            if (!pendingIsEnabled)
            {
                pendingApplicatieServerString = $" or (applicatieserver > 0 and door={Instance.UserId})";
            }
        }

        private void SetGridValue(int hWnd, string kolomName, string PageSource)
        {

        }

        private void ToggleCellValue(int hwnd, string panel, int veldid, string kolomName, int newValue, string settings, object sender)
        {
        }

        /// <summary>
        /// Returns the menu items for one cell; an empty list means no known menu. Each item's
        /// Action holds a ToggleCellValue call text carrying the window handle, panel, field,
        /// column, chosen value and the raw settings string. Tag holds the sender.
        /// </summary>
        private List<ContextMenuItem> BuildCellMenu(int veldid, string kolomName, string settings, VelraVexInfo sender)
        {
            List<ContextMenuItem> result = new List<ContextMenuItem>();
            List<int> not = new List<int>();
            List<int> only = new List<int>();
            Dictionary<string, object> menuSettings = settings.ToValueDictionary();
            // The image name for an item is this prefix plus the item's value, so with the default
            // prefix, value 3 uses image "v3".
            string picPrefix = menuSettings.GetAs<string>("prefix", "v");
            // With veldid 0 the items come only from the comma-separated "options" setting, and no
            // field definition is read.
            if (veldid == 0)
            {
                List<int> opties = menuSettings.GetAs<string>("options").Split(',').Select(int.Parse).ToList();
                // 65 is the character code of 'A', so items are labelled A, B, C and so on. For
                // example, options "3,7" gives item A with Id 3 and item B with Id 7.
                int i = 65;
                foreach (int optionid in opties)
                {
                    result.Add(new ContextMenuItem()
                    {
                        Text = Convert.ToChar(i).ToString(),
                        MenuId = -1,
                        Id = optionid,
                        Action = $"ToggleCellValue({sender.hWnd}, {sender.Panel},{veldid},{kolomName},{optionid},\"{settings}\")",
                        Image = $"{picPrefix}{optionid}",
                        Type = 4,
                        WithInId = 0,
                        Controle = "",
                        Help = "",
                        Tag = sender
                    });
                    i++;
                }
                return result;
            }
            // "not" and "only" are comma-separated value lists, and int.Parse throws on any entry
            // that is not a number. Values in "not" are dropped. When "only" is non-empty, just
            // the values listed in it are kept. For example, not="2" with only="1,2" leaves only
            // value 1.
            if (menuSettings.ContainsKey("not"))
            {
                not = menuSettings.GetAs<string>("not").Split(',').Select(int.Parse).ToList();
            }
            if (menuSettings.ContainsKey("only"))
            {
                only = menuSettings.GetAs<string>("only").Split(',').Select(int.Parse).ToList();
            }
            // veldid must match a loaded field definition, because fld is used without a null
            // check. A field type not handled below returns an empty list.
            FieldDefinition fld = Instance.FieldDefinitions.FirstOrDefault(v => v.FieldId == veldid);
            switch (fld.Type)
            {
                // A boolean field always gets exactly two fixed items, with values 0 and 1 and
                // images v0 and v1. The not/only filters and the prefix do not apply to it.
                case RubriekEnum.Boole:
                    result.Add(new ContextMenuItem()
                    {
                        Text = "Niet",
                        MenuId = -1,
                        Id = 1,
                        Action = $"ToggleCellValue({sender.hWnd}, {sender.Panel},{veldid},{kolomName},0,{settings})",
                        Image = "v0",
                        Type = 4,
                        WithInId = 0,
                        Controle = "",
                        Help = "",
                        Tag = sender
                    });
                    result.Add(new ContextMenuItem()
                    {
                        Text = "Wel",
                        MenuId = -1,
                        Id = 2,
                        Action = $"ToggleCellValue({sender.hWnd}, {sender.Panel},{veldid},{kolomName},1,{settings})",
                        Image = "v1",
                        Type = 4,
                        WithInId = 0,
                        Controle = "",
                        Help = "",
                        Tag = sender
                    });
                    break;
                case RubriekEnum.Combo:
                    // The field's Source names the lookup list. Trailing CR/LF characters are
                    // trimmed so the name matches ListName, and items are shown in Sequence order.
                    List<ComboItem> LookupList = Instance.ComboLists.Where(c => c.ListName == fld.Source.TrimEnd('\r', '\n')).OrderBy(c => c.Sequence).ToList();
                    foreach (ComboItem lookup in LookupList)
                    {
                        bool addIt = true;
                        if (not.Count > 0 && not.Contains(lookup.ListId)) { addIt = false; }
                        if (only.Count > 0 && !only.Contains(lookup.ListId)) { addIt = false; }

                        if (addIt)
                        {
                            result.Add(new ContextMenuItem
                            {
                                Text = lookup.Reference,
                                MenuId = -1,
                                Id = lookup.ListId,
                                Action = $"ToggleCellValue({sender.hWnd}, {sender.Panel},{veldid},{kolomName},{lookup.ListId},{settings})",
                                Image = $"{picPrefix}{lookup.ListId}",
                                Type = 4,
                                WithInId = 0,
                                Controle = "",
                                Help = "",
                                Tag = sender
                            });
                        }
                    }
                    break;
                case RubriekEnum.BoleSelect:
                    // Here Source is itself a settings string. Each key must parse as an integer
                    // and becomes the item value, and the key's text becomes the item label.
                    Dictionary<string, object> sourceSettings = fld.Source.ToValueDictionary();
                    foreach (var lookup in sourceSettings)
                    {
                        bool addIt = true;
                        if (not.Count > 0 && not.Contains(int.Parse(lookup.Key))) { addIt = false; }
                        if (only.Count > 0 && !only.Contains(int.Parse(lookup.Key))) { addIt = false; }
                        if (addIt)
                        {
                            result.Add(new ContextMenuItem()
                            {
                                Text = lookup.GetAs<string>(),
                                MenuId = -1,
                                Id = int.Parse(lookup.Key),
                                Action = $"ToggleCellValue({sender.hWnd}, {sender.Panel},{veldid},{kolomName},{lookup.Key},{settings})",
                                Image = picPrefix + lookup.Key,
                                Type = 4,
                                WithInId = 0,
                                Controle = "",
                                Help = "",
                                Tag = sender
                            });
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns value spelled out in words, framed by the "pre" and "post" texts from
        /// aansturing. Empty input or a zero amount returns the "nul" text instead.
        /// </summary>
        private string MoneyToWords(string value, string aansturing)
        {
            Dictionary<string, object> aansturingsDictionary = aansturing.ToValueDictionary();
            if (value == "")
            {
                return aansturingsDictionary.GetAs<string>("nul");
            }
            else
            {
                // The part after the '.' gives the cents, e.g. "12.50" gives 12 euro and 50 cent;
                // "12.5" gives 50 cent and "12" gives no cents.
                int euros = int.Parse(value.Split('.')[0]);
                // Only the first two decimals count, so "12.505" gives 50 cent. The "00" padding
                // keeps a single digit as tenths.
                int cents = value.Contains(".") ? int.Parse((value.Split('.')[1] + "00").Substring(0, 2)) : 0;
                if (euros == 0 && cents == 0)
                {
                    return aansturingsDictionary.GetAs<string>("nul");
                }

                string e = string.Empty;
                string c = string.Empty;
                if (euros != 0)
                {
                    e = euros.NumberToWords() + " euro ";
                }
                if (cents != 0)
                {
                    // " en " is inserted only when there are euros to join. For example, "0.05"
                    // gives just the cents words followed by " cent".
                    c = (euros != 0 ? " en " : "") + cents.NumberToWords() + " cent";
                }
                string pre = aansturingsDictionary.GetAs<string>("pre");
                string post = aansturingsDictionary.GetAs<string>("post");
                string tweede = string.Empty;
                // When "twee" is present, a second amount is spelled out recursively, using pre2,
                // post2 and nul2 as that call's pre, post and nul, and it is appended after post.
                // The second call's settings carry no "twee" key, so the recursion stops after one
                // level.
                if (aansturingsDictionary.ContainsKey("twee"))
                {
                    tweede = MoneyToWords(aansturingsDictionary.GetAs<string>("twee"), "pre=" + aansturingsDictionary.GetAs<string>("pre2") + "&post=" + aansturingsDictionary.GetAs<string>("post2") + "&nul=" + aansturingsDictionary.GetAs<string>("nul2"));
                }
                return pre + " " + (e + c + " " + post + " " + tweede).Trim();
            }
        }

        /// <summary>
        /// An unknown serviceId returns without doing anything.
        /// </summary>
        public void SetPending(int serviceId, int forUserId = 0, string parameterstring = "")
        {
            ServiceDefinition services = Instance.ServiceDefinitions.FirstOrDefault(s => s.ServiceId == serviceId);
            if (services == null)
            {
                return;
            }
            // A request for another specific user is only queued as one gepending row for that
            // user, with applicatieserver 0, and is never run here.
            if (forUserId > 0 && forUserId != Instance.UserId)
            {
                sqlBase.ExecuteQuery("insert into gepending(serviceid,gebruikerid, applicatieserver, parameterstring,op,door) values (" + $"{serviceId},{forUserId},0,{parameterstring.Quote("''")},getdate(),{Instance.UserId})");
                return;
            }

            // Targeting oneself forces client 1, which runs locally only. Otherwise the service's
            // Client setting decides who receives it.
            int client = forUserId == Instance.UserId ? 1 : services.Client;
            string actionString = services.ActionStatements.Replace("[&..]", "");
            int server = services.Centrale;

            string userIdFilter = string.Empty;
            string processOutput;
            // When the command runs here, the current user is excluded from the broadcast below,
            // so this computer does not receive it a second time.
            if (client == 1 || client == 3) //for myself or for everyonen alone
            {
                ProcessCommand(actionString, out processOutput);
                userIdFilter = $" and gebruikerid <> {Instance.UserId}";
            }
            // With client 2 the user filter stays empty, so the insert takes every ilaangemeld row
            // with a non-empty computer value, whatever its gebruikerid.
            if (client > 1) //Als 2 = alle aangemeld behalve mezelf. 3 = alle aangemeld inclusief mezelf
            {
                sqlBase.ExecuteQuery("insert into gepending(serviceid,gebruikerid,applicatieserver,parameterstring, op, door)" +
                    $" select {serviceId} as ac, gebruikerid, 0,{parameterstring.Quote("''")},getdate() as d, {Instance.UserId} as door" +
                    " from ilaangemeld where computer >'' " + userIdFilter);
            }
            // Centrale 1 means run on the requesting computer. It runs here only if it did not
            // already run above for client 1 or 3.
            if (server == 1 && client != 1 && client != 3)
            {
                ProcessCommand(actionString, out processOutput);
            }
            else
            if (server > 1) //if centrale = 1 dan ook geen dubbele aanroep plaatsen op de computer die aanvraagt
            {
                // Centrale above 1 queues one row addressed to that application server, with
                // gebruikerid 0.
                sqlBase.ExecuteQuery("insert into gepending(serviceid,gebruikerid, applicatieserver, parameterstring,op,door) values (" + $"{serviceId},0,{server},{parameterstring.Quote("''")},getdate(),{Instance.UserId})");
            }
        }

        /// <summary>
        /// Returns whether the remote Windows service can take requests, and stores both the answer
        /// and a readable status in SystemDictionary. A stored status starting with "Geen" (no
        /// server known, or service not registered) makes later calls return false at once unless
        /// force is true.
        /// </summary>
        private bool CanAsk2Service(bool force = false)
        {
            string status = string.Empty;
            bool result = false;
            if (Instance.SystemDictionary.GetAs<string>("serviceserverstatus", "").StartsWith("Geen") && !force)
            {
                return false;
            }

            // This suffix is appended only to the stopped and not-responding statuses. It applies
            // when the first gequeue row for server 1 has queueid 1.
            string qualifier = sqlBase.RetrieveScalar<int>("select top 1 queueid from gequeue where serverid=1") == 1 ? ", maar noodzakelijk." : "";
            if (string.IsNullOrEmpty(Instance.ServiceServer))
            {
                status = "Geen server bekend met geinstalleerde zalvitorService";
            }
            else
            {
                // This lists the services on the machine named in Instance.ServiceServer and
                // matches the service by its exact service name.
                ServiceController controller = ServiceController.GetServices(Instance.ServiceServer).FirstOrDefault(s => s.ServiceName == "zalviTorService");
                if (controller == null)
                {
                    status = "Geen zalvitorService geregistreerd op " + Instance.ServiceServer;
                }
                else
                if (controller.Status == ServiceControllerStatus.Running)
                {
                    status = "zalvitorService actief op " + Instance.ServiceServer;
                    result = true;
                }
                else
                if (controller.Status == ServiceControllerStatus.Stopped)
                {
                    status = "zalvitorService is gestopt op " + Instance.ServiceServer + " " + qualifier;
                }
                else
                {
                    status = "zalvitorService reageert nu niet op " + Instance.ServiceServer + " " + qualifier;
                }
                // With DbIs2Show 1 on one specific machine, the check is overridden to true and
                // marked as debugging, whatever the service state.
                if (Instance.DbIs2Show == 1 && Environment.MachineName == "devhost.example")
                {
                    result = true;
                    status = "zalvitorService Debugging op " + Environment.MachineName;
                }
            }
            Instance.SystemDictionary.Set("serviceserverstatus", status, false);
            Instance.SystemDictionary.Set("canask2service", result, false);
            return result;
        }

        /// <summary>
        /// Queues a function request for the remote service and, unless the response is skipped,
        /// polls until it completes or times out. The wait cursor is set on the parent window for
        /// hWnd, and the parent is reset to the default cursor only after polling ends.
        /// </summary>
        public void Ask2Service(int hWnd, string functionSettings, params string[] Aansturing)
        {// functionSettings (van zalvitorService)  eg: respons, blobs en wacht worden opgesteld 
            Instance.Parents[hWnd].Cursor = Cursors.WaitCursor;
            string computer = "";
            // Availability is checked once and then cached. Later calls reuse the stored flag
            // until something sets it again, for example CanAsk2Service(force: true).
            if (!Instance.SystemDictionary.ContainsKey("canask2service"))
            {
                CanAsk2Service();
            }
            if (!Instance.SystemDictionary.GetAs<bool>("canask2service"))
            {
                Utility.AlertShow("zalviTorService staat uit, taak niet uitvoerbaar", "", "", "error");
                return;
            }
            if (Debugger.IsAttached)
            {
                // Under a debugger the request carries this machine's name in serviceServer.
                computer = Environment.MachineName;
            }

            var functionSettingsDict = functionSettings.ToValueDictionary();
            int functionId = functionSettingsDict.GetAs<int>("functieid");
            // The function id selects the stored "doet" text, which becomes the default title when
            // no "titel" is given.
            string request = sqlBase.RetrieveScalar<string>($"select doet from {Instance.DesignDb}a8cee where functieId = {functionId}");
            int respons = functionSettingsDict.GetAs<int>("respons");  // 0 Geen responsbericht - 1 responsbericht - 2 responsdialoog
            int wait = functionSettingsDict.GetAs<int>("wacht"); //          0 Geen wachten - 1 Wachten

            // Each entry is a file path. Empty segments from doubled or trailing ';' are dropped.
            string[] blobs = functionSettingsDict.GetAs<string>("blobs", "").Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            int timeout = functionSettingsDict.GetAs<int>("timeout", 20);
            string title = functionSettingsDict.GetAs<string>("titel", request);

            // The key is taken before any insert, so blob rows and the queue row share the same
            // queueid.
            int queueId = sqlBase.GetPrimaryKey("gequeue");
            bool skipResponse = false;
            string errorReturn = string.Empty;
            string blobError = null;
            Stopwatch myWatch = new Stopwatch();
            myWatch.Start();
            // Plaats de aanroep op de queue
            if (respons >= 10)
            {
                respons -= 10;
                skipResponse = true;
            }
            // In de tabel gequeueblob staat een bestandsnaam en een binary veld. in onderstaande code worden de blobs gevuld als er meerdere tijdelijke bestanden zijn 
            foreach (string blob in blobs)
            {
                // Paths that do not exist are skipped. Each existing file is read whole into
                // memory and stored with its path.
                if (File.Exists(blob))
                {

                    byte[] myByte;
                    using (BinaryReader reader = new BinaryReader(new FileStream(blob, FileMode.Open, FileAccess.Read)))
                    {
                        myByte = reader.ReadBytes((int)reader.BaseStream.Length);
                        reader.Close();
                    }
                    List<SqlParameter> parameters = new List<SqlParameter>
                    {
                        new SqlParameter("@id", queueId),
                        new SqlParameter("@bestandsnaam", blob),
                        new SqlParameter("@blob", myByte)
                    };
                    sqlBase.ExecuteQuery("Insert into gequeueblob ( queueid, bestandsnaam, blob) values ( @id, @bestandsnaam, @blob )", parameters, out blobError);
                }
            }
            // functionSettings always travels with the call: alone when no extra arguments are
            // given, otherwise appended with '&' to the first one.
            if (Aansturing.Length == 0)
            {
                Aansturing = new string[] { functionSettings };
            }
            else
            {
                Aansturing[0] += "&" + functionSettings;
            }
            sqlBase.ExecuteQuery("insert into gequeue(queueid, moment, gebruikerid, uittevoeren, aanroep, voortgang, voortgang2, op, duur, eenheden, keren, opeen, serverid, wacht,respons,functieid, serviceServer) values ( " +
                $"{queueId},{Instance.WorkDate.Quote(maxLengthOrTime: 1)},{Instance.UserId},{title.Quote()},{string.Join(",", Aansturing.Select(x => x.Quote())).Quote()}" +
                $",'','',null,0,0,0,0,1,{wait},{respons},{functionId}, {computer.Quote()})", out string query);
            if (skipResponse)
            {
                return;
            }
            // The request counts as finished once the service sets voortgang to 'klaar' or 'fout'.
            query = $"select uittevoeren, voortgang2 from gequeue where (voortgang = 'klaar' or voortgang = 'fout' ) and queueid={queueId}";
            // The loop queries again immediately after each check. It ends when one matching row
            // appears or when more than timeout seconds (20 by default) have passed since the
            // stopwatch started.
            while (true)
            {
                List<QueueRecord> qrecords = sqlBase.RetrieveObjects<QueueRecord>(query);
                if (qrecords.Count == 1)
                {
                    break;
                }
                if (myWatch.Elapsed.TotalSeconds > timeout)
                {
                    errorReturn = "";
                    break;
                }
            }
            myWatch.Stop();
            Instance.Parents[hWnd].Cursor = Cursors.Default;
        }
    }
}
