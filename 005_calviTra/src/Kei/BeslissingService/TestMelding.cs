using System;
using System.Runtime.Serialization;

namespace _calviTra.Kei.BeslissingService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TestMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.SerializableAttribute()]
    public partial class TestMelding : _calviTra.Kei.BeslissingService.Melding {
    }
}
