// Stand-in for ScintillaNET 2.x: Scintilla.Indentation, only the tab width the host sets.
namespace ScintillaNET
{
    public class Indentation
    {
        private readonly Scintilla _scintilla;

        internal Indentation(Scintilla scintilla)
        {
            _scintilla = scintilla;
        }

        /// <summary>The width of a tab stop in characters; 8 unless set, as in Scintilla.</summary>
        public int TabWidth
        {
            get { return _scintilla.TabWidth; }
            set { _scintilla.TabWidth = value; }
        }
    }
}
