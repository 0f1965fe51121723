/*
 * Supplies Dutch text for the rich-text editor's ribbon, context menus, dialogs, rulers and status
 * messages by replacing the library localizer's string lookup. The class derives from
 * XtraRichEditLocalizer and overrides two members: Language names the language, and
 * GetLocalizedString maps a string id to a fixed Dutch string. A request goes through a single
 * switch: an id with a case label returns its literal at once, and any other id drops to the
 * default branch, which asks the base localizer for its text. No state is kept, so there is no
 * required call order and the same id always yields the same text.
 */
using DevExpress.XtraRichEdit.Localization;

namespace _selraLio.Localizers {
    /// <summary>
    /// Because this subclasses the stock localizer instead of replacing it, every string the base
    /// class provides stays reachable; only the ids listed in the switch get Dutch text, so the
    /// interface can mix Dutch captions with the base localizer's own strings for any id not
    /// covered here.
    /// </summary>
    public class DutchRichEditLocalizer : XtraRichEditLocalizer {
        #region Language
        /// <summary>
        /// The verbatim literal holds no escape sequences, so the property returns the word exactly
        /// as written; nothing in this class reads it back, and the switch below does not depend on
        /// it.
        /// </summary>
        public override string Language { get { return @"Nederlands"; } }
        #endregion
        /// <summary>
        /// The result depends only on id: there is no cache, field or side effect. Many pairs of
        /// ids, such as a ribbon command and its description, are stacked on one return, so editing
        /// that literal changes both; to give them different text, split the labels into separate
        /// cases. The parameter is an enum, so it cannot be null, and a numeric value outside the
        /// named members still reaches the default branch.
        /// </summary>
        public override string GetLocalizedString(XtraRichEditStringId id) {
            // C# rejects the same case label appearing twice in one switch, so search for an id
            // before adding a translation for it; a second label for an id already listed will not
            // compile. Sections can be reordered freely, because each id matches at most one label
            // and every section ends in return, so none falls into the next.
            switch(id) {
                // Worked example: a call with Ribbon_Copy_Description matches the second stacked
                // label, falls into the shared section and returns the same word as Ribbon_Copy,
                // so the command caption and its description come back identical.
                case XtraRichEditStringId.Ribbon_Copy :
                case XtraRichEditStringId.Ribbon_Copy_Description :
                    return "Kopieer";
                case XtraRichEditStringId.Ribbon_Paste :
                case XtraRichEditStringId.Ribbon_Paste_Description :
                    return "Plak";
                case XtraRichEditStringId.Ribbon_Cut :
                case XtraRichEditStringId.Ribbon_Cut_Description :
                    return "Knip";
                // The list group and the multilevel list item share one literal; the same stacking
                // pattern pairs the formatting options, hyperlink and spelling commands that
                // follow, each pair giving one text for two ids.
                case XtraRichEditStringId.Ribbon_InsertListGroup:
                case XtraRichEditStringId.Ribbon_DefineNewMultilevelListItem:
                    return "Opsomming en nummers";
                case XtraRichEditStringId.Ribbon_Formatting:
                case XtraRichEditStringId.Ribbon_FormattingGroupDialogBox_ToolTipText :
                    return "Opmaak opties";
                case XtraRichEditStringId.Ribbon_InsertHyperlink_label:
                case XtraRichEditStringId.Ribbon_InsertHyperlink_Description:
                    return "Link";
                case XtraRichEditStringId.Ribbon_SpellingGroup_Ignore_Text:
                case XtraRichEditStringId.Ribbon_SpellingGroup_Ignore_Description:
                    return "Negeer";
                case XtraRichEditStringId.Ribbon_SpellingGroup_IgnoreAll_Text :
                case XtraRichEditStringId.Ribbon_SpellingGroup_IgnoreAll_Description :
                    return "Negeer alle";
                case XtraRichEditStringId.Ribbon_SpellingGroup_AddToDictionary_Text:
                case XtraRichEditStringId.Ribbon_SpellingGroup_AddToDictionary_Description:
                    return "Toevoegen aan woordenboek";
                case XtraRichEditStringId.Ribbon_SpellingGroup_DeleteRepeatedWords_Text :
                case XtraRichEditStringId.Ribbon_SpellingGroup_DeleteRepeatedWords_Description :
                    return "Verwijder herhaald woord";
                // Here a message id is stacked with a ribbon caption id, so the indent restriction
                // message and the button caption for the same direction return identical text;
                // changing one wording changes both.
                case XtraRichEditStringId.Msg_RestrictIncrementIndent :
                case XtraRichEditStringId.Ribbon_IncreaseIndent:
                    return "Meer inspringen";
                case XtraRichEditStringId.Msg_RestrictDecrementIndent :
                case XtraRichEditStringId.Ribbon_DecreaseIndent:
                    return "Minder inspringen";
                // Comment commands: the group, new and delete entries each pair a caption id with
                // a description id, giving three distinct texts for six ids.
                case XtraRichEditStringId.Ribbon_InsertCommentGroup :
                case XtraRichEditStringId.Ribbon_InsertComments_Description :
                    return "Commentaar";
                case XtraRichEditStringId.Ribbon_NewComment_Text:
                case XtraRichEditStringId.Ribbon_NewComment_Description:
                    return "Nieuw commentaar";
                case XtraRichEditStringId.Ribbon_DeleteCommentGroup :
                case XtraRichEditStringId.Ribbon_DeleteComment_Description:
                    return "Verwijder commentaar";
                // The literal is a complete instruction sentence; the switch returns it unchanged,
                // with no line breaks inserted and no values formatted into it.
                case XtraRichEditStringId.FormNewTableDescription :
                    return "Duid het gewenst aantal rijen aan. Sleep om het aantal kolommen te vergroten.";


                // These two ids return fixed text containing digits; no number formatting or
                // substitution happens here, so the same string comes back on every call.
                case XtraRichEditStringId.FormNewTableSelectDimension :
                    return "0 x 0";
                case XtraRichEditStringId.FormNewTableSelectSingleCell :
                    return "1 x 1";
                case XtraRichEditStringId.FormNewTableTitle :
                    return "Toevoegen Tabel";
                // Borders and shading dialog labels, one case per id. FormBordersAndShading_Cell
                // and ApplyToCell return the same word through separate cases, so editing one
                // leaves the other as it is.
                case XtraRichEditStringId.FormBordersAndShading_General :
                    return "Algemeen";
                case XtraRichEditStringId.FormBordersAndShading_Table :
                    return "Tabel";
                case XtraRichEditStringId.FormBordersAndShading_Cell :
                    return "Cel";
                case XtraRichEditStringId.FormBordersAndShading_ApplyToWholeTable :
                    return "Hele Tabel";
                case XtraRichEditStringId.FormBordersAndShading_ApplyToCell :
                    return "Cel";
                case XtraRichEditStringId.FormBordersAndShading_Style :
                    return "Stijl";
                case XtraRichEditStringId.FormBordersAndShading_Color :
                    return "Kleur";
                case XtraRichEditStringId.FormBordersAndShading_Width :
                    return "Breedte";
                case XtraRichEditStringId.FormBordersAndShading_Background :
                    return "Achtergond";
                case XtraRichEditStringId.FormBordersAndShading_Preview :
                    return "Voorbeeld";
                case XtraRichEditStringId.FormBordersAndShading_ClickDiagramOrButtons :
                    return "Klik op diagram of kies randen om toe te passen";
                case XtraRichEditStringId.FormBordersAndShading_Custom :
                    return "Uw Eigen";
                case XtraRichEditStringId.FormBordersAndShading_None :
                    return "Niets";
                case XtraRichEditStringId.FormBordersAndShading_Box :
                    return "Vak";
                case XtraRichEditStringId.FormBordersAndShading_All :
                    return "Alle";
                case XtraRichEditStringId.FormBordersAndShading_Color_Automatic :
                    return "Automatisch";
                // Border style descriptions each get their own case with no stacking, so any one
                // of them can be reworded without touching another id.
                case XtraRichEditStringId.FormBordersAndShading_StyleDescription_None :
                    return "Geen";
                case XtraRichEditStringId.FormBordersAndShading_StyleDescription_Single :
                    return "Enkel";
                case XtraRichEditStringId.FormBordersAndShading_StyleDescription_Thick :
                    return "Dik";
                case XtraRichEditStringId.FormBordersAndShading_StyleDescription_Double :
                    return "Dubbel";
                case XtraRichEditStringId.FormBordersAndShading_StyleDescription_Dotted :
                    return "Gestipt";
                case XtraRichEditStringId.FormBordersAndShading_StyleDescription_Dashed :
                    return "Streepjes";
                case XtraRichEditStringId.FormBordersAndShading_StyleDescription_DotDash :
                    return "Punt-Streepje";
                // Built-in style names and ribbon paragraph style captions are stacked per level:
                // for Heading3 both the style name and the gallery caption come back as the same
                // string, so renaming a level here renames it in both places.
                case XtraRichEditStringId.BuiltInStyleName_Normal :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Normal :
                    return "Normaal";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_NoSpacing :
                    return "Geen spatiering";
                case XtraRichEditStringId.BuiltInStyleName_Heading1 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading1 :
                    return "Kop 1";
                case XtraRichEditStringId.BuiltInStyleName_Heading2 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading2 :
                    return "Kop 2";
                case XtraRichEditStringId.BuiltInStyleName_Heading3 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading3 :
                    return "Kop 3";
                case XtraRichEditStringId.BuiltInStyleName_Heading4 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading4 :
                    return "Kop 4";
                case XtraRichEditStringId.BuiltInStyleName_Heading5 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading5 :
                    return "Kop 5";
                case XtraRichEditStringId.BuiltInStyleName_Heading6 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading6 :
                    return "Kop 6";
                case XtraRichEditStringId.BuiltInStyleName_Heading7 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading7 :
                    return "Kop 7";
                case XtraRichEditStringId.BuiltInStyleName_Heading8 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading8 :
                    return "Kop 8";
                case XtraRichEditStringId.BuiltInStyleName_Heading9 :
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Heading9 :
                    return "Kop 9";
                // Title, Subtitle and the emphasis, quote and reference styles below appear here
                // only under their ribbon ids; any BuiltInStyleName id not listed in this switch
                // is answered by the base localizer.
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Title :
                    return "Titel";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Subtitle :
                    return "Ondertitel";
                // A list box id sits among the style entries; the position of a case has no effect
                // on matching, so entries can be regrouped without changing any result.
                case XtraRichEditStringId.ListBoxConstPictureBullet :
                    return "Afbeelding";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Subtle_Emphasis :
                    return "Lichte Nadruk";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Emphasis :
                    return "Nadruk";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Intense_Emphasis :
                    return "Intense Nadruk";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Strong :
                    return "Sterk";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Quote :
                    return "Citaat";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Intense_Quote :
                    return "Intens Citaat";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Subtle_Reference :
                    return "Lichte Verwijzing";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Intense_Reference :
                    return "Intense Verwijzing";
                case XtraRichEditStringId.Ribbon_ParagraphStyles_Book_Title :
                    return "Boektitel";
                case XtraRichEditStringId.Ribbon_ParagraphStyles :
                    return "Paragraafstijlen";
                // Two different ids return the same word through separate cases rather than
                // stacked labels; the result equals stacking today, but each can be changed on its
                // own.
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_None :
                    return "Geen";
                case XtraRichEditStringId.FormListNumberingFormatNone :
                    return "Geen";
                // Each numbering format entry returns a plain caption; none of them builds a
                // sample of the numbering itself, the text is fixed.
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_Ordinal_5 :
                    return "Rangtelwoord";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_CardinalText_6 :
                    return "Remmetje";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_OrdinalText_7 :
                    return "Rangtelwoord tekst";
                case XtraRichEditStringId.Ribbon_SetNumberingFormatFormat_RawArabic_8 :
                    return "Arabische getallen";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_Chicago_9 :
                    return "Chicago";
                // From here several formats stack a plain id with a variant id of the same family,
                // for example Ideographs and IdeographsDoer_4, so callers get one caption for
                // either.
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_Ideographs :
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_IdeographsDoer_4 :
                    return "Ideographen";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_KanjiNumeral_10 :
                    return "Kanji-afkorting";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_SingleByteNumIdeographs :
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_SingleByteNumIdeographsAndPaddedNum3_14 :
                    return "Single byte getalideograven";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_DoubleByteNumIdeographs :
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_DoubleByteNumIdeographsAndPaddedNum3_15 :
                    return "Dubbel byte getalideograven";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_SingleByteChosung_16 :
                    return "Single byte consonanten";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_DoubleByteChosung :
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_SingleByteChosungDoer_17 :
                    return "Double byte consonanten";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_IdeographTraditional_20 :
                    return "Traditionele ideografen";
                // Three separately cased Abjad variants follow the stacked alphabet pair; each
                // returns its own caption built on the same base phrase, so changing the shared
                // wording means editing each literal.
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_LowerCaseArabicAlphabet :
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_LowerCaseArabicAlphabetDoer_44 :
                    return "Kleine Arabische Alfabet";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_LowerCaseArabicAbjad_47 :
                    return "Kleine Arabische Abjad";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_LowerCaseArabicAbjadMyr_49 :
                    return "Kleine Arabische Abjad Myr";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_LowerCaseArabicAbjadMashrqi_52 :
                    return "Kleine Arabische Abjad Mashrqi";
                // The custom list entry and the multilevel define-new custom entry are stacked, so
                // both paths show one caption.
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_CustomList :
                case XtraRichEditStringId.Ribbon_DefineNewMultilevelListItem_SetNumberingFormat_Custom :
                    return "Aangepaste lijst";
                // Captions for the list definition dialogs: titles, style and format labels.
                // Example and Preview are separate ids that return the same word through separate
                // cases.
                case XtraRichEditStringId.ListLevelFormat_CustomBulletsList_Title :
                    return "Definieer nieuwe opsommingteken";
                case XtraRichEditStringId.ListLevelFormat_CustomList_Title :
                    return "Definieer nieuwe lijst nummering";
                case XtraRichEditStringId.FormListNumberingNumberStyle :
                    return "Nummerstijl";
                case XtraRichEditStringId.FormListNumberingBulletStyle :
                    return "Opsommingsteken stijl";
                case XtraRichEditStringId.FormListNumberingNumberFormat :
                    return "Nummer opmaak";
                case XtraRichEditStringId.FormListNumberingBulletFormat :
                    return "Opsommingsteken opmaak";
                case XtraRichEditStringId.FormListNumberingStyle :
                    return "Stijl";
                case XtraRichEditStringId.FormListNumberingExample :
                    return "Voorbeeld";
                case XtraRichEditStringId.FormListNumberingPreview :
                    return "Voorbeeld";
                case XtraRichEditStringId.Ribbon_ParagraphStyleFromGallery :
                    return "Van Galerij";
                case XtraRichEditStringId.Ribbon_SetNumberingFormat_Bullet :
                    return "Opsommingsteken";
                case XtraRichEditStringId.FormatRepeaterTooltip :
                    return "Stijl Wisselaar";
                // Hyperlink context menu: six ids, one case each, all built from the same noun
                // followed by a verb.
                case XtraRichEditStringId.Menu_InsertHyperlink :
                    return "Hyperlink toevoegen";
                case XtraRichEditStringId.Menu_EditHyperlink :
                    return "Hyperlink aanpassen";
                case XtraRichEditStringId.Menu_OpenHyperlink :
                    return "Hyperlink openen";
                case XtraRichEditStringId.Menu_CopyHyperlink :
                    // This literal contains a non-ASCII character, so the text returned depends on
                    // the source file being saved and compiled in a consistent encoding.
                    return "Hyperlink kopiëren";
                case XtraRichEditStringId.Menu_RemoveHyperlink :
                    return "Hyperlink verwijderen";
                case XtraRichEditStringId.Menu_SelectHyperlink :
                    return "Hyperlink selecteren";
                // Table context menu select and delete items, one case per id with no stacking, so
                // each menu entry can be reworded alone.
                case XtraRichEditStringId.Menu_SelectTable :
                    return "Selecteer Tabel";
                case XtraRichEditStringId.Menu_SelectColumn :
                    return "Selecteer Kolom";
                case XtraRichEditStringId.Menu_SelectRow :
                    return "Selecteer Rij";
                case XtraRichEditStringId.Menu_SelectCell :
                    return "Selecteer Cel";
                case XtraRichEditStringId.Menu_DeleteTable :
                    return "Verwijder Tabel";
                case XtraRichEditStringId.Menu_DeleteColumn :
                    return "Verwijder Kolom";
                case XtraRichEditStringId.Menu_DeleteRow :
                    return "Verwijder Rij";
                case XtraRichEditStringId.Menu_DeleteCells :
                    return "Verwijderen Cellen";
                // The gridlines caption and its description are separate ids, unlike the stacked
                // ribbon pairs above, so they return different texts: a short caption and a full
                // sentence.
                case XtraRichEditStringId.Menu_ShowGridlines :
                    return "Toon rasterlijnen";
                case XtraRichEditStringId.Table_ShowGridlines_description :
                    return "Schakel tussen weergave- en niet-weergave van rasterlijnen voor niet-geranden tabellen.";
                // New table width options. FormNewTableWidthFixed here and
                // Menu_TableFixedColumnWidth further down return the same text from separate
                // cases, so a change to that wording has to be made in both.
                case XtraRichEditStringId.FormNewTableWidth :
                    return "Breedte";
                case XtraRichEditStringId.FormNewTableWidthAuto :
                    return "Automatisch";
                case XtraRichEditStringId.FormNewTableWidthFixed :
                    return "Vaste Kolom Breedte";
                case XtraRichEditStringId.FormNewTableWidthWindow :
                    return "Raam Automatisch Aanpassen";
                case XtraRichEditStringId.Menu_InsertRowAbove :
                    return "Invoegen boven";
                case XtraRichEditStringId.Menu_InsertRowBelow :
                    return "Plaats hieronder";
                case XtraRichEditStringId.Menu_InsertColumnToTheLeft :
                    return "Invoegen links";
                case XtraRichEditStringId.Menu_InsertColumnToTheRight :
                    return "Rechts invoegen";
                case XtraRichEditStringId.Menu_MergeCellsHorizontally :
                    return "Samenvoegen Cel Horizontaal";
                case XtraRichEditStringId.Menu_SplitCellsHorizontally :
                    return "Splits horizontaal";
                case XtraRichEditStringId.Menu_CellsMergeVertically :
                    return "Cellen Samenvoegen Verticaal";
                case XtraRichEditStringId.Menu_SplitCellsVertically :
                    return "Splits verticaal";
                case XtraRichEditStringId.Menu_TableAutoFit :
                    return "AutoAanpassen";
                case XtraRichEditStringId.Menu_TableFixedColumnWidth :
                    return "Vaste Kolom Breedte";
                case XtraRichEditStringId.Menu_TableAutoFitWindow :
                    return "Raam Automatische Aanpassing";
                // The short verbs for Select, Insert, Delete, Merge and Split are separate ids
                // from the full menu items above, so submenu headers and their items are
                // translated independently.
                case XtraRichEditStringId.Menu_TableSelect :
                    return "Selecteren";
                case XtraRichEditStringId.Menu_TableInsert :
                    return "Toevoegen";
                case XtraRichEditStringId.Menu_TableDelete :
                    return "Verwijderen";
                case XtraRichEditStringId.Menu_TableMerge :
                    return "Samenvoegen";
                case XtraRichEditStringId.Menu_TableSplit :
                    return "Splitsen";
                case XtraRichEditStringId.Menu_TableProperties :
                    return "Tabel-eigenschappen";
                case XtraRichEditStringId.Menu_TableAutofitContents :
                    return "Autofit-celinhoud";
                // Bookmark editor and go-to menu items and the side margin description, one case
                // each.
                case XtraRichEditStringId.Menu_FormNamedRangeEditor :
                    return "Nieuwe Bladwijzer";
                case XtraRichEditStringId.Menu_FormNamedRangeGoTo :
                    return "Ga naar Bladwijzer";
                case XtraRichEditStringId.MenuDescription_ViewSideMargins :
                    return "Toon of verberg zijmarges";
                // The UI and ruler ids that follow each return one fixed word chosen per id here,
                // not derived from the enum name, so read the literal rather than the id to know
                // what a user sees.
                case XtraRichEditStringId.UI_Margin_Text :
                    return "Marge";
                case XtraRichEditStringId.UI_Page_Text :
                    return "Teken";
                case XtraRichEditStringId.UI_Column_Text :
                    return "Kolom";
                case XtraRichEditStringId.HorizontalRuler_MarginTooltip_Text :
                    return "Binnen marge";
                case XtraRichEditStringId.HorizontalRuler_PageTooltip_Text :
                    return "Linker marge";
                case XtraRichEditStringId.HorizontalRuler_SoftPageTooltip_Text :
                    return "Buiten marge";
                case XtraRichEditStringId.TableMoveHandleToolTip_Text :
                    return "Pagina";
                case XtraRichEditStringId.HorizontalRuler_MultiplePageTooltip_Text :
                    return "Rechter marge";
                case XtraRichEditStringId.TableCellIndicatorTextCenterAlignment :
                    return "Gecentreerd";
                case XtraRichEditStringId.TableCellIndicatorTextLeftAlignment :
                    return "Links";
                case XtraRichEditStringId.TableCellIndicatorTextRightAlignment :
                    return "Rechts";
                // Vertical ruler tooltips: one case per id; several reuse words from the
                // horizontal ruler entries above, but through separate literals that must be
                // edited one by one.
                case XtraRichEditStringId.VerticalRuler_MarginTooltip_Text :
                    return "Marge";
                case XtraRichEditStringId.VerticalRuler_PageTooltip_Text :
                    return "Pagina";
                case XtraRichEditStringId.VerticalRuler_RowTooltip_Text :
                    return "Regel";
                case XtraRichEditStringId.VerticalRuler_SoftPageTooltip_Text :
                    return "Boven marge";
                case XtraRichEditStringId.VerticalRuler_SoftPage2Tooltip_Text :
                    return "Onder marge";
                case XtraRichEditStringId.VerticalRuler_CenterMarginTooltip_Text :
                    return "Binnen marge";
                case XtraRichEditStringId.VerticalRuler_CenterSoftPageTooltip_Text :
                    return "Buiten marge";
                case XtraRichEditStringId.VerticalRuler_ParagraphTooltip_Text :
                    return "Paragraaf";
                // Floating table position labels: the left-side run covers both vertical and
                // horizontal texts, while only vertical ids for the right side appear here; any
                // other right-side id goes to the default branch.
                case XtraRichEditStringId.TableFloatingPosition_LeftTopTextVertical :
                    return "Boven";
                case XtraRichEditStringId.TableFloatingPosition_LeftCenterTextVertical :
                    return "Gecentreerd";
                case XtraRichEditStringId.TableFloatingPosition_LeftBottomTextVertical :
                    return "Onder";
                case XtraRichEditStringId.TableFloatingPosition_LeftTopTextHorizontal :
                    return "Links";
                case XtraRichEditStringId.TableFloatingPosition_LeftCenterTextHorizontal :
                    return "Gecentreerd";
                case XtraRichEditStringId.TableFloatingPosition_LeftBottomTextHorizontal :
                    return "Rechts";
                case XtraRichEditStringId.TableFloatingPosition_MarginTextHorizontal :
                    return "Marge";
                case XtraRichEditStringId.TableFloatingPosition_PageTextHorizontal :
                    return "Pagina";
                case XtraRichEditStringId.TableFloatingPosition_RightTopTextVertical :
                    return "Boven";
                case XtraRichEditStringId.TableFloatingPosition_RightCenterTextVertical :
                    return "Gecentreerd";
                case XtraRichEditStringId.TableFloatingPosition_RightBottomTextVertical :
                    return "Onder";
                // Inside and outside horizontal positions close the floating position labels.
                case XtraRichEditStringId.TableFloatingPosition_InsideTextHorizontal :
                    return "Binnen";
                case XtraRichEditStringId.TableFloatingPosition_OutsideTextHorizontal :
                    return "Buiten";
                // User-facing messages are full sentences or questions returned as-is; they
                // contain no placeholders such as {0}, so nothing is formatted into them.
                case XtraRichEditStringId.InsertHyperlinkForm_ModificationsCannotBeMadeInReadOnlyDocument_Text:
                    return "U kunt geen wijzigingen aanbrengen in een document met alleen-lezen toestemming.";
                case XtraRichEditStringId.Msg_SaveLockedDocumentQuery :
                    return "Document in gebruik Wilt u een andere naam kiezen?";
                // Find and replace texts: the continue query, form caption, completion message and
                // the search command's caption and description, one case each.
                case XtraRichEditStringId.StatusBarMessage_ContinueFindQuery :
                    return "Beginnen aan het einde van document?";
                case XtraRichEditStringId.Caption_FindForm :
                    return "Zoek en Vervang";
                case XtraRichEditStringId.StatusBarMessage_FindCompleted :
                    return "Zoek- en vervangbewerking is voltooid.";
                case XtraRichEditStringId.Ribbon_Binoculars_Text :
                    return "Zoeken";
                case XtraRichEditStringId.Ribbon_Binoculars_Description :
                    return "Zoek in het document naar een bepaald woord of formatterings merk";
                // The Ok and Close text ids return the two literals below; no other id in the
                // switch reuses them.
                case XtraRichEditStringId.Ribbon_Ok_Text :
                    return "Ja";
                case XtraRichEditStringId.Ribbon_Close_Text :
                    return "Nee";
                // Any id without a case label is passed to the base implementation, so this
                // class's own code never returns null; what the base returns for such ids is up to
                // the library.
                default:
                    return base.GetLocalizedString(id);
            }

        }

    }
}
