using _selraLio.FormGenerator;

namespace _selraLio.General;

/// <summary>
/// Numbering jumps from 1 to 8. Values 2 to 7 have no member.
/// </summary>
public enum StepTypeEnum
{
    /// <summary>
    /// Rubrieken die aan de kant verwerkt moeten worden
    /// </summary>
    WizardStep = 0,
    Button=1,
    Initialization=8,
    Closure=9
}
