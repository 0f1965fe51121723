namespace _calviTra.Kei.BeslissingService {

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
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortBeslissing", Namespace="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1")]
    public enum SoortBeslissing : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Toegewezen = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Toegewezen onder voorwaarden")]
        Toegewezenondervoorwaarden = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Gedeeltelijk toegewezen")]
        Gedeeltelijktoegewezen = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Gedeeltelijk toegewezen onder voorwaarden")]
        Gedeeltelijktoegewezenondervoorwaarden = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Afgewezen = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Niet ontvankelijk")]
        Nietontvankelijk = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Niet ontvankelijk - Beheershandeling")]
        NietontvankelijkBeheershandeling = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Niet ontvankelijk - betrokkene in staat tot beschikkingshandeling")]
        Nietontvankelijkbetrokkeneinstaattotbeschikkingshandeling = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Niet ontvangen")]
        Nietontvangen = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Op andere wijze afgedaan")]
        Opanderewijzeafgedaan = 10,
    }

    /// <remarks/>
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
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Beslissing = 1005,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Zitting = 1006,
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
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1", ConfigurationName="Kei.BeslissingService.BeslissingService")]
    public interface BeslissingService {
        
        // CODEGEN: Generating message contract since the operation Raadpleeg is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/RaadpleegResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::_calviTra.Kei.BeslissingService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/RaadpleegAnt" +
            "woordFault", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        global::_calviTra.Kei.BeslissingService.RaadpleegAntwoord Raadpleeg(global::_calviTra.Kei.BeslissingService.RaadpleegVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/RaadpleegResponse")]
        global::System.Threading.Tasks.Task<global::_calviTra.Kei.BeslissingService.RaadpleegAntwoord> RaadpleegAsync(global::_calviTra.Kei.BeslissingService.RaadpleegVerzoek Verzoek);
        
        // CODEGEN: Generating message contract since the operation HaalOp is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/HaalOpResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::_calviTra.Kei.BeslissingService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/HaalOpAntwoo" +
            "rdFault", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        global::_calviTra.Kei.BeslissingService.HaalOpAntwoord HaalOp(global::_calviTra.Kei.BeslissingService.HaalOpVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1/BeslissingService/HaalOpResponse")]
        global::System.Threading.Tasks.Task<global::_calviTra.Kei.BeslissingService.HaalOpAntwoord> HaalOpAsync(global::_calviTra.Kei.BeslissingService.HaalOpVerzoek verzoek);
    }
}
