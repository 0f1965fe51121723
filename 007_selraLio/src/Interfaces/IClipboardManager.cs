/*
 * Extends IExtraForm with a clipboard grid reload, a colour setter and a write-only dossier-data
 * callback; showId defaults to an empty string.
 */
using _selraLio.Enums;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

namespace _selraLio.Interfaces;

public interface IClipboardManager : IExtraForm
{
    void ReloadClipboardGrid(string showId = "");
    void SetColor(string color);
    GetDossierDataDelegate GetDossierData { set; }

}
