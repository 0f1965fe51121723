/*
 * Runs a background loop that, at most once every five minutes, checks a pause flag in the
 * database, connects to a web API, logs in, and exchanges messages between local tables and that
 * API. Outgoing rows in wsbericht are inserted, updated or deleted remotely and their attachments
 * uploaded. Incoming messages are downloaded with their files and either stored as wsbericht rows
 * or handled by their Concerning type and recorded in udftplog, then acknowledged. ReadConfig must
 * run before InitClient so the client gets the configured address, and Login must succeed first
 * because it puts the bearer token on the shared httpClient that every later call uses. The public
 * task methods near the end repeat that setup for single runs.
 */
using _elmeVik;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DraroLor.Classes;

namespace DraroLor
{
    /// <summary>
    /// Task that owns one HttpClient per sync cycle and reuses the injected SQL access for every
    /// table it reads or writes; all methods below share that client and the velravexId chosen by
    /// ReadConfig.
    /// </summary>
    public class DraroLorTask : BaseTask
    {
        /// <summary>
        /// Used for every query; the methods mix parameterised calls with queries built as strings.
        /// </summary>
        private readonly ISqlBase sqlBase;
        private readonly IZWorkLayout velraVexLayout;
        private readonly IEvalManager evalManager;
        private readonly VelraVexSession instance;
        private readonly Utilities utilities;
        /// <summary>
        /// Set by ReadConfig from configuration or, when that gives 0, from a2database; the value
        /// 1224 switches login, customer sync, incoming message handling and gecall selection to
        /// separate branches.
        /// </summary>
        private int velravexId;

        /// <summary>
        /// Replaced by InitClient on every cycle or entry point; Login adds the Authorization and
        /// Accept headers to it, so calls made before a successful Login go out without a token.
        /// </summary>
        private HttpClient httpClient;
        /// <summary>
        /// True while the pause message has been logged, so the pause and resume messages are
        /// written once per change instead of every ten seconds.
        /// </summary>
        private bool inupdatemessagelogged;
        /// <summary>
        /// Starts as the local default from the constructor and is overwritten by ReadConfig.
        /// </summary>
        public string BaseWebAddress { get; private set; }
        private Configuration config;

        /// <summary>
        /// Last authenticated user returned by Login; its Token is the bearer value on httpClient.
        /// </summary>
        private WebUser user;
        private string environment;

        /// <summary>
        /// Hands the dependencies to BaseTask and keeps its own copies for use in this class.
        /// </summary>
        public DraroLorTask(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities)
            : base(sqlBase, velraVexLayout, evalManager, instance, utilities)
        {
            this.sqlBase = sqlBase;
            this.velraVexLayout = velraVexLayout;
            this.evalManager = evalManager;
            this.instance = instance;
            this.utilities = utilities;
            BaseWebAddress = "https://localhost:7151";
        }

