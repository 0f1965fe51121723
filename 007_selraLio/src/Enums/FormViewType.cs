/*
 * Form view kinds with explicit codes in no numeric order; None (0) is the default.
 */
namespace _selraLio.Enums;

public enum FormViewType
{
    None = 0,
    Message = 2,
    Table = 4,
    Screen = 1,
    Grid = 6,
    Model = 5,
    Wus = 7,
    Panel = 9,
    FormView = 10,
    NestingView = 11
}
