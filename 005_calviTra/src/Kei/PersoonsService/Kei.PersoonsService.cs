namespace _calviTra.Kei.PersoonsService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MeldingCode", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public enum MeldingCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Autorisatie = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Ongeldige waarde")]
        Ongeldigewaarde = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Technische fout")]
        Technischefout = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Niet gevonden")]
        Nietgevonden = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Waarde verouderd")]
        Waardeverouderd = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Proces = 1001,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Niet digitaal ondersteund")]
        Nietdigitaalondersteund = 1002,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortAdres", Namespace="http://rechtspraak.nl/ToezichtS2S/Persoon/v2")]
    public enum SoortAdres : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Briefadres = 1001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Woonadres = 1002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Onbekend = 1003,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortGeslacht", Namespace="http://rechtspraak.nl/ToezichtS2S/Persoon/v2")]
    public enum SoortGeslacht : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Man = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vrouw = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Onbekend = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortObject", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public enum SoortObject : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Taak = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Formuliersjabloon = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Formulier = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bericht = 1001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Document = 1002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Persoon = 1003,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Zaak = 1004,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortPersoonsRegister", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public enum SoortPersoonsRegister : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NHR = 1002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BSN = 1001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RSIN = 1003,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="NHR Vestiging")]
        NHRVestiging = 1004,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OIN = 1005,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BAR = 1006,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rechtspraak = 1000,
    }
}
namespace _calviTra.Kei.PersoonsService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Persoon/v2", ConfigurationName="Kei.PersoonsService.PersoonService")]
    public interface PersoonService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Persoon/v2/PersoonService/HaalOpBetrokkene", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Persoon/v2/PersoonService/HaalOpBetrokkeneRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.PersoonsService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Persoon/v2/PersoonService/HaalOpBetrokkeneAntwoordFau" +
            "lt", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        HaalOpAntwoord HaalOpBetrokkene(HaalOpVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Persoon/v2/PersoonService/HaalOpBetrokkene", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Persoon/v2/PersoonService/HaalOpBetrokkeneRe" +
            "sponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.PersoonsService.HaalOpAntwoord> HaalOpBetrokkeneAsync(HaalOpVerzoek verzoek);
    }
}
