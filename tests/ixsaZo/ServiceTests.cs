using System.Drawing;
using System.Linq;
using _ixsaZo.Helpers;
using _priviVel;
using _ralveTia;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;
using Xunit;

namespace Tests.ixsaZo
{
    /// <summary>
    /// The installation's services (a8service), as the session's data dictionary loads them, run
    /// by the layout's setpending.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public void SetPending_RunsTheServiceForItsUserAndQueuesItForAnother()
        {
            var sqlBase = new SqlBase(TestDatabase.ConnectionString);
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            instance.Environment = "servicetests";
            instance.Parents[0] = null;
            instance.DesignDb = instance.DataDb = instance.InternDb = "";
            instance.UserId = 6490;
            Utilities utility = Utilities.CreateInstance(sqlBase, instance, true);
            IEvalManager evalManager = new EvalManager(sqlBase, VelraVexHandler.Instance, instance, utility);
            var layout = new VelraVexLayout(new Point(1400, 30), 800, 800, sqlBase, evalManager, VelraVexHandler.Instance, instance, utility);
            evalManager.VelravexLayout = layout;
            evalManager.AnalyseAllEvalClasses();
            foreach (string statement in new[] { "create table if not exists stregel (tekst varchar(100))", "delete from stregel",
                "delete from gepending where serviceid = 6401", "delete from a8service where serviceid = 6401",
                "insert into a8service (serviceid, naam, actie, client) values (6401, 'markeer', 'SqlExecuteAction(\"insert into stregel (tekst) values (''gedaan'')\")', 1)" })
            {
                sqlBase.ExecuteQuery(statement);
            }
            instance.ReloadDataDictionary();

            Assert.True(layout.ProcessCommand("setpending(6401, 0, '')", out string errors), errors);
            Assert.True(layout.ProcessCommand("setpending(6401, 6491, 'reden=test')", out errors), errors);

            Assert.Equal(new[] { "gedaan" }, sqlBase.RetrieveData("select tekst from stregel").Select(r => r.GetAs<string>("tekst")));
            Assert.Equal("6491 reden=test", string.Join(";", sqlBase.RetrieveData("select gebruikerid, parameterstring from gepending where serviceid = 6401").Select(r => $"{r["gebruikerid"]} {r["parameterstring"]}")));
        }
    }
}
