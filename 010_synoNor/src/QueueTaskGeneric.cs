using System.Collections.Generic;
using _elmeVik;
using _ixsaZo.Helpers;
using _ixsaZo.Objects;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;

namespace _synoNor
{
    /// <summary>
    /// Base of the queue task: the mailer and document generator of its session, and the call of
    /// the eval method that a queued job names.
    /// </summary>
    public abstract class QueueTaskGeneric : BaseTask
    {
        protected VelravexMailer velravexMailer;
        protected _dalsaVio.DocumentGenerator documentGenerator;

        protected QueueTaskGeneric(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, Utilities utilities) : base(sqlBase, velraVexLayout, evalManager, instance, utilities)
        {
        }

        /// <summary>
        /// Runs the eval method through the session's EvalManager, in the service's window 0, with
        /// the job's parameters (job id, environment, then the call's own); answers what the method
        /// answers, or EvalManager's "error..." text.
        /// </summary>
        protected object EvalCall(string functionName, List<object> parameters, int serverId, int queueId)
        {
            Logger.Trace($"{environment}, job {queueId} (server {serverId}): {functionName}");
            return evalManager.Execute(0, functionName, parameters.ToArray());
        }
    }
}
