/*
 * Pivot grid control that makes a Dutch localizer the active, process-wide pivot grid localizer
 * whenever an instance is constructed.
 */
namespace _selraLio
{
    using _selraLio.Localizers;
    using DevExpress.XtraPivotGrid;
    using DevExpress.XtraPivotGrid.Localization;
    using System.Windows.Forms;

    public class PivotGrid : PivotGridControl
    {
        public PivotGrid() : base()
        {
            PivotGridLocalizer.Active = (DevExpress.Utils.Localization.XtraLocalizer<PivotGridStringId>)new DutchPivotGridLocalizer();
        }
    }
}
