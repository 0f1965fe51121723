using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using _ralveTia;
using _selraLio.Attributes;
using _selraLio.General;
using Xunit;

namespace Tests.ralveTia
{
    /// <summary>
    /// SqlBase against the PostgreSQL test database, with the T-SQL the program hands it.
    /// #temp tables live on the connection that SqlBase keeps for this thread.
    /// </summary>
    public class SqlBaseTests : IDisposable
    {
        private readonly SqlBase sqlBase = new SqlBase(TestDatabase.ConnectionString);

        public class Post
        {
            [Column("naam")]
            public string Name { get; set; }
            [Column("bedrag")]
            public int Amount { get; set; }
            [Column("groot")]
            public int Big { get; set; }
        }

        public SqlBaseTests()
        {
            sqlBase.Instance = VelraVexSession.CreateInstance(sqlBase, true);
            // serial: PostgreSQL's identity column
            sqlBase.ExecuteQuery("create table #post (postid serial, naam varchar(50), bedrag int)");
        }

        public void Dispose()
        {
            sqlBase.CloseConnection();
        }

        [Fact]
        public void ExecuteQueryAndRetrieveScalar()
        {
            Assert.Equal(2, sqlBase.ExecuteQuery("insert into #post (naam, bedrag) values (N'huur', -500), ('loon', 2000)"));

            Assert.Equal(2, sqlBase.RetrieveScalar<int>("select count(*) from #post"));
            Assert.Equal("loon!", sqlBase.RetrieveScalar<string>("select top 1 [Naam] + '!' from #post order by bedrag desc"));
            Assert.Equal("leeg", sqlBase.RetrieveScalar("select naam from #post where bedrag = 1", "leeg"));
        }

        [Fact]
        public void RetrieveDataTableAndObjects()
        {
            sqlBase.ExecuteQuery("insert into #post (naam, bedrag) values ('a', 1), ('b', null), ('c', 3)");

            DataTable table = sqlBase.RetrieveDataTable("select top 2 naam, isnull(bedrag, 0) as bedrag from #post order by naam desc");
            Assert.Equal(new object[] { "c", 3, "b", 0 }, new[] { table.Rows[0][0], table.Rows[0][1], table.Rows[1][0], table.Rows[1][1] });

            // A bigint column fills an int property; NULL leaves the default.
            List<Post> posts = sqlBase.RetrieveObjects<Post>("select naam, bedrag, cast(bedrag as bigint) * 1000 as groot from #post order by naam");
            Assert.Equal(3, posts.Count);
            Assert.Equal(("a", 1, 1000), (posts[0].Name, posts[0].Amount, posts[0].Big));
            Assert.Equal(("b", 0), (posts[1].Name, posts[1].Amount));
        }

        [Fact]
        public void ParametersAndOutputInserted()
        {
            int id = sqlBase.RetrieveScalar<int>("insert into #post (naam, bedrag) output inserted.postid values (@naam, @bedrag)",
                new List<SqlParameter> { new SqlParameter("@naam", "o'brien"), new SqlParameter("@bedrag", 7) });

            Assert.Equal(7, sqlBase.RetrieveScalar<int>("select bedrag from #post where postid = @id and naam = @naam",
                new List<SqlParameter> { new SqlParameter("@id", id), new SqlParameter("@naam", "o'brien") }));
            // a text compared with a number column, as SQL Server converts it (KEI's identifications)
            Assert.Equal(id, sqlBase.RetrieveScalar<int>("select postid from #post where bedrag = @bedrag",
                new List<SqlParameter> { new SqlParameter("@bedrag", "7") }, -1));
            Assert.True(sqlBase.CheckTableExists("a2database"));
            Assert.False(sqlBase.CheckTableExists("a2database'; --"));
        }

