using _selraLio.General;
using _selraLio.Interfaces;

namespace _selraLio.Eval
{
    /// <summary>
    /// EvalClass marks this as the base class for evaluation code. Derived classes get all services
    /// through the constructor, and the fields are readonly, so they are fixed after construction.
    /// </summary>
    [EvalClass]
    public class EvalBaseClass
    {
        /// <summary>
        /// Handler om de database uit te lezen.
        /// </summary>
        protected readonly ISqlBase sqlBase;

        /// <summary>
        /// handle met de ouderapplicatie.
        /// </summary>
        protected readonly IPortal parent;

        /// <summary>
        /// handle met de laagstbekende evalmanager.
        /// </summary>
        protected readonly IEvalManager evalManager;


        /// <summary>
        /// Handle met de zworkmanager.
        /// </summary>
        protected readonly IZWorkLayout velravexLayout;

        /// <summary>
        /// Handle met de zworkmanager.
        /// </summary>
        protected readonly IZWorkHandler velraVexHandler;

        /// <summary>
        /// zworksession object.
        /// </summary>
        protected readonly VelraVexSession Instance;

        /// <summary>
        /// alle utilities.
        /// </summary>
        protected readonly Utilities utility;

        /// <summary>
        /// Eenvoudige constructor.
        /// </summary>
        /// <param name="sqlBase"></param>
        /// <param name="velravexLayout"></param>
        /// <param name="parent"></param>
        /// <param name="evalManager"></param>
        public EvalBaseClass(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility)
        {
            this.sqlBase = sqlBase;
            this.parent = parent;
            this.evalManager = evalManager;
            this.velravexLayout = velravexLayout;
            this.velraVexHandler = velraVexHandler;
            this.utility = utility;

            // The session is kept as Instance so subclasses can use the current velravex session
            // directly.
            Instance = instance;
        }
    }
}
