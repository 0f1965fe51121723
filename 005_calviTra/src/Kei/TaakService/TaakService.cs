namespace _calviTra.Kei.TaakService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Verzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1")]
    public partial class HaalOpVerzoek : Verzoek {
        
        private string identificatieField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1")]
    public partial class RaadpleegVerzoek : Verzoek {
        
        private string formulierField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegAntwoord))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidatieMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class ValidatieMelding : BerichtMelding {
        
        private string gegevenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> regelnummerField;
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="TestMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class TestMelding : Melding {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1")]
    public partial class HaalOpAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TaakDetail taakField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TaakDetail Taak {
            get {
                return this.taakField;
            }
            set {
                if ((object.ReferenceEquals(this.taakField, value) != true)) {
                    this.taakField = value;
                    this.RaisePropertyChanged("Taak");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1")]
    public partial class RaadpleegAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TaakReferentie[] takenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TaakReferentie[] Taken {
            get {
                return this.takenField;
            }
            set {
                if ((object.ReferenceEquals(this.takenField, value) != true)) {
                    this.takenField = value;
                    this.RaisePropertyChanged("Taken");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TaakReferentie", Namespace="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1")]
    public partial class TaakReferentie : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string onderwerpField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Onderwerp {
            get {
                return this.onderwerpField;
            }
            set {
                if ((object.ReferenceEquals(this.onderwerpField, value) != true)) {
                    this.onderwerpField = value;
                    this.RaisePropertyChanged("Onderwerp");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="TaakDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1")]
    public partial class TaakDetail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        private string zaakField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string onderwerpField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string toelichtingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> datumAanmaakField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> datumGereedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string formulierField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string formulierSjabloonField;
        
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
        public string Zaak {
            get {
                return this.zaakField;
            }
            set {
                if ((object.ReferenceEquals(this.zaakField, value) != true)) {
                    this.zaakField = value;
                    this.RaisePropertyChanged("Zaak");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Onderwerp {
            get {
                return this.onderwerpField;
            }
            set {
                if ((object.ReferenceEquals(this.onderwerpField, value) != true)) {
                    this.onderwerpField = value;
                    this.RaisePropertyChanged("Onderwerp");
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
        public System.Nullable<System.DateTime> DatumAanmaak {
            get {
                return this.datumAanmaakField;
            }
            set {
                if ((this.datumAanmaakField.Equals(value) != true)) {
                    this.datumAanmaakField = value;
                    this.RaisePropertyChanged("DatumAanmaak");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DatumGereed {
            get {
                return this.datumGereedField;
            }
            set {
                if ((this.datumGereedField.Equals(value) != true)) {
                    this.datumGereedField = value;
                    this.RaisePropertyChanged("DatumGereed");
                }
            }
        }
        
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1", ConfigurationName="Kei.TaakService.TaakService")]
    public interface TaakService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/HaalOpResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.TaakService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/HaalOpAntwoordFault", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        _calviTra.Kei.TaakService.HaalOpAntwoord HaalOp(_calviTra.Kei.TaakService.HaalOpVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/HaalOpResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.TaakService.HaalOpAntwoord> HaalOpAsync(_calviTra.Kei.TaakService.HaalOpVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/RaadpleegResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.TaakService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/RaadpleegAntwoordFault", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        _calviTra.Kei.TaakService.RaadpleegAntwoord Raadpleeg(_calviTra.Kei.TaakService.RaadpleegVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/Raadpleeg", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Taak/v2.1/TaakService/RaadpleegResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.TaakService.RaadpleegAntwoord> RaadpleegAsync(_calviTra.Kei.TaakService.RaadpleegVerzoek Verzoek);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class TaakServiceClient : System.ServiceModel.ClientBase<_calviTra.Kei.TaakService.TaakService>, _calviTra.Kei.TaakService.TaakService {
        
        public TaakServiceClient() {
        }
        
        public TaakServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TaakServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaakServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaakServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public _calviTra.Kei.TaakService.HaalOpAntwoord HaalOp(_calviTra.Kei.TaakService.HaalOpVerzoek Verzoek) {
            return base.Channel.HaalOp(Verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.TaakService.HaalOpAntwoord> HaalOpAsync(_calviTra.Kei.TaakService.HaalOpVerzoek Verzoek) {
            return base.Channel.HaalOpAsync(Verzoek);
        }
        
        public _calviTra.Kei.TaakService.RaadpleegAntwoord Raadpleeg(_calviTra.Kei.TaakService.RaadpleegVerzoek Verzoek) {
            return base.Channel.Raadpleeg(Verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.TaakService.RaadpleegAntwoord> RaadpleegAsync(_calviTra.Kei.TaakService.RaadpleegVerzoek Verzoek) {
            return base.Channel.RaadpleegAsync(Verzoek);
        }
    }
}
