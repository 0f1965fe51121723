/*
 * An exception that carries an integer ErrorLocation along with its message and an optional inner
 * exception; the parameterless constructor leaves ErrorLocation at 0.
 */
using System;

namespace _selraLio
{
    public class VelraVexException : Exception
    {
        public int ErrorLocation { get; set; }
        public VelraVexException() { }

        public VelraVexException(string Message, int errorLocation) : base(Message)
        {
            ErrorLocation = errorLocation;
        }

        public VelraVexException(string message, int errorLocation, Exception inner)
            : base(message, inner)
        {
            ErrorLocation = errorLocation;
        }
    }
}
