using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _ixsaZo.Helpers;
using _ralveTia;
using _selraLio;
using _selraLio.Dossiers;
using _selraLio.Enums;
using _selraLio.General;
using _zalvitor;
using Xunit;

namespace Tests.desktop
{
    /// <summary>
    /// The payment advice from the main window: the bank dossier 3401 of company 3402 (model Bank, its
    /// header 3455 registering the payments to make as "overtemakentable") shows the page "Betaaladvies"
    /// (3451), the form of screen 3460 with the fields spoed, direct and contracten, whose button runs
    /// CreatePaymentAdvice([&amp;hwnd]). Three clients' accounts 3421-3423, each under its own bank
    /// contract (3491-3493), have a payment of 100 due (prognoses 3441-3443).
    /// </summary>
    public class DesktopPaymentAdviceTests : IDisposable
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly Portal portal;
        private readonly VelraVexLayout layout;

        public DesktopPaymentAdviceTests()
        {
            Sql("delete from adprognose where prognoseid between 3441 and 3443",
                "delete from adverplichting where verplichtingid between 3431 and 3433",
                "delete from rlbankrekening where bankrekeningid between 3421 and 3423",
                "delete from adbankcontract where bankcontractid between 3491 and 3493",
                "delete from dossier where dossierid between 3411 and 3413",
                "delete from adzbetaaladvies where bedrijfid = 3402",
                "delete from adbetaalbestand where bankcontractid between 3491 and 3493",
                "insert into a5bankpakket (bankpakketid, bankpakket, bic) values (3481, 'Zakelijk', 3482) on conflict (bankpakketid) do nothing",
                "delete from a4combo where comboid = 'bic' and cid = 3482",
                "insert into a4combo (comboid, cid, inhoud) values ('bic', 3482, 'TESTNL2A')",
                "insert into a4tiepe (tiepeid, sqlserver) values (800, 'varchar(100)') on conflict (tiepeid) do nothing");
            for (int i = 1; i <= 3; i++)
                Sql($"insert into adbankcontract (bankcontractid, referentie, bankpakketid) values (349{i}, 'contract {i}', 3481)",
                    $"insert into dossier (dossierid, dossier, bedrijfid) values (341{i}, 'client {i}', 3402)",
                    $"insert into rlbankrekening (bankrekeningid, dossierid, rekening, rekeningnummer, saldo, dagsaldo, bankcontractid, soortid) values (342{i}, 341{i}, 'NL0{i}TEST', 'NL0{i}TEST', 500, 0, 349{i}, 0)",
                    $"insert into adverplichting (verplichtingid, dossierid, bankrekeningid, tegenrekeningid) values (343{i}, 341{i}, 342{i}, 342{i})",
                    $"insert into adprognose (prognoseid, verplichtingid, dossierid, datum, bedrag, betaalbaar) values (344{i}, 343{i}, 341{i}, current_date - 1, -100, 1)");
            Sql("delete from islayout where layoutid between 3450 and 3459",
                @"insert into islayout (layoutid, parentid, groepid, volgnummer, tekst, inhoud, specificatie, handelingid, opmaak, bron) values
                    (3450, 0, 40, 1, 'Bank', null, 'bank', 0, '', null),
                    (3451, 3450, 56, 1, 'Betaaladvies', 'schermid=3460', null, 0, '', null),
                    (3455, 0, 45, 1, 'Bankkop', null, 'overtemakentable', 0, 'Bank',
                     'select prognoseid, tegenrekeningid, 0 as urgentie, datum, bedrag, betaalbaar, oormerk from adbetaalprognoses(3402) where betaaladviesid = 0')",
                "delete from isscherm where schermid = 3460",
                "insert into isscherm (schermid, scherm) values (3460, 'betaaladvies')",
                "delete from iscomponent where bijid = 3460 and betreftid = 1",
                @"insert into iscomponent (bijid, betreftid, tiepeid, identificatie, label, regel) values
                    (3460, 1, 800, 'spoed', 'Spoed', 1), (3460, 1, 800, 'direct', 'Direct', 2), (3460, 1, 800, 'contracten', 'Contracten', 3)",
                "delete from isscript where bijid = 3460 and betreftid = 1",
                "insert into isscript (betreftid, bijid, eventid, script) values (1, 3460, 61, 'CreatePaymentAdvice([&hwnd])')");

            // the session as the start leaves it (see DesktopTests), with the bank dossier among its dossiers
            layout = DesktopTests.Open(sqlBase, "desktopadvice", 3490, "BA", out portal, instance =>
            {
                instance.Faseringen = new List<Fasering> { new Fasering { FaseringId = 3404, TabPages = "3450" } };
                instance.Dossiers.Add(new Dossier { dossierid = 3401, dossier = "Bank", bedrijfid = 3402, groepid = 30, modelid = DossierModel.Bank, faseringid = 3404, computermap = "" });
            });
            portal.CreateDesktopItem("2", new Dictionary<string, object> { { "dossierid", 3401 }, { "dossier", "Bank" } });
            portal.GotoMainMenu("dossier3401", false);
        }

        public void Dispose() => portal.Dispose();

        private void Sql(params string[] statements)
        {
            foreach (string statement in statements)
            {
                sqlBase.ExecuteQuery(statement, out string error);
                Assert.True(string.IsNullOrEmpty(error), statement + ": " + error);
            }
        }

        private List<Dictionary<string, object>> Payments() => sqlBase.RetrieveData("select prognoseid, betaaladviesid, betalen from adprognose where prognoseid between 3441 and 3443 order by prognoseid");

        [Fact]
        public void PaymentAdvice_FromItsFormMarksTheChosenContractsPaymentsAndMakesTheirFiles()
        {
            var form = Assert.IsType<FormView>(portal.GetMainControl("cc"));
            form.AllControls["contracten"].Text = "3491, 3492,abc";

            form.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Bewaar").PerformClick();

            List<Dictionary<string, object>> payments = Payments();
            int advice = (int)payments[0]["betaaladviesid"];
            Assert.NotEqual(0, advice);
            Assert.Equal(new object[] { advice, 1, advice, 1, 0, 0 }, payments.SelectMany(p => new[] { p["betaaladviesid"], p["betalen"] }));
            Assert.Equal(new object[] { 3491, 1, 100m, 3492, 1, 100m },
                sqlBase.RetrieveData($"select bankcontractid, posten, bedrag from adbetaalbestand where betaaladviesid = {advice} order by bankcontractid").SelectMany(f => new[] { f["bankcontractid"], f["posten"], f["bedrag"] }));
            Assert.Equal(new object[] { 3491, 3492 }, sqlBase.RetrieveData("select f.bankcontractid from adprognose p inner join adbetaalbestand f on f.betaalbestandid = p.betaalbestandid where p.prognoseid in (3441, 3442) order by p.prognoseid").Select(f => f["bankcontractid"]));

            // account 3422's balance drops below its payment: the refill of that account (marked) redoes its advice
            Sql("update rlbankrekening set saldo = 50 where bankrekeningid = 3422");
            VelraVexSession.Instance.GetRegisteredDictionary("var0").Set("marked", "3422");
            Assert.True(layout.ProcessCommand("FillPaymentAdvice(0, true)", out string errors), errors);
            Assert.Equal(new object[] { 1, 0, 0 }, Payments().Select(p => p["betalen"]));
            Assert.Equal(new object[] { 50, 0 }, sqlBase.RetrieveData("select status, geselecteerd from adzbetaaladvies where bankrekeningid = 3422").SelectMany(a => new[] { a["status"], a["geselecteerd"] }));
        }
    }
}
