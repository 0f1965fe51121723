using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace _calviTra.Kei.BeslissingService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class BeslissingServiceClient : System.ServiceModel.ClientBase<_calviTra.Kei.BeslissingService.BeslissingService>, _calviTra.Kei.BeslissingService.BeslissingService
    {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public BeslissingServiceClient() {
        }
        
        public BeslissingServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public BeslissingServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BeslissingServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BeslissingServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public _calviTra.Kei.BeslissingService.RaadpleegAntwoord Raadpleeg(_calviTra.Kei.BeslissingService.RaadpleegVerzoek Verzoek) {
            return base.Channel.Raadpleeg(Verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.BeslissingService.RaadpleegAntwoord> RaadpleegAsync(_calviTra.Kei.BeslissingService.RaadpleegVerzoek Verzoek) {
            return base.Channel.RaadpleegAsync(Verzoek);
        }
        
        public _calviTra.Kei.BeslissingService.HaalOpAntwoord HaalOp(_calviTra.Kei.BeslissingService.HaalOpVerzoek verzoek) {
            return base.Channel.HaalOp(verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.BeslissingService.HaalOpAntwoord> HaalOpAsync(_calviTra.Kei.BeslissingService.HaalOpVerzoek verzoek) {
            return base.Channel.HaalOpAsync(verzoek);
        }
    }
}
