namespace _calviTra.Kei.FormulierService {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortMimeType", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public enum SoortMimeType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="application/octet-stream")]
        applicationoctetstream = 2147483647,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="application/pdf")]
        applicationpdf = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="image/gif")]
        imagegif = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="image/jpeg")]
        imagejpeg = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="image/png")]
        imagepng = 4,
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortVergelijking", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public enum SoortVergelijking : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Is niet gelijk aan")]
        Isnietgelijkaan = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Is gelijk aan")]
        Isgelijkaan = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Is kleiner dan")]
        Iskleinerdan = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Is kleiner of gelijk aan")]
        Iskleinerofgelijkaan = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Heeft waarde?")]
        Heeftwaarde = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortVerwerking", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public enum SoortVerwerking : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aanmaken = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Concept bewaren")]
        Conceptbewaren = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Indienen = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completeren = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aanvullen = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inzien = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Intrekken = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Verwijderen = 128,
    }
}
namespace _calviTra.Kei.FormulierService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2", ConfigurationName="Kei.FormulierService.FormulierService")]
    public interface FormulierService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/RaadpleegResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/RaadpleegAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        RaadpleegAntwoord Raadpleeg(RaadpleegVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/RaadpleegResponse" +
            "")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.RaadpleegAntwoord> RaadpleegAsync(RaadpleegVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpSjabloon", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpSjabloonResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpSjabloonAntwoordFaul" +
            "t", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        HaalOpSjabloonAntwoord HaalOpSjabloon(StandaardHaalOpVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpSjabloon", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpSjabloonResponse" +
            "")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.HaalOpSjabloonAntwoord> HaalOpSjabloonAsync(StandaardHaalOpVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienIn", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        DienInAntwoord DienIn(DienInVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienIn", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.DienInAntwoord> DienInAsync(DienInVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInBijlage", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInBijlageResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInBijlageAntwoordFa" +
            "ult", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        DienInBijlageAntwoord DienInBijlage(DienInBijlageVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInBijlage", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/DienInBijlageResponse" +
            "")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.DienInBijlageAntwoord> DienInBijlageAsync(DienInBijlageVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        HaalOpAntwoord HaalOp(HaalOpVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.HaalOpAntwoord> HaalOpAsync(HaalOpVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpBijlage", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpBijlageResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpBijlageAntwoordFa" +
            "ult", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        HaalOpBijlageAntwoord HaalOpBijlage(HaalOpBijlageVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpBijlage", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/HaalOpBijlageResponse" +
            "")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.HaalOpBijlageAntwoord> HaalOpBijlageAsync(HaalOpBijlageVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/TrekIn", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/TrekInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/TrekInAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        Antwoord TrekIn(TrekInVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/TrekIn", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/TrekInResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.Antwoord> TrekInAsync(TrekInVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/ZoekSjablonen", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/ZoekSjablonenRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.FormulierService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/ZoekSjablonenAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        ZoekSjablonenAntwoord ZoekSjablonen(Verzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/ZoekSjablonen", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/FormulierService/ZoekSjablonenRespon" +
            "se")]
        System.Threading.Tasks.Task<_calviTra.Kei.FormulierService.ZoekSjablonenAntwoord> ZoekSjablonenAsync(Verzoek Verzoek);
    }
}
