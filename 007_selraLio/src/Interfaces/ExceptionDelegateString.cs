/*
 * Reports a description string along with the VelraVexInfo sender.
 */
using _selraLio.General;

namespace _selraLio.Interfaces;

public delegate void ExceptionDelegateString(VelraVexInfo sender, string description);
