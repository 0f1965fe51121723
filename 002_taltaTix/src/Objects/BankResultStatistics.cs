/*
 * Collects matching statistics under a Name: credit and debit counts, log lines per pair of bank
 * post and prognose, and named long values in Speeds.
 */
using _elmeVik;
using System;
using System.Collections.Generic;

namespace _taltaTix.Objects
{
    public class BankResultStatistics
    {

        public string Name { get; set; } = null;
        public int Creditted { get; set; }
        public int Debetted { get; set; } = 0;

        public Dictionary<KeyValuePair<int, int>, List<string>> Counters { get; set; }
            = new Dictionary<KeyValuePair<int, int>, List<string>>();

        public List<String> GetLogs(int bankPost, int prognose)
        {
            Logger.Trace("bankResultStatistics.GetLogs({0},{1})", bankPost, prognose);
            // Looks the pair up directly in Counters, so asking for a pair that was never added
            // throws KeyNotFoundException.
            return Counters[new KeyValuePair<int, int>(bankPost, prognose)];
        }

        public List<KeyValuePair<string, long>> Speeds { get; set; } = new List<KeyValuePair<string, long>>();
    }

}
