using _selraLio.Eval;

namespace _ixsaZo.EvalModules;


/// <summary>
/// Pairs a form field identifier with its value; Waarde is untyped object.
/// </summary>
public class KeiGegeven
{
    public string Identificatie { get; set; }
    public object Waarde { get; set; }
}

public partial class KeiFunctions : EvalBaseClass
{
}
