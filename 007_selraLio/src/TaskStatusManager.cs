using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio
{
    /// <summary>
    /// Static store shared by all callers. Statuses are keyed by task and environment, and
    /// configurations are keyed by task name alone.
    /// </summary>
    public static class TaskStatusManager
    {
        // In-memory storage for task statuses using ConcurrentDictionary for thread safety
        private static readonly ConcurrentDictionary<string, TaskStatusInfo> taskStatuses = new ConcurrentDictionary<string, TaskStatusInfo>();
        //Re-entry Configuration
        private static readonly ConcurrentDictionary<string, Dictionary<string, object>> taskConfig = new ConcurrentDictionary<string, Dictionary<string, object>>();
        /// <summary>
        /// Updates the status of a task.
        /// </summary>
        /// <param name="name">The name of the task.</param>
        /// <param name="environment">The environment the task runs in.</param>
        /// <param name="status">The new status of the task.</param>
        /// <param name="configuration">The configuration of the task.</param>
        public static void UpdateStatus(string name,string environment, string status, String configuration)
        {
            // The key joins name and environment with a hyphen, so "Sync" in "Prod" is stored
            // under "Sync-Prod". The same name in another environment gets its own entry.
            taskStatuses.AddOrUpdate(name+"-"+environment,  
                new TaskStatusInfo()
                {
                    Name= name,
                    Status = status,
                    Environment = environment,
                    Configuration= configuration,
                    LastUpdated = DateTime.Now
                }, 
                (id, existing) =>
            {
                // The existing instance is changed in place rather than replaced, so any reference
                // already handed out by GetAllStatuses sees these new values.
                existing.Name = name;
                existing.Status = status;
                existing.Environment = environment;
                existing.Configuration = configuration;
                // Local time, not UTC.
                existing.LastUpdated = DateTime.Now;
                return existing;
            });
        }

        /// <summary>
        /// Retrieves all task statuses.
        /// </summary>
        /// <returns>A collection of all task statuses.</returns>
        public static ICollection<TaskStatusInfo> GetAllStatuses()
        {
            // ConcurrentDictionary.Values returns a snapshot list of the entries, but the
            // TaskStatusInfo objects in it are the live stored instances.
            return taskStatuses.Values;
        }
        /// <summary>
        /// Retrieves all config status.
        /// </summary>
        /// <returns>A collection of all config with tasks.</returns>
        public static ICollection<Dictionary<string, object>> GetAllConfig()
        {
            return taskConfig.Values;
        }

        /// <summary>
        /// Updates the Config of a task.
        /// </summary>
        /// <param name="name">The name of the task.</param>
        /// <param name="envirommentConfig">The configuration of the task.</param>
        public static void UpdateStatus(string name, Dictionary<string,object> envirommentConfig)
        {
            // A first insert stores a copy of the caller's dictionary. A later update stores the
            // caller's dictionary object itself.
            taskConfig.AddOrUpdate(name, envirommentConfig.ToDictionary(k => k.Key, v => v.Value), (id, existing) =>
            {
                existing = envirommentConfig;          
                return existing;
            });
        }
    }
}
