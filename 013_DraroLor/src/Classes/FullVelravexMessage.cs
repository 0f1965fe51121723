/*
 * Holds one message with the ids of its linked files, and copies itself through ICloneable so the
 * copy gets its own file id list.
 */
using System;
using System.Collections.Generic;

namespace DraroLor.Classes
{
    class FullVelravexMessage : ICloneable
    {
        public int Id { get; set; }
        public string To { get; set; }
        public Guid Identifier { get; set; }
        public string Message { get; set; }
        public int Concerning { get; set; }
        public string Content { get; set; }
        public List<int> LinkedFiles { get; set; }
        public int Sender { get; set; }
        public int BerichtId { get; set; }
        public DateTime CreateDate { get; set; }
        public string Title { get; set; }
        public string Versions { get; set; }

        public object Clone()
        {
            var clone = (FullVelravexMessage)MemberwiseClone();
            // MemberwiseClone shares the list reference, so the clone needs a new list to keep id
            // changes on either copy apart; a null LinkedFiles makes this throw.
            clone.LinkedFiles = new List<int>(LinkedFiles);

            return clone;
        }
    }
}
