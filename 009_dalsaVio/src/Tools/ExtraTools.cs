/*
 * Exposes an eval method that finds the configured environment entry whose "name" matches the
 * environment argument and returns it in a form picked by the caller. The form comes from a
 * "returns" key parsed out of openArgs, and the entry comes from TaskStatusManager's configuration
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using _selraLio;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;

namespace _dalsaVio.Tools
{
    [EvalClass]
    public class ExtraTools : EvalBaseClass
    {
        public ExtraTools(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession velravexSession, Utilities utility) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, velravexSession, utility)
        {
        }

        [EvalMethod("Get2ServeSettings", null, null, false, 0, 0)]
        public string Get2ServeSettings(int taskId, string environment, string openArgs)
        {
            // openArgs is parsed into key/value pairs so that the "returns" option can be read
            // below.
            Dictionary<string, object> args = openArgs.ToValueDictionary(false, true);

            // Read settings
            ICollection<TaskStatusInfo> settings = TaskStatusManager.GetAllStatuses();

            // Read config
            ICollection<Dictionary<string, object>> config = TaskStatusManager.GetAllConfig();
            // The name is matched without regard to case, and null entries are skipped; when
            // nothing matches, env stays null.
            Dictionary<string, object> env = config.FirstOrDefault(x => x != null && x.GetAs("name", "").Equals(environment,StringComparison.OrdinalIgnoreCase));

            string returnValue = string.Empty;
            // 1 joins the entry as key=value pairs separated by "&", and 2 renders it as an HTML
            // table. Any other value, including a missing option that defaults to 0, returns an
            // empty string.
            switch (args.GetAs("returns", 0))
            {
                case 1:
                    returnValue = env.ToValueString("=", "&", "");
                    break;
                case 2:
                    returnValue = env.ToHtmlTable();
                    break;
            }

            return returnValue;
        }
    }
}
