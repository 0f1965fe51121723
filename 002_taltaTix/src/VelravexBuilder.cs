/*
 * Collects strings and joins them with Delimiter only when ToString is called, so changing
 * Delimiter later affects the next join. An empty builder yields an empty string, and Clear resets
 * it for reuse.
 */
using System.Collections.Generic;
using System.Linq;

namespace _taltaTix
{
    public class VelravexBuilder
    {
        public string Delimiter { get; set; } = ",";

        List<string> lines = new List<string>();
        public int Count { get { return lines.Count; } }

        public VelravexBuilder(string delimiter = ",")
        {
            this.Delimiter = delimiter;
        }

        public void Add(string line)
        {
            lines.Add(line);
        }

        public override string ToString()
        {
            return string.Join(Delimiter, lines);
        }

        public void Clear()
        {
            lines.Clear();
        }
    }
}
