/*
 * Holds one file tied to a message through VelravexMessageId.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DraroLor.Classes
{
    public class VelravexFile
    {
        public int id { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Newtonsoft skips this and HeaderData, so JSON carries only the id, the name and the
        /// message Guid.
        /// </summary>
        [JsonIgnore]
        public byte[] File { get; set; }
        public Guid VelravexMessageId { get; set; }
        [JsonIgnore]
        public IEnumerable<string> HeaderData { get; set; }
    }
}
