/*
 * Replaces the print preview's Exit text with a Dutch loading message. Every other string id falls
 * through to the base localizer unchanged.
 */
namespace _selraLio.Objects
{
    using DevExpress.XtraPrinting.Localization;

    class ComCustomPreviewLocalizer : PreviewLocalizer
    {
        public override string GetLocalizedString(PreviewStringId id)
        {
            string result = "";
            switch (id)
            {
                case PreviewStringId.Exit:
                    return "pdf wordt geladen ..";
                default:
                    result = base.GetLocalizedString(id);
                    break;
            }
            return result;
        }
    }
}
