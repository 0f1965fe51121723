using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ServiceConfig;
using Xunit;

namespace Tests.ServiceConfig
{
    /// <summary>
    /// ServiceConfig as a user works it: the form on a 2serve.exe.config that the test writes, its fields
    /// typed into and its buttons clicked (a WinForms window: run the runner under xvfb-run). Here the
    /// service controller throws, which the form takes for "not installed", so saving only writes the file.
    /// </summary>
    public class ServiceConfigFormTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "serviceconfig-" + Guid.NewGuid().ToString("N"));

        private string ConfigFile => Path.Combine(folder, "2serve.exe.config");

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>Writes the config and shows the form on it (the form edits the 2serve.exe.config in its own folder: here the test's folder).</summary>
        private ServiceConfigForm Open(string connectionStrings, string appSettings)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(ConfigFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n<connectionStrings>" + connectionStrings
                + "</connectionStrings>\n<appSettings>" + appSettings + "</appSettings>\n</configuration>\n");
            var form = new ServiceConfigForm(new string[0]);
            typeof(ServiceConfigForm).GetField("installFolder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, folder);
            form.Show();
            return form;
        }

        private static T Field<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private XElement Saved()
        {
            return XDocument.Load(ConfigFile).Root;
        }

        private static string Setting(XElement config, string key)
        {
            return (string)config.Element("appSettings").Elements("add").SingleOrDefault(x => (string)x.Attribute("key") == key)?.Attribute("value");
        }

        private static string ConnectionString(XElement config, string name)
        {
            return (string)config.Element("connectionStrings").Elements("add").Single(x => (string)x.Attribute("name") == name).Attribute("connectionString");
        }

        [Fact]
        public void ChangedFolderAndTasks_AreSavedToTheEnvironment()
        {
            var form = Open("<add name=\"productie\" connectionString=\"server=127.0.0.1,5432;Database=zalvitor;\" />",
                "<add key=\"productie.bestanden\" value=\"/data/2work\" /><add key=\"productie.berichten\" value=\"/data/2work/berichten\" />"
                + "<add key=\"productie.tasks\" value=\"QueueTask,MailTask\" /><add key=\"productie.X\" value=\"/data/gedeeld\" />");

            Assert.Equal("productie", Field<ComboBox>(form, "cboEnvironment").SelectedItem);
            Assert.Equal("/data/2work", Field<TextBox>(form, "txtFiles").Text);
            // VelravexTask is added when the tasks lack it
            Assert.Equal("QueueTask,MailTask,VelravexTask", Field<Control>(form, "txtTasks").Text);

            Field<TextBox>(form, "txtFiles").Text = "/data/nieuw";
            Field<Control>(form, "txtTasks").Text = "QueueTask,ToezichtTask";
            Field<Button>(form, "Save").PerformClick();

            Assert.True(form.IsDisposed);
            var config = Saved();
            Assert.Equal("server=127.0.0.1,5432;Database=zalvitor;", ConnectionString(config, "productie"));
            Assert.Equal("/data/nieuw", Setting(config, "productie.bestanden"));
            Assert.Equal("QueueTask,ToezichtTask", Setting(config, "productie.tasks"));
            Assert.Equal("/data/2work/berichten", Setting(config, "productie.berichten"));
            // the mapping is read back in lower case and written so
            Assert.Equal("/data/gedeeld", Setting(config, "productie.x"));
            // the KEI clients' endpoints are put in the same file
            Assert.Contains(config.Element("system.serviceModel").Element("client").Elements("endpoint"), x => (string)x.Attribute("contract") == "Kei.ZaakService.ZaakService");
        }

        [Fact]
        public void TickedPracticeBox_IsSavedToTheEnvironment()
        {
            var form = Open("<add name=\"productie\" connectionString=\"server=127.0.0.1,5432;Database=zalvitor;\" />",
                "<add key=\"productie.bestanden\" value=\"/data/2work\" />");

            // only the practice box is changed
            Field<CheckBox>(form, "chkPractice").Checked = true;
            Field<Button>(form, "Save").PerformClick();

            Assert.Equal("ja", Setting(Saved(), "productie.oefendatabase"));
        }

        [Fact]
        public void ImportFrom2WorkIni_AddsProductionAndPracticeEnvironments()
        {
            Directory.CreateDirectory(folder);
            string ini = Path.Combine(folder, "2work.ini");
            File.WriteAllText(ini, "[defaults]\nomgeving=kantoor\n[kantoor]\nsqlserver=127.0.0.1,5432\ndatabase=zalvitor\nbestanden=/data/2work\n"
                + "[installatie]\nversiedirectory=/data/versie\n[2Practice]\n");
            var form = Open("", "");

            // the user picks the 2work.ini in the file dialog that "..." opens
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "selecteer 2work.ini bestand");
                if (dialog != null)
                {
                    timer.Stop();
                    dialog.Controls.OfType<ComboBox>().Single(x => x.DropDownStyle == ComboBoxStyle.DropDown).Text = ini;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
            Field<Button>(form, "browse").PerformClick();
            timer.Dispose();

            Assert.Equal(ini, Field<TextBox>(form, "txtConfig").Text);
            Assert.Equal(new object[] { "productie", "2practice" }, Field<ComboBox>(form, "cboEnvironment").Items.Cast<object>());
            Assert.Equal("/data/2work", Field<TextBox>(form, "txtFiles").Text);
            Field<Button>(form, "Save").PerformClick();

            var config = Saved();
            Assert.Equal("Server=127.0.0.1,5432;Database=zalvitor;Integrated Security=SSPI;MultipleActiveResultSets=True;", ConnectionString(config, "productie"));
            Assert.Equal("/data/2work", Setting(config, "productie.bestanden"));
            Assert.Equal("/data/2work/Archief", Setting(config, "productie.archief"));
            Assert.Equal("/data/2work/Berichten", Setting(config, "productie.berichten"));
            Assert.Equal("/data/versie", Setting(config, "productie.installatiedir"));
            Assert.Equal("QueueTask,MailTask,VelravexTask", Setting(config, "productie.tasks"));
            Assert.Null(Setting(config, "productie.oefendatabase"));
            // the practice database: its own database name by default, and mail not sent directly
            Assert.Equal("Server=127.0.0.1,5432;Database=topractice;Integrated Security=SSPI;MultipleActiveResultSets=True;", ConnectionString(config, "2practice"));
            Assert.Equal("ja", Setting(config, "2practice.oefendatabase"));
            Assert.Equal("nee", Setting(config, "2practice.removeservermail"));
            Assert.Equal("nee", Setting(config, "2practice.sendmaildirect"));
        }

        [Fact]
        public void EnvironmentWithAnEmptyName_IsNotLoadedIntoTheScreen()
        {
            var form = Open("<add name=\"productie\" connectionString=\"server=127.0.0.1,5432;Database=zalvitor;\" /><add name=\"\" connectionString=\"server=127.0.0.1,5432;Database=leeg;\" />",
                "<add key=\"productie.bestanden\" value=\"/data/2work\" /><add key=\".bestanden\" value=\"/data/leeg\" />");
            var environments = Field<ComboBox>(form, "cboEnvironment");
            Assert.Equal(new object[] { "productie", "" }, environments.Items.Cast<object>());

            environments.SelectedItem = "";

            // the screen still shows productie, and what is typed now goes to productie
            Assert.Equal("server=127.0.0.1,5432;Database=zalvitor;", Field<TextBox>(form, "txtConnection").Text);
            Field<TextBox>(form, "txtFiles").Text = "/data/nieuw";
            Field<Button>(form, "Save").PerformClick();

            var config = Saved();
            Assert.Equal("/data/nieuw", Setting(config, "productie.bestanden"));
            Assert.Equal("/data/leeg", Setting(config, ".bestanden"));
        }
    }
}
