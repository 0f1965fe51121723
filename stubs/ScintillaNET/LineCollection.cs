// Stand-in for ScintillaNET 2.x: Scintilla.Lines, only the first visible line.
namespace ScintillaNET
{
    public class LineCollection
    {
        private readonly Scintilla _scintilla;

        internal LineCollection(Scintilla scintilla)
        {
            _scintilla = scintilla;
        }

        /// <summary>The line shown at the top of the editor.</summary>
        public int FirstVisibleIndex
        {
            get { return _scintilla.FirstVisibleLine; }
            set { _scintilla.FirstVisibleLine = value; }
        }
    }
}
