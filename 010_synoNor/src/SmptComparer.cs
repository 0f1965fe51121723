using _selraLio.Mail;
using System.Collections.Generic;

namespace _synoNor
{
    /// <summary>
    /// Comparer class
    /// </summary>
    class SmptComparer : IEqualityComparer<MailAccount>
    {
        /// <summary>
        /// A null on either side always gives false, even when both are null. Otherwise two
        /// accounts match on MailAccountId alone.
        /// </summary>
        public bool Equals(MailAccount x, MailAccount y)
        {
            //Check whether either of the compared objects is null
            if(object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                return false;

            //Check whether the smtp objects' properties are equal
            return x.MailAccountId == y.MailAccountId;
        }

        /// <summary>
        /// Hashes only MailAccountId, in line with Equals; a null account hashes to 0.
        /// </summary>
        public int GetHashCode(MailAccount obj)
        {
            //check whether the object is null
            if(object.ReferenceEquals(obj, null)) return 0;

            //Get hash code for the MailAccountId field
            return obj.MailAccountId.GetHashCode();
        }
    }
}
