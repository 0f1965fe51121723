/*
 * Holds one converted service object: entity name, identifier, numeric id and its field
 * dictionary.
 */
using System.Collections.Generic;

namespace _calviTra.Objects
{
    public class KeiObject
    {
        public string Entity { get; set; }

        public string Identificatie { get; set; }

        public Dictionary<string, object> Data { get; set; }

        public int PkioId { get; set; }
    }
}
