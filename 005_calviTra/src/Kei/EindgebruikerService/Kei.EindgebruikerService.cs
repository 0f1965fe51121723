namespace _calviTra.Kei.EindgebruikerService {

    /// <remarks/>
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

    /// <remarks/>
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

    /// <remarks/>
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2", ConfigurationName="Kei.EindgebruikerService.EindgebruikerService")]
    public interface EindgebruikerService {
        
        // CODEGEN: Generating message contract since the operation ValideerCertificaat is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2/EindgebruikerService/Valideer" +
            "Certificaat", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2/EindgebruikerService/ValideerCertif" +
            "icaatResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::_calviTra.Kei.EindgebruikerService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2/EindgebruikerService/ValideerCer" +
            "tificaatAntwoordFault", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        global::_calviTra.Kei.EindgebruikerService.ValideerCertificaatAntwoord ValideerCertificaat(global::_calviTra.Kei.EindgebruikerService.ValideerCertificaatVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2/EindgebruikerService/Valideer" +
            "Certificaat", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2/EindgebruikerService/ValideerCertif" +
            "icaatResponse")]
        global::System.Threading.Tasks.Task<global::_calviTra.Kei.EindgebruikerService.ValideerCertificaatAntwoord> ValideerCertificaatAsync(global::_calviTra.Kei.EindgebruikerService.ValideerCertificaatVerzoek verzoek);
    }
}
