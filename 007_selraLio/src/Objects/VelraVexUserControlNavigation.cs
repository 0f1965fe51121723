/*
 * Defines ribbon bar buttons for grid tools. Each is a BarButtonItem that loads a 16x16 small
 * image and a 32x32 large image from the DevExpress image cache in its constructor.
 * ColumnChooserItem, BestFitAllColumnsItem, FilterBuilderItem, SearchBoxItem and ExportToPDFItem
 * all follow this same pattern, differing only in the image paths they request. None of them adds
 * click handling here.
 */
using _selraLio;
using DevExpress.Images;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using _selraLio.Enums;
using _selraLio.General;

namespace _selraLio.Objects
{
    public class ColumnChooserItem : BarButtonItem
    {
        public ColumnChooserItem()
        {
            // Images are looked up by resource path in the shared DevExpress image cache; Image
            // serves small buttons and LargeImage serves large ribbon items.
            ImageOptions.Image = ImageResourceCache.Default.GetImage("images/alignment/contentarrangeinrows_16x16.png");
            ImageOptions.LargeImage = ImageResourceCache.Default.GetImage("images/alignment/contentarrangeinrows_32x32.png");
        }
        /// <summary>
        /// The override is sealed and only returns the base options, so no subclass can override
        /// ImageOptions again; the constructor's calls always reach the base object.
        /// </summary>
        public sealed override BarItemImageOptions ImageOptions => base.ImageOptions;
    }

    public class BestFitAllColumnsItem : BarButtonItem
    {
        /// <summary>
        /// This override only returns base.ImageOptions, but unlike ColumnChooserItem it stays
        /// overridable. A subclass could therefore change what the constructor's virtual calls
        /// reach before the subclass itself is initialised.
        /// </summary>
        public override BarItemImageOptions ImageOptions => base.ImageOptions;

        public BestFitAllColumnsItem()
        {
            ImageOptions.Image = ImageResourceCache.Default.GetImage("images/grid/bestfit_16x16.png");
            ImageOptions.LargeImage = ImageResourceCache.Default.GetImage("images/grid/bestfit_32x32.png");
        }
    }

    public class FilterBuilderItem : BarButtonItem
    {
        public override BarItemImageOptions ImageOptions => base.ImageOptions;

        public FilterBuilderItem()
        {
            ImageOptions.Image = ImageResourceCache.Default.GetImage("images/filter/filter_16x16.png");
            ImageOptions.LargeImage = ImageResourceCache.Default.GetImage("images/filter/filter_32x32.png");
        }
    }

    public class SearchBoxItem : BarButtonItem
    {
        public override BarItemImageOptions ImageOptions => base.ImageOptions;

        public SearchBoxItem()
        {
            ImageOptions.Image = ImageResourceCache.Default.GetImage("images/find/find_16x16.png");
            ImageOptions.LargeImage = ImageResourceCache.Default.GetImage("images/find/find_32x32.png");
        }
    }

    public class ExportToPDFItem : BarButtonItem
    {
        public override BarItemImageOptions ImageOptions => base.ImageOptions;

        public ExportToPDFItem()
        {
            ImageOptions.Image = ImageResourceCache.Default.GetImage("images/find/find_16x16.png");
            ImageOptions.LargeImage = ImageResourceCache.Default.GetImage("images/find/find_32x32.png");
        }
    }

}
