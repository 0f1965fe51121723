using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace _selraLio
{
    /// <summary>
    /// Moves and clicks the mouse for recorded and scripted steps (VelraVexLayout Frame and
    /// MouseAction), and shows the indicator image of the action at the pointer.
    /// </summary>
    public static class MouseOperations
    {
        [System.Flags]
        public enum MouseEventFlags
        {
            LeftDown = 0x0002,
            LeftUp = 0x0004,
            RightDown = 0x0008,
            RightUp = 0x0010
        }

        [DllImport("user32.dll")]
        private static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, int dwExtraInfo);

        public static Point GetCursorPosition() => Cursor.Position;

        public static void SetCursorPosition(int x, int y) => Cursor.Position = new Point(x, y);

        /// <summary>
        /// Jumps to the point, or with slow set glides there in 20 steps of 10 ms so the move can
        /// be followed.
        /// </summary>
        public static void MoveCursorTo(Point target, bool slow)
        {
            if (slow)
            {
                Point start = Cursor.Position;
                for (int step = 1; step < 20; step++)
                {
                    SetCursorPosition(start.X + (target.X - start.X) * step / 20, start.Y + (target.Y - start.Y) * step / 20);
                    Thread.Sleep(10);
                }
            }
            SetCursorPosition(target.X, target.Y);
        }

        /// <summary>
        /// Puts the pointer on the point and sends the button events (user32).
        /// </summary>
        public static void MouseEvent(int x, int y, MouseEventFlags flags)
        {
            SetCursorPosition(x, y);
            mouse_event((int)flags, x, y, 0, 0);
        }

        /// <summary>
        /// Shows the named indicator image (e.g. "muislinks") centred on the point; it shrinks and
        /// closes by itself.
        /// </summary>
        public static void ShowActivityIndicator(Point center, string imageName)
        {
            var indicator = new ActivityIndicator(center, imageName, 500) { TopMost = true };
            indicator.Show();
        }
    }
}
