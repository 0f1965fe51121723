using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _synoNor;
using DraroLor;
using Newtonsoft.Json.Linq;
using Tests.synoNor;
using VelravexApi;
using Xunit;

namespace Tests.DraroLor
{
    /// <summary>
    /// DraroLorTask against the vendor Web API replacement (stubs/VelravexApi) on 127.0.0.1 and the test
    /// database: as 2Serve starts it for "VelravexTask", and its calls one by one. The task and 2Serve read
    /// [MachineName].config in the current directory; tests of other parts that write that file belong in
    /// the same collection.
    /// </summary>
    [Collection("MachineName.config")]
    public class DraroLorTaskTests : IDisposable
    {
        private const string Env = "drarolortest";
        private const int VelravexId = 4711;
        // GetZwkPassword(4711): "4711"+"9422"+"14133" sliced to 4133, 1194, 4711, 194 in hex
        private const string PasswordXP = "10254AA1267C2";

        private readonly VelravexApiServer api = new VelravexApiServer();
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly string configFile = Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config");
        private readonly byte[] savedConfig;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "drarolor-" + Guid.NewGuid().ToString("N"));

        public DraroLorTaskTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            // an environment as ServiceConfig writes it, with the Web API's address
            File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><connectionStrings><clear />" +
                $"<add name=\"{Env}\" connectionString=\"{TestDatabase.ConnectionString}\" /></connectionStrings><appSettings>" +
                $"<add key=\"{Env}.bestanden\" value=\"{folder}\" /><add key=\"{Env}.tasks\" value=\"VelravexTask\" />" +
                $"<add key=\"{Env}.WebApiAddress\" value=\"{api.Url}\" /><add key=\"{Env}.zworkid\" value=\"{VelravexId}\" />" +
                "</appSettings></configuration>");
            foreach (string sub in new[] { "archief", "berichten", "versie" })
            {
                Directory.CreateDirectory(Path.Combine(folder, sub));
            }

            if (sqlBase.RetrieveScalar<int>("select count(*) from a2database", 0) == 0)
            {
                sqlBase.ExecuteQuery("insert into a2database (zworkid, activatiecode, databaseversie) values (4711, 'TEST CODE', 2301)");
            }
            TwoWorkServiceTests.Prepare2Serve(sqlBase);
            // the vendor has registered the administration as its customer
            string code = sqlBase.RetrieveData("select * from a2database").First().GetAs("activatiecode", "DEFAULT_ACTIVATION_CODE_PLACEHOLDER");
            api.Users["klant_4711"] = new JObject { ["UserName"] = "klant_4711", ["Password"] = "Pass_" + code.Replace(' ', '~') + "_" + PasswordXP + "##", ["Role"] = "klant", ["VelravexId"] = VelravexId };
            sqlBase.ExecuteQuery($"delete from wsbijlage where wsberichtid in (select wsberichtid from wsbericht where van = {VelravexId})");
            sqlBase.ExecuteQuery($"delete from wsbericht where van = {VelravexId}");
        }

        public void Dispose()
        {
            api.Dispose();
            if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig); else File.Delete(configFile);
            Directory.Delete(folder, true);
        }

        private DraroLorTask NewTask()
        {
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            instance.SystemDictionary["VersieDir"] = folder;
            return new DraroLorTask(sqlBase, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
        }

        // The task blocks on its own async calls (.Result); as in 2Serve, it runs without a synchronization context.
        private static T Run<T>(Func<T> call) => Task.Run(call).Result;

        [Fact]
        public void VelravexTask_As2ServeStartsIt_PostsAMessageAndFetchesItBack()
        {
            // a message of the administration to itself (wstatusid 2: to "aan"), of a kind the task keeps in
            // udftplog with its files in VersieDir
            string outbox = Directory.CreateDirectory(Path.Combine(folder, "uit")).FullName;
            File.WriteAllText(Path.Combine(outbox, "bijlage.txt"), "inhoud van de bijlage");
            int berichtId = sqlBase.RetrieveScalar<int>("insert into wsbericht (betreftid, datum, naam, aan, van, inhoud, versies, content, wstatusid) " +
                $"values (9, '2024-05-01', 'Vraag over de update', '{VelravexId}', {VelravexId}, 'Graag uitleg', '10.22', '', 2) returning wsberichtid", 0);
            sqlBase.ExecuteQuery($"insert into wsbijlage (wsberichtid, submap, bestandsnaam) values ({berichtId}, '{outbox}', 'bijlage.txt')");

            var service = new _2WorkService();
            List<string> lines = service.StartProcessing(new string[0]).ToList();
            for (int i = 0; i < 60 && !Processed(); i++)
            {
                Thread.Sleep(500);
            }
            service.StopProcessing();

            Assert.Equal($"\tvelravextask voor omgeving {Env} is/zijn gestart", lines.Last());
            JObject sent = api.Messages.Single();
            Assert.Equal("Vraag over de update", (string)sent["Title"]);
            Assert.Equal(VelravexId, (int)sent["Sender"]);
            string identifier = (string)sent["Identifier"];
            Dictionary<string, object> row = sqlBase.RetrieveData($"select * from wsbericht where wsberichtid = {berichtId}").Single();
            Assert.Equal(identifier, row.GetAs<string>("identificatie"));
            Assert.NotNull(row["gepubliceerd"]);
            // every call after the login carried its token
            Assert.All(api.Requests.Where(r => r.Contains(" /api/")), r => Assert.EndsWith(" 200 klant_4711", r));

            // fetched back: a message of an unknown kind is logged in udftplog and its files land in VersieDir
            Dictionary<string, object> logged = sqlBase.RetrieveData($"select * from udftplog where identificatie = '{identifier}'").Single();
            Assert.Equal("Vraag over de update", logged.GetAs<string>("naam"));
            Assert.Equal(9, logged.GetAs<int>("betreftid"));
            Assert.Equal("inhoud van de bijlage", File.ReadAllText(Path.Combine(folder, "versie", "bijlage.txt")));
            Assert.Equal(new[] { identifier }, api.Processed);
        }

        private bool Processed()
        {
            lock (api)
            {
                return api.Processed.Count > 0;
            }
        }

        [Fact]
        public void LoginUser_LogsInAsTheAdministrationsCustomer()
        {
            DraroLorTask task = NewTask();
            task.ReadConfig(Env);
            Assert.Equal(api.Url, task.BaseWebAddress);
            task.InitClient();

            Dictionary<string, object> administratie = sqlBase.RetrieveData("select * from a2database").First();
            Assert.True(Run(() => task.LoginUser(administratie, VelravexId).Result));
            Assert.Equal("POST /api/users/authenticate 200 klant_4711", api.Requests.Single());
        }

        [Fact]
        public void SynchronizeVelravexMessages_DeletesAMessageMarkedForDeletion()
        {
            string identifier = Guid.NewGuid().ToString();
            api.Messages.Add(new JObject { ["Id"] = 1, ["Identifier"] = identifier, ["To"] = "582", ["Sender"] = VelravexId });
            int berichtId = sqlBase.RetrieveScalar<int>("insert into wsbericht (betreftid, datum, naam, aan, van, identificatie, wstatusid) " +
                $"values (6, '2024-05-01', 'Vergeten', '582', {VelravexId}, '{identifier}', 3) returning wsberichtid", 0);

            string result = Run(() => NewTask().SynchronizeVelravexMessages(0, Env, ""));

            Assert.Equal("0 berichten, 0 nieuw, 0 geupdate en 1 verwijderd", result);
            Assert.Empty(api.Messages);
            Assert.NotNull(sqlBase.RetrieveData($"select gepubliceerd from wsbericht where wsberichtid = {berichtId}").Single()["gepubliceerd"]);
        }

        [Fact]
        public void FileUpload_SendsTheFile()
        {
            string file = Path.Combine(folder, "export.csv");
            File.WriteAllText(file, "a;b");

            Run(() => NewTask().UploadFile(0, Env, "filename=" + file).Result);

            StoredFile uploaded = api.Files.Single();
            Assert.Equal("export.csv", uploaded.FileName);
            Assert.Equal("a;b", System.Text.Encoding.UTF8.GetString(uploaded.Data));
        }

        [Fact]
        public void CheckMessageService_FailsWhenTheWebApiIsDown()
        {
            DraroLorTask task = NewTask();
            Assert.Equal("WebApi is beschikbaar", Run(() => task.CheckMessageService(0, Env, "")));

            api.Dispose();

            Assert.StartsWith("error: ", Run(() => task.CheckMessageService(0, Env, "")));
        }
    }
}
