namespace _calviTra.Kei.MetadataService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class MetadataServiceClient : System.ServiceModel.ClientBase<MetadataService>, MetadataService {
        
        public MetadataServiceClient() {
        }
        
        public MetadataServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MetadataServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MetadataServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MetadataServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public RaadpleegCodelijstAntwoord RaadpleegCodelijst(RaadpleegCodelijstVerzoek verzoek) {
            return base.Channel.RaadpleegCodelijst(verzoek);
        }

        public System.Threading.Tasks.Task<RaadpleegCodelijstAntwoord> RaadpleegCodelijstAsync(RaadpleegCodelijstVerzoek verzoek) {
            return base.Channel.RaadpleegCodelijstAsync(verzoek);
        }

        public RaadpleegCodelijstRelatieAntwoord RaadpleegCodelijstRelatie(RaadpleegCodelijstRelatieVerzoek verzoek) {
            return base.Channel.RaadpleegCodelijstRelatie(verzoek);
        }

        public System.Threading.Tasks.Task<RaadpleegCodelijstRelatieAntwoord> RaadpleegCodelijstRelatieAsync(RaadpleegCodelijstRelatieVerzoek verzoek) {
            return base.Channel.RaadpleegCodelijstRelatieAsync(verzoek);
        }
    }
}
namespace _calviTra.Kei.FormulierService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Verzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DienInVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DienInBijlageVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpBijlageVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(TrekInVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StandaardHaalOpVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegVerzoek))]
    public partial class Verzoek : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private VerzoekContext operatieContextField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public VerzoekContext OperatieContext {
            get {
                return this.operatieContextField;
            }
            set {
                if ((object.ReferenceEquals(this.operatieContextField, value) != true)) {
                    this.operatieContextField = value;
                    this.RaisePropertyChanged("OperatieContext");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VerzoekContext", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class VerzoekContext : AntwoordContext {
        
        private string organisatieField;

        private SoortPersoonsRegister registerField;

        private SoftwareVersie softwareVersieField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Organisatie {
            get {
                return this.organisatieField;
            }
            set {
                if ((object.ReferenceEquals(this.organisatieField, value) != true)) {
                    this.organisatieField = value;
                    this.RaisePropertyChanged("Organisatie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortPersoonsRegister Register {
            get {
                return this.registerField;
            }
            set {
                if ((this.registerField.Equals(value) != true)) {
                    this.registerField = value;
                    this.RaisePropertyChanged("Register");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public SoftwareVersie SoftwareVersie {
            get {
                return this.softwareVersieField;
            }
            set {
                if ((object.ReferenceEquals(this.softwareVersieField, value) != true)) {
                    this.softwareVersieField = value;
                    this.RaisePropertyChanged("SoftwareVersie");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DienInVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class DienInVerzoek : Verzoek {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string formulierField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string volgnummerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string formulierSjabloonField;
        
        private int modelVersieField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ObjectIdentificatieEnType behoortBijField;
        
        private bool indicatieConceptField;
        
        private Gegeven[] waardenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Formulier {
            get {
                return this.formulierField;
            }
            set {
                if ((object.ReferenceEquals(this.formulierField, value) != true)) {
                    this.formulierField = value;
                    this.RaisePropertyChanged("Formulier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Volgnummer {
            get {
                return this.volgnummerField;
            }
            set {
                if ((object.ReferenceEquals(this.volgnummerField, value) != true)) {
                    this.volgnummerField = value;
                    this.RaisePropertyChanged("Volgnummer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string FormulierSjabloon {
            get {
                return this.formulierSjabloonField;
            }
            set {
                if ((object.ReferenceEquals(this.formulierSjabloonField, value) != true)) {
                    this.formulierSjabloonField = value;
                    this.RaisePropertyChanged("FormulierSjabloon");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public int ModelVersie {
            get {
                return this.modelVersieField;
            }
            set {
                if ((this.modelVersieField.Equals(value) != true)) {
                    this.modelVersieField = value;
                    this.RaisePropertyChanged("ModelVersie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public ObjectIdentificatieEnType BehoortBij {
            get {
                return this.behoortBijField;
            }
            set {
                if ((object.ReferenceEquals(this.behoortBijField, value) != true)) {
                    this.behoortBijField = value;
                    this.RaisePropertyChanged("BehoortBij");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public bool IndicatieConcept {
            get {
                return this.indicatieConceptField;
            }
            set {
                if ((this.indicatieConceptField.Equals(value) != true)) {
                    this.indicatieConceptField = value;
                    this.RaisePropertyChanged("IndicatieConcept");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false, Order=6)]
        public Gegeven[] Waarden {
            get {
                return this.waardenField;
            }
            set {
                if ((object.ReferenceEquals(this.waardenField, value) != true)) {
                    this.waardenField = value;
                    this.RaisePropertyChanged("Waarden");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DienInBijlageVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class DienInBijlageVerzoek : Verzoek {
        
        private Bijlage bijlageField;
        
        private string formulierField;
        
        private string gegevenField;
        
        private int modelVersieField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> regelnummerField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Bijlage Bijlage {
            get {
                return this.bijlageField;
            }
            set {
                if ((object.ReferenceEquals(this.bijlageField, value) != true)) {
                    this.bijlageField = value;
                    this.RaisePropertyChanged("Bijlage");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Formulier {
            get {
                return this.formulierField;
            }
            set {
                if ((object.ReferenceEquals(this.formulierField, value) != true)) {
                    this.formulierField = value;
                    this.RaisePropertyChanged("Formulier");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Gegeven {
            get {
                return this.gegevenField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevenField, value) != true)) {
                    this.gegevenField = value;
                    this.RaisePropertyChanged("Gegeven");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int ModelVersie {
            get {
                return this.modelVersieField;
            }
            set {
                if ((this.modelVersieField.Equals(value) != true)) {
                    this.modelVersieField = value;
                    this.RaisePropertyChanged("ModelVersie");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Regelnummer {
            get {
                return this.regelnummerField;
            }
            set {
                if ((this.regelnummerField.Equals(value) != true)) {
                    this.regelnummerField = value;
                    this.RaisePropertyChanged("Regelnummer");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpBijlageVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class HaalOpBijlageVerzoek : Verzoek {
        
        private string formulierField;
        
        private string gegevenField;
        
        private int modelVersieField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> regelnummerField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Formulier {
            get {
                return this.formulierField;
            }
            set {
                if ((object.ReferenceEquals(this.formulierField, value) != true)) {
                    this.formulierField = value;
                    this.RaisePropertyChanged("Formulier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Gegeven {
            get {
                return this.gegevenField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevenField, value) != true)) {
                    this.gegevenField = value;
                    this.RaisePropertyChanged("Gegeven");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int ModelVersie {
            get {
                return this.modelVersieField;
            }
            set {
                if ((this.modelVersieField.Equals(value) != true)) {
                    this.modelVersieField = value;
                    this.RaisePropertyChanged("ModelVersie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Regelnummer {
            get {
                return this.regelnummerField;
            }
            set {
                if ((this.regelnummerField.Equals(value) != true)) {
                    this.regelnummerField = value;
                    this.RaisePropertyChanged("Regelnummer");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TrekInVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class TrekInVerzoek : Verzoek {
        
        private string formulierField;
        
        private string volgnummerField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Formulier {
            get {
                return this.formulierField;
            }
            set {
                if ((object.ReferenceEquals(this.formulierField, value) != true)) {
                    this.formulierField = value;
                    this.RaisePropertyChanged("Formulier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Volgnummer {
            get {
                return this.volgnummerField;
            }
            set {
                if ((object.ReferenceEquals(this.volgnummerField, value) != true)) {
                    this.volgnummerField = value;
                    this.RaisePropertyChanged("Volgnummer");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StandaardHaalOpVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpVerzoek))]
    public partial class StandaardHaalOpVerzoek : Verzoek {
        
        private ObjectIdentificatieEnVersie objectField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public ObjectIdentificatieEnVersie Object {
            get {
                return this.objectField;
            }
            set {
                if ((object.ReferenceEquals(this.objectField, value) != true)) {
                    this.objectField = value;
                    this.RaisePropertyChanged("Object");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class HaalOpVerzoek : StandaardHaalOpVerzoek {
        
        private bool indicatieInclusiefBijlagenField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieInclusiefBijlagen {
            get {
                return this.indicatieInclusiefBijlagenField;
            }
            set {
                if ((this.indicatieInclusiefBijlagenField.Equals(value) != true)) {
                    this.indicatieInclusiefBijlagenField = value;
                    this.RaisePropertyChanged("IndicatieInclusiefBijlagen");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class RaadpleegVerzoek : Verzoek {
        
        private ObjectIdentificatieEnType behoortBijField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ArrayOfIdentificatieCode formulierSoortField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public ObjectIdentificatieEnType BehoortBij {
            get {
                return this.behoortBijField;
            }
            set {
                if ((object.ReferenceEquals(this.behoortBijField, value) != true)) {
                    this.behoortBijField = value;
                    this.RaisePropertyChanged("BehoortBij");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ArrayOfIdentificatieCode FormulierSoort {
            get {
                return this.formulierSoortField;
            }
            set {
                if ((object.ReferenceEquals(this.formulierSoortField, value) != true)) {
                    this.formulierSoortField = value;
                    this.RaisePropertyChanged("FormulierSoort");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectIdentificatieEnType", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ObjectReferentie))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NotificatieObjectReferentie))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BehoortBij))]
    public partial class ObjectIdentificatieEnType : ObjectIdentificatie {
        
        private SoortObject typeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortObject Type {
            get {
                return this.typeField;
            }
            set {
                if ((this.typeField.Equals(value) != true)) {
                    this.typeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfIdentificatieCode", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2", ItemName="IdentificatieCode")]
    public partial class ArrayOfIdentificatieCode : System.Collections.Generic.List<string> {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AntwoordContext", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VerzoekContext))]
    public partial class AntwoordContext : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string externeReferentieField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExterneReferentie {
            get {
                return this.externeReferentieField;
            }
            set {
                if ((object.ReferenceEquals(this.externeReferentieField, value) != true)) {
                    this.externeReferentieField = value;
                    this.RaisePropertyChanged("ExterneReferentie");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
