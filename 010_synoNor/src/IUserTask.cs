using System;
using System.Threading;
using System.Threading.Tasks;
using _selraLio.Interfaces;

namespace _synoNor
{
    /// <summary>
    /// The task that gives the service its user in the database: Start reports that user's id
    /// (the service's ServerId) through the callback.
    /// </summary>
    public interface IUserTask
    {
        I2WorkService Service { get; set; }

        Task Start(CancellationToken cancellationToken, Action<int> reportUserId);
    }
}
