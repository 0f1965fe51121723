/*
 * Supplies Dutch text to the DevExpress PDF viewer by overriding two localizer members: the
 * language name and the lookup from string id to text. GetLocalizedString is a single switch over
 * XtraPdfViewerStringId. A few ids return fixed Dutch captions, eight return statements give the
 * same literal "onzichtbaar", and every other id ends in base.GetLocalizedString(id). That last
 * group includes ids listed in cases that only break and ids reached through default. The class
 * has no fields, so each lookup depends only on the id passed in and on what the base class
 * returns for it.
 */
namespace _selraLio.Localizers
{
    /// <summary>
    /// Deriving from the library's PDF viewer localizer means only the two overridden members
    /// change. How and when strings are requested stays with the base class. Being internal, the
    /// class can only be created from code in this assembly.
    /// </summary>
    internal class DutchPdfViewerLocalizer : DevExpress.XtraPdfViewer.Localization.XtraPdfViewerLocalizer
    {
        /// <summary>
        /// Returns a fixed literal name for this localizer. It does not depend on the current
        /// culture or on any string id.
        /// </summary>
        public override string Language { get { return "Nederlands"; } }
        /// <summary>
        /// Each path ends in either a literal return or base.GetLocalizedString(id). The method
        /// itself never throws for an id it does not list. For example, BarButtonNamePrint yields
        /// "Afdrukken..." and BarButtonNameFind yields "Zoeken". BarButtonNameFirstPage breaks, so
        /// it yields whatever the base class gives for it.
        /// </summary>
        public override string GetLocalizedString(DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId id)
        {
            // Each enum value may appear only once as a case label in this switch. To translate an
            // id that already sits in a break group, move it out of that group into its own case
            // with a return. Adding a second label for the same id will not compile.
            switch (id)
            {
                // These three labels only break, so control goes to the base lookup after the
                // switch. That gives the same result as default. Listing them changes nothing at
                // run time.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameCloseFind:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameFirstPage:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameLastPage:
                    break;
                // The trailing ellipsis is part of the returned string, so it appears in the
                // caption exactly as written here.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNamePrint:
                    return "Afdrukken...";
                // Only the Find button gets a Dutch caption at this point. The close-find button
                // above falls through to the base text, so the two search buttons can read in
                // different languages.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameFind:
                    return "Zoeken";
                // This long run covers toolbar captions, search options, zoom tooltips and status
                // bar items, and every label shares the single break at its end. A return inserted
                // after one label here would apply to that label and to every label stacked above
                // it in the run, not to that label alone.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionHighlightAllOccurrences:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionMatchCase:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionPageNumber:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionPageRange:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionSearch:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionSearchFindButton:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionSearchResultsNextButton:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionSearchResultsPrevButton:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionSinglePageContinuous:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionTwoPageContinuous:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionTwoPageView:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionUseFitPageToSize:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemCaptionWholeWords:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarEditItemToolTipZoomFactor:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarFooterItemPageCount:
                // The accessible names in this stretch belong to the same section as the captions
                // above. They also fall to the base text, so screen readers get the library's own
                // wording for these groups and docks.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNameDocumentManagement:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNameNavigation:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNamePageDimension:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNamePageZoom:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNamePageLayout:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNameRotation:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNameSearch:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNameSearchOptions:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarDockControlAccessibleNameBottom:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarDockControlAccessibleNameInfo:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarDockControlAccessibleNameTop:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarFooterItemAccessibleNameFindProgress:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarFooterItemAccessibleNameLoadProgress:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarFooterItemAccessibleNamePageCount:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarFooterItemAccessibleNameRenderProgress:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ColumnAccessibleNameSearchResults:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ColumnAccessibleNameThumbnails:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.NavigationPaneAccessibleNameSearchResults:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.NavigationPaneAccessibleNameThumbnails:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TableAccessibleNameSearchResults:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TableAccessibleNameThumbnails:
                // The zoom limit, search progress and page-count items end this section. Any of
                // them can be translated by moving its label out of the section and giving it its
                // own case with a return.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarStaticItemCaptionMaximumZoom:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarStaticItemCaptionMinimumZoom:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarStaticItemCaptionSearchProgress:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarStaticItemToolTipPageCountOf:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarStaticItemWidthCaptionPageCountOf:
                    break;
                // The two rotation buttons get separate Dutch captions, so clockwise and
                // counterclockwise stay distinct on the toolbar.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameRotateClockwise:
                    return "Roteer met klok mee";
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameRotateCounterClockwise:
                    return "Roteer tegen de klok in";
                // The literal "onzichtbaar" is returned for several unrelated ids: more options,
                // the markup toolbar toggle, include comments, scroll mode, the page view sub
                // item, the highlight-mode accessible name and four scroll tooltips. There is no
                // shared constant, so changing that wording means editing each return separately.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameMoreOptions:
                    return "onzichtbaar";
                // The enum member names are written exactly as the library declares them and must
                // be kept as they stand, or the case will not compile. This single-label case
                // still only breaks, so it gets the base text.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameToggleNagivationPane:
                    break;
                // The markup toolbar toggle shares the "onzichtbaar" literal, while the properties
                // bar toggle in the next case keeps the base caption.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameToggleMarkupToolbar:
                    return "onzichtbaar";
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameToggleProperitesBar:
                    break;
                // Include comments returns the shared literal, whereas show markup, directly after
                // it, breaks to the base lookup. Neighbouring cases here do not follow one rule.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonItemCaptionIncludeComments:
                    return "onzichtbaar";
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonItemCaptionShowMarkup:
                    break;
                // Scroll mode and, two cases further down, the page view sub item return the same
                // literal. The document properties sub item between them keeps the base text.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonItemCaptionScrollMode:
                    return "onzichtbaar";
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.SubItemCaptionDocumentProperties:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.SubItemCaptionPageView:
                    return "onzichtbaar";
                // Only select all gets a Dutch caption. Deselect all, in the next case, breaks and
                // returns the base text.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameSelectAll:
                    return "Selecteer alles";
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonNameDeselectAll:
                    break;
                // This id names a group of buttons, not one button, and it returns "Kopieer". As
                // an accessible name, the text is exposed through accessibility rather than drawn
                // as a visible caption.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarButtonGroupAccessibleNameEditting:
                    return "Kopieer";
                // The highlight-mode caption keeps the base text, while its accessible name in the
                // next case returns the shared literal. The visible caption and the accessible
                // name of that item therefore differ.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarCheckItemCaptionHighlightMode:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarCheckItemAccessibleNameHighlightMode:
                    return "onzichtbaar";
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarCheckItemDefaultHint:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.BarDockControlNotAssigned:
                    break;
                // The toggle tooltips, dialog captions and the OK button each have their own
                // single-label case that only breaks. Each can be given a return independently
                // without touching any other label.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DefaultToggleTBToolTipClose:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DefaultToggleTBToolTipOpen:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogCaptionInformation:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogCaptionPassword:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogCaptionEditPassword:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogCaptionError:
                    break;
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogButtonOk:
                    break;
                // Delete is the only dialog button with a Dutch caption. Cancel and Close, in the
                // group that follows, keep the base text.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogButtonDelete:
                    return "Verwijder";
                // This is the largest fall-through group: dialog messages, file info fields,
                // password prompts, permissions, page sizes, message box buttons, print warnings,
                // tooltips and accent buttons. Some of these ids have names ending in Format.
                // Before giving one of them its own return, compare it with the base text, because
                // the string returned here replaces that text entirely.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogNonexistentPageNumber:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogButtonCancel:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogButtonClose:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionFileName:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionFileSize:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionLocation:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionPageSize:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionPageSizeInches:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionPageSizePixels:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionProduced:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionTitle:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFieldCaptionVersion:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogFilter:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogInvalidPasswordMessage:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogLoadDocumentError:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogLoadDocumentProgress:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogLoadPasswordPrompt:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogSavePasswordPrompt:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogLoadPassworPromptLabel:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogSavePassworPromptLabel:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogTemporaryFileMessage:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DialogUnauthorizedAccess:
                // From here on the labels cover cursor and document-info texts. They still belong
                // to the same section as the dialog labels above and share the single break at its
                // end.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.CursorToolTipScheme:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionChangingDocument:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionContentCopyingExtraction:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionContentExtractionAccessibility:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionDocumentAssembly:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionDocumentPrinting:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionFillingInFormFields:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionModifyingContents:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionModifyingTextAnnotations:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionsCaption:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionsAllowed:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentInfoPermissionsNotAllowed:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentPageSizeMillimetres:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.DocumentPageSizeUnits:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.EditablePlaceHolderToolTip:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.EditablePlaceHolderToolTipWithPage:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.LoadingProgressPanelCaption:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.LoadingProgressPanelDescription:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.MessageBoxButtonCancel:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.MessageBoxButtonNo:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.MessageBoxButtonOK:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.MessageBoxButtonYes:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.MostSuitablePrintingMethod:
                // The page size names are listed one per label but get no text of their own. They
                // all receive whatever the base class returns.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeCapitalA:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeCapitalB:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeCapitalC:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeCapitalD:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeCapitalE:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeExecutive:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeLedger:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeLegal:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeLetter:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeLetterSmall:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeTabloid:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PropertyName:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PropertyNameStatus:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PropertyValueStatus:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.SubItemCaptionPdXPrintMethod:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.WarningBoxCaption:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.WarningBoxMessageFormat:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.WarningBoxPrintMethodSelectionMessageFormat:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.WarningBoxPrintMethodSelectionQuestionFormat:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.WarningBoxPrintingTruetypeFontsWarning:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollUpSingleContinious:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollDownSingleContinious:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollLeftTwoContinious:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollRightTwoContinious:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipSearchResultsCaseSensitive:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipSearchResultsCollapse:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipSearchResultsDocuments:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipSearchResultsExpand:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipSearchResultsPages:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipSearchResultsWholeWord:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipThumbnailsEntirePage:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipThumbnailsFitWidth:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ToggleMarkupButtonCaptionShow:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ToggleMarkupButtonCaptionHide:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ToggleMarkupButtonTooltipShow:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ToggleMarkupButtonTooltipHide:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticDebreve:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticDebreveAccent:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticHungarumlautAccent:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticOverringAccent:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticOgonek:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticLongHorizontalStroke:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticBar:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.ButtonStaticTilde:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeB5:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeB4:
                // The break after this label sends every label in the group, back to the dialog
                // ids, to the base lookup.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.AccessibleNameAllowOnlineAccess:
                    break;
                // These file dialog accessible names and page size value texts form a separate
                // section. It ends in the same break as the group above, so splitting them apart
                // has no effect on results.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.AccessibleNameOpenFileDialog:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.AccessibleNameSaveFileDialog:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeNameUnknown:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeValueMillimetresFormat:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeValuePixelsFormat:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.PageSizeValueUnknown:
                    break;
                // The two single-page scroll tooltips share one return statement, and the two-page
                // pair below has its own section returning the same literal. Merging the two
                // sections would not change any result.
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollRightSingleContinious:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollLeftSingleContinious:
                    return "onzichtbaar";
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollDownTwoContinious:
                case DevExpress.XtraPdfViewer.Localization.XtraPdfViewerStringId.TooltipScrollUpTwoContinious:
                    return "onzichtbaar";
                // Default catches every id not listed above, including any the library adds to the
                // enum. It hands that id to the base class, so an unlisted id never stops the
                // lookup.
                default:
                    return base.GetLocalizedString(id);
            }
            // Only the cases that break reach this line, and it makes the same call as default,
            // which is why those ids and unlisted ids behave alike. It is required because the
            // break paths would otherwise reach the end of a method that must return a string.
            return base.GetLocalizedString(id);
        }
    }
}
