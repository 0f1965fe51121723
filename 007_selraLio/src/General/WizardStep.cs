/*
 * Holds one step row as properties tagged with Column attributes naming their columns. StepType is
 * typed as StepTypeEnum rather than a raw number.
 */
using _selraLio.Attributes;

namespace _selraLio.General;

public class WizardStep
{
    [Column("elementid")] public int WizardStepId { get; set; }
    [Column("wizardid")] public int WizardId { get; set; }
    [Column("setting")] public string Settings { get; set; }
    [Column("volgorde")] public int Sequence { get; set; }
    [Column("naam")] public string Name { get; set; }
    [Column("icoon")] public string Icon { get; set; }
    [Column("binnenid")] public int Level { get; set; }
    [Column("toonals")] public string ShowIf { get; set; }
    [Column("blokkeerals")] public string BlockIf { get; set; }
    [Column("compleetals")] public string Completedif { get; set; }
    [Column("vernieuwals")] public string RefreshWhen { get; set; }
    [Column("type")] public StepTypeEnum StepType { get; set; }

    /// <summary>
    /// LayoutId is the only property without a Column attribute, and it is a string rather than an
    /// int.
    /// </summary>
    public string LayoutId { get; set; }
}
