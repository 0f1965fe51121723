/*
 * Declares host services for event logging, configuration lookup by name, a WerkMoment timestamp
 * and a list of recent log lines.
 */
using System;
using System.Collections.Generic;

namespace _selraLio.Interfaces;

public interface IServiceReference
{
    void EventLogger(bool error, string message);
    string GetConfigItem(string name);
    DateTime WerkMoment { get; }

    List<string> RecentLog { get; }
}
