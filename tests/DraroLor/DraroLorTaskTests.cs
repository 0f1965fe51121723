using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using DraroLor;
using Xunit;

namespace Tests.DraroLor
{
    /// <summary>
    /// DraroLorTask against a vendor Web API on 127.0.0.1 (VendorEndpoint) and the test database.
    /// The task reads its address and zworkid from [MachineName].config in the current directory;
    /// tests of other parts that write that file belong in the same collection.
    /// </summary>
    [Collection("MachineName.config")]
    public class DraroLorTaskTests : IDisposable
    {
        private const string Env = "drarolortest";
        private const int VelravexId = 4711;
        // GetZwkPassword(4711): "4711"+"9422"+"14133" sliced to 4133, 1194, 4711, 194 in hex
        private const string PasswordXP = "10254AA1267C2";

        private readonly VendorEndpoint endpoint = new VendorEndpoint();
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly string configFile = Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config");
        private readonly byte[] savedConfig;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "drarolor-" + Guid.NewGuid().ToString("N"));
        private readonly string expectedPassword;

        public DraroLorTaskTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                $"<add key=\"{Env}.WebApiAddress\" value=\"{endpoint.Address}\" /><add key=\"{Env}.zworkid\" value=\"{VelravexId}\" />" +
                "</appSettings></configuration>");
            Directory.CreateDirectory(folder);

            if (sqlBase.RetrieveScalar<int>("select count(*) from a2database", 0) == 0)
            {
                sqlBase.ExecuteQuery("insert into a2database (zworkid, activatiecode, databaseversie) values (4711, 'TEST CODE', 2301)");
            }
            string code = sqlBase.RetrieveData("select * from a2database").First().GetAs("activatiecode", "DEFAULT_ACTIVATION_CODE_PLACEHOLDER");
            expectedPassword = "Pass_" + code.Replace(' ', '~') + "_" + PasswordXP + "##";
            endpoint.Users["klant_4711"] = expectedPassword;
            sqlBase.ExecuteQuery($"delete from wsbijlage where wsberichtid in (select wsberichtid from wsbericht where van = {VelravexId})");
            sqlBase.ExecuteQuery($"delete from wsbericht where van = {VelravexId}");
        }

        public void Dispose()
        {
            endpoint.Dispose();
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
        public void LoginUser_LogsInAsTheAdministrationsCustomer()
        {
            DraroLorTask task = NewTask();
            task.ReadConfig(Env);
            Assert.Equal(endpoint.Address, task.BaseWebAddress);
            task.InitClient();

            Dictionary<string, object> administratie = sqlBase.RetrieveData("select * from a2database").First();
            Assert.True(Run(() => task.LoginUser(administratie, VelravexId).Result));
            Assert.Equal("klant_4711 " + expectedPassword, endpoint.Logins.Single());
        }

        [Fact]
        public void SynchronizeVelravexMessages_UploadsAMessageAndFetchesItBack()
        {
            string outbox = Directory.CreateDirectory(Path.Combine(folder, "uit")).FullName;
            File.WriteAllText(Path.Combine(outbox, "bijlage.txt"), "inhoud van de bijlage");
            int berichtId = sqlBase.RetrieveScalar<int>("insert into wsbericht (betreftid, datum, naam, aan, van, inhoud, versies, content, wstatusid) " +
                $"values (9, '2024-05-01', 'Vraag over de update', '582', {VelravexId}, 'Graag uitleg', '10.22', '', 1) returning wsberichtid", 0);
            sqlBase.ExecuteQuery($"insert into wsbijlage (wsberichtid, submap, bestandsnaam) values ({berichtId}, '{outbox}', 'bijlage.txt')");

            string result = Run(() => NewTask().SynchronizeVelravexMessages(0, Env, ""));

            Assert.Equal("1 berichten, 1 nieuw, 0 geupdate en 0 verwijderd", result);
            var sent = endpoint.Messages.Single();
            Assert.Equal("Vraag over de update", (string)sent["Title"]);
            Assert.Equal("582", (string)sent["To"]);
            Assert.Equal(VelravexId, (int)sent["Sender"]);
            string identifier = (string)sent["Identifier"];
            Dictionary<string, object> row = sqlBase.RetrieveData($"select * from wsbericht where wsberichtid = {berichtId}").Single();
            Assert.Equal(identifier, row.GetAs<string>("identificatie"));
            Assert.NotNull(row["gepubliceerd"]);
            Assert.All(endpoint.Requests.Where(r => r.StartsWith("GET /api") || r.StartsWith("POST /api/VelravexMessage")),
                r => Assert.EndsWith("Bearer " + endpoint.Token, r));

            // fetched back: a message of an unknown kind is logged in udftplog and its files land in VersieDir
            Dictionary<string, object> logged = sqlBase.RetrieveData($"select * from udftplog where identificatie = '{identifier}'").Single();
            Assert.Equal("Vraag over de update", logged.GetAs<string>("naam"));
            Assert.Equal(9, logged.GetAs<int>("betreftid"));
            Assert.Equal("inhoud van de bijlage", File.ReadAllText(Path.Combine(folder, "bijlage.txt")));
            Assert.Equal(new[] { identifier }, endpoint.Processed);
        }

        [Fact]
        public void FileUpload_SendsTheFile()
        {
            string file = Path.Combine(folder, "export.csv");
            File.WriteAllText(file, "a;b");

            Run(() => NewTask().UploadFile(0, Env, "filename=" + file).Result);

            var uploaded = endpoint.Files.Single();
            Assert.Equal("export.csv", uploaded.FileName);
            Assert.Equal("a;b", System.Text.Encoding.UTF8.GetString(uploaded.Data));
        }

        [Fact]
        public void CheckMessageService_FailsWhenTheWebApiIsDown()
        {
            DraroLorTask task = NewTask();
            Assert.Equal("WebApi is beschikbaar", Run(() => task.CheckMessageService(0, Env, "")));

            endpoint.Dispose();

            Assert.StartsWith("error: ", Run(() => task.CheckMessageService(0, Env, "")));
        }
    }
}
