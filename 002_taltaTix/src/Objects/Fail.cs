/*
 * Pairs a free-text reference with a reason. Both start as null until the constructor logs the two
 * values and stores them.
 */
using _elmeVik;

namespace _taltaTix.Objects
{
    /// <summary>
    /// Holds information on the reason a obligation search could not bu successful
    /// </summary>
    public class Fail
    {
        public string Reference { get; set; } = null; // aantekening

        public string Reason { get; set; } = null; // reden

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="reason"></param>
        public Fail(string reference, string reason)
        {
            Logger.Trace("Fail.Fail({0},{1})", reference, reason);

            this.Reference = reference;
            this.Reason = reason;
        }
    }
}
