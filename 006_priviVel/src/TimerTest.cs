/*
 * Exposes methods marked for evaluation that either log a timestamped message to debug output or
 * hand a message to the inherited utility member's Speak; nothing is shared between calls.
 */
using _selraLio.Eval;
using System;
using System.Diagnostics;

namespace _priviVel
{
    [EvalClass]
    public class TimerTest : EvalBaseClass
    {
        /// <summary>
        /// Forwards every dependency unchanged to the base constructor and keeps no state of its
        /// own.
        /// </summary>
        public TimerTest(
            _selraLio.Interfaces.ISqlBase sqlBase,
            _selraLio.Interfaces.IZWorkLayout velravexLayout,
            _selraLio.Interfaces.IPortal parent,
            _selraLio.Interfaces.IEvalManager evalManager,
            _selraLio.Interfaces.IZWorkHandler velraVexHandler,
            _selraLio.General.VelraVexSession instance,
            _selraLio.Utilities utilities)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        { }

[EvalMethod]
        public void TimerTestMethod(string message)
        {
            // Uses local time, and Debug.WriteLine produces output only in builds that define
            // DEBUG.
            Debug.WriteLine($"{DateTime.Now}: {message}");
        }
        [EvalMethod]
        public void alert(string header, string comment)
        { 
        }

        [EvalMethod]
        public void SayHello(string message)
        {
            utility.Speak(message, false);
        }
    }
}
