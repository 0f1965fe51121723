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

/// <summary>
/// Units of a task type's lead time (intaak.eenheideerder).
/// </summary>
public enum ERefTijdEenheid
{
    dagen = 1,
    weken = 2,
    maanden = 3,
    kwartalen = 4,
    jaren = 5
}

/// <summary>
/// The button of a "new" notice (tkvernieuwd): the first digit of its soortid, e.g. 301 is an
/// action, 401 an appointment.
/// </summary>
public enum ERnType
{
    Dossier = 2,
    Actie = 3,
    Afspraak = 4
}

/// <summary>
/// Task types (intaak.taakid) with a fixed report topic.
/// </summary>
public enum EFixedActions
{
    BoedelBehandelen = 1,
    JaarverslagBoedel = 2
}

/// <summary>
/// Kinds of WUS form components: Aanvraaggegevens are the file lists whose attachments are
/// collected with the screen data.
/// </summary>
public static class FormTypes
{
    public const _selraLio.Enums.RubriekEnum Aanvraaggegevens = _selraLio.Enums.RubriekEnum.BestandenLijst;
}
