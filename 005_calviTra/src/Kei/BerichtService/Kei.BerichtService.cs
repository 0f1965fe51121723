namespace _calviTra.Kei.BerichtService {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GeadresseerdePartij", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
    public enum GeadresseerdePartij : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="TZ:Toezichthouder")]
        TZToezichthouder = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="TZ:Uitvoerder")]
        TZUitvoerder = 2,
    }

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
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2", ConfigurationName="Kei.BerichtService.BerichtService")]
    public interface BerichtService {
        
        // CODEGEN: Generating message contract since the operation Raadpleeg is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/RaadpleegResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::_calviTra.Kei.BerichtService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/RaadpleegAntwoordFau" +
            "lt", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        global::_calviTra.Kei.BerichtService.RaadpleegAntwoord Raadpleeg(global::_calviTra.Kei.BerichtService.RaadpleegVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/RaadpleegResponse")]
        global::System.Threading.Tasks.Task<global::_calviTra.Kei.BerichtService.RaadpleegAntwoord> RaadpleegAsync(global::_calviTra.Kei.BerichtService.RaadpleegVerzoek verzoek);
        
        // CODEGEN: Generating message contract since the operation HaalOp is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/HaalOpResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::_calviTra.Kei.BerichtService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/HaalOpAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        global::_calviTra.Kei.BerichtService.HaalOpAntwoord HaalOp(global::_calviTra.Kei.BerichtService.HaalOpVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/HaalOpResponse")]
        global::System.Threading.Tasks.Task<global::_calviTra.Kei.BerichtService.HaalOpAntwoord> HaalOpAsync(global::_calviTra.Kei.BerichtService.HaalOpVerzoek verzoek);
        
        // CODEGEN: Generating message contract since the operation MaakAan is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/MaakAan", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/MaakAanResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(global::_calviTra.Kei.BerichtService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/MaakAanAntwoordFault" +
            "", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        global::_calviTra.Kei.BerichtService.StandaardMaakAanAntwoord MaakAan(global::_calviTra.Kei.BerichtService.MaakAanVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/MaakAan", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Bericht/v2/BerichtService/MaakAanResponse")]
        global::System.Threading.Tasks.Task<global::_calviTra.Kei.BerichtService.StandaardMaakAanAntwoord> MaakAanAsync(global::_calviTra.Kei.BerichtService.MaakAanVerzoek verzoek);
    }
}
