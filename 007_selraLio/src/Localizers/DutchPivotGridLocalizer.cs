/*
 * Supplies Dutch captions for a DevExpress pivot grid by subclassing its localizer.
 * GetLocalizedString maps a fixed set of string identifiers, covering the field list, data area,
 * popup menu and summary filter, to Dutch text. Every identifier not listed falls through to the
 * base localizer, so partial coverage never yields an empty caption.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraPivotGrid.Localization;

namespace _selraLio.Localizers;


public class DutchPivotGridLocalizer : PivotGridLocalizer
{
    /// <summary>
    /// Display name the localizer reports for its language, separate from the translated strings
    /// themselves.
    /// </summary>
    public override string Language => "Nederlands";

    #region Origine base

    public override string GetLocalizedString(PivotGridStringId id)
    {
        switch (id)
        {
            case PivotGridStringId.CustomizationFormCaption:
                return "Veldenlijst";
            case PivotGridStringId.DataFieldCaption:
                return "Data";
            case PivotGridStringId.DataHeadersCustomization:
                return "Drop data items hier";
            case PivotGridStringId.Total: return "Totaal";
            case PivotGridStringId.PopupMenuRefreshData: return "Ververs";
            case PivotGridStringId.PopupMenuShowFieldList: return "Toon veldenlijst";
            case PivotGridStringId.PopupMenuShowPrefilter: return "Toon filter";
            // The {0} placeholder is a format slot filled by the caller, so translations must keep
            // it or formatting breaks.
            case PivotGridStringId.PopupMenuSortFieldByColumn: return "Sorteer {0}";
            case PivotGridStringId.SummaryFilterApplyToSpecificLevel: return "Voer uit tot niveau";
            case PivotGridStringId.SummaryFilterClearButton: return "Wis";
            case PivotGridStringId.SummaryFilterColumnField:
                return "Kolom veld:";
            case PivotGridStringId.SummaryFilterLabelValues:
                return "Waarden";
            case PivotGridStringId.SummaryFilterLegendHidden:
                return "Verborgen";
            case PivotGridStringId.SummaryFilterLegendVisible:
                return "Zichtbaar";
            case PivotGridStringId.SummaryFilterMaxValueCount:
                return "Maximaal";
            case PivotGridStringId.SummaryFilterRangeFrom:
                return "Toon waardes van";
            case PivotGridStringId.SummaryFilterRangeTo:
                return "Tot";
            case PivotGridStringId.SummaryFilterRowField:
                return "Rij veld:";
            // Untranslated identifiers return the base localizer's own text for the same id.
            default: return base.GetLocalizedString(id);
        }
    }

    #endregion Origine base
}