        [Fact]
        public void TSqlIsAdaptedForPostgreSQL()
        {
            sqlBase.ExecuteQuery("insert into #post (naam, bedrag) values ('a', 1), ('a', 2), ('b', 5)");

            DataTable table = sqlBase.RetrieveDataTable("select p.naam, x.hoger, datediff(day, '20240101', '20240301') as dagen, convert(nvarchar(10), p.bedrag) as tekst " +
                "from #post p outer apply (select top 1 bedrag as hoger from #post q where q.naam = p.naam and q.bedrag > p.bedrag order by bedrag desc) x " +
                "order by p.bedrag", out string error);

            Assert.Equal("", error);
            Assert.Equal(new object[] { "a", 2, 60, "1" }, table.Rows[0].ItemArray);
            Assert.Equal(DBNull.Value, table.Rows[1]["hoger"]);
            Assert.Equal(10, sqlBase.RetrieveScalar<int>("with t (n) as (select 1 union all select n + 1 from t where n < 4) select sum(n) from t"));
            sqlBase.ExecuteQuery("with s as (select naam, count(*) as n from #post group by naam) update #post set bedrag = s.n from #post inner join s on #post.naam = s.naam where #post.naam = 'b'", out error);
            Assert.Equal("", error);
            Assert.Equal(1, sqlBase.RetrieveScalar<int>("select bedrag from #post where naam = 'b'"));
            sqlBase.ExecuteQuery("update p set p.bedrag = q.n from #post p inner join (select naam, count(*) as n from #post group by naam) q on p.naam = q.naam where p.naam = 'a'", out error);
            Assert.Equal("", error);
            Assert.Equal(4, sqlBase.RetrieveScalar<int>("select sum(bedrag) from #post where naam = 'a'"));
            sqlBase.ExecuteQuery("exec db_name", out error);
            Assert.Equal("", error);
        }

        [Fact]
        public void UpdateFromTheTableItselfChangesOnlyTheJoinedRows()
        {
            // SQL Server takes the updated table and its one alias (or its one place) in FROM as the same rows.
            sqlBase.ExecuteQuery("insert into #post (naam, bedrag) values ('a', 1), ('b', 2), ('c', 3), ('d', 4)");
            sqlBase.ExecuteQuery("create table #keus (naam varchar(50), groep int)");
            sqlBase.ExecuteQuery("insert into #keus values ('a', 1), ('b', 2), ('c', 1)");

            // as BankingFunctions marks the prognoses of one payment advice
            sqlBase.ExecuteQuery("update #post set bedrag = k.groep * 10 from dbo.#post p inner join #keus k on k.naam = p.naam where k.groep = 1 and bedrag < 3", out string error);
            Assert.Equal("", error);
            // a left join keeps the rows without a match, here refused by the where
            sqlBase.ExecuteQuery("update #post set bedrag = 0 from #post p left join #keus k on k.naam = p.naam where p.naam <> 'a' and k.groep = 2", out error);
            Assert.Equal("", error);
            // the updated table as the joined one
            sqlBase.ExecuteQuery("update #keus set groep = 5 from #post inner join #keus on #keus.naam = #post.naam where #post.bedrag = 3", out error);
            Assert.Equal("", error);

            Assert.Equal("a10 b0 c3 d4", string.Join(" ", sqlBase.RetrieveDataTable("select naam, bedrag from #post order by naam").Rows.Cast<DataRow>().Select(r => $"{r[0]}{r[1]}")));
            Assert.Equal("a1 b2 c5", string.Join(" ", sqlBase.RetrieveDataTable("select naam, groep from #keus order by naam").Rows.Cast<DataRow>().Select(r => $"{r[0]}{r[1]}")));
        }

        [Fact]
        public void ThreePartNamesOfAnotherDatabaseAreLeftAlone()
        {
            // FillPracticeDatabase empties and fills targetcatalog.dbo.table: never this database's table
            // (another database is a schema of that name here, which there is not).
            string database = new DbConnectionStringBuilder { ConnectionString = TestDatabase.ConnectionString }["database"].ToString();
            string table = "ralvetia_" + Guid.NewGuid().ToString("N");
            sqlBase.ExecuteQuery($"create table {table} (id int)");
            try
            {
                sqlBase.ExecuteQuery($"insert into {table} values (1), (2)");

                Assert.True(sqlBase.ExecuteQuery($"delete from oefen_{database}.dbo.{table}", out string error) < 0);
                Assert.Contains($"oefen_{database}.{table}", error);
                Assert.Equal(2, sqlBase.RetrieveScalar<int>($"select count(*) from {database}.dbo.{table}"));
                Assert.Equal(2, sqlBase.RetrieveScalar<int>($"select count(*) from [{database}]..[{table}]"));
            }
            finally
            {
                sqlBase.ExecuteQuery($"drop table {table}");
            }
        }

