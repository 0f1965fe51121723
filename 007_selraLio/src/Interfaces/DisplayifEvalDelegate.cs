/*
 * Evaluates a condition string and returns the boolean result.
 */
namespace _selraLio.Interfaces
{
	public delegate bool DisplayifEvalDelegate(string condition);
}
