/*
 * Bundles an ISqlBase and a VelraVexSession given at construction, with no null checks; Sql
 * exposes the same ISqlBase reference that is also held privately.
 */
using _selraLio.General;
using _selraLio.Interfaces;

namespace _ixsaZo
{
    public class VelraVexData
    {
        public ISqlBase Sql { get; }
        private readonly ISqlBase sqlBase;
        private readonly VelraVexSession velraVexSession;
        public VelraVexData(ISqlBase sqlBase, VelraVexSession velraVexSession)
        {
            this.sqlBase = sqlBase;
            Sql = sqlBase;
            this.velraVexSession = velraVexSession;
        }   
    }
}