        [Fact]
        public void BadQueryGivesItsError()
        {
            int result = sqlBase.ExecuteQuery("update #post set onbekend = 1", out string error);

            Assert.True(result < 0);
            Assert.Contains("onbekend", error);
            Assert.Null(sqlBase.RetrieveDataTable("select * from geentabel", out string tableError));
            Assert.Contains("geentabel", tableError);
            Assert.Contains(sqlBase.Instance.ErrorLog, e => e.Message.Contains("geentabel"));
        }

        [Fact]
        public void SqlBulkBuilderExecutesInBatches()
        {
            using (SqlBulkBuilder insert = new SqlBulkBuilder("insert into #post (naam, bedrag) values", sqlBase))
            {
                for (int i = 1; i <= 1005; i++)
                {
                    insert.AddRecord($"('p{i}', {i})");
                }
                // The first 1000 went as one batch.
                Assert.Equal(5, insert.Count);
                Assert.Equal(1000, sqlBase.RetrieveScalar<int>("select count(*) from #post"));
            }
            Assert.Equal(1005, sqlBase.RetrieveScalar<int>("select count(*) from #post"));

            using (SqlBulkBuilder update = new SqlBulkBuilder("update #post set bedrag=vb.bedrag from #post inner join (SELECT naam, bedrag FROM (VALUES", sqlBase))
            {
                update.Footer = ") vb(naam, bedrag)) vb ON #post.naam=vb.naam";
                update.AddRecord("('p1', -1)");
                update.AddRecord("('p2', -2)");
                update.Flush();
                Assert.Equal(0, update.Count);
            }
            Assert.Equal(-3, sqlBase.RetrieveScalar<int>("select sum(bedrag) from #post where bedrag < 0"));
        }

        [Fact]
        public void ExecuteQueriesSafelyIsAllOrNothing()
        {
            string table = "ralvetia_" + Guid.NewGuid().ToString("N");
            sqlBase.ExecuteQuery($"create table {table} (id int)");
            try
            {
                Assert.False(sqlBase.ExecuteQueriesSafely(new List<string> { $"insert into {table} values (1)", "insert into geentabel values (1)" }, out string error));
                Assert.Contains("geentabel", error);
                Assert.Equal(0, sqlBase.RetrieveScalar<int>($"select count(*) from {table}"));
                Assert.True(sqlBase.ExecuteQueriesSafely(new List<string> { $"insert into {table} values (1)", $"insert into {table} values (2)" }));
                Assert.Equal(2, sqlBase.RetrieveScalar<int>($"select count(*) from {table}"));
            }
            finally
            {
                sqlBase.ExecuteQuery($"drop table {table}");
            }
        }

        [Fact]
        public void WithoutUserNameTheWindowsAccountLogsIn()
        {
            // As 012 builds it: Integrated Security gives user@domain, the role database/start.sh makes.
            SqlBase integrated = new SqlBase("server=127.0.0.1,5432;Database=zalvitor;Pooling=False;MultipleActiveResultSets=True;Persist Security Info=False;Integrated Security=SSPI;");

            Assert.True(integrated.IsAvailable());
            Assert.Equal($"{Environment.UserName}@{Environment.UserDomainName}", integrated.RetrieveScalar<string>("select current_user"));
            Assert.False(new SqlBase("server=127.0.0.1,5432;Database=geendatabase;User Id=zalvitor;Password=zalvitor;").IsAvailable());
            integrated.CloseConnection();
        }

        [Fact]
        public void GetPrimaryKeyCountsOnInTheCounterTable()
        {
            sqlBase.ExecuteQuery("delete from a8teller where tabelid = 4799");
            sqlBase.ExecuteQuery("insert into a8teller (tabelid, laatste) values (4799, 5)");

            Assert.Equal(6, sqlBase.GetPrimaryKey(4799));
            Assert.Equal(7, sqlBase.GetPrimaryKey(4799));
            Assert.Equal(7, sqlBase.RetrieveScalar<int>("select laatste from a8teller where tabelid = 4799"));
        }

        [Fact]
        public void VersionInfoForTheLicence()
        {
            // Initialization takes the major version from Version and parses Creation as a date.
            var info = sqlBase.GetVersionInfo();

            Assert.True(int.Parse(info.Version.Split('.')[0]) >= 10);
            Assert.True(DateTime.TryParse(info.Creation, out DateTime created) && created.Year > 2000);
        }
    }
}
