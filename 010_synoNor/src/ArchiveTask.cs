/*
 * Runs a background loop that logs its start, wakes every 20 seconds until the cancellation token
 * is signalled, counts caught exceptions and gives up after repeated ones, then logs its stop.
 */
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;
using System;
using System.Threading.Tasks;

using _selraLio.Enums;
using System.Threading;
using _elmeVik;

namespace _synoNor {
    public class ArchiveTask : BaseTask
    {
        public ArchiveTask(ISqlBase sqlBase, IZWorkLayout velraVexLayout, IEvalManager evalManager, VelraVexSession instance, _selraLio.Utilities utilities) : base(sqlBase, velraVexLayout, evalManager, instance, utilities) {
        }

        //hoofdlus voor de taak
        public override async Task Start(CancellationToken cancellationToken, int serverId, VelravexVersions destination, string environment)
        {
            int errors = 0;
            Logger.Info("Inlezen archief starten.");
            // Cancellation is checked only between sleeps, so stopping can lag by up to 20
            // seconds.
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    Thread.Sleep(20000); //wacht 20 sec
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Fout opgetreden in Archive taak, taak gestopt: " + ex.Message);
                    // Post-increment compares the count before adding, so the loop ends on the
                    // 11th caught exception, when errors was already 10.
                    if (errors++ >= 10)
                        break;
                }
            }
            Logger.Info("Inlezen archief taak stoppen.");
        }
    }
}
