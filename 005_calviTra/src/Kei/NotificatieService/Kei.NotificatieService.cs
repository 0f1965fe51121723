namespace _calviTra.Kei.NotificatieService {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortGebeurtenis", Namespace="http://rechtspraak.nl/ToezichtS2S/Notificatie/v2")]
    public enum SoortGebeurtenis : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Begin = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Start autorisatie")]
        Startautorisatie = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wijziging = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Einde autorisatie")]
        Eindeautorisatie = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Einde = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Verwijderd = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Einde digitale behandeling")]
        Eindedigitalebehandeling = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Herstart digitale behandeling")]
        Herstartdigitalebehandeling = 9,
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
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Beslissing = 1005,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Zitting = 1006,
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
namespace _calviTra.Kei.NotificatieService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Notificatie/v2", ConfigurationName="Kei.NotificatieService.NotificatieService")]
    public interface NotificatieService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Notificatie/v2/NotificatieService/Zoek", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Notificatie/v2/NotificatieService/ZoekResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.NotificatieService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Notificatie/v2/NotificatieService/ZoekAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        ZoekAntwoord Zoek(ZoekVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Notificatie/v2/NotificatieService/Zoek", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Notificatie/v2/NotificatieService/ZoekResponse" +
            "")]
        System.Threading.Tasks.Task<_calviTra.Kei.NotificatieService.ZoekAntwoord> ZoekAsync(ZoekVerzoek Verzoek);
    }
}
