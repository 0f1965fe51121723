/*
 * Pairs a probability score, starting at 0, with an initially empty list of counter strings.
 */
using System.Collections.Generic;

namespace _taltaTix.Objects
{
    public class ProbabilityMeta
    {
        public double Probability { get; set; } = 0;

        public List<string> Counters { get; set; } = new List<string>();
    }
}
