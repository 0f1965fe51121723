/*
 * Holds two enums: LayoutTypes, layout element kinds with explicit codes listed out of numeric
 * order, and MethodElements, numbered 1 to 4. Structuur is 0 and so the default LayoutTypes, and
 * Onbekend is -1.
 */
namespace _selraLio.Enums;

public enum LayoutTypes
{
    Bureau = 1,
    Dossierblad = 2,
    Map = 10,
    Tool = 11,
    DossierMap=12,
    Structuur = 0,														
    Tabgroep = 5,
    Tab = 3,
    Subtab = 4,
    Gedeeld = 13,
    GedeeldeTab = 15,                                                       
    Script = 6,
    Bewerk = 7,
    Nieuw = 8,
	Verwijder = 33,
    Venster = 16,
    Ververs = 28,
    VoorElke = 17,
    Zoom = 9,
    Centraalpaneel = 21,
    Linkerpaneel = 23,
    Rechterpaneel = 24,
    Toppaneel = 20,
    Onderpaneel = 22,
    PaginaBron = 30,
    Subpaneel = 27,
    Presentatie = 32,
    Event = 19,
    Info = 14,
    /// <summary>
    /// niks is 100, above every other code here.
    /// </summary>
    niks=100,
    Knopsnelmenu=31,
    LintOptie = 29,
    Applications = 40,
    CONTENTITEM = 41,
    Card = 42,
    ContextMenu = 43,
    Datasource = 44,
    DossierHeader = 45,
    Execution = 46,
    Formatting = 47,
    Handling = 48,
    Instruction = 49,
    IsContextMenu = 50,
    IsUserAction = 51,
    Knoppen = 52,
    MenuTab = 53,
    Openbaar = 54,
    PROCESSOR = 55,
    Pagina = 56,
    PrimaryZoomContent = 57,
    SecundaryZoomContent = 58,
    Standaard = 59,
    Onbekend = -1



}

/// <summary>
/// No member is 0, so a default MethodElements has no name.
/// </summary>
public enum MethodElements
{
	functionName =1,
	parameter=2,
	Nothing=3,
	StringDoubleQuote=4
}
