using System;
using _selraLio.General;

namespace _selraLio
{
    /// <summary>
    /// The account values of an administration (zworkid) at the vendor: its XP password, which is
    /// the session's zwkpassword (VelraVexSession.GetZwkPassword), and its activation code.
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        /// -1 means the session's own id, as in GetZwkPassword.
        /// </summary>
        public string GetPasswordXP(int velravexId = -1)
        {
            return (instance ?? VelraVexSession.Instance).GetZwkPassword(velravexId);
        }

        /// <summary>
        /// The activation code the vendor issues to an administration. Its derivation is not part
        /// of this repository (the administration itself reads its code from a2database.activatiecode),
        /// so none is made up here.
        /// </summary>
        public string GetZwActivationCode(int velravexId)
        {
            throw new NotSupportedException($"De activatiecode voor zworkid {velravexId} kan hier niet worden bepaald.");
        }
    }
}
