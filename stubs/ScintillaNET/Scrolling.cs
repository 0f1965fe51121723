// Stand-in for ScintillaNET 2.x: Scintilla.Scrolling, only the horizontal offset.
namespace ScintillaNET
{
    public class Scrolling
    {
        private readonly Scintilla _scintilla;

        internal Scrolling(Scintilla scintilla)
        {
            _scintilla = scintilla;
        }

        /// <summary>How far, in pixels, the text is scrolled to the left.</summary>
        public int HorizontalScrollOffset
        {
            get { return _scintilla.XOffset; }
            set { _scintilla.XOffset = value; }
        }
    }
}