        /// <summary>
        /// Main loop: polls every ten seconds, but runs a full sync only when not paused and at
        /// least five minutes after the last attempt.
        /// </summary>
        public override async Task Start(CancellationToken cancellationToken, int userId, VelravexVersions destination, string environment)
        {
            this.environment = environment;
            // Starting ten minutes in the past makes the five-minute check pass on the very first
            // iteration, so the first sync runs immediately.
            DateTime lastSync = DateTime.Now.AddMinutes(-10);
            ReadConfig(environment);
            Console.WriteLine("VelravexCommunicatie started");

            while (!cancellationToken.IsCancellationRequested)
            {
                // Any gequeue row with aanroep 'pauzeer2serve' pauses all communication for this
                // iteration.
                bool disabled = sqlBase.RetrieveScalar<int>("SELECT count( q.queueId) FROM gequeue q WHERE q.aanroep = 'pauzeer2serve'",0) >0;
                // Only the transitions are reported: the first paused iteration logs and sets the
                // flag, and the first unpaused one after that clears it.
                if (disabled && !inupdatemessagelogged)
                {
                    Console.WriteLine($"VelravexCommunicatie {environment} Tijdelijk uitgeschakeld, 2Work staat in update. (1)");
                    Logger.Info($"VelravexCommunicatie {environment}, Tijdelijk uitgeschakeld, 2Work staat in update.");
                    inupdatemessagelogged = true;
                }
                else if(!disabled && inupdatemessagelogged)
                {
                    Console.WriteLine("VelravexCommunicatie weer actief. (1)"); 
                    inupdatemessagelogged = false;
                }
                // With a ten-second poll, if the last sync started four minutes ago the iteration
                // only sleeps; the sync runs on the first poll after five minutes.
                if (!disabled && (lastSync.AddMinutes(5) < DateTime.Now))
                {
                    // On machine D0118 with a connection string containing "=devuser;", the id
                    // from configuration is replaced by 1224 for this cycle and every later one.
                    if (Environment.MachineName == "D0118" && this.sqlBase.ConnectionString.Contains("=devuser;"))
                    {
                        velravexId = 1224;
                    }
                    try
                    {
                        // Stamped before any work, so a failing or throwing cycle also waits the
                        // full five minutes before the next attempt.
                        lastSync = DateTime.Now;
                        // A fresh client per cycle; it is disposed after the try block whether the
                        // cycle succeeded or not.
                        InitClient();

                        // A reachability probe; when it fails nothing else is attempted this
                        // cycle.
                        bool success = await this.TestWeather();
                        if (!success)
                        {
                            Logger.Error($"WebApi {BaseWebAddress} niet beschikbaar");
                            Console.WriteLine($"WebApi {BaseWebAddress} niet beschikbaar");
                        }
                        else
                        {
                            // First row of a2database, whose activatiecode is needed to build the
                            // customer password in LoginUser.
                            Dictionary<string, object> administratie = sqlBase.RetrieveData("select * from a2database").FirstOrDefault();
                            if (await LoginUser(administratie, velravexId))
                            {

                                Console.WriteLine("VelravexCommunicatie logged in");
                                if (velravexId == 1224)
                                {
                                    //administration sync clients
                                    await SynchronizeKlanten();
                                }
                                // Outgoing changes are pushed before incoming messages are fetched
                                // and handled.
                                await Post2Work(velravexId);
                                await Check2Work(velravexId);
                                Console.WriteLine("VelravexCommunicatie pausing");

                            }
                            else
                            {
                                Logger.Error($"WebApi {BaseWebAddress} inloggen mislukt");
                                Console.WriteLine($"WebApi {BaseWebAddress} inloggen mislukt");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Every exception is logged and swallowed here so the loop keeps running;
                        // the next attempt still waits five minutes because lastSync was already
                        // set.
                        Console.WriteLine("draroLor " + e.Message);
                        Logger.Error(e, "Velravex Communciation Main Loop");
                    }
                    httpClient.Dispose();
                }
                // Cancellation is checked only at the top of the loop, so stopping can take up to
                // this sleep, plus any sync in progress, to take effect.
                System.Threading.Thread.Sleep(10000);
            }
        }


        /// <summary>
        /// Prefers a config file named after the machine (for example "&lt;machine&gt;.config") in
        /// the current directory; otherwise the executable's own configuration is opened.
        /// </summary>
        public void ReadConfig(string environment)
        {
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config")))
            {
                ExeConfigurationFileMap exeConfigurationFileMap = new ExeConfigurationFileMap();
                exeConfigurationFileMap.ExeConfigFilename = Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config");
                config = ConfigurationManager.OpenMappedExeConfiguration(exeConfigurationFileMap, ConfigurationUserLevel.None);
            }
            else
            {
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
            // Keys are prefixed by the environment, so environment "test" reads
            // "test.WebApiAddress"; a missing key falls back to the local default address.
            this.BaseWebAddress = config.AppSettings.Settings[environment+ ".WebApiAddress"]?.Value ?? "https://localhost:7151";
            // A missing key gives 0, while a present but non-numeric value makes int.Parse throw.
            velravexId = int.Parse(config.AppSettings.Settings[environment + ".zworkid"]?.Value ?? "0");
            Dictionary<string, object> x = sqlBase.RetrieveData("select * from a2database").FirstOrDefault();
            // Zero means "not configured", so the zworkid column of the first a2database row is
            // used instead.
            velravexId = velravexId == 0 ? x.GetAs<int>("zworkid") : velravexId;
        }

        /// <summary>
        /// Chooses the account from velravexId, 1224 uses a fixed account and any other id uses
        /// "klant_&lt;id&gt;"; a failed login blocks this thread for 80 seconds before returning
        /// false.
        /// </summary>
        public async Task<bool> LoginUser(Dictionary<string,object> administratie,int velravexId)
        {
            if (velravexId == 1224)
            {
                //login as administratie
                if (!(await Login("System", "ADMIN_PASSWORD_PLACEHOLDER")))
                {
                    Logger.Info($"inloggen voor beheer is niet gelukt.");
                    System.Threading.Thread.Sleep(80000);
                    return false;
                }
            }
            else
            {
                // The password is "Pass_" + activatiecode with spaces turned into '~' + "_" +
                // GetPasswordXP(id) + "##", e.g. code "AB CD" gives "Pass_AB~CD_<xp>##";
                // SynchronizeKlanten registers accounts with the same formula, so both must change
                // together.
                if (!(await Login($"klant_{velravexId}", "Pass_" + administratie.GetAs("activatiecode", "DEFAULT_ACTIVATION_CODE_PLACEHOLDER").Replace(' ','~') +"_" + utilities.GetPasswordXP(velravexId) + "##")))
                {
                    Logger.Info($"inloggen voor administratie met id {velravexId} is niet gelukt.");
                    System.Threading.Thread.Sleep(80000);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Two-way sync of gecall rows keyed by callGuid: local calls the server lacks are posted
        /// with their logs, and server calls missing locally are inserted with theirs; a summary is
        /// printed at the end.
        /// </summary>
        private async Task SyncGeCalls(int velravexId)
        {
            int sendCalls = 0;
            int recievedCalls = 0;
            string where;
            // Id 1224 syncs every local call, while any other id only sends its own rows.
            if (velravexId == 1224)
            {
                where = "";
            }
            else
            {
                where = $" where velravexId = {velravexId}";
            }
            List<Dictionary<string, object>> calls = sqlBase.RetrieveData("select * from gecall " + where);
            List<Guid> owncall = calls.Select(x => new Guid(x.GetAs<string>("callGuid"))).ToList();
            // SendRequest returns an empty list on a non-OK status, in which case every local call
            // is treated as new and re-posted.
            List<Guid> excisting = await SendRequest<List<Guid>>("/api/VelravexCall/GetList");
            
            // Compares by parsed Guid, so differences in letter case in the stored text do not
            // matter.
            foreach (Dictionary<string, object> newCall in calls.Where(x => !excisting.Contains(new Guid(x.GetAs<string>("callguid")))))
            {
                VelravexCallView velravexCall = new VelravexCallView
                {
                    CallGuid = new Guid(newCall.GetAs<string>("CallGuid")),
                    Message = newCall.GetAs<string>("Call"),
                    ReportedOn = newCall.GetAs<DateTime>("gemeldOp"),
                    Afgehandeld = newCall.GetAs<DateTime>("Afgehandeld"),
                    AnalyseDatabase = newCall.GetAs<string>("AnalyseDatabase"),
                    Commandos = newCall.GetAs<string>("Commandos"),
                    FirstLogGuid = new Guid(newCall.GetAs<string>("FirstLogGuid")),
                    LastLogGuid = new Guid(newCall.GetAs<string>("LastLogGuid")),
                    ModuleId = newCall.GetAs<int>("ModuleId"),
                    NavBerichtId = newCall.GetAs<int>("NavBerichtId"),
                    PrioriteitId = newCall.GetAs<int>("PrioriteitId"),
                    VelravexId = newCall.GetAs<int>("zworkid"),
                    Version = newCall.GetAs<string>("Versie")

                };
                // The returned id is ignored; logs are posted even if this insert fails.
                await PostObject("/api/VelravexCall/insert", velravexCall);
                sendCalls++;
                // The guid is upper-cased to match the form in which InsertCall and InsertCallLog
                // store it.
                List<Dictionary<string, object>> logs = sqlBase.RetrieveData("select * from gecalllog where callguid = " + velravexCall.CallGuid.ToString().ToUpper().Quote());
                foreach (Dictionary<string, object> callLog in logs)
                {
                    VelravexCallLogView newLog = new VelravexCallLogView
                    {
                        Datum = callLog.GetAs<DateTime>("Datum"),
                        LogGuid = new Guid(callLog.GetAs<string>("LogGuid")),
                        VelravexCallId = new Guid(callLog.GetAs<string>("callGuid")),
                        Behandelaar = callLog.GetAs<string>("Behandelaar"),
                        CallStatusId = callLog.GetAs<int>("CallStatusId"),
                        DocIds = callLog.GetAs<string>("DocIds"),
                        GemeldDoor = callLog.GetAs<string>("GemeldDoor"),
                        NavberichtId = callLog.GetAs<int>("NavberichtId"),
                        Spreekuur = callLog.GetAs<DateTime>("Spreekuur"),
                        Door = callLog.GetAs<int>("Door"),
                        Blok = callLog.GetAs<string>("Blok"),
                        Syncd = callLog.GetAs<int>("Syncd"),
                        Toelichting = callLog.GetAs<string>("Toelichting"),
                        Voortgang = callLog.GetAs<string>("Voortgang"),
                        DoorAfkorting = callLog.GetAs<string>("DoorAfkorting")
                    };
                    await PostObject("/api/VelravexCall/AddLog", newLog);
                }
            }
            // Guids on the server that are not local; each is fetched in full and inserted, then
            // all its logs are inserted.
            foreach (var newitem in excisting.Where(x => !owncall.Contains(x)))
            {
                VelravexCallView item = await SendRequest<VelravexCallView>($"/api/VelravexCall/GetCall/{(newitem)}");
                // Returns the new CallId from the OUTPUT clause, or 0 if no value comes back.
                int newCallId = await InsertCall(item);
                recievedCalls++;
                List<VelravexCallLogView> logItems = await SendRequest<List<VelravexCallLogView>>($"/api/VelravexCall/GetAllLogs/{(newitem)}");
                foreach (VelravexCallLogView logItem in logItems)
                {
                    // The log row is linked through logItem.VelravexCallId; newCallId is passed in
                    // but not written to the table.
                    await InsertCallLog(newCallId, logItem);
                }
            }
            Console.WriteLine($"{sendCalls} afgeleverd, {recievedCalls} ontvangen");
        }

        /// <summary>
        /// Parameterised insert of one received call; the OUTPUT clause makes RetrieveScalarAsync
        /// return the generated CallId.
        /// </summary>
        private async Task<int> InsertCall(VelravexCallView item)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            string insertQry = "INSERT INTO [dbo].[gecall] ([zworkid] ,[gemeldop] ,[call] ,[commandos] ,[prioriteitid] ,[versie] ,[analysedatabase] ,[afgehandeld] ,[lastlogguid] ,[callguid] ,[firstlogguid] ,[moduleid] ,[navberichtid]) " +
                             " output inserted.CallId" +
                             " VALUES (@zworkid,@gemeldop ,@call ,@commandos ,@prioriteitid ,@versie ,@analysedatabase, @afgehandeld ,@lastlogguid ,@callguid ,@firstlogguid ,@moduleid ,@navberichtid)";
            parameters.Add(new SqlParameter("@zworkid", item.VelravexId));
            parameters.Add(new SqlParameter("@gemeldop", item.ReportedOn));
            parameters.Add(new SqlParameter("@call", item.Message));
            parameters.Add(new SqlParameter("@commandos", item.Commandos));
            parameters.Add(new SqlParameter("@prioriteitid", item.PrioriteitId));
            parameters.Add(new SqlParameter("@versie", item.Version));
            parameters.Add(new SqlParameter("@analysedatabase", item.AnalyseDatabase));
            parameters.Add(new SqlParameter("@afgehandeld", item.Afgehandeld));
            // Guid columns are stored as upper-case text, the same form that SyncGeCalls queries
            // with.
            parameters.Add(new SqlParameter("@lastlogguid", item.LastLogGuid.ToString().ToUpper()));
            parameters.Add(new SqlParameter("@callguid", item.CallGuid.ToString().ToUpper()));
            parameters.Add(new SqlParameter("@firstlogguid", item.FirstLogGuid.ToString().ToUpper()));
            parameters.Add(new SqlParameter("@moduleid", item.ModuleId));
            parameters.Add(new SqlParameter("@navberichtid", item.NavBerichtId));
            return await sqlBase.RetrieveScalarAsync<int>(insertQry, parameters, 0);
        }

        /// <summary>
        /// Parameterised insert of one call log row, returning the generated clogid.
        /// </summary>
        private async Task<int> InsertCallLog(int newCallId, VelravexCallLogView logItem)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            string insertQry = "INSERT INTO[dbo].[gecalllog] ([callguid] ,[datum] ,[behandelaar] ,[toelichting] ,[voortgang] ,[docids] " +
                                ",[spreekuur] ,[syncd] ,[door] ,[blok] ,[doorafkorting] ,[logguid] ,[callstatusid] ,[gemelddoor] ,[navberichtid]) " +
                                "output inserted.clogid" +
                                " VALUES " +
                                " (@callguid ,@datum ,@behandelaar ,@toelichting ,@voortgang ,@docids ,@spreekuur ,@syncd ,@door ,@blok ,@doorafkorting ,@logguid ,@callstatusid ,@gemelddoor ,@navberichtid)";
            parameters.Add(new SqlParameter("@callguid", logItem.VelravexCallId.ToString().ToUpper()));
            parameters.Add(new SqlParameter("@datum", logItem.Datum));
            parameters.Add(new SqlParameter("@behandelaar", logItem.Behandelaar));
            parameters.Add(new SqlParameter("@toelichting", logItem.Toelichting));
            parameters.Add(new SqlParameter("@voortgang", logItem.Voortgang));
            parameters.Add(new SqlParameter("@docids", logItem.DocIds));
            parameters.Add(new SqlParameter("@spreekuur", logItem.Spreekuur));
            parameters.Add(new SqlParameter("@syncd", logItem.Syncd));
            parameters.Add(new SqlParameter("@door", logItem.Door));
            parameters.Add(new SqlParameter("@blok", logItem.Blok));
            parameters.Add(new SqlParameter("@doorafkorting", logItem.DoorAfkorting));
            parameters.Add(new SqlParameter("@logguid", logItem.LogGuid.ToString().ToUpper()));
            parameters.Add(new SqlParameter("@callstatusid", logItem.CallStatusId));
            parameters.Add(new SqlParameter("@gemelddoor", logItem.GemeldDoor));
            parameters.Add(new SqlParameter("@navberichtid", logItem.NavberichtId));
            return await sqlBase.RetrieveScalarAsync<int>(insertQry, parameters, 0);
        }

        /// <summary>
        /// Registers a "klant_&lt;dossierId&gt;" web user for every active dossier (toestandid 1,
        /// onderwerpid 701) whose user name is not already on the server; an optional "ids" setting
        /// narrows the dossiers.
        /// </summary>
        public async Task SynchronizeKlanten(string args="")
        {
            List<string> existing = await SendRequest<List<string>>("/api/Users/getall");
            Dictionary<string, object> settings = args.ToValueDictionary();
            string where = "";
            // Entries of ids that are not integers are dropped before building the IN list, so an
            // ids value of "3, x,7" becomes " and dossierid in (3,7)".
            if (settings.ContainsKey("ids"))
            {
                where = " and dossierid in (" + string.Join(",", (settings.GetAs<string>("ids") ?? "").Split(',').Select(x => x.Trim()).Where(x => int.TryParse(x, out _))) + ")";
            }
            List<Dictionary<string, object>> customers = sqlBase.RetrieveData("Select * from Dossier where dossierid > 0 and toestandid = 1 and onderwerpid = 701" + where).ToList();
            foreach (Dictionary<string, object> customer in customers)
            {
                
                int velravexId = customer.GetAs<int>("dossierId");
                // The check is by user name only, so existing accounts are never updated, even if
                // their password formula would now differ.
                if (!existing.Contains($"klant_{velravexId}")){
                    System.Diagnostics.Debugger.Break();
                    string activationCode = utilities.GetZwActivationCode(velravexId);
                    // Password built with the same formula LoginUser uses for "klant_<id>", so the
                    // new account can log in on its next cycle.
                    WebUser newUser = new WebUser
                    {
                        Customer = customer.GetAs<string>("dossier"),
                        UserName = $"klant_{velravexId}",
                        Role = "klant",
                        Password = "Pass_" + activationCode.Replace(' ','~') +"_"+ utilities.GetPasswordXP(velravexId) + "##",
                        IsActive = true,
                        VelravexId = velravexId

                    };
                    // PostObject returns -1 for any non-success status; the failure is only
                    // logged, and the dossier is retried next run because the user still does not
                    // exist.
                    if (await PostObject("/api/Users", newUser) == -1)
                    {
                        Logger.Info($"Registratie mislukt voor {customer.GetAs<string>("Dossier")} zworkid {velravexId}");
                    }
                }
            }
        }


        /// <summary>
        /// GET helper that prefixes a missing leading slash and deserialises the body on 200; any
        /// other status yields new T(), such as an empty list, rather than an exception.
        /// </summary>
        private async Task<T> SendRequest<T>(string uri) where T : new()
        {
            if (!uri.StartsWith("/"))
            {
                uri = "/" + uri;
            }
            HttpResponseMessage result = await httpClient.GetAsync(uri);
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                string data = await result.Content.ReadAsStringAsync();
                T resultData = Json.FromJson<T>(data);
                return resultData;
            }

            return new T();
        }

        /// <summary>
        /// Sends the object as JSON with POST, or with PUT when update is true, and returns the Id
        /// from the VelravexResponse body, or -1 on a non-success status.
        /// </summary>
        private async Task<int> PostObject(string uri, object newUser, bool update = false)
        {
            var content = new StringContent(Json.ToJson(newUser), Encoding.UTF8, "application/json");
            if (!uri.StartsWith("/"))
            {
                uri = "/" + uri;
            }
            
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage httpResult;
            if (update)
            {
                httpResult = await httpClient.PutAsJsonAsync(uri, newUser);
            }
            else
            {
                httpResult = await httpClient.PostAsJsonAsync(uri, newUser);
            }
            if (httpResult.IsSuccessStatusCode)
            {
                Task<VelravexResponse> response = httpResult.Content.ReadAsAsync<VelravexResponse>();
                return response.Result.Id;
            }
            return -1;
        }

        /// <summary>
        /// Pushes this sender's outgoing wsbericht rows: new ones are inserted with a fresh guid,
        /// already identified ones are updated, attachments are uploaded, and status-3 rows are
        /// deleted remotely. It returns a summary line.
        /// </summary>
        public async Task<string> Post2Work(int velravexId)
        {
            // check new messages
            int messageCount = 0;
            int newMsgs=0;
            int updatedMsgs=0;
            int deletedMsgs=0;

            // Only rows from this sender with status 1 or 2 that still lack an identificatie or a
            // publish time; once both are written below, a row drops out of this set.
            List<Dictionary<string,object>> messages = sqlBase.RetrieveData($"select * from wsbericht where van = {velravexId} and (identificatie is null or gepubliceerd is null) and wstatusid in ( 1, 2)");
            foreach(Dictionary<string,object> message in messages)
            {
                messageCount++;
                // The recipient is "582" when wstatusid is 1 and the aan column otherwise;
                // NumberOfFiles counts the linked wsbijlage rows.
                VelravexMessage velravexMessage = new VelravexMessage
                {
                    To = message.GetAs<int>("wstatusid", 1) == 1 ? "582" : message.GetAs<string>("aan"),
                    Message = message.GetAs<string>("inhoud",""),
                    Concerning = message.GetAs<int>("betreftid", 0),
                    Versions = message.GetAs<string>("versies",""),
                    Content = message.GetAs<string>("content",""),
                    Title = message.GetAs<string>("naam",""),
                    BerichtId = message.GetAs<int>("wsberichtid", 0),
                    CreateDate = message.GetAs<DateTime>("datum"),
                    Sender = velravexId,
                    NumberOfFiles = sqlBase.RetrieveScalar<int>("select count(*) from wsbijlage where wsberichtid = " + message.GetAs<int>("wsberichtid", 0))
                };
                // No identificatie means the message was never sent, so a new guid is created and
                // inserted; otherwise the stored guid is reused for an update.
                if(string.IsNullOrEmpty(message.GetAs<string>("identificatie")))
                {
                    newMsgs++;
                    velravexMessage.Identifier = Guid.NewGuid();
                    var result = await PostObject("/api/VelravexMessage/insert", velravexMessage);
                    // On failure the row is left without identificatie or publish time and its
                    // attachments are skipped, so the next cycle tries it again with a new guid.
                    if (result == -1)
                    {
                        Logger.Info($"verzenden mislukt voor {message.GetAs<string>("Identifier")} zworkid {velravexId}");
                        continue;
                    }
                }
                else
                {
                    updatedMsgs++;
                    velravexMessage.Identifier = Guid.Parse(message.GetAs<string>("identificatie"));
                    // The update result is not checked; the row is marked published below either
                    // way.
                    var result = await PostObject("/api/VelravexMessage/update/"+ message.GetAs<string>("identificatie"), velravexMessage);
                }
                // Writing the guid and publish time is what stops the row from being picked up
                // again by the query above.
                int processed = sqlBase.ExecuteQuery("update wsbericht set identificatie = @identificatie, gepubliceerd = GetDate() where wsberichtid = @berichtid", new List<SqlParameter>
                {
                    new SqlParameter("@identificatie",velravexMessage.Identifier.ToString()),
                    new SqlParameter("@berichtid",message.GetAs<int>("wsberichtid",0))
                },"");

                // try to upload link files
                List<Dictionary<string, object>> attachedFiles = sqlBase.RetrieveData("Select * from wsbijlage where wsberichtid = " + message.GetAs<int>("wsberichtid", 0));
                // Each attachment path is submap combined with bestandsnaam and is uploaded under
                // the message's guid, one request per file.
                foreach (Dictionary<string, object> file in attachedFiles)
                {
                    string filename = System.IO.Path.Combine(file.GetAs<string>("submap"), file.GetAs<string>("bestandsnaam"));
                    if (File.Exists(filename))
                    {
                        using (var form = new MultipartFormDataContent())
                        {
                            // Voeg het bestand toe als ByteArrayContent
                            using (var fileContent = new ByteArrayContent(File.ReadAllBytes(filename)))
                            {
                                fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data");

                                // Voeg het bestand toe aan het formulier
                                form.Add(fileContent, "File", file.GetAs<string>("bestandsnaam"));

                                // Verzend de POST-aanvraag
                                HttpResponseMessage response = await httpClient.PostAsync($"/api/VelravexMessage/upload/{velravexMessage.Identifier}", form);

                                // A failed upload is only logged; the message stays published and
                                // the file is not retried.
                                if (!response.IsSuccessStatusCode)
                                {
                                    Logger.Error("problem sending file");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Missing files are reported and skipped without stopping the rest of the
                        // message.
                        Console.WriteLine("bestand ontbreekt");
                        Logger.Info($"Gekoppeld bestand voor bericht {message.GetAs<string>("ondewerp")} - { file.GetAs<string>("bestandsnaam")} niet gevonden");
                    }
                }
            }


            // check deletedmessages
            List<Dictionary<string, object>> toDelete = sqlBase.RetrieveData($"select * from wsbericht where van = {velravexId} and gepubliceerd is null and wstatusid = 3 ");
            // Rows with status 3 not yet published are deleted remotely by their identificatie;
            // the first failure stops the remaining deletions, which stay unpublished and are
            // tried again next cycle.
            foreach(Dictionary<string, object> message in toDelete)
            {
                // Counted before the request, so the summary includes an attempt that failed.
                deletedMsgs++;
                HttpResponseMessage response = await httpClient.DeleteAsync("api/VelravexMessage/delete/"+ message.GetAs<string>("identificatie"));
                if (!response.IsSuccessStatusCode)
                {
                    break;
                }
                // Setting gepubliceerd marks the deletion as done, so it is not sent again.
                sqlBase.ExecuteQuery("update wsbericht set gepubliceerd = getDate() where wsberichtid = @berichtid", new List<SqlParameter>
                {
                    new SqlParameter("@berichtid",message.GetAs<int>("wsberichtid",0))
                },"");
            }
            // e.g. "3 berichten, 1 nieuw, 2 geupdate en 0 verwijderd"; messageCount also includes
            // inserts that failed.
            return $"{messageCount} berichten, {newMsgs} nieuw, {updatedMsgs} geupdate en {deletedMsgs} verwijderd";
        }

        /// <summary>
        /// Fetches the list of waiting messages, then each full message and its linked files, and
        /// hands them to InsertWsMessage for id 1224 or to Process2WorkMessage otherwise.
        /// </summary>
        public async Task Check2Work(int velravexId)
        {
            List<VelravexMessage> resultData = await SendRequest<List<VelravexMessage>>("/api/VelravexMessage/getall/"); 
            foreach (VelravexMessage message in resultData)
            {
                FullVelravexMessage velravexMessage = await SendRequest<FullVelravexMessage>("/api/VelravexMessage/get/"+message.Identifier.ToString());
                // A null result gets one more fetch after a 5 ms pause; if it is still null, the
                // null message is passed on.
                if(velravexMessage == null)
                {
                    System.Threading.Thread.Sleep(5);
                    velravexMessage = await SendRequest<FullVelravexMessage>("/api/VelravexMessage/get/" + message.Identifier.ToString());
                }
                List <VelravexFile> velravexMessageFiles = new List<VelravexFile>();
                if (velravexMessage?.LinkedFiles != null)
                {
                    foreach (int fileId in velravexMessage.LinkedFiles)
                    {
                        VelravexFile velravexFile = new VelravexFile();
                        HttpResponseMessage fileResponse = await httpClient.GetAsync($"/api/VelravexMessage/download/{fileId}");
                        // First throws if the download has no Content-Disposition header; the
                        // header is split on ';' and each part is parsed into key/value pairs so
                        // that "filename" can be read.
                        var test = fileResponse.Content.Headers.First(x => x.Key == "Content-Disposition");
                        string[] split = test.Value.First().Split(';');
                        Dictionary<string,object> info = new Dictionary<string, object>();
                        foreach (string row in split)
                        {
                            info.AddRange(row.ToValueDictionary());
                        }
                        velravexFile.FileName = info.GetAs<string>("filename");
                        // The whole file is buffered in memory as a byte array before it is handed
                        // on.
                        using (Stream stream = await fileResponse.Content.ReadAsStreamAsync())
                        {
                            using (MemoryStream fileStream = new MemoryStream())
                            {
                                await stream.CopyToAsync(fileStream);
                                velravexFile.File = fileStream.ToArray();
                            }
                        }
                        velravexMessageFiles.Add(velravexFile);
                    }
                }
                if (velravexId == 1224)
                {
                    await InsertWsMessage(velravexId, velravexMessage, velravexMessageFiles);
                }
                else
                {
                    await Process2WorkMessage(velravexId, velravexMessage, velravexMessageFiles);                   
                }
            }

        }

        /// <summary>
        /// Stores a received message as a wsbericht row unless one with the same sender, recipient
        /// and title already exists. New rows get wstatusid 5 and gepubliceerd equal to CreateDate,
        /// so Post2Work's queries never select them.
        /// </summary>
        private async Task<bool> InsertWsMessage(int velravexId, FullVelravexMessage velravexMessage, List<VelravexFile> velravexMessageFiles)
        {
            DataTable found = sqlBase.RetrieveDataTable($"select * from wsbericht where van = {velravexMessage.Sender} and aan = {velravexMessage.To.Quote()} and naam = {velravexMessage.Title.Quote()}");
            if (found.Rows.Count == 0)
            {
                string sql = "insert into [wsbericht](" +
               "[betreftid] " +
               ",[datum] " +
               ",[naam] " +
               ",[aan] " +
               ",[van] " +
               ",[inhoud] " +
               ",[versies] " +
               ",[Identificatie] " +
               ",[wstatusid] " +
               ",[gepubliceerd] " +

                ") VALUES (" +
                velravexMessage.Concerning.ToString() + "," +
                velravexMessage.CreateDate.Quote(null, 1) + "," +
                velravexMessage.Title.Quote()+ "," +
                velravexMessage.To.Quote() + "," +
                velravexMessage.Sender.ToString() + "," +
                velravexMessage.Message.Quote() + "," +
                velravexMessage.Versions.Quote() + "," +
                velravexMessage.Identifier.Quote() + "," +
                5.ToString() + "," +
                velravexMessage.CreateDate.Quote(null, 1) +
                ")";
                sqlBase.ExecuteQuery(sql);
                System.Diagnostics.Debugger.Break();
                // Acknowledged only when a row was inserted; a duplicate is neither stored nor
                // acknowledged.
                await httpClient.GetAsync($"/api/VelravexMessage/Processed/{velravexMessage.Identifier}");
            }
            return true;
        }

        /// <summary>
        /// Handles one incoming message by its Concerning value. Each branch records a udftplog
        /// row, possibly after writing files under VersieDir, and the message is then acknowledged
        /// as processed.
        /// </summary>
        private async Task Process2WorkMessage(int velravexId, FullVelravexMessage velravexMessage, List<VelravexFile> velravexMessageFiles)
        {
            string dbVersion = sqlBase.RetrieveScalar<string>("select databaseversie from a2database");
            // Left open on purpose: every branch appends the last three values, for uitgevoerd,
            // bestand and map in that order, plus the closing parenthesis.
            string sql = "Insert into udftplog(op, betreftid, identificatie, oudeversie, naam, wat, content, uitgevoerd, bestand,map ) output inserted.ftpid values (getdate(), " + velravexMessage.Concerning + "," + velravexMessage.Identifier.Quote() + ","+dbVersion.Quote() + "," + velravexMessage.Title.Quote() + "," + velravexMessage.Message.Quote() + "," + velravexMessage.Content.Quote();
            string folder;
            try
            {
                int ftpId;
                switch (velravexMessage.Concerning)
                {
                    // Both types are only logged; for type 2 the new row is then passed to
                    // ExecPatches by its ftpid.
                    case 2:
                    case 12:    // Bevat de alter tabel queries
                        Logger.Info("Patch update");
                        ftpId = sqlBase.RetrieveScalar<int>($"{sql},null,'','')");
                        if(velravexMessage.Concerning == 2 && ftpId>0)
                        {
                            ExecPatches($"id={ftpId}");
                        }
                        break;
                    case 1:     // Versie update
                        Logger.Info("Update");
                        if (velravexMessageFiles.Count == 1)
                        {
                            VelravexFile velravexMessageFile = velravexMessageFiles.First();
                            folder = Path.Combine(instance.SystemDictionary.GetAs<string>("VersieDir"), Path.GetFileNameWithoutExtension(velravexMessageFile.FileName));
                            Directory.CreateDirectory(folder);
                            byte[] fileContent = velravexMessageFile.File;
                            ExtractZipArchive(folder, fileContent);
                            ftpId = sqlBase.RetrieveScalar<int>($"{sql}, GetDate(), " + folder.Quote() + ", " + velravexMessageFile.FileName.Quote() + ")");
                        }
                        break;
                    case 5:
                        // dit bericht bevat een fix
                        // sla het op
                        Logger.Info("Fix update");
                        if (velravexMessageFiles.Count == 1)
                        {
                            VelravexFile velravexMessageFile = velravexMessageFiles.First();
                            string fileName = Path.GetFileNameWithoutExtension(velravexMessageFile.FileName); //Fix_10_22_330 vanaf versie 10.17
                            // Takes the file name from its fourth character on, so "Fix_10_22_330"
                            // gives folder "versie_10_22_330"; a name shorter than three
                            // characters throws, and the catch below handles it.
                            folder = Path.Combine(instance.SystemDictionary.GetAs<string>("VersieDir"), "versie" + fileName.Substring(3));
                            Directory.CreateDirectory(folder);
                            // The fix file is stored as is, not extracted, and CombineWithinFolder
                            // rejects names that resolve outside the folder.
                            File.WriteAllBytes(CombineWithinFolder(folder, velravexMessageFile.FileName), velravexMessageFile.File);
                            ftpId = sqlBase.RetrieveScalar<int>(sql + ", null, " + folder.Quote() + ", " + velravexMessageFile.FileName.Quote() + ")");
                        }
                        break;
                    case 6:     // Nieuws
                        Logger.Info("Nieuws update");
                        //  sla het bericht op
                        ftpId = sqlBase.RetrieveScalar<int>($"{sql},null,'','')");
                        break;
                    case 7:     // Status
                        Logger.Info("Status update");
                        //  sla het bericht op
                        ftpId = sqlBase.RetrieveScalar<int>($"{sql},null,'','')");
                        break;
                    // Files go to VersieDir\Inquiry; when Content holds SQL, it is run through
                    // Inquire and the HTML result is posted back as a new message to "1224".
                    case 11: // Inquiry
                        Logger.Info("Inquiry update");
                        folder = Path.Combine(instance.SystemDictionary.GetAs<string>("VersieDir"), "Inquiry");
                        foreach (VelravexFile velravexFile in velravexMessageFiles)
                        {
                            File.WriteAllBytes(CombineWithinFolder(folder, velravexFile.FileName), velravexFile.File);
                        }
                        if (velravexMessage.Content.IsSql())
                        {
                            string stuurBericht = "<p>"+velravexMessage.Title+ "</p>\r\n";
                            stuurBericht += Inquire(velravexMessage.Content);  
                            VelravexMessage newMessage = new VelravexMessage
                            {
                                Concerning = velravexMessage.Concerning,
                                Title = velravexMessage.Title,
                                Message = stuurBericht,
                                To = "1224",
                                Versions = dbVersion.Quote(),
                                BerichtId = 0,
                                Content = "",
                                Sender = velravexId,
                                CreateDate = DateTime.Now,
                                Identifier = Guid.NewGuid()
                            };
                            int newid = await PostObject("/api/VelravexMessage/insert", newMessage);
                        }                        
                        
                        ftpId = sqlBase.RetrieveScalar<int>($"{sql},null,'','')");
                        break;
                    case 3: // Licences voor Zork
                        Logger.Info("Licentie update");
                        // sla het bericht op
                        ftpId = sqlBase.RetrieveScalar<int>($"{sql},null,'','')");
                        break;
                    // Unknown types are logged and their files written straight into VersieDir.
                    default:
                        //kan nu niets anders zijn
                        ftpId = sqlBase.RetrieveScalar<int>($"{sql},null,'','')");
                        Logger.Info("Onbekend berichttype " + velravexMessage.Concerning);
                        foreach (VelravexFile velravexFile in velravexMessageFiles)
                        {
                            File.WriteAllBytes(CombineWithinFolder( instance.SystemDictionary.GetAs<string>("VersieDir"), velravexFile.FileName), velravexFile.File);
                        }
                        break;
                }
                // Reached only when no exception occurred, so a failing message stays
                // unacknowledged.
                await httpClient.GetAsync($"/api/VelravexMessage/Processed/{velravexMessage.Identifier}");
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Splits the content on ';', dropping empty parts, and for each statement appends it in a
        /// &lt;p&gt; followed by its result as an HTML table; "select a from t; select b from u"
        /// yields two such pairs. A ';' inside a string literal also splits.
        /// </summary>
        private string Inquire(string content)
        {
            StringBuilder html = new StringBuilder();
            string[] items = content.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string sql in items)
            {
                html.AppendLine("<p>"+sql+"</p>");
                html.AppendLine(sqlBase.RetrieveDataTable(sql).ToHtmlTable(true));
            }
            return html.ToString();
        }

        /// <summary>
        /// Extracts each zip entry to a path checked by CombineWithinFolder; ExtractToFile without
        /// overwrite throws if the target file already exists.
        /// </summary>
        private void ExtractZipArchive(string folder, byte[] fileContent)
        {
            using (MemoryStream memoryStream = new MemoryStream(fileContent))
            {
                using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        entry.ExtractToFile(CombineWithinFolder(folder, entry.FullName));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves folder and name to full paths and throws IOException unless the target lies
        /// under the folder. The separator is appended to the prefix so that folder C:\v does not
        /// accept C:\v2\x. The comparison ignores case, and an empty folder is treated as the
        /// current directory.
        /// </summary>
        private static string CombineWithinFolder(string folder, string name)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            string target = Path.GetFullPath(Path.Combine(folder, name));
            string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            if (!target.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Bestandsnaam valt buiten de map: " + name);
            }
            return target;
        }

        /// <summary>
        /// Builds a new client with a ten-second timeout and the current BaseWebAddress; any client
        /// stored earlier is replaced, not reused.
        /// </summary>
        public HttpClient InitClient()
        {
            HttpClientHandler clientHandler = new HttpClientHandler();
            clientHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
            httpClient = new HttpClient(clientHandler)
            {
                Timeout = new TimeSpan(0, 0, 10),
                BaseAddress = new Uri(BaseWebAddress),
            };
            return httpClient;
        }

        /// <summary>
        /// Reachability probe: GET /weatherForecast, with the body read and discarded; true on any
        /// 2xx status.
        /// </summary>
        public async Task<bool> TestWeather()
        {
            HttpResponseMessage response = await httpClient.GetAsync($"/weatherForecast");
            if (response.IsSuccessStatusCode)
            {
                await response.Content.ReadAsStringAsync();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Posts the credentials as hand-built JSON; on 200 the body is read as a WebUser whose
        /// Token becomes the bearer header for every later call on this client.
        /// </summary>
        public async Task<bool> Login(string userName, string password)
        {
            StringContent httpContent = new StringContent("{ \"username\": \"" + userName + "\", \"password\": \"" + password + "\" }", Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpClient.PostAsync($"/api/users/authenticate", httpContent);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                string token = await response.Content.ReadAsStringAsync();
                user = Json.FromJson<WebUser>(token);
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",user.Token);
                // Added on each successful login; PostObject clears the Accept list before its own
                // requests.
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                return true;
            }
            else
            {
                // The failure body is logged at Info level together with the status code.
                string reason = await response.Content.ReadAsStringAsync();
                Logger.Info($"{response.StatusCode} reason: {reason}");
                return false;
            }
        }

        /// <summary>
        /// Parses "id=&lt;n&gt;" and selects the pending udftplog row with that ftpid; without a
        /// positive id it selects all pending type-2 rows ordered by bestand.
        /// </summary>
        private void ExecPatches(string aansturing)
        {
            Dictionary<string, object> settings = aansturing.ToValueDictionary();
            int id = settings.GetAs<int>("id");

            DataTable dt = null;

            if (id > 0)
            {
                dt = sqlBase.RetrieveDataTable($"select * from udftplog where ftpid={id} and uitgevoerd is null order by bestand");
            }
            else
            {
                dt = sqlBase.RetrieveDataTable("select * from udftplog where betreftid=2 and uitgevoerd is null order by bestand");
            }
            foreach (DataRow dr in dt.Rows)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// One-shot version of a sync cycle: reads configuration, builds a client and blocks on
        /// CheckMessages; unlike Start it does not probe the API or check the pause flag first.
        /// </summary>
        public string SynchronizeVelravexMessages(int taskId, string environment, string openArgs)
        {
            ReadConfig(environment);
            InitClient();
            Dictionary<string, object> administratie = sqlBase.RetrieveData("select * from a2database").FirstOrDefault();
            string result = CheckMessages(administratie).Result;
            return result;
        }

        /// <summary>
        /// Same steps as one cycle of Start after login, returning Post2Work's summary or an error
        /// text when login fails.
        /// </summary>
        private async Task<string> CheckMessages(Dictionary<string, object> administratie)
        {
            if (await LoginUser(administratie, velravexId))
            {
                Console.WriteLine("VelravexCommunicatie logged in");
                if (velravexId == 1224)
                {
                    //administration sync clients
                    await SynchronizeKlanten();
                }
                string status = await Post2Work(velravexId);
                await Check2Work(velravexId);
                return status;
            }
            return "fout: inloggen mislukt";               
        }


        /// <summary>
        /// Returns the probe result as text; when the first attempt fails because the request was
        /// cancelled (how an HttpClient timeout surfaces through .Result), it waits 100 ms and
        /// tries once more.
        /// </summary>
        public string CheckMessageService(int taskId, string environment, string openargs)
        {
            ReadConfig(environment);
            InitClient();
            try
            {
                return CheckWeatherService();
            }
            catch (Exception x)
            {
                if (x.InnerException.Message == "A task was canceled.")
                {
                    try
                    {
                        Thread.Sleep(100);
                        return CheckWeatherService();
                    }
                    catch (Exception ex)
                    {
                        return "error: " + ex.Message;
                    }
                }
                return "error: " + x.Message;
            }
        }

        /// <summary>
        /// Uploads the file named by the "filename" setting to /api/FileUpload; every error is
        /// swallowed and the result is always an empty string.
        /// </summary>
        public async Task<string> UploadFile(int taskId, string environment, string openArgs)
        {
            ReadConfig(environment);            
            Dictionary<string, object> settings = openArgs.ToValueDictionary();
            InitClient();
            try
            {
                string filePath = settings.GetAs<string>("filename");
                using (var form = new MultipartFormDataContent())
                {
                    using (FileStream fileStream = File.OpenRead(filePath))
                    {
                        StreamContent fileContent = new StreamContent(fileStream);
                        var uploadUrl = "/api/FileUpload";
                        // Voeg het bestand toe aan het formulier
                        form.Add(fileContent, "file", Path.GetFileName(filePath));

                        // Verzend de POST-aanvraag
                        HttpResponseMessage response = await httpClient.PostAsync(uploadUrl, form);

                        // Throws on a non-success status, which the empty catch below absorbs, so
                        // only successes are reported on the console.
                        response.EnsureSuccessStatusCode();
                        Console.WriteLine("Upload geslaagd: " + await response.Content.ReadAsStringAsync());
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Blocks on TestWeather and turns the result into the status text used by
        /// CheckMessageService.
        /// </summary>
        private string CheckWeatherService()
        {
            var resultsb =TestWeather().Result;
            if (resultsb)
            {
                return "WebApi is beschikbaar";
            }
            return "error: WebApi is niet beschikbaar";
        }
    }
}
