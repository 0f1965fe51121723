/*
 * Holds an image decoded from a private in-memory copy of the input stream and writes it out again
 * in TIFF format, either to a given stream or to a new MemoryStream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace _elmeVik
{
  public class GIF : IDisposable
  {
    private Image InternalImage { get; set; }

    private Stream InputStream { get; set; }

    public GIF(Stream imageStream)
    {
      Logger.Trace("GIF.Constructor(stream)");
      this.InputStream = (Stream) new MemoryStream();
      // The input is rewound first, so it must be seekable; the copy stays open because the
      // decoded Image reads from it for its whole life, and Dispose releases both.
      imageStream.Seek(0L, SeekOrigin.Begin);
      imageStream.CopyTo(this.InputStream);
      this.InputStream.Seek(0L, SeekOrigin.Begin);
      this.InternalImage = Image.FromStream(this.InputStream);
    }

    public void Dispose()
    {
      if (this.InputStream != null)
        this.InputStream.Dispose();
      if (this.InternalImage == null)
        return;
      this.InternalImage.Dispose();
    }

    public void Save(Stream outputStream)
    {
      Logger.Trace("GIF.Save(strea)");
      if (this.InternalImage == null)
        throw new NotSupportedException("Image not loaded");
      this.InternalImage.Save(outputStream, ImageFormat.Tiff);
    }

    public Stream SaveAsStream()
    {
      Logger.Trace("GIF.SaveAsStream()");
      MemoryStream memoryStream = new MemoryStream();
      this.Save((Stream) memoryStream);
      // Rewound so the caller reads the result from the start; the caller owns and disposes it.
      memoryStream.Seek(0L, SeekOrigin.Begin);
      return (Stream) memoryStream;
    }
  }
}
