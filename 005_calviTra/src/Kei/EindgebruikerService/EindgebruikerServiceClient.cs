namespace _calviTra.Kei.EindgebruikerService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TestMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class TestMelding : Melding {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EindgebruikerServiceClient : System.ServiceModel.ClientBase<_calviTra.Kei.EindgebruikerService.EindgebruikerService>, _calviTra.Kei.EindgebruikerService.EindgebruikerService {
        
        public EindgebruikerServiceClient() {
        }
        
        public EindgebruikerServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EindgebruikerServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EindgebruikerServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EindgebruikerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public _calviTra.Kei.EindgebruikerService.ValideerCertificaatAntwoord ValideerCertificaat(_calviTra.Kei.EindgebruikerService.ValideerCertificaatVerzoek verzoek) {
            return base.Channel.ValideerCertificaat(verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.EindgebruikerService.ValideerCertificaatAntwoord> ValideerCertificaatAsync(_calviTra.Kei.EindgebruikerService.ValideerCertificaatVerzoek verzoek) {
            return base.Channel.ValideerCertificaatAsync(verzoek);
        }
    }
}
