using System;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using _dalsaVio;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using Xunit;

namespace Tests.dalsaVio
{
    /// <summary>
    /// 009's 2look synchronisation against the 2look database replacement (database/2look, made by
    /// database/start.sh; ZALVITOR_2LOOK_DB names it) and the 2look website stand-in (stubs/2look,
    /// served by python3's http.server on a free port of 127.0.0.1). The 2look dossier of
    /// administration 929 points at both; [MachineName].config sets &lt;env&gt;.DontEncrypt.
    /// </summary>
    [Collection("MachineName.config")]
    public class ToLookSynchronisationTests : IDisposable
    {
        private const string Env = "looktest";
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly SqlBase look;
        private readonly string lookDatabase = Environment.GetEnvironmentVariable("ZALVITOR_2LOOK_DB") ?? "2lookC";
        private readonly string configFile = Path.Combine(Environment.CurrentDirectory, Environment.MachineName + ".config");
        private readonly byte[] savedConfig;
        private readonly Process website;
        private readonly string websiteUrl;
        private readonly int velravexId;
        private readonly VelraVexSession instance;

        public ToLookSynchronisationTests()
        {
            savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                $"<add key=\"{Env}.DontEncrypt\" value=\"true\" /></appSettings></configuration>");

            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            websiteUrl = $"http://127.0.0.1:{port}/";
            website = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory \"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "2look")}\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            website.OutputDataReceived += (s, e) => { };
            website.ErrorDataReceived += (s, e) => { };
            website.BeginOutputReadLine();
            website.BeginErrorReadLine();
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }

