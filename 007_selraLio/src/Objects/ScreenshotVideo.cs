/*
 * Produces short videos and still images from screen content. The first Create overload records
 * through UtilityRecorder for a fixed time. The second stretches one bitmap to a 1920x1080 frame,
 * writes it repeatedly into a temporary MPEG-4 AVI with SharpAvi, converts that file to MP4 with
 * FFMpegConverter and deletes the temporary file. CreateSheetFromHtml renders HTML in a WinForms
 * WebBrowser and saves the result as a 1920x1080 PNG.
 */
using _selraLio.General;
using _selraLio.Interfaces;
using NReco.VideoConverter;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WebBrowser = System.Windows.Forms.WebBrowser;
using DevExpress.XtraPrinting;

namespace _selraLio.Objects
{
    public class ScreenshotVideo
    {
        public static void Create(IZWorkLayout velravexLayout,string screenShotFileName, int displayId, int milliSeconds, string outputFileName, int frameRate = 24)
        {
            // The recorder exists only while the using block is open; sleeping keeps it alive for
            // milliSeconds before the block disposes it.
            using (var rec = new UtilityRecorder(velravexLayout, outputFileName, displayId,VelraVexSession.Instance,-1,screenShotFileName))
            {
                Thread.Sleep(milliSeconds);
            }
        }
        public static void Create(Bitmap bmp, int milliSeconds, string outputFileName, int frameRate = 24)
        {
            // DrawImage into the full destination rectangle stretches the source to 1920x1080,
            // whatever its aspect ratio.
            var frame = new Bitmap(1920, 1080, PixelFormat.Format32bppRgb);
            using (var g = Graphics.FromImage(frame))
                g.DrawImage(bmp, 0, 0, frame.Width, frame.Height);
            var bd = frame.LockBits(new Rectangle(new Point(), frame.Size),ImageLockMode.ReadOnly, frame.PixelFormat);
            // Stride times height covers the whole locked buffer. For example, 1920 pixels at 4
            // bytes gives a stride of 7680, and 7680 * 1080 = 8,294,400 bytes.
            var data = new byte[bd.Stride * bd.Height];
            System.Runtime.InteropServices.Marshal.Copy(bd.Scan0, data, 0, data.Length);
            frame.UnlockBits(bd);
            // Both bitmaps are disposed here, including the caller's bmp, so the caller must not
            // use it afterwards.
            frame.Dispose();
            bmp.Dispose();
            var tempVideoFileName = Path.GetTempFileName();


            var writer = new AviWriter(tempVideoFileName)
            {
                FramesPerSecond = frameRate,
                EmitIndex1 = true,
            };
            var re=EncodingStreamFactory.AddMpeg4VcmVideoStream(writer, 1920, 1080, frameRate,
                quality: 70, forceSingleThreadedAccess: true);
            re.Name = "Screencast";
            // The frame count comes from the duration: 3000 ms at 24 fps gives 3000 * 24 / 1000 =
            // 72 frames. Integer division drops any partial frame.
            int framesToWrite = milliSeconds * frameRate / 1000;
            for (int i = 0; i < framesToWrite; i++)
            {
                // Every frame is written as a key frame with the same pixel data.
                re.WriteFrame(true, data, 0, data.Length);

            }
            // Closing the writer finishes the AVI file before FFMpeg reads it as input.
            writer.Close();

            var ffMpeg = new FFMpegConverter();
            ffMpeg.ConvertMedia(tempVideoFileName, outputFileName, "mp4");

            File.Delete(tempVideoFileName);

        }
        public static void CreateSheetFromHtml(string html, string safeFileName)
        {
            using (var browser = new WebBrowser())
            {
                browser.Width = 1920;
                browser.Height = 1080;
                browser.ScrollBarsEnabled = false;
                browser.DocumentText = html;
                // Pumps the message loop until the document has loaded; without DoEvents the ready
                // state would not advance on this thread.
                while (!(browser.ReadyState == WebBrowserReadyState.Complete))
                {
                    Application.DoEvents();
                }

                using (var bmp = new Bitmap(1920, 1080))
                {
                    // DrawToBitmap captures only the 1920x1080 control area; scrollbars were
                    // turned off so they do not appear in the image.
                    browser.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    bmp.Save(safeFileName, ImageFormat.Png);
                }
            }
        }

    }
}
