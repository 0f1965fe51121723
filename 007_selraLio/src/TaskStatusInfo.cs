/*
 * Plain data holder for a task: numeric id, name, environment, status, configuration text and last
 * update time.
 */
using System;

namespace _selraLio
{
    public class TaskStatusInfo
    {
        public int TaskId { get; set; }
        public string Name { get; set; }
        public string Environment { get; set; }
        public string Status { get; set; }
        public string Configuration { get; set; }
        public DateTime LastUpdated { get; set; }
    }
}
