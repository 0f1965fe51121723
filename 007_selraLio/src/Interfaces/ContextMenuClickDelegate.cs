/*
 * A context menu click callback with an int sender plus the control and event args.
 */
using System;

namespace _selraLio.Interfaces;

public delegate void ContextMenuClickDelegate(int sender, object senderControl, EventArgs e);
