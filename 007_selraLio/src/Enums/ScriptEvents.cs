/*
 * Script event points with explicit, non-sequential codes. The codes cluster in tens bands, e.g.
 * MagNietBewarenAls 24, BewaarWijzigingen 25, MeldingNaWijzigen 26 and NaBewarenWijzigingen 27,
 * and the DataButton and Row events take 60 to 65 and 70 to 72. No member is 0.
 */
namespace _selraLio.Enums;

public enum ScriptEvents
{
    Initiate =13,
    BewaarToevoeging = 15,
    NaToevoegen = 17,
    BronWijzigingen = 23,
    SchermtitelBijWijzigen = 21,
    BewaarWijzigingen = 25,
    NaBewarenWijzigingen = 27,
    IsNietCompleetAls = 34,
    NaVeranderen = 37,
    MagNietVerwijderenAls = 44,
    NaVerwijderen = 47,
    Verwijder = 45,
    ZetConditie = 1,
    SchermtitelToevoegen = 11,
    MagNietBewarenAls = 24,
    NaLayer = 2,
    VanuitScan = 14,
    Afronden = 51,
    ExtraKeys = 35,
    IsBekend = 5,
    MeldingNaToevoegen = 16,
    MeldingNaWijzigen = 26,
    MeldingNaVerwijderen = 46,
    Wisfunctie = 41,
    ExtraButton = 40,
    DefineSource = 3,
    DataButtonNew = 60,
    DataButtonSave = 61,
    DataButtonEdit = 62,
    DataButtonRetrieve = 63,
    DataButtonModify = 64,
    DataButtonDelete = 65,
    RowInsert = 70,
    RowSelect = 71,
    RowUpdate = 72
}