            var connection = new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString };
            connection["Database"] = lookDatabase;
            look = new SqlBase(connection.ConnectionString);
            if (sqlBase.RetrieveScalar<int>("select count(*) from a2database", 0) == 0)
            {
                Sql("insert into a2database (zworkid, databaseversie) values (4711, 2301)");
            }
            Sql("update a2database set zworkid = 4711 where coalesce(zworkid, 0) = 0");
            velravexId = sqlBase.RetrieveScalar<int>("select zworkid from a2database", 0);
            instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;

            RemoveRows();
            Sql("insert into iladministratie (administratieid, administratie) values (929, 'Bewind 2look BV')",
                // the administration's 2look settings: the 2look database and website, no master key
                "insert into dossier (dossierid, dossier, referentie, onderwerpid, administratieid) values (929000, '2look', '2look', 200, 929), (929001, 'Jansen', 'D-929001', 1, 929)",
                $"insert into dodata (dossierid, regel, l1, l3, m2, t3) values (929000, 1, 0, 1, '{connection.ConnectionString}', '{websiteUrl}')",
                // Jansen's 2look account, with a report and the earmark 'leefgeld' (bank account 929201) as tabs
                "insert into mgcommunicatie (mgcommunicatieid, dossierid, administratieid, relatieid, wijze, tosync, informatie, wachtwoord, pincode) values (929001, 929001, 929, 929101, 5, 3, 'jansen', 'geheim', '1234')",
                "insert into dorapportage (rapportageid, dossierid, rapport) values (929301, 929001, '<p>Rapportage van Jansen</p>')",
                "insert into mglook (mgcommunicatieid, betreft, id, referentie) values (929001, 40, 929301, 'Rapportage')",
                "insert into mglook (mgcommunicatieid, betreft, id, referentie, stuur1) values (929001, 70, 929201, 'leefgeld', 1)",
                $"insert into adbanksaldo (dossierid, rekdogid, jaar, eindsaldo) values (929001, 929201, {instance.WorkDate.Year}, 50000)",
                "insert into adzoormerk (dossierid, rekdogid, oormerk, saldo) values (929001, 929201, 'leefgeld', 20000)",
                "insert into a4combo (comboid, cid, inhoud) values ('2lookbetaalstatus', 1, 'In behandeling')");
            foreach (string table in new[] { "bewindvoerder", "dossier", "meekijker", "tabblad", "betaling" })
            {
                Assert.True(look.ExecuteQuery($"delete from {table} where administratieid = 929", out string error) >= 0, error);
            }
        }

        // the rows of administration 929, also those the sync adds (obligation ids are max + 1, beside the serial)
        private void RemoveRows()
        {
            Sql("delete from dossier where dossierid in (929000, 929001)",
                "delete from dodata where dossierid in (929000, 929001)",
                "delete from mglook where mgcommunicatieid = 929001",
                "delete from mgcommunicatie where mgcommunicatieid = 929001",
                "delete from dorapportage where dossierid = 929001",
                "delete from adbanksaldo where rekdogid = 929201",
                "delete from adzoormerk where rekdogid = 929201",
                "delete from adprognose where dossierid = 929001",
                "delete from adverplgrid where verplichtingid in (select verplichtingid from adverplichting where dossierid = 929001)",
                "delete from adverplichting where dossierid = 929001",
                "delete from a4combo where comboid = '2lookbetaalstatus'",
                "delete from iladministratie where administratieid = 929");
        }

        public void Dispose()
        {
            website.Kill();
            website.WaitForExit();
            if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig); else File.Delete(configFile);
            RemoveRows();
        }

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                Assert.True(sqlBase.ExecuteQuery(statement, out string error) >= 0 && string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        [Fact]
        public void Sync_WritesTheDossiersTabsAndPaymentsInto2look_AndWhipeResetsThem()
        {
            var sync = new ToLookSynchronisation(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
            string account = $"bedrijfid=929&velravexId={velravexId}";

            string test = sync.Test2lookConnection(0, Env, "bedrijfid=929");
            Assert.Contains($"Verbinding database {lookDatabase} lukt", test);
            Assert.Contains($"Geregistreerd als Bewind 2look BV <br>met bewindvoerderid: {velravexId}", test);
            Assert.Contains($"Verbinding met {websiteUrl} lukt", test);
            Assert.DoesNotContain("FF0000", test);
            Assert.Equal("3 1", sqlBase.RetrieveScalar<string>("select l6 || ' ' || l3 from dodata where dossierid = 929000"));

            string steps = sync.Sync2LookDossiers(0, Env, account);
            Assert.Contains("1 dossiers in loop", steps);
            Assert.Equal("D-929001", look.RetrieveScalar<string>($"select referentie from dossier where bewindvoerderid = {velravexId} and administratieid = 929 and relatieid = 929101 and dossierid = 929001"));
            Assert.Equal("jansen geheim 1234", look.RetrieveScalar<string>("select aanmeldnaam || ' ' || wachtwoord || ' ' || pincode from meekijker where administratieid = 929 and relatieid = 929101"));
            Assert.Equal("<p>Rapportage van Jansen</p>", look.RetrieveScalar<string>("select inhoud from tabblad where administratieid = 929 and volgnummer = 40 and tabblad = 'Rapportage'"));
            // the earmark's tab: the account's balance less what is kept for the earmark
            Assert.Equal(30000, look.RetrieveScalar<int>("select pagina from tabblad where administratieid = 929 and volgnummer = 70 and tabblad = 'leefgeld' and subid = 929201"));
            Assert.Equal(6, sqlBase.RetrieveScalar<int>("select tosync from mgcommunicatie where mgcommunicatieid = 929001"));

            // Jansen asks for a payment from his earmark on the website; the next sync makes it an obligation
            Assert.Equal(1, look.ExecuteQuery("insert into betaling (betaalid, bewindvoerderid, administratieid, relatieid, dossierid, oormerk, datum, bedrag, rekeningnr, naam, betaalkenmerk, betaalomschrijving, status, door) " +
                $"values ('B929', {velravexId}, 929, 929101, 929001, 'leefgeld', now(), 2500, 'NL91ABNA0417164300', 'Eneco', '', 'Energie', 'verzonden', 'jansen')"));
            steps = sync.Sync2LookDossiers(0, Env, account);
            Assert.Contains("1 betalingen in loop", steps);
            int verplichting = sqlBase.RetrieveScalar<int>("select verplichtingid from adverplichting where gridid = 4280 and tekst1 = 'B929' and dossierid = 929001 and relatieid = 929101 and bedrag = 2500 and bankrekening = 'NL91ABNA0417164300' and tegenrekening = 929201", 0);
            Assert.NotEqual(0, verplichting);
            Assert.Equal(-2500, sqlBase.RetrieveScalar<int>($"select bedrag from adprognose where verplichtingid = {verplichting}"));
            Assert.Equal($"Aangevraagd {verplichting}", look.RetrieveScalar<string>("select status || ' ' || verplichtingid from betaling where betaalid = 'B929'"));

            // the wipe clears the administration's rows and syncs its dossiers again; the payment asked for is gone
            Assert.Equal("2look compleet gereset", sync.Whipe2Look(0, Env, account));
            Assert.Equal("D-929001", look.RetrieveScalar<string>("select string_agg(referentie, ',') from dossier where administratieid = 929"));
            Assert.Equal(new[] { 1, 2, 0 }, new[] { "meekijker", "tabblad", "betaling" }.Select(table => look.RetrieveScalar<int>($"select count(*) from {table} where administratieid = 929", -1)));
            Assert.Equal(6, sqlBase.RetrieveScalar<int>("select tosync from mgcommunicatie where mgcommunicatieid = 929001"));
            Assert.Equal("Bewind 2look BV", look.RetrieveScalar<string>($"select naam from bewindvoerder where bewindvoerderid = {velravexId} and administratieid = 929"));
        }

        [Fact]
        public void Sync_WithReset_UpdatesTheClientsLogin_AndLeavesTheOtherViewers()
        {
            var sync = new ToLookSynchronisation(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
            string account = $"bedrijfid=929&velravexId={velravexId}";
            sync.Sync2LookDossiers(0, Env, account);
            // a second viewer of Jansen's dossier on the website, and a new password for Jansen
            Assert.Equal(1, look.ExecuteQuery($"insert into meekijker (bewindvoerderid, administratieid, relatieid, lookerid, aanmeldnaam, wachtwoord, pincode) values ({velravexId}, 929, 929101, 1, 'dochter', 'anders', '9999')"));
            Sql("update mgcommunicatie set wachtwoord = 'nieuw' where mgcommunicatieid = 929001");

            sync.Sync2LookDossiers(0, Env, account + "&reset=true");
            Assert.Equal("jansen nieuw 1234,dochter anders 9999", look.RetrieveScalar<string>("select string_agg(aanmeldnaam || ' ' || wachtwoord || ' ' || pincode, ',' order by lookerid, wachtwoord) from meekijker where administratieid = 929"));
        }

        [Fact]
        public void TestConnection_WithoutA2lookDatabase_SaysItIsNotFilled()
        {
            var sync = new ToLookSynchronisation(sqlBase, null, null, null, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
            Sql("update dodata set m2 = null where dossierid = 929000");

            Assert.Contains("2look Database connectie is niet gevuld", sync.Test2lookConnection(0, Env, "bedrijfid=929"));
        }
    }
}
