/*
 * Shows a borderless, topmost window centred on a point (by default the mouse cursor). The window
 * displays an image, waits, shrinks the image in at most nine frames, and then closes itself. Each
 * constructor gets the image (from a resource name or directly), clamps the delay and positions
 * the form. The Shown event then runs ShowAnimation and FormClosed sets IsClosed. The animation
 * runs on the UI thread with Thread.Sleep between frames, so the form handles no other messages
 * until it closes. If construction throws, the form closes at once.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace _selraLio
{
    public partial class ActivityIndicator : System.Windows.Forms.Form
    {
        /// <summary>
        /// Centres on the current cursor position and uses a fixed resource image name with a 500
        /// ms pause before shrinking.
        /// </summary>
        public ActivityIndicator() : this(System.Windows.Forms.Cursor.Position, "muisaanwijs", 500) { }

        public ActivityIndicator(string imageName) : this(System.Windows.Forms.Cursor.Position, imageName, 500) { }

        private readonly Image indicator;

        private readonly int delayBeforeShrink;

        /// <summary>
        /// Created by InitializeComponent; ShowAnimation resizes it to the image and swaps in each
        /// shrunken frame.
        /// </summary>
        private PictureBox VisiblePicture;

        /// <summary>
        /// Set only by the FormClosed handler, so callers can poll whether the indicator has
        /// finished.
        /// </summary>
        public bool IsClosed { get; private set; } = false;

        public ActivityIndicator(
            System.Drawing.Point center, 
            string imageName, 
            int delayBeforeShrink) {

            IsClosed = false;

            try
            {
                this.InitializeComponent();

                this.indicator = _2WorkResources.Resources.GetImage(imageName);
                // A negative delay falls back to 500 ms; zero is kept, and ShowAnimation then
                // starts shrinking immediately.
                this.delayBeforeShrink = delayBeforeShrink >= 0 ? delayBeforeShrink : 500;

                // Offsets the top-left corner by half the image size so the image centre lands on
                // center; e.g. a 100x80 image at (500,300) puts the form at (450,260). The form
                // itself is only sized to the image later, in ShowAnimation.
                this.SetDesktopLocation(center.X - this.indicator.Width / 2, center.Y - this.indicator.Height / 2);

                this.Shown += MouseIndicator_Shown;
                this.FormClosed += ActivityIndicator_FormClosed;
            }
            catch (Exception)
            {
                // Any failure, such as a missing resource image, closes the form from inside its
                // own constructor.
                Close();
            }
        }

        private void ActivityIndicator_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.IsClosed = true;
        }

        /// <summary>
        /// Like the named-image constructor, this one hooks FormClosed, so IsClosed becomes
        /// true after closing.
        /// </summary>
        public ActivityIndicator(
            System.Drawing.Point center,
            System.Drawing.Image img,
            int delayBeforeShrink = 0)
        {
            // Same setup as the named-image constructor, but takes the image directly; the default
            // delay of 0 starts shrinking at once.
            try
            {
                this.InitializeComponent();

                this.indicator = img;
                this.delayBeforeShrink = delayBeforeShrink >= 0 ? delayBeforeShrink : 500;

                this.SetDesktopLocation(center.X - this.indicator.Width / 2, center.Y - this.indicator.Height / 2);

                this.Shown += MouseIndicator_Shown;
                this.FormClosed += ActivityIndicator_FormClosed;
            }
            catch (Exception)
            {
                Close();
            }
        }

        private void MouseIndicator_Shown(object sender, EventArgs e)
        {
            // Runs on the first display, so the form is already visible while the frames are
            // drawn.
            ShowAnimation();
        }

        public void ShowAnimation()
        {
            // Keeps the image proportions while shrinking; a 100x80 image gives 0.8, so a 90-wide
            // frame is 72 high.
            float ratioHW = (float)this.indicator.Size.Height / (float)this.indicator.Size.Width;

            this.Size = this.indicator.Size;

            this.VisiblePicture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.VisiblePicture.Size = this.indicator.Size;

            // Never added to Controls; it only tracks the current frame size. Each frame's bitmap
            // is the original image scaled to that size.
            var ghostPicture = new PictureBox
            {
                SizeMode = PictureBoxSizeMode.Zoom,
                Size = this.indicator.Size
            };
            this.VisiblePicture.Image = this.indicator;
            this.VisiblePicture.Refresh();

            ghostPicture.Image = this.indicator;
            ghostPicture.Refresh();

            // Each frame removes a tenth of the original width, at least one pixel; width 100
            // gives 10, width 7 gives 0 and so 1.
            int steps = this.indicator.Width / 10;
            steps = steps > 0 ? steps : 1;

            if (delayBeforeShrink > 0)
            {
                Thread.Sleep(delayBeforeShrink);
            }

            // Stops early once the remaining width is no larger than one step, so the width never
            // reaches zero.
            for (int index = 1; index < 10 && !(ghostPicture.Width <= steps); index++)
            {
                // With width 100 and step 10, the frames are 90, 80 … 10 wide; the loop ends after
                // nine frames at width 10.
                ghostPicture.Width -= steps;
                ghostPicture.Height = Math.Max(1, (int)(ghostPicture.Width * ratioHW));
                ghostPicture.Refresh();

                using (Bitmap bmp = new Bitmap(ghostPicture.Image, ghostPicture.Size))
                {
                    // The scaled bitmap is disposed when the using block ends, so the visible box
                    // gets a clone that outlives it.
                    this.VisiblePicture.Image = (Image)bmp.Clone();
                }

                this.VisiblePicture.Refresh();
                // 50 ms per frame, so nine frames take about 450 ms after the initial delay.
                Thread.Sleep(50);
            }
            // Closing raises FormClosed, which sets IsClosed.
            Close();
        }
    }
}
