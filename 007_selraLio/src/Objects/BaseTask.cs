/*
 * Base for background tasks that run against one database. The constructor stores shared services
 * and derives the target database name, plus a copy of the connection string that points at
 * master. FindTask builds a concrete task by reflection from a class name, and Start runs it.
 * While running, a task can block in WaitIfSingleUser, read data with GetScalar and GetObjects,
 * and publish progress rows to udagentlog. Log text goes to LogMessageEvent subscribers and to
 * Logger.
 */
using _elmeVik;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace _selraLio.Objects {
    public abstract class BaseTask {
        public event EventHandler<string> LogMessageEvent;
        private readonly string databaseName;
        private readonly string masterDb;
        protected readonly ISqlBase sqlBase;
        protected readonly IZWorkLayout velraVexLayout;
        protected readonly IEvalManager evalManager;
        protected readonly VelraVexSession Instance;
        protected readonly Utilities Utility;
        public int MinimalVersion { get; protected set; }
        protected int serverId;
        protected string environment;
        protected VelravexVersions destination;
        public BaseTask(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities) {
            this.sqlBase = sqlBase;
            this.velraVexLayout = velraVexLayout;
            this.evalManager = evalManager;
            Instance = instance;
            Utility = utilities;
            // The group captures only letters, digits and underscores after "Database=", so
            // "Server=s;Database=Sales;User Id=u" yields "Sales".
            databaseName = Regex.Match(sqlBase.ConnectionString, @"Database\s*=\s*(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            // Only the Database entry is replaced; a user or password equal to the database name
            // stays as it is.
            masterDb = Regex.Replace(sqlBase.ConnectionString, @"(Database\s*=\s*)\w+", "${1}master", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Subclasses implement the work here. BaseTask reads the protected environment field in
        /// log text and job names but never assigns it, so the field holds whatever the subclass
        /// has stored.
        /// </summary>
        public abstract Task Start(CancellationToken cancellationToken, int userId, VelravexVersions destination, string environment);

        public bool CheckVersion() {
            // Only the first two digits of databaseversie count: 2107 becomes "21" and then 21,
            // which passes when MinimalVersion is 21 or lower. MinimalVersion is 0 unless a
            // subclass sets it.
            if (int.Parse(sqlBase.RetrieveScalar<int>("Select databaseversie from a2database").ToString().Substring(0, 2)) < MinimalVersion) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks the calling thread, polling every 10 seconds while the database is single_user,
        /// and logs the start and the end of a wait once each. Any exception is logged and ends the
        /// wait, including the one raised when no row returns and the status is null.
        /// </summary>
        protected void WaitIfSingleUser(string database = null) {
            var waiting = false;
            if (database == null)
                database = databaseName;
            using (var sqlConnection = sqlBase.CreateConnection(this.masterDb, true)) {
                try {
                    while (this.GetScalar<string>(sqlConnection, "SELECT user_access_desc From sys.Databases WHERE name =" + database.Quote()).Equals("single_user", StringComparison.OrdinalIgnoreCase)) {
                        if (!waiting) {
                            this.LogMessage(this, environment + ", Staat in single user mode. Tijdelijk uitgeschakeld");
                            Console.WriteLine(environment + " Staat in single user mode. Tijdelijk uitgeschakeld.");
                            Logger.Info(environment + ", Is single user mode. Tijdelijk uitgeschakeld.");
                            waiting = true;
                        }
                        Thread.Sleep(10000);
                    }
                    if (waiting) {
                        this.LogMessage(this, environment + ", Is uit single user mode. taak wordt hervat.");
                        Console.WriteLine(environment + " Is uit single user mode. taak wordt hervat.");
                        Logger.Info(environment + ", Is uit single user mode. taak wordt hervat.");
                        waiting = false;
                    }
                } catch (Exception e) {
                    Logger.Error(e);
                } finally {
                    sqlConnection.Close();
                }
            }
        }

        /// <summary>
        /// The type is looked up, ignoring case, as the namespace of the service's runtime type
        /// plus className, first in the calling assembly and then in this one. The five arguments
        /// go to a public constructor in BaseTask's parameter order, so each task class needs that
        /// signature.
        /// </summary>
        public static BaseTask FindTask(string className, I2WorkService service, ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities) {
            object task = System.Reflection.Assembly.GetCallingAssembly().CreateInstance(service.GetType().Namespace + "." + className, true, System.Reflection.BindingFlags.Default, null, new object[] { sqlBase, velraVexLayout, evalManager, instance, utilities }, null, null);
            if (task == null) {
                task = System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(service.GetType().Namespace + "." + className, true, System.Reflection.BindingFlags.Default, null, new object[] { sqlBase, velraVexLayout, evalManager, instance, utilities }, null, null);
            }
            if (task == null) {
                throw new ArgumentException("Task " + className + " not found.");
            }
            // A class found under that name that does not derive from BaseTask is rejected instead
            // of returned.
            if (!(task is BaseTask)) {
                throw new ArgumentException("Task " + className + " does not inherited from BaseTask");
            }
            return (BaseTask)task;
        }

        protected void LogMessage(object sender, string message) {
            LogMessageEvent?.Invoke(sender, message);
        }

        /// <summary>
        /// Reads the first column of the first row only. No rows gives default(T); defaultValue is
        /// returned only after an exception. With defaultValue -1, an empty result therefore gives
        /// 0 and a failed query gives -1.
        /// </summary>
        protected T GetScalar<T>(DbConnection sqlConnection, string sql, T defaultValue = default, string location = "") {
            DbCommand sqlCommand = sqlBase.NewCommand(sql, sqlConnection);
            T id = default(T);

            try {
                using (DbDataReader sqlDataReader = sqlCommand.ExecuteReader()) {
                    while (sqlDataReader.Read()) {
                        id = sqlDataReader.GetFieldValue<T>(0);
                        break;
                    }
                    sqlDataReader.Close();
                }
                return id;
            } catch (System.Exception e) {
                Logger.Trace(sqlCommand.CommandText);
                Logger.Error("error occured in Getscalar for queueLoop " + location);
                Logger.Error(e);
                return defaultValue;
            }
        }

        /// <summary>
        /// Maps the first result table to T objects through sqlBase.TableToObjects. On any
        /// exception it logs and returns null, which lets callers tell a failed query from an empty
        /// list.
        /// </summary>
        protected List<T> GetObjects<T>(DbConnection conn, string sql) where T : new() {
            DbCommand sqlCommand = sqlBase.NewCommand(sql, conn);
            try {
                sqlCommand.Connection = conn;
                DataSet dataSet = new DataSet();
                DbDataAdapter dataAdapter = sqlBase.NewDataAdapter(sqlCommand);
                dataAdapter.Fill(dataSet);
                DataTable dtTable = dataSet.Tables[0];
                List<T> objectList = sqlBase.TableToObjects<T>(dtTable).ToList();
                return objectList;
            } catch (System.Exception e) {
                Logger.Trace(sqlCommand.CommandText);
                Logger.Error("error occured in GetObjects for queueLoop");
                Logger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Does nothing unless udagentlog exists with displaynaam and service columns. Each job has
        /// one row keyed by origin, environment and process id. The first call inserts the row,
        /// later calls update caption and progress, and progress 1000 deletes it.
        /// </summary>
        protected virtual void UpdateQueueStatus(int? processId, string caption, int progress, string origin) {
            if (sqlBase.CheckTableExists("udagentlog") && sqlBase.GetFieldNames("udagentlog").Contains("displaynaam") && sqlBase.GetFieldNames("udagentlog").Contains("service")) {
                // With origin "Import", environment "Prod" and process 12, the key is
                // "Import_Prod_12".
                var jobName = $"{origin}_{environment}_{processId}";
                var parameters = new List<SqlParameter>() { new SqlParameter("@jobnaam", jobName) };
                var query = string.Empty;
                if (progress == 1000) {
                    parameters = new List<SqlParameter>() { new SqlParameter("@jobnaam", jobName) };
                    query = @"delete from udagentlog where jobnaam = @jobnaam";
                } else if (sqlBase.RetrieveScalar<int>(@"select count(*) from udagentlog where jobnaam = @jobnaam ", parameters) == 0) {
                    // On insert, the display name is cut to 15 characters and the caption to 100;
                    // gestart takes the server's current time and service is set to 1.
                    parameters = new List<SqlParameter>() { new SqlParameter("@jobnaam", jobName), new SqlParameter("@displaynaam", (origin + " " + environment).Left(15)), new SqlParameter("@bezig", caption.Left(100)), new SqlParameter("@voortgang", progress), new SqlParameter("@databasenaam", environment ) };
                    query = @"insert into udagentlog (jobnaam, displaynaam, bezig, voortgang, databasenaam, gestart, service ) values ( @jobnaam, @displaynaam, @bezig, @voortgang, @databasenaam, getdate(), 1 )";
                } else {
                    parameters = new List<SqlParameter>() { new SqlParameter("@jobnaam", jobName), new SqlParameter("@bezig", caption), new SqlParameter("@voortgang", progress) };
                    query = @"update udagentlog set bezig = @bezig, voortgang = @voortgang where jobnaam = @jobnaam";
                }
                sqlBase.ExecuteQuery(query, parameters, out _, "UpdateQueueStatus");
            }
        }
    }
}
