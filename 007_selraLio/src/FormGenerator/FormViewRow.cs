/*
 * Describes one row of a form view: its top, height, grid id and the control placed in it. The
 * second constructor fills only top and height.
 */
using System.Windows.Forms;
using _selraLio.Enums;

namespace _selraLio.FormGenerator
{
    public class FormViewRow
    {
        public FormViewRow() { }

        public FormViewRow(int top, int height)
        {
            Top = top;
            Height = height;
        }

        public int Height { get; set; }

        public int GridId { get; set; }
        public int Top { get; set; }

        public Control RowItem { get; set; }
    }

  
}
