/*
 * Gives the layout view enum localizer a Dutch language name, while every enum text still comes
 * from the base class. GetLocalizedString lists EnumStringID values in cases that only break.
 * Every id, listed or not, reaches the base call and returns the same text LayoutViewEnumLocalizer
 * itself would.
 */
namespace _selraLio.Localizers {
    using DevExpress.XtraGrid.Localization;

    public class DutchLayoutViewEnumLocalizer : LayoutViewEnumLocalizer {
        /// <summary>
        /// This property is the only observable difference from the base class; it changes the
        /// reported language name, not the returned strings.
        /// </summary>
        public override string Language => "Nederlands";

        public override string GetLocalizedString(
            EnumStringID id) {
            // Every case only breaks and there is no default, so the switch never returns a value
            // itself. To translate an id, make its case return the Dutch text before control
            // reaches the base call.
            switch(id) {
                case EnumStringID.LayoutViewCardMinSize:
                    break;
                case EnumStringID.LayoutViewCardSize:
                    break;
                case EnumStringID.LayoutViewColumnViewStyle:
                    break;
                case EnumStringID.LayoutViewOrientation:
                    break;
                case EnumStringID.LayoutViewSpanCards:
                    break;
                case EnumStringID.LayoutViewTileViewItemArrangement:
                    break;
                case EnumStringID.LayoutViewViewMode:
                    break;
                case EnumStringID.LayoutViewCardDisplayMode:
                    break;
                case EnumStringID.LayoutViewImageFieldVisiblePart:
                    break;
                case EnumStringID.LayoutViewIndentBetweenCards:
                    break;
                case EnumStringID.LayoutViewItemBorderStyle:
                    break;
                case EnumStringID.LayoutViewLineVisibility:
                    break;
                case EnumStringID.LayoutViewLookAndFeelType:
                    break;
                case EnumStringID.LayoutViewMaxCardSize:
                    break;
                case EnumStringID.LayoutViewRowImageLocation:
                    break;
                case EnumStringID.LayoutViewRowImageSizeMode:
                    break;
                case EnumStringID.LayoutViewTabSortField:
                    break;
                case EnumStringID.LayoutViewVerticalFieldScrollMode:
                    break;
                case EnumStringID.General_Choose:
                    break;
                case EnumStringID.General_ExtraLarge:
                    break;
                case EnumStringID.General_Large:
                    break;
                case EnumStringID.General_Default:
                    break;
                case EnumStringID.General_Small:
                    break;
                case EnumStringID.General_ExtraSmall:
                    break;
                case EnumStringID.General_Tiny:
                    break;
                case EnumStringID.Spacing:
                    break;
            }

            // Reached for every id, since nothing in the switch returns.
            return base.GetLocalizedString(id);
        }
    }
}
