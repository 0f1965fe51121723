/*
 * Supplies Dutch texts for the DevExpress tree list's menus, filters, find panel and customization
 * form. GetLocalizedString runs each id through one switch. A case that returns gives a fixed
 * Dutch phrase. A case ending in break, and any id not listed at all, both drop out of the switch
 * to the single base call at its end. The break cases therefore keep the base localizer's text,
 * and listing them changes nothing in the result.
 */
using DevExpress.XtraTreeList.Localization;

namespace _selraLio.Localizers {
    public class DutchTreeListLocalizer : TreeListLocalizer {
        public override string Language => "Nederlands";

        /// <summary>
        /// The switch has no default branch, so the final return below is the only path for ids
        /// that do not return from a case.
        /// </summary>
        public override string GetLocalizedString(TreeListStringId id) {
            switch (id) {
                case TreeListStringId.CheckBoxSelectorColumnCaption:
                    return "Selecteer";
                case TreeListStringId.CheckBoxSelectorInvertSelection:
                    return "Omgekeerde selectie";
                case TreeListStringId.FilterIsEmpty:
                    return "Filter is leeg";
                case TreeListStringId.FilterIsNotEmpty:
                    return "Filter Is Niet Leeg";
                case TreeListStringId.FilterContains:
                    return "Bevat";
                case TreeListStringId.FilterDoesNotContain:
                    return "Bevat Niet";
                case TreeListStringId.FilterEquals:
                    return "Is Gelijk Aan";
                case TreeListStringId.FilterDoesNotEqual:
                    return "Is Niet Gelijk Aan";
                case TreeListStringId.FilterIsBlank:
                    return "Is Leeg";
                case TreeListStringId.FilterIsNotBlank:
                    return "Is Niet Leeg";
                case TreeListStringId.FilterStartsWith:
                    return "Begint Met";
                case TreeListStringId.FilterEndsWith:
                    return "Eindigt Met";
                case TreeListStringId.MenuColumnSortAscending:
                    return "Sorteer oplopend";
                case TreeListStringId.MenuColumnSortDescending:
                    return "Sorteer aflopend";
                case TreeListStringId.MenuColumnClearSorting:
                    return "Wis sortering";
                case TreeListStringId.MenuColumnColumnCustomization:
                    // The column header menu and the footer menu share this phrase for opening the
                    // column chooser.
                    return "Kolom kiezer";
                case TreeListStringId.MenuColumnBestFit:
                    return "Beste breedte";
                case TreeListStringId.MenuColumnBestFitAllColumns:
                    return "Beste breedte (alle kolommen)";
                case TreeListStringId.MenuFooterColumnCustomization:
                    return "Kolom kiezer";
                case TreeListStringId.MenuFooterSum:
                    return "Som";
                case TreeListStringId.MenuFooterMin:
                    return "Min";
                case TreeListStringId.MenuFooterMax:
                    return "Max";
                case TreeListStringId.MenuFooterCount:
                    return "Aantal";
                case TreeListStringId.MenuFooterAverage:
                    return "Gemiddelde";
                case TreeListStringId.MenuFooterNone:
                    return "Geen";
                case TreeListStringId.FindControlFindButton:
                    return "Zoek";
                case TreeListStringId.FindControlClearButton:
                    return "Wissen";
                case TreeListStringId.FindControlOptionsButton:
                    // Break leaves the switch without a value, so the options button keeps the
                    // base localizer's text; the same holds for every other case below that ends
                    // in break.
                    break;
                case TreeListStringId.FindControlFindNullPrompt:
                    return "Voer de zoektekst in...";
                case TreeListStringId.ColumnFilterPopupRowCustom:
                    // The text is returned exactly as written, parentheses and dots included, and
                    // appears that way in the filter popup.
                    return "(custom...)";
                case TreeListStringId.FilterPanelCustomizeButton:
                    return "Pas filter aan";
                case TreeListStringId.CustomizationFormHint:
                    return "Sleep kolomen hierheen om layout aan te passen";
                case TreeListStringId.CustomizationFormText:
                    return "Wijzig Filter";
                case TreeListStringId.MenuFooterCountFormat:
                    // The footer count format string comes from the base localizer unchanged.
                    break;
                case TreeListStringId.CustomizationFormOkBtn:
                    return "Ok";
                case TreeListStringId.CustomizationFormCancelBtn:
                    return "Annuleer";
                case TreeListStringId.CustomizationFormApplyBtn:
                    return "Toepassen";
                case TreeListStringId.MenuFilterBuilder:
                    // The context menu item and the filter editor button further down show the
                    // same phrase.
                    return "Filter bouwer";
                case TreeListStringId.MenuHideAutoFilterRow:
                    return "Verberg autofilter rij";
                case TreeListStringId.MenuShowAutoFilterRow:
                    return "Toon autofilter rij";
                case TreeListStringId.FilterEditorShowFilterBuilder:
                    return "Filter bouwer";
                case TreeListStringId.FilterEditorClearFilter:
                    return "Verwijder filter";
                case TreeListStringId.FilterEditorApplyFilter:
                    // Applying the filter, the customization caption and the two tab captions that
                    // follow all keep their base texts.
                    break;
                case TreeListStringId.CustomizationCaption:
                    break;
                case TreeListStringId.CustomizationAvailableColumnTabCaption:
                    break;
                case TreeListStringId.CustomizationTreeViewBandTabCaption:
                    break;
                case TreeListStringId.CustomizationFormSearchBoxEditValue:
                    return "Zoekveld verbergen";
                case TreeListStringId.CustomizationFormSearchBoxEditNullValuePrompt:
                    return "Zoekveld weergeven";
                case TreeListStringId.FilterPanelShowCustomizeButtonToolTipText:
                    return "Zoek";
                case TreeListStringId.FilterPanelHideCustomizeButtonToolTipText:
                    return "Wissen";
                // The four filter group operators keep their base texts, and so does the
                // whole-word find option after them.
                case TreeListStringId.FilterEditorFilterGroupAnd:
                    break;
                case TreeListStringId.FilterEditorFilterGroupOr:
                    break;
                case TreeListStringId.FilterEditorFilterGroupNotAnd:
                    break;
                case TreeListStringId.FilterEditorFilterGroupNotOr:
                    break;
                case TreeListStringId.FindControlOptionMatchWholeWord:
                    break;
                case TreeListStringId.MenuColumnClearAllSorting:
                    // Clearing all sorts gets its own phrase, distinct from clearing the sort of a
                    // single column above.
                    return "Wis alle sorteringen";
            }
            // Every break case and every id without a case ends here, and the base localizer
            // decides the text for all of them.
            return base.GetLocalizedString(id);
        }
    }
}
