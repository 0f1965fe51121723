/*
 * Holds one GDI+ image decoded from a private in-memory copy of a stream. It counts pages, rotates
 * in 90-degree steps, saves all pages as one TIFF, extracts single pages and merges page streams.
 * ExtractPage and MergePages encode into a MemoryStream and pass it to the constructor, which
 * copies it again, so each TIFF owns its own stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace _elmeVik;

public class TIFF : IDisposable
{
    /// <summary>
    /// Used as the value of the Compression encoder parameter for each frame that Save and
    /// MergePages write.
    /// </summary>
    private const long COMPRESSION = 2;

    private Image? Image { get; set;}
    private Stream? InputStream { get; set; }

    /// <summary>
    /// Image.FromStream needs its stream kept open for the image's lifetime, so the private copy
    /// lets callers dispose theirs at once; ExtractPage relies on this. The input must be seekable.
    /// </summary>
    public TIFF(Stream imageStream)
    {
        Logger.Trace("TIFF.Constructor(stream)");
        // Alleen werken met een kopie van inkomende stream
        InputStream = new MemoryStream();
        imageStream.Seek(0, SeekOrigin.Begin);
        imageStream.CopyTo(InputStream);

        // Zet kopie weer op het begin
        InputStream.Seek(0, SeekOrigin.Begin);

        // Maak image uit de kopie
        Image = Image.FromStream(InputStream);
    }

    public void Dispose()
    {
        if(InputStream != null) InputStream.Dispose();
        if(Image != null) Image.Dispose();
    }

    /// <summary>
    /// Return de page count
    /// </summary>
    public int PageCount { get => Image?.GetFrameCount(FrameDimension.Page) ?? 0; }

    /// <summary>
    /// Sla de huidige image op als .TIF
    /// </summary>
    /// <param name="outputStream"></param>
    public void Save(Stream outputStream)
    {
        Logger.Trace("TIFF.Save(stream)");
        if (Image == null) throw new NotSupportedException("TIFF not loaded.");

        using (var ep = new EncoderParameters())
        {
            ep.Param = new EncoderParameter[2];
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, COMPRESSION);

            // Each page is made active before it is written: page 0 starts the file with Save and
            // MultiFrame, and later pages are appended with SaveAdd and FrameDimensionPage. Three
            // pages give Save, SaveAdd, SaveAdd, then one Flush.
            for (int i = 0; i < PageCount; i++)
            {
                Image.SelectActiveFrame(FrameDimension.Page, i);
                if (i == 0)
                {
                    //save the first frame
                    ep.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                    // The first Save with the TIFF encoder makes outputStream the target that
                    // later SaveAdd calls write into.
                    Image.Save(outputStream, ImageCodecInfo.GetImageEncoders().First(i => i.MimeType == "image/tiff"), ep);
                }
                else
                {
                    //save the other frames
                    ep.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                    Image.SaveAdd(ep);
                }
            }

            //flush and close.
            ep.Param = new EncoderParameter[1];
            // The Flush flag completes the multi-frame file; until then outputStream may not hold
            // a whole TIFF.
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush);
            try
            {
                Image.SaveAdd(ep);
            }
            catch (NotImplementedException)
            {
                // Mono's GDI+ (libgdiplus) has no SaveAdd: it writes the file whole in Save.
            }
        }
    }

    /// <summary>
    /// Roteer de huidige image met 90, 180 of 270 graden
    /// </summary>
    /// <param name="degrees"></param>
    public void Rotate(int degrees)
    {
        Logger.Trace("TIFF.Rotate({0})", degrees);
        if (Image == null) throw new NotSupportedException("TIFF not loaded.");
        RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
        // Only 90, 180 and 270 map to a RotateFlipType; any other value, including 0 or -90,
        // throws before the image changes.
        switch (degrees)
        {
            case 90:
                rotateFlipType = RotateFlipType.Rotate90FlipNone;
                break;
            case 180:
                rotateFlipType = RotateFlipType.Rotate180FlipNone;
                break;
            case 270:
                rotateFlipType = RotateFlipType.Rotate270FlipNone;
                break;
            default:
                throw new ArgumentException($"Rotation of {degrees} not possible, only 90, 180 or 270.");
        }

        // Rotates in place, so a later Save or ExtractPage writes the rotated pixels.
        Image.RotateFlip(rotateFlipType);
    }

    /// <summary>
    /// Extract een page uit de image en return deze als TIFF voor vervolg
    /// </summary>
    /// <param name="pageNumber"></param>
    /// <returns></returns>
    public TIFF ExtractPage(int pageNumber)
    {
        Logger.Trace("Tiff.ExtractPage({0})", pageNumber);
        if (Image == null) throw new NotSupportedException("TIFF not loaded.");
        // pageNumber is 1-based: for a 3-page image, 1 to 3 are valid, and 3 selects frame index
        // 2.
        if (pageNumber < 1 || pageNumber > PageCount) throw new ArgumentException($"PageNumber {pageNumber} out of range.");

        using (var page = new MemoryStream())
        {
            Image.SelectActiveFrame(FrameDimension.Page, pageNumber-1);
            // Saving with ImageFormat.Tiff and no encoder parameters writes only the selected
            // frame, giving a one-page TIFF.
            Image.Save(page, ImageFormat.Tiff);
            page.Seek(0, SeekOrigin.Begin);
            // The constructor copies page, so disposing page when the using block ends does not
            // affect the returned TIFF.
            return new TIFF(page);
        }
    }

    /// <summary>
    /// Voeg page streams samen en return TIFF object
    /// </summary>
    /// <param name="tiffPageStreams"></param>
    /// <returns></returns>
    public static TIFF? MergePages(params MemoryStream[] tiffPageStreams)
    {
        Logger.Trace("TIFF>MergePags(tiffpagestreams)");
        EncoderParameters ep = new EncoderParameters();
        ep.Param = new EncoderParameter[2];
        ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, COMPRESSION);

        Image? multiFrameImage = null;

        // A null or empty array returns null instead of a TIFF.
        if (tiffPageStreams != null && tiffPageStreams.Length > 0)
        {
            using(var msMultiFrame = new MemoryStream())
            {
                foreach(var pageStream in tiffPageStreams)
                {
                    // The first stream, read from its current position, becomes the base image and
                    // starts the file with MultiFrame; each later stream is decoded and appended
                    // as a page.
                    if(multiFrameImage == null)
                    {
                        multiFrameImage = Image.FromStream(pageStream);
                        //save the first frame
                        ep.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                        multiFrameImage.Save(msMultiFrame, ImageCodecInfo.GetImageEncoders().First(i => i.MimeType == "image/tiff"), ep);
                    }
                    else
                    {
                        //save the other frames
                        ep.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                        multiFrameImage.SaveAdd(Image.FromStream(pageStream), ep);
                    }
                }

                //flush and close.
                ep.Param = new EncoderParameter[1];
                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush);
                // Flush completes the file before it is rewound and copied into the returned TIFF;
                // three single-page streams give a three-page result.
                multiFrameImage.SaveAdd(ep);

                msMultiFrame.Seek(0, SeekOrigin.Begin);

                return new TIFF(msMultiFrame);
            }
        }
        else return null;
    }
}
