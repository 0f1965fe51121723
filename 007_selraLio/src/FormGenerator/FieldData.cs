/*
 * Holds one field's table data: a type for each header name, rows as nested string-keyed
 * dictionaries, the names of the key and display columns, and the grid id and source it belongs
 * to.
 */
using System;
using System.Collections.Generic;

namespace _selraLio.FormGenerator
{
    public class FieldData
    {
        public Dictionary<string,Type> TableHeaders { get; set; }
        public Dictionary<string,Dictionary<string,object>> TableData { get; set; }
        public string KeyColumnName { get; set; }
        public string DisplayColumnName { get; set; }
        public List<string> Columns { get; set; }
        public string Source { get; set; }
        public int GridId { get; set; }
        public object TableBlob { get; set; }



    }
}
