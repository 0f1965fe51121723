/*
 * Provides two formatting helpers for periods. One maps a numeric unit id to a short unit code;
 * the other turns a start date and an end date into a Dutch phrase. Neither one uses the services
 * passed to the constructor.
 */
using System;
using System.Collections.Concurrent;
using _elmeVik;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Interfaces;
using _selraLio.General;

namespace _priviVel
{
    [EvalClass]
    public class TaskTools : EvalBaseClass
    {

        public TaskTools(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utility)
        {

        }



        /// <summary>
        /// Unknown ids fall back to "m", the same result as ids 2 and 3, and ids 5 and 6 both give
        /// "yyyy".
        /// </summary>
        public static string eenheidid2eenheid(long id)
        {
            string eenheid = null;
            switch (id)
            {
                case 0: eenheid = "d"; break;
                case 1: eenheid = "ww"; break;
                case 2:
                case 3: eenheid = "m"; break;
                case 4: eenheid = "q"; break;
                case 5: eenheid = "yyyy"; break;
                case 6: eenheid = "yyyy"; break;
                default: eenheid = "m"; break;

            }
            return eenheid;
        }

        private string PeriodeTekst(DateTime start, DateTime eind)
        {
            // A start on or before the lower bound counts as open, as does an end on or after the
            // upper bound. With both ends set, a full calendar year gives " over " plus the year,
            // and dates within one month print the start as a short date.
            if (start > new DateTime(1753, 1, 1) && eind < new DateTime(3000, 1, 1))
            {
                if (start.Year == eind.Year)
                {
                    if (start.Month == 1 && start.Day == 1 && eind.Month == 12 && eind.Day == 31)
                        return " over " + eind.Year;
                    else if (start.Month == eind.Month)
                        return " vanaf " + start.ToString("d") + " t/m " + eind.ToString("d MMM yyyy");
                    else
                        return " vanaf " + start.ToString("d MMM") + " t/m " + eind.ToString("d MMM yyyy");
                }
                return " vanaf " + start.ToString("d MMM yyyy") + " t/m " + eind.ToString("d MMM yyyy");
            }

            // When only the end is open, the phrase is " per " plus the full start date. When the
            // start is open too, the end date is printed even if it lies past the upper bound.
            if (start > new DateTime(1753, 1, 1))
                return " per " + start.ToString("d MMMM yyyy");


            return " t/m " + eind.ToString("d MMMM yyyy");
        }
    }
}
