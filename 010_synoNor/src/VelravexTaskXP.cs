using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _synoNor
{
    /// <summary>
    /// The task "VelravexTask" of an environment's Tasks setting: 013's vendor message exchange
    /// (DraroLorTask) under the name that BaseTask.FindTask looks for in 2Serve.
    /// </summary>
    public class VelravexTaskXP : DraroLor.DraroLorTask
    {
        public VelravexTaskXP(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities)
            : base(sqlBase, velraVexLayout, evalManager, instance, utilities)
        {
        }
    }
}
