/*
 * Holds the values of one message; it gives a file count in NumberOfFiles where
 * FullVelravexMessage lists file ids.
 */
using System;

namespace DraroLor.Classes
{
    public class VelravexMessage
    {
        public int Id { get; set; }
        public string To { get; set; }
        public string Message { get; set; }
        public int Concerning { get; set; }
        public int NumberOfFiles { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Only code in the same assembly can assign Sender, because the setter is internal.
        /// </summary>
        public int Sender { get; internal set; }
        public Guid Identifier { get; set; }
        public DateTime CreateDate { get; set; }
        public string Title { get; set; }
        public int BerichtId { get; set; }
        public string Versions { get; set; }
    }
}
