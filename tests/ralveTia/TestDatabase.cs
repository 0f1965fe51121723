using System;

namespace Tests
{
    /// <summary>
    /// The test database that database/start.sh starts: ZALVITOR_DB_CONNECTION, or zalvitor on
    /// 127.0.0.1:5432 ("5432" makes SqlBase choose its PostgreSQL connector).
    /// </summary>
    public static class TestDatabase
    {
        public static string ConnectionString =>
            Environment.GetEnvironmentVariable("ZALVITOR_DB_CONNECTION") ?? "server=127.0.0.1,5432;Database=zalvitor;User Id=zalvitor;Password=zalvitor;";
    }
}
