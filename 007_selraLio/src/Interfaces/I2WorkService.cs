/*
 * Defines a service with paired start and stop entry points, both for its lifetime and for its
 * processing runs. It also offers logging with an error flag, a RecentLog list and config lookup
 * by name.
 */
using System.Collections.Generic;

namespace _selraLio.Interfaces
{
    public interface I2WorkService
    {
        List<string> RecentLog { get; }

        int ServerId { get; }

        void EventLogger(bool error, string message);
        string GetConfigItem(string name);

        void OnStart(string[] args);

        void OnStop();
        IEnumerable<string> StartProcessing(params string[] args);
        bool StopProcessing();
    }
}
