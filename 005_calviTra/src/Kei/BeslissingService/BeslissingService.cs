namespace _calviTra.Kei.BeslissingService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Verzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpVerzoek))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="SoftwareVersie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class SoftwareVersie : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string leverancierField;
        
        private string pakketnaamField;
        
        private string versieField;
        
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
        public string Leverancier {
            get {
                return this.leverancierField;
            }
            set {
                if ((object.ReferenceEquals(this.leverancierField, value) != true)) {
                    this.leverancierField = value;
                    this.RaisePropertyChanged("Leverancier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Pakketnaam {
            get {
                return this.pakketnaamField;
            }
            set {
                if ((object.ReferenceEquals(this.pakketnaamField, value) != true)) {
                    this.pakketnaamField = value;
                    this.RaisePropertyChanged("Pakketnaam");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Versie {
            get {
                return this.versieField;
            }
            set {
                if ((object.ReferenceEquals(this.versieField, value) != true)) {
                    this.versieField = value;
                    this.RaisePropertyChanged("Versie");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1")]
    public partial class RaadpleegVerzoek : Verzoek {
        
        private ObjectIdentificatieEnType behoortBijField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StandaardHaalOpVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class HaalOpVerzoek : Verzoek {
        
        private ObjectIdentificatie objectField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public ObjectIdentificatie Object {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpAntwoord))]
    public partial class Antwoord : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private AntwoordContext operatieContextField;
        
        private Verwerkingsresultaat verwerkingsresultaatField;
        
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
        public AntwoordContext OperatieContext {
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Verwerkingsresultaat Verwerkingsresultaat {
            get {
                return this.verwerkingsresultaatField;
            }
            set {
                if ((object.ReferenceEquals(this.verwerkingsresultaatField, value) != true)) {
                    this.verwerkingsresultaatField = value;
                    this.RaisePropertyChanged("Verwerkingsresultaat");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Verwerkingsresultaat", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class Verwerkingsresultaat : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string incidentCodeField;
        
        private bool indicatieCorrectVerwerktField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Melding[] meldingenField;
        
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
        public string IncidentCode {
            get {
                return this.incidentCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.incidentCodeField, value) != true)) {
                    this.incidentCodeField = value;
                    this.RaisePropertyChanged("IncidentCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieCorrectVerwerkt {
            get {
                return this.indicatieCorrectVerwerktField;
            }
            set {
                if ((this.indicatieCorrectVerwerktField.Equals(value) != true)) {
                    this.indicatieCorrectVerwerktField = value;
                    this.RaisePropertyChanged("IndicatieCorrectVerwerkt");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Melding[] Meldingen {
            get {
                return this.meldingenField;
            }
            set {
                if ((object.ReferenceEquals(this.meldingenField, value) != true)) {
                    this.meldingenField = value;
                    this.RaisePropertyChanged("Meldingen");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Melding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ObjectMelding))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BerichtMelding))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ValidatieMelding))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(TestMelding))]
    public partial class Melding : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private MeldingCode codeField;
        
        private string omschrijvingField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public MeldingCode Code {
            get {
                return this.codeField;
            }
            set {
                if ((this.codeField.Equals(value) != true)) {
                    this.codeField = value;
                    this.RaisePropertyChanged("Code");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                if ((object.ReferenceEquals(this.omschrijvingField, value) != true)) {
                    this.omschrijvingField = value;
                    this.RaisePropertyChanged("Omschrijving");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class ObjectMelding : Melding {
        
        private string identificatieField;
        
        private SoortObject typeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Identificatie {
            get {
                return this.identificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.identificatieField, value) != true)) {
                    this.identificatieField = value;
                    this.RaisePropertyChanged("Identificatie");
                }
            }
        }
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="BerichtMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ValidatieMelding))]
    public partial class BerichtMelding : Melding {
        
        private string onderdeelField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Onderdeel {
            get {
                return this.onderdeelField;
            }
            set {
                if ((object.ReferenceEquals(this.onderdeelField, value) != true)) {
                    this.onderdeelField = value;
                    this.RaisePropertyChanged("Onderdeel");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1")]
    public partial class RaadpleegAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BeslissingReferentie[] beslissingenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BeslissingReferentie[] Beslissingen {
            get {
                return this.beslissingenField;
            }
            set {
                if ((object.ReferenceEquals(this.beslissingenField, value) != true)) {
                    this.beslissingenField = value;
                    this.RaisePropertyChanged("Beslissingen");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1")]
    public partial class HaalOpAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BeslissingDetail beslissingField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BeslissingDetail Beslissing {
            get {
                return this.beslissingField;
            }
            set {
                if ((object.ReferenceEquals(this.beslissingField, value) != true)) {
                    this.beslissingField = value;
                    this.RaisePropertyChanged("Beslissing");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectIdentificatie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ObjectIdentificatieEnType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BeslissingReferentie))]
    public partial class ObjectIdentificatie : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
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
        public string Identificatie {
            get {
                return this.identificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.identificatieField, value) != true)) {
                    this.identificatieField = value;
                    this.RaisePropertyChanged("Identificatie");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectIdentificatieEnType", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ObjectReferentie))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectReferentie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class ObjectReferentie : ObjectIdentificatieEnType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BeslissingReferentie", Namespace="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1")]
    public partial class BeslissingReferentie : ObjectIdentificatie {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> beslissingsdatumField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Beslissingsdatum {
            get {
                return this.beslissingsdatumField;
            }
            set {
                if ((this.beslissingsdatumField.Equals(value) != true)) {
                    this.beslissingsdatumField = value;
                    this.RaisePropertyChanged("Beslissingsdatum");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BeslissingDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Beslissing/v2.1")]
    public partial class BeslissingDetail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        private ObjectReferentie behoortBijField;
        
        private System.DateTime beslissingsdatumField;
        
        private SoortBeslissing soortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> toegewezenBedragField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string voorwaardenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string toelichtingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Bijlage documentField;
        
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
        public string Identificatie {
            get {
                return this.identificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.identificatieField, value) != true)) {
                    this.identificatieField = value;
                    this.RaisePropertyChanged("Identificatie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public ObjectReferentie BehoortBij {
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime Beslissingsdatum {
            get {
                return this.beslissingsdatumField;
            }
            set {
                if ((this.beslissingsdatumField.Equals(value) != true)) {
                    this.beslissingsdatumField = value;
                    this.RaisePropertyChanged("Beslissingsdatum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortBeslissing Soort {
            get {
                return this.soortField;
            }
            set {
                if ((this.soortField.Equals(value) != true)) {
                    this.soortField = value;
                    this.RaisePropertyChanged("Soort");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> ToegewezenBedrag {
            get {
                return this.toegewezenBedragField;
            }
            set {
                if ((this.toegewezenBedragField.Equals(value) != true)) {
                    this.toegewezenBedragField = value;
                    this.RaisePropertyChanged("ToegewezenBedrag");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Voorwaarden {
            get {
                return this.voorwaardenField;
            }
            set {
                if ((object.ReferenceEquals(this.voorwaardenField, value) != true)) {
                    this.voorwaardenField = value;
                    this.RaisePropertyChanged("Voorwaarden");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Toelichting {
            get {
                return this.toelichtingField;
            }
            set {
                if ((object.ReferenceEquals(this.toelichtingField, value) != true)) {
                    this.toelichtingField = value;
                    this.RaisePropertyChanged("Toelichting");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Bijlage Document {
            get {
                return this.documentField;
            }
            set {
                if ((object.ReferenceEquals(this.documentField, value) != true)) {
                    this.documentField = value;
                    this.RaisePropertyChanged("Document");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Bijlage", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class Bijlage : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private SoortMimeType contentTypeField;
        
        private byte[] inhoudField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortMimeType ContentType {
            get {
                return this.contentTypeField;
            }
            set {
                if ((this.contentTypeField.Equals(value) != true)) {
                    this.contentTypeField = value;
                    this.RaisePropertyChanged("ContentType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public byte[] Inhoud {
            get {
                return this.inhoudField;
            }
            set {
                if ((object.ReferenceEquals(this.inhoudField, value) != true)) {
                    this.inhoudField = value;
                    this.RaisePropertyChanged("Inhoud");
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
