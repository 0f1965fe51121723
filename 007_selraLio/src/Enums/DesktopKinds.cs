/*
 * Desktop object kinds with explicit codes in no numeric order. No member is 0, so a default
 * DesktopKinds holds an unnamed value; unknown is -1.
 */
namespace _selraLio.Enums;

public enum DesktopKinds
{
    Action = 30,
    Appointment = 50,
    Desktop = 1,
    Dossier = 2,
    Relatie = 4,
    Mystery = 5,
    MenuParent = 6,
    TabPage = 7,
    Person = 40,
    Household = 41,
    Organisation=42,
    Issue =99,
    Telephone=8,
    WusReport=32,
    ConcepMessage=31,
    PdfToFillIn = 33,
    Map=10,
    Tool=11,
    All=60,
    Layout=61,
    Main=62,
    Menu=63,
    ObjectList=64,
    Search=65,
    unknown=-1

}
