/*
 * Keeps the ISqlBase passed to its constructor for GetKnoppen, which takes an id and returns a
 * VelraVexTable.
 */
using _selraLio;
using _selraLio.Interfaces;
using _selraLio.Enums;
using _selraLio.General;
using System.Security.Cryptography;

namespace _ixsaZo.Helpers
{
    internal class TableGenerator
    {
        private readonly ISqlBase sqlBase;

        public TableGenerator(ISqlBase sqlBase)
        {
            this.sqlBase = sqlBase;
        }

        public VelraVexTable GetKnoppen(int id)
        {
            return null;
        }
    }
}
