namespace _calviTra.Kei.MetadataService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/MetadataService/v1", ConfigurationName="Kei.MetadataService.MetadataService")]
    public interface MetadataService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/Service/MetadataService/RaadpleegCodelijst/v1", ReplyAction="http://rechtspraak.nl/MetadataService/v1/MetadataService/RaadpleegCodelijstR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.MetadataService.Antwoord), Action="http://rechtspraak.nl/MetadataService/v1/MetadataService/RaadpleegCodelijstAntwoordFaul" +
            "t", Name="Antwoord", Namespace="http://rechtspraak.nl/Service/Algemeen/v1")]
        RaadpleegCodelijstAntwoord RaadpleegCodelijst(RaadpleegCodelijstVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/Service/MetadataService/RaadpleegCodelijst/v1", ReplyAction="http://rechtspraak.nl/MetadataService/v1/MetadataService/RaadpleegCodelijstR" +
            "esponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.MetadataService.RaadpleegCodelijstAntwoord> RaadpleegCodelijstAsync(RaadpleegCodelijstVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/Service/MetadataService/RaadpleegCodelijstRelatie/v1", ReplyAction="http://rechtspraak.nl/MetadataService/v1/MetadataService/RaadpleegCodelijstRe" +
            "latieResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.MetadataService.Antwoord), Action="http://rechtspraak.nl/MetadataService/v1/MetadataService/RaadpleegCodelijstRelatieAnt" +
            "woordFault", Name="Antwoord", Namespace="http://rechtspraak.nl/Service/Algemeen/v1")]
        RaadpleegCodelijstRelatieAntwoord RaadpleegCodelijstRelatie(RaadpleegCodelijstRelatieVerzoek verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/Service/MetadataService/RaadpleegCodelijstRelatie/v1", ReplyAction="http://rechtspraak.nl/MetadataService/v1/MetadataService/RaadpleegCodelijstRe" +
            "latieResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.MetadataService.RaadpleegCodelijstRelatieAntwoord> RaadpleegCodelijstRelatieAsync(RaadpleegCodelijstRelatieVerzoek verzoek);
    }
}
