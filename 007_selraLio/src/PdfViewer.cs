/*
 * Subclasses the DevExpress PDF viewer. On construction it installs Dutch and custom localizers,
 * replaces the preview's private text font with the session's display font, and recolors the print
 * preview background. The font change reaches non-public members through reflection, so it depends
 * on the child control, property and field names used here. CreateTiffWithResolution adds a TIFF
 * export whose width is derived from a size in points.
 */
namespace _selraLio
{
    using _elmeVik;
    using _selraLio.Localizers;
    using _selraLio.Objects;
    using DevExpress.DocumentView;
    using DevExpress.DocumentView.Controls;
    using DevExpress.LookAndFeel;
    using DevExpress.Office.Utils;
    using DevExpress.Skins;
    using DevExpress.Utils;
    using DevExpress.XtraPdfViewer.Localization;
    using DevExpress.XtraPrinting.Localization;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    public class PdfViewer : DevExpress.XtraPdfViewer.PdfViewer
    {
        public PdfViewer() : base()
        {
            Logger.Trace("PdfViewer : Constructor");
            // Localizer Active properties are static, so this affects every viewer and preview in
            // the process, not just this instance.
            XtraPdfViewerLocalizer.Active = (XtraPdfViewerLocalizer)new DutchPdfViewerLocalizer();
            PreviewLocalizer.Active = (PreviewLocalizer)new ComCustomPreviewLocalizer();

            Logger.Trace("PdfViewer : Constructor : Localizer");
            DevExpress.DocumentView.Controls.DocumentViewerBase documentView = this.Controls["PrintControl"] as DevExpress.DocumentView.Controls.DocumentViewerBase;
            PropertyInfo controlInfoField = documentView.GetType().GetProperty("ControlInfo", BindingFlags.NonPublic | BindingFlags.Instance);
            PrintControlInfo controlinfo = (PrintControlInfo)controlInfoField.GetValue(documentView);
            FieldInfo info = controlinfo.GetType().GetField("textFont", BindingFlags.NonPublic | BindingFlags.Instance);
            // If the PrintControl child, the ControlInfo property or the textFont field is not
            // found, a null is used above and the constructor throws NullReferenceException.
            info.SetValue(controlinfo, new Font(new FontFamily(_selraLio.General.VelraVexSession.Instance.DisplayFontName), _selraLio.General.VelraVexSession.Instance.DisplayFontSize));

            Logger.Trace("PdfViewer : Constructor : Skinning");

            SkinElement skinBandInfo = SkinManager.GetSkinElement(SkinProductId.Printing, UserLookAndFeel.Default, "PreviewBackground");
            if (skinBandInfo != null)
            {
                skinBandInfo.Color.BackColor = Utilities.Utility.GetColor("#E2E2E2");
                skinBandInfo.Color.BackColor2 = Utilities.Utility.GetColor("#E2E2E2");
            }

            // Forces controls that use the default look and feel to pick up the changed skin
            // colors.
            LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
            Logger.Trace("PdfViewer : Constructor : finished");
        }

        public void CreateTiffWithResolution(Stream exportStream, int resolution)
        {
            // At 300 dpi, 792 points becomes 792 / 72 * 300 = 3300 pixels, which is passed to
            // CreateTiff as the width.
            int widthPixel = Units.PointsToPixels(792, resolution);
            CreateTiff(exportStream, widthPixel);
        }
    }
}
