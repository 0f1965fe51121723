using System;
using System.Linq;
using _priviVel;
using _ralveTia;
using _selraLio;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;
using Xunit;

namespace Tests.priviVel
{
    /// <summary>
    /// EvalManager over the eval classes of the zalvitor assemblies, against the test database.
    /// </summary>
    public class EvalManagerTests
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);
        private readonly EvalManager evalManager;

        public EvalManagerTests()
        {
            VelraVexSession instance = VelraVexSession.CreateInstance(sqlBase, true);
            sqlBase.Instance = instance;
            // eval class instances are cached per destination and environment
            instance.Environment = "evalmanagertests";
            instance.Parents[0] = null;
            evalManager = new EvalManager(sqlBase, null, instance, Utilities.CreateInstance(sqlBase, instance, true));
            evalManager.AnalyseAllEvalClasses();
        }

        [Fact]
        public void Execute_CallsTheEvalMethodByNameWithItsArgumentsConverted()
        {
            sqlBase.ExecuteQuery("create table if not exists pvgetal (n int)");
            sqlBase.ExecuteQuery("delete from pvgetal");
            sqlBase.ExecuteQuery("insert into pvgetal (n) select generate_series(1, 10)");

            // SqlTools.ExecuteQueryPaged(string query, int skip, int take), known as SqlExecuteQueryPaged
            var table = (VelraVexTable)evalManager.Execute(0, "sqlexecutequerypaged('select n from pvgetal order by n', 2, '3')");

            Assert.Equal(new[] { 3, 4, 5 }, table.Table.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r["n"])));
        }

        [Fact]
        public void Execute_AnswersAnErrorForAnUnknownName()
        {
            Assert.Equal("error: EvalMethod \"bestaatniet\" not found!", evalManager.Execute(0, "bestaatniet(1)"));
        }

        [Fact]
        public void Execute_FindsAnEvalMethodThatCarriesOtherAttributesToo()
        {
            Assert.Equal(42, evalManager.Execute(0, "pvtweekeer(21)"));
        }

        [Fact]
        public void RunScript_EvaluatesAnExpressionOverItsParameters()
        {
            // a parameter is known by its type's short name in lower case
            Assert.Equal(9, evalManager.RunScript("version.Major * 2 + 1", new Version(4, 2)));
        }
    }

    /// <summary>An eval class of this (zalvitor) assembly whose method has a second attribute.</summary>
    [EvalClass]
    public class AttributedEval : EvalBaseClass
    {
        public AttributedEval(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utility) { }

        [Obsolete("only here for its attribute")]
        [EvalMethod("pvTweeKeer")]
        public int TwoTimes(int n) => n * 2;
    }
}
