using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _synoNor
{
    /// <summary>
    /// The service's user: the user whose login name (aanmeldnaam) is this computer's name, as the
    /// service names its sessions (UserName = MachineName). It is registered when missing; its id
    /// becomes the service's ServerId.
    /// </summary>
    public class UserTaskXP : IUserTask
    {
        private readonly ISqlBase sqlBase;
        private readonly VelraVexSession Instance;

        public I2WorkService Service { get; set; }

        public UserTaskXP(ISqlBase sqlBase, VelraVexSession instance)
        {
            this.sqlBase = sqlBase;
            Instance = instance;
        }

        public Task Start(CancellationToken cancellationToken, Action<int> reportUserId)
        {
            int userId = sqlBase.RetrieveScalar<int>("select gebruikerid from ilgebruiker where aanmeldnaam = @computer",
                new List<SqlParameter> { new SqlParameter("@computer", Environment.MachineName) }, 0);
            if (userId == 0)
            {
                userId = sqlBase.RetrieveScalar<int>("insert into ilgebruiker(gebruiker, aanmeldnaam) output inserted.gebruikerid values(@computer, @computer)",
                    new List<SqlParameter> { new SqlParameter("@computer", Environment.MachineName) }, 0);
            }
            Service?.EventLogger(userId == 0, $"gebruiker van 2Serve: {Environment.MachineName} ({userId})");
            reportUserId(userId);
            return Task.CompletedTask;
        }
    }
}
