/*
 * Supplies Dutch text for the DevExpress grid's user interface by overriding GridLocalizer.
 * GetLocalizedString maps each GridStringId to one of two results: a fixed Dutch string, or
 * whatever the base GridLocalizer returns. Ids reach the base text either through a case that only
 * breaks or through the default branch. The Language property reports a fixed language name and
 * has no effect on the lookup. The class holds no fields, so one instance can answer any number of
 * lookups in any order.
 */
namespace _selraLio.Localizers {
    using DevExpress.XtraGrid.Localization;

    /// <summary>
    /// Overrides only Language and GetLocalizedString. Every other behaviour, including the
    /// fallback text returned when the switch breaks, comes from GridLocalizer.
    /// </summary>
    public class DutchGridLocalizer : GridLocalizer {
        /// <summary>
        /// Expression-bodied override that returns a constant name. It does not influence which
        /// strings GetLocalizedString returns; that is decided solely by the switch below.
        /// </summary>
        public override string Language => "Nederlands";

        /// <summary>
        /// Returns the display text for one grid element id, with three possible outcomes. A case
        /// that returns yields its literal Dutch text. A case that ends in break leaves the switch
        /// and reaches the base call at the end of the method. An id with no case goes through
        /// default to the same base call. For example, GridStringId.FilterAll yields "(Alles)",
        /// while GridStringId.CancelButton breaks and yields the base text.
        /// </summary>
        public override string GetLocalizedString(
            GridStringId id) {
            // Cases are neither grouped nor sorted by area. When adding a translation, change the
            // existing case for that id, because C# rejects a second case label with the same
            // constant in one switch.
            switch(id) {
                // A case with only break behaves exactly like the default branch, so the base
                // localizer's text is used for this id. To translate it, replace break with a
                // return of the Dutch string.
                case GridStringId.CancelButton: break;
                case GridStringId.ColumnsCustomization: break;
                // A returned literal bypasses the base localizer entirely. The string is handed
                // back verbatim, including any parentheses, colons and spacing it contains.
                case GridStringId.CustomizationCaption: return "Kolom kiezer";
                case GridStringId.CustomizationColumns: break;
                case GridStringId.CustomizationBands: break;
                case GridStringId.CustomizationFormCaption: return "Wijzig Filter";
                case GridStringId.FilterAll: return "(Alles)";
                case GridStringId.FilterCustom: return "(Aangepast)";
                case GridStringId.FilterEmpty: return "(Leeg)";
                case GridStringId.FilterNotEmpty: return "(Niet leeg)";
                case GridStringId.CustomFilterDialogCaption: return "Aangepast Filter";
                // The trailing colon is part of the returned literal; this method adds no
                // punctuation of its own.
                case GridStringId.CustomFilterDialogName: return "Laat alleen rijen zien waarbij:";
                case GridStringId.CustomFilterDialogRadioAnd: return "En";
                case GridStringId.CustomFilterDialogRadioOr: return "Of";
                case GridStringId.CustomFilterDialogOkButton: return "Akkoord";
                case GridStringId.CustomFilterDialogClearFilterButton: return "Wissen";
                case GridStringId.CustomFilterDialogHint: return "Kolom";
                case GridStringId.CustomFilterDialogCancelButton: return "Annuleer";
                case GridStringId.CustomFilterDialogValueEmpty: return "(Geef een waarde)";
                case GridStringId.CustomFilterDialogOperatorEmpty: return "(Selecteer een operator)";
                // The \r\n escape inserts a carriage-return line-feed pair, so the text comes back
                // as two lines. The quoted '_' and '%' characters are literal text naming the
                // single-character and multi-character wildcards.
                case GridStringId.CustomFilterFormMemoCondition: return "Gebruik het teken '_' om elk teken goed te keuren \r\nOf het teken '%' voor meerdere tekens";
                case GridStringId.ConditionNone: break;
                case GridStringId.ConditionBetween: break;
                case GridStringId.ConditionNotBetween: break;
                case GridStringId.ConditionLess: break;
                case GridStringId.ConditionLessOrEqual: break;
                case GridStringId.ConditionGreaterOrEqual: break;
                case GridStringId.ConditionGreater: break;
                case GridStringId.ConditionNotEqual: break;
                case GridStringId.ConditionEqual: break;
                case GridStringId.ConditionDoesNotContain: break;
                case GridStringId.ConditionContains: break;
                case GridStringId.ConditionNotEndsWith: break;
                case GridStringId.ConditionEndsWith: return "Sorteer oplopend";
                case GridStringId.ConditionNotStartsWith: return "Sorteer aflopend";
                case GridStringId.MenuColumnShowColumn: return "Laat kolom zien";
                case GridStringId.MenuColumnHideColumn: return "Verberg kolom";
                case GridStringId.MenuColumnGroup: return "Groepeer op deze kolom";
                case GridStringId.MenuColumnUngroup: return "Niet meer groeperen";
                case GridStringId.MenuColumnColumnCustomization: return "Kolom kiezer";
                case GridStringId.MenuColumnBestFit: break;
                case GridStringId.MenuColumnBestFitAllColumns: return "Beste breedte";
                case GridStringId.MenuColumnFilterEditor: return "Filter bouwer";
                case GridStringId.MenuColumnClearFilter: return "Verwijder filter";
                case GridStringId.MenuColumnBestFitColumnOnly: return "Beste breedte (alle kolommen)";
                case GridStringId.MenuColumnClearSorting: return "Herstart groeptotaal sortering";
                // This is a composite format string, not plain text, and its placeholders are
                // indexed with {1} placed before {0}. If it is formatted with arguments A, B and
                // C, it reads B 'A' - C. Any edit must keep the indexes below the number of
                // arguments the caller supplies, because composite formatting throws
                // FormatException for an index with no matching argument.
                case GridStringId.MenuFooterSumFormat: return "{1} '{0}' - {2}";
                case GridStringId.MenuFooterSum: return "Som van";
                case GridStringId.MenuFooterMin: return "Min van";
                case GridStringId.MenuFooterMax: return "Max van";
                case GridStringId.MenuFooterCount: return "Aantal";
                case GridStringId.MenuFooterAverage: return "Gemiddelde van";
                // MenuFooterNone breaks, so among the footer summary entries only this one keeps
                // the base text. The sum format, sum, min, max, count and average entries all
                // return literals.
                case GridStringId.MenuFooterNone: break;
                case GridStringId.MenuGroupClearSorting: return "Sorteer op groeptotaal";
                // Every id from here through CheckBoxNo breaks and falls back to base text. This
                // covers the find messages, the status count, the new card caption, the mask,
                // error and print titles, and the check box labels.
                case GridStringId.FindIfClauseMessage: break;
                case GridStringId.FindNoMoreMessage: break;
                case GridStringId.FindNotFoundMessage: break;
                case GridStringId.StatusGridCount: break;
                case GridStringId.CardViewNewCard: break;
                case GridStringId.InvalidMaskFormatMessage: break;
                case GridStringId.ErrorWindowTitle: break;
                case GridStringId.PrintDesignerTitle: break;
                case GridStringId.TabHeadersPageSetup: break;
                case GridStringId.TabLinesPage: break;
                case GridStringId.CheckBoxYes: break;
                case GridStringId.CheckBoxNo: break;
                // Each group panel menu id from MenuGroupExpand through MenuGroupHideGroupBox
                // returns a literal.
                case GridStringId.MenuGroupExpand: return "Alles uitklappen";
                case GridStringId.MenuGroupCollapse: return "Alles inklappen";
                case GridStringId.MenuUngroup: return "Groeperen opheffen";
                case GridStringId.MenuGroupShowGroupBox: return "Laat groepeerpaneel zien";
                case GridStringId.MenuGroupHideGroupBox: return "Verberg groepeerpaneel";
                // The filter caption ids from FilterBetweenCaption through FilterContainsCaption
                // all break and keep base text.
                case GridStringId.FilterBetweenCaption: break;
                case GridStringId.FilterNotBetweenCaption: break;
                case GridStringId.FilterLessThanCaption: break;
                case GridStringId.ConditionLessOrEqualCaption: break;
                case GridStringId.FilterGreaterThanOrEqualCaption: break;
                case GridStringId.ConditionGreaterCaption: break;
                case GridStringId.FilterNotEqualCaption: break;
                case GridStringId.FilterEqualCaption: break;
                case GridStringId.FilterDoesNotContainCaption: break;
                case GridStringId.FilterContainsCaption: break;
                case GridStringId.FilterNotEndsWith: return "Sleep een kolomkop hier om die kolom te groeperen";
                case GridStringId.FilterEndsWith: break;
                case GridStringId.FilterNotStartsWith: break;
                case GridStringId.FilterStartsWith: return "Wis sortering";
                case GridStringId.FilterIsBlank: return "Wis alle sortering";
                case GridStringId.FilterIsNotBlank: return "Filter bouwer";
                case GridStringId.ScrollHintText: return "Verberg autofilter rij";
                case GridStringId.CardViewScrollHintText: return "Toon autofilter rij";
                // Each id returns its own string, independent of its neighbours, and several ids
                // may share one text. MenuColumnFilterEditor, FilterIsNotBlank and
                // MenuColumnFilter all return "Filter bouwer".
                case GridStringId.MenuColumnCloseFind: return "Zoekveld verbergen";
                case GridStringId.MenuColumnOpenFind: return "Zoekveld weergeven";
                case GridStringId.OkButton: return "Ok";
                case GridStringId.GridControlNoDataText: return "Annuleer";
                case GridStringId.ApplyButton: return "Toepassen";
                case GridStringId.MenuColumnFilter: return "Filter bouwer";
                case GridStringId.EmptyGroupText: return "Sleep kolomen hierheen om layout aan te passen";
                // Every date filter operator and period id from here through
                // FilterPeriodCurrentYear breaks. Relative date filters therefore show base text.
                case GridStringId.FilterOperatorYesterday: break;
                case GridStringId.FilterOperatorToday: break;
                case GridStringId.FilterOperatorTomorrow: break;
                case GridStringId.FilterOperatorLast7Days: break;
                case GridStringId.FilterOperatorLastWeek: break;
                case GridStringId.FilterOperatorLast14Days: break;
                case GridStringId.FilterOperatorLastMonth: break;
                case GridStringId.FilterOperatorLast30Days: break;
                case GridStringId.FilterOperatorThisMonth: break;
                case GridStringId.FilterOperatorLastYear: break;
                case GridStringId.FilterOperatorLast12Months: break;
                case GridStringId.FilterOperatorThisYear: break;
                case GridStringId.FilterPeriodAllDatesInPeriod: break;
                case GridStringId.FilterPeriodYearPeriod: break;
                case GridStringId.FilterPeriodQuarterPeriod: break;
                case GridStringId.FilterPeriodMonthPeriod: break;
                case GridStringId.FilterPeriodWeekPeriod: break;
                case GridStringId.FilterPeriodDayPeriod: break;
                case GridStringId.FilterPeriodHourPeriod: break;
                case GridStringId.FilterPeriodMinutePeriod: break;
                case GridStringId.FilterPeriodLast: break;
                case GridStringId.FilterPeriodLastDay: break;
                case GridStringId.FilterPeriodLastHour: break;
                case GridStringId.FilterPeriodLastMinute: break;
                case GridStringId.FilterPeriodLastMonth: break;
                case GridStringId.FilterPeriodLastQuarter: break;
                case GridStringId.FilterPeriodLastWeek: break;
                case GridStringId.FilterPeriodLastYear: break;
                case GridStringId.FilterPeriodNext: break;
                case GridStringId.FilterPeriodNextDay: break;
                case GridStringId.FilterPeriodNextHour: break;
                case GridStringId.FilterPeriodNextMinute: break;
                case GridStringId.FilterPeriodNextMonth: break;
                case GridStringId.FilterPeriodNextQuarter: break;
                case GridStringId.FilterPeriodNextWeek: break;
                case GridStringId.FilterPeriodNextYear: break;
                case GridStringId.FilterPeriodCurrent: break;
                case GridStringId.FilterPeriodCurrentDay: break;
                case GridStringId.FilterPeriodCurrentHour: break;
                case GridStringId.FilterPeriodCurrentMinute: break;
                case GridStringId.FilterPeriodCurrentMonth: break;
                case GridStringId.FilterPeriodCurrentQuarter: break;
                case GridStringId.FilterPeriodCurrentWeek: break;
                case GridStringId.FilterPeriodCurrentYear: break;
                // The comparison, element value, unary operator, clause, group, filter editor,
                // summary statement and filter builder ids down to SearchControlClearButtonCaption
                // likewise break and use base text.
                case GridStringId.FilterEquals: break;
                case GridStringId.FilterDoesNotEqual: break;
                case GridStringId.FilterIsAnyOf: break;
                case GridStringId.FilterIsNoneOf: break;
                case GridStringId.FilterBeginsWith: break;
                case GridStringId.FilterDoesNotBeginWith: break;
                case GridStringId.FilterEndsWith2: break;
                case GridStringId.FilterDoesNotEndWith: break;
                case GridStringId.FilterLike: break;
                case GridStringId.FilterNotLike: break;
                case GridStringId.FilterElementValueBetweenAnd: break;
                case GridStringId.FilterElementValueAnd: break;
                case GridStringId.FilterElementValueAndMissed: break;
                case GridStringId.FilterElementValueBetweenMissed: break;
                case GridStringId.FilterElementValueAndBetweenMissed: break;
                case GridStringId.FilterUnaryOperatorIsHoliday: break;
                case GridStringId.FilterUnaryOperatorIsNotHoliday: break;
                case GridStringId.FilterUnaryOperatorIsWeekend: break;
                case GridStringId.FilterUnaryOperatorIsWorkDay: break;
                case GridStringId.FilterClauseOperatorAnd: break;
                case GridStringId.FilterClauseOperatorOr: break;
                case GridStringId.FilterGroupAnd: break;
                case GridStringId.FilterGroupAndNot: break;
                case GridStringId.FilterGroupOr: break;
                case GridStringId.FilterGroupOrNot: break;
                case GridStringId.FilterEditorViewModeVisual: break;
                case GridStringId.FilterEditorViewModeText: break;
                case GridStringId.FilterEditorCriteriaRequiredError: break;
                case GridStringId.FilterEditorCaption: break;
                case GridStringId.FilterEditorApplyCaption: break;
                case GridStringId.FilterEditorOkCaption: break;
                case GridStringId.FilterEditorCancelCaption: break;
                case GridStringId.FilterStatementSummaryNoneGrammatical: break;
                case GridStringId.FilterStatementSummaryAllGrammatical: break;
                case GridStringId.FilterStatementSummaryCompactItemPreamble: break;
                case GridStringId.FilterStatementSummaryCompactItemDelimiter: break;
                case GridStringId.FilterStatementSummaryCompactNoneItem: break;
                case GridStringId.FilterStatementSummaryIndentedPreamble: break;
                case GridStringId.FilterStatementSummaryIndentedItem: break;
                case GridStringId.FilterStatementSummaryNoneOnIndentedItem: break;
                case GridStringId.FilterStatementSummaryAllOnIndentedItem: break;
                case GridStringId.FilterStatementSummaryIndentedItemPreamble: break;
                case GridStringId.FilterStatementSummaryTextFormatAllItems: break;
                case GridStringId.FilterStatementSummaryTextFormatNotSomeItems: break;
                case GridStringId.FilterStatementSummaryTextFormatAnyItems: break;
                case GridStringId.FilterStatementSummaryTextFormatNotAnyItems: break;
                case GridStringId.FilterStatementSummaryTextFormatNoneItems: break;
                case GridStringId.FilterBuilderSinglePreambleText: break;
                case GridStringId.FilterBuilderResultPreambleText: break;
                case GridStringId.FilterBuilderEmptyFilterText: break;
                case GridStringId.FilterBuilderAddNewButtonCaption: break;
                case GridStringId.SearchControlFindButtonCaption: break;
                case GridStringId.SearchControlClearButtonCaption: break;
                // Only these two search control texts are translated; the find and clear button
                // captions just above them break.
                case GridStringId.SearchControlSearchingText: return "Zoek";
                case GridStringId.SearchControlClearSearch: return "Wissen";
                // The remaining date operators and the search control error messages break. The
                // one exception is SearchControlLongSearchTextError, which returns a literal.
                case GridStringId.FilterOperatorLast365Days: break;
                case GridStringId.FilterOperatorNext30Days: break;
                case GridStringId.FilterOperatorNext365Days: break;
                case GridStringId.FilterOperatorNext7Days: break;
                case GridStringId.FilterOperatorNextWeek: break;
                case GridStringId.FilterOperatorOlder: break;
                case GridStringId.FilterOperatorThisWeek: break;
                case GridStringId.SearchControlErrorFormat: break;
                case GridStringId.SearchControlBadSyntaxError: break;
                case GridStringId.SearchControlBadFormatError: break;
                case GridStringId.SearchControlLongWordError: break;
                case GridStringId.SearchControlMispositionedOperatorError: break;
                case GridStringId.SearchControlMispositionedOrError: break;
                case GridStringId.SearchControlTooManyItemsError: break;
                case GridStringId.SearchControlLongSearchTextError: return "Voer tekst in om te zoeken...";
                case GridStringId.SearchControlShortSearchTextError: break;
                // Catches every GridStringId not named in a case and returns the base text
                // directly.
                default:
                    return base.GetLocalizedString(id);
            }

            // Reached only by cases that end in break. Returning the base text here gives those
            // ids the same result as default.
            return base.GetLocalizedString(id);
        }
    }
}
