// Stand-in for ScintillaNET 2.x: the Scintilla editor control, built on a WinForms TextBox that holds and shows the text.
// Positions are character offsets; points are worked out on a fixed-width grid (tabs to the next tab stop), as Scintilla lays out a monospaced font.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Scintilla : TextBox
    {
        private int _firstVisibleLine;
        private int _xOffset;
        private int _tabWidth = 8;
        private readonly LineCollection _lines;
        private readonly Scrolling _scrolling;
        private readonly Indentation _indentation;

        public Scintilla()
        {
            Multiline = true;
            WordWrap = false;
            AcceptsTab = true;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 10f);
            _lines = new LineCollection(this);
            _scrolling = new Scrolling(this);
            _indentation = new Indentation(this);
        }

        public new LineCollection Lines { get { return _lines; } }

        public Scrolling Scrolling { get { return _scrolling; } }

        public Indentation Indentation { get { return _indentation; } }

        /// <summary>
        /// Replaces the whole document; like SCI_SETTEXT this puts the caret at 0 and, as all lines go, the first
        /// visible line back to 0. The horizontal scroll offset stays.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                SelectionStart = 0;
                SelectionLength = 0;
                _firstVisibleLine = 0;
            }
        }

        /// <summary>The caret position.</summary>
        public int CurrentPos
        {
            get { return SelectionStart; }
            set
            {
                SelectionStart = Math.Max(0, Math.Min(value, TextLength));
                SelectionLength = 0;
            }
        }

        public int PointXFromPosition(int position)
        {
            int line = LineFromPosition(position, out int start, out int end);
            return VisualColumn(start, Math.Min(position, end)) * CharWidth - _xOffset;
        }

        public int PointYFromPosition(int position)
        {
            int line = LineFromPosition(position, out int start, out int end);
            return (line - _firstVisibleLine) * LineHeight;
        }

        /// <summary>
        /// The position nearest to the point: a point on the first half of a character gives the position before it,
        /// on its second half the one after it; beyond the end of a line, the line's end.
        /// </summary>
        public int PositionFromPoint(int x, int y)
        {
            var starts = LineStarts(out var ends);
            int line = _firstVisibleLine + (int)Math.Floor((double)y / LineHeight);
            line = Math.Max(0, Math.Min(line, starts.Count - 1));
            double target = (double)(x + _xOffset) / CharWidth;
            string text = base.Text;
            int column = 0;
            for (int pos = starts[line]; pos < ends[line]; pos++)
            {
                int next = text[pos] == '\t' ? (column / _tabWidth + 1) * _tabWidth : column + 1;
                if (target < (column + next) / 2.0)
                {
                    return pos;
                }
                column = next;
            }
            return ends[line];
        }

        internal int LineCount { get { return LineStarts(out _).Count; } }

        internal int FirstVisibleLine
        {
            get { return _firstVisibleLine; }
            set { _firstVisibleLine = Math.Max(0, Math.Min(value, LineCount - 1)); }
        }

        internal int XOffset
        {
            get { return _xOffset; }
            set { _xOffset = Math.Max(0, value); }
        }

        internal int TabWidth
        {
            get { return _tabWidth; }
            set { _tabWidth = Math.Max(1, value); }
        }

        private int CharWidth
        {
            get { return Math.Max(1, TextRenderer.MeasureText(new string('M', 10), Font).Width / 10); }
        }

        private int LineHeight
        {
            get { return Math.Max(1, Font.Height); }
        }

        /// <summary>The column a position is shown at, counting tabs to the next tab stop.</summary>
        private int VisualColumn(int lineStart, int position)
        {
            string text = base.Text;
            int column = 0;
            for (int pos = lineStart; pos < position; pos++)
            {
                column = text[pos] == '\t' ? (column / _tabWidth + 1) * _tabWidth : column + 1;
            }
            return column;
        }

        private int LineFromPosition(int position, out int start, out int end)
        {
            var starts = LineStarts(out var ends);
            int line = starts.Count - 1;
            while (line > 0 && starts[line] > position)
            {
                line--;
            }
            start = starts[line];
            end = ends[line];
            return line;
        }

        /// <summary>Start and end (before the line break) of each line; \r\n, \n and \r each end a line.</summary>
        private List<int> LineStarts(out List<int> ends)
        {
            string text = base.Text;
            var starts = new List<int> { 0 };
            ends = new List<int>();
            for (int pos = 0; pos < text.Length; pos++)
            {
                if (text[pos] == '\r' || text[pos] == '\n')
                {
                    ends.Add(pos);
                    if (text[pos] == '\r' && pos + 1 < text.Length && text[pos + 1] == '\n')
                    {
                        pos++;
                    }
                    starts.Add(pos + 1);
                }
            }
            ends.Add(text.Length);
            return starts;
        }
    }
}
