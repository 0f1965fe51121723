/*
 * Lists command kinds with fixed explicit numbers. Most of the first group carry an Eval.Translate
 * text, while Unkown, Open, filter, Dossier, DataDictionary and every member from RibbonPage to
 * MULTISELECT carry none. Unkown is 0, so it is the value of a default CommandEnum.
 */
namespace _selraLio.Enums;

public enum CommandEnum
{
	Unkown = 0,

	[Eval.Translate("Bureau")]
	Desktop = 1,

	[Eval.Translate("Tab")]
	TabPage = 2,

	/// <summary>
	/// InPage is 20 though it is listed between 2 and 3, so the stored numbers don't follow listing
	/// order.
	/// </summary>
	[Eval.Translate("In")]
	InPage = 20,

	[Eval.Translate("Optie")]
	Option = 3,

	[Eval.Translate("Naar")]
	Goto = 4,

	[Eval.Translate("vind")]
    Find = 5,

	[Eval.Translate("Nieuwe")]
    New = 6,

	[Eval.Translate("Lint")]
    Ribbon = 7,

    Open = 8,
    filter = 9,
    Dossier = 10,

	[Eval.Translate("Relatie")]
	Relation = 11,

	[Eval.Translate("Reset")]
	Clear = 12,

    DataDictionary = 18,

	[Eval.Translate("Bestaat")]
	Exists = 50,

	[Eval.Translate("Sluit")]
	Close = 99,

	[Eval.Translate("Knop")]
	Button = 100,

	[Eval.Translate("Vul")]
	Fill = 101,

	[Eval.Translate("Selecteer")]
	Select = 102,

	[Eval.Translate("van")]
	From = 103,

	[Eval.Translate("Kies")]
	Choose = 104,

    RibbonPage = 105,
    MenuOption = 106,
    MainMenu = 107,
    TabMenu = 108,
    MenuMenu = 109,
    Dossiers = 110,
    DesktopObject = 111,
    FindAndGo = 112,
    GlobalCheck = 113,
    PlaceCursor = 114,
    ClickCell = 115,
    MULTISELECT = 116


}
