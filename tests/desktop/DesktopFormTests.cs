using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _ixsaZo.Helpers;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _zalvitor;
using DevExpress.XtraEditors;
using Xunit;

namespace Tests.desktop
{
    /// <summary>
    /// The form of a table in the main window, under the Dutch culture that tests/run.sh sets: table 3301
    /// (dtvereniging) with a name that may not be empty (validation 5), a date and an amount, its record
    /// 3331 shown by the page "Vereniging" (3321) of the application "Verenigingen" (3320).
    /// </summary>
    public class DesktopFormTests : IDisposable
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly Portal portal;
        private readonly FormView form;

        public DesktopFormTests()
        {
            Sql("create table if not exists dtvereniging (verenigingid serial primary key, naam varchar(100) not null, opgericht date, contributie numeric(18,2))",
                "delete from dtvereniging",
                "insert into dtvereniging (verenigingid, naam, opgericht, contributie) values (3331, 'De Eendracht', '2015-04-09', 12.50)",
                "insert into a4tiepe (tiepeid, sqlserver) values (913, 'int'), (800, 'varchar(100)'), (700, 'date'), (902, 'decimal(18,2)') on conflict (tiepeid) do nothing",
                "delete from a8veld where tabelid = 3301",
                "delete from a8tabel where tabelid = 3301",
                "insert into a8tabel (tabelid, tabel, sleutel, \"database\", nieuwprefix) values (3301, 'dtvereniging', 'verenigingid', 'data', 'e vereniging')",
                @"insert into a8veld (veldid, tabelid, veld, veldnaam, volgnummer, rubriekid, pendingid, proef) values
                    (3311, 3301, 'verenigingid', 'Vereniging', 1, 913, 0, ''), (3312, 3301, 'naam', 'Naam', 2, 800, 0, '5'),
                    (3313, 3301, 'opgericht', 'Opgericht', 3, 700, 0, ''), (3314, 3301, 'contributie', 'Contributie', 4, 902, 0, '')",
                "delete from islayout where layoutid between 3320 and 3329",
                @"insert into islayout (layoutid, parentid, groepid, volgnummer, tekst, inhoud, specificatie, handelingid) values
                    (3320, 0, 40, 1, 'Verenigingen', null, 'verenigingen', 0), (3321, 3320, 56, 1, 'Vereniging', 'tableid=3301&id=3331', null, 0),
                    (3323, 0, 40, 2, 'Aanmelding', null, 'aanmelding', 0), (3324, 3323, 56, 1, 'Aanmelden', 'schermid=3360', null, 0)",
                "delete from isscherm where schermid = 3360",
                "insert into isscherm (schermid, scherm) values (3360, 'aanmelding')",
                "delete from iscomponent where bijid = 3360 and betreftid = 1",
                "insert into iscomponent (bijid, betreftid, tiepeid, identificatie, label, regel, proef) values (3360, 1, 800, 'naam', 'Naam van de vereniging', 1, '5')");

            DesktopTests.Open(sqlBase, "desktopform", 3390, "DV", out portal);
            portal.GotoMainMenu("verenigingen", false);
            form = Assert.IsType<FormView>(portal.GetMainControl("cc"));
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

        private Dictionary<string, object> Stored() => sqlBase.RetrieveData("select naam, opgericht, contributie from dtvereniging where verenigingid = 3331").Single();

        private void Bewaar() => form.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Bewaar").PerformClick();

        [Fact]
        public void Form_KeepsADateAndAnAmountSavedUnchangedAndStoresADateTypedTheDutchWay()
        {
            Assert.Equal(new[] { "9-4-2015", "12,50" }, new[] { form.AllControls["opgericht"].Text, form.AllControls["contributie"].Text });

            Bewaar();
            Assert.Equal(new object[] { new DateTime(2015, 4, 9), 12.50m }, new[] { Stored()["opgericht"], Stored()["contributie"] });

            form.AllControls["opgericht"].Text = "13-5-2016";
            form.AllControls["contributie"].Text = "1.234,75";
            Bewaar();
            Assert.Equal(new object[] { new DateTime(2016, 5, 13), 1234.75m }, new[] { Stored()["opgericht"], Stored()["contributie"] });
        }

        [Fact]
        public void Form_RefusesAnEmptiedNotEmptyFieldWithItsMessage()
        {
            form.AllControls["naam"].Text = "";

            Bewaar();

            Assert.Equal("Mag niet leeg zijn", Assert.IsAssignableFrom<BaseEdit>(form.AllControls["naam"]).ErrorText);
            Assert.Equal("De Eendracht", Stored()["naam"]);
        }

        [Fact]
        public void Screen_ShowsItsFieldsLabelsAndARefusalNamesTheField()
        {
            portal.GotoMainMenu("aanmelding", false);
            var screen = Assert.IsType<FormView>(portal.GetMainControl("cc"));
            Assert.Contains("Naam van de vereniging", screen.AllControls["naam"].Parent.Controls.OfType<Label>().Select(l => l.Text));

            screen.DataButtons.Items.Cast<ToolStripItem>().Single(b => b.Text == "Bewaar").PerformClick();

            Assert.Equal("Naam van de vereniging: Mag niet leeg zijn", screen.ErrorText);
        }
    }
}
