/*
 * A callback taking a nullable process id; the bar argument defaults to All.
 */
using _selraLio.Enums;

namespace _selraLio.Interfaces
{
    public delegate void ClearProgressDelegate(int? processId, ProgressBarType progressBar = ProgressBarType.All);
}
