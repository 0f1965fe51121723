namespace _calviTra.Kei.BerichtService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Verzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MaakAanVerzoek))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="MaakAanVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
    public partial class MaakAanVerzoek : Verzoek {
        
        private string auteurField;
        
        private ObjectIdentificatieEnType behoortBijField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BerichtBijlage[] bijlagenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string inAntwoordOpField;
        
        private bool indicatieSpoedField;
        
        private bool indicatieVertrouwelijkField;
        
        private string inhoudField;
        
        private string onderwerpField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Auteur {
            get {
                return this.auteurField;
            }
            set {
                if ((object.ReferenceEquals(this.auteurField, value) != true)) {
                    this.auteurField = value;
                    this.RaisePropertyChanged("Auteur");
                }
            }
        }
        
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
        public BerichtBijlage[] Bijlagen {
            get {
                return this.bijlagenField;
            }
            set {
                if ((object.ReferenceEquals(this.bijlagenField, value) != true)) {
                    this.bijlagenField = value;
                    this.RaisePropertyChanged("Bijlagen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InAntwoordOp {
            get {
                return this.inAntwoordOpField;
            }
            set {
                if ((object.ReferenceEquals(this.inAntwoordOpField, value) != true)) {
                    this.inAntwoordOpField = value;
                    this.RaisePropertyChanged("InAntwoordOp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieSpoed {
            get {
                return this.indicatieSpoedField;
            }
            set {
                if ((this.indicatieSpoedField.Equals(value) != true)) {
                    this.indicatieSpoedField = value;
                    this.RaisePropertyChanged("IndicatieSpoed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieVertrouwelijk {
            get {
                return this.indicatieVertrouwelijkField;
            }
            set {
                if ((this.indicatieVertrouwelijkField.Equals(value) != true)) {
                    this.indicatieVertrouwelijkField = value;
                    this.RaisePropertyChanged("IndicatieVertrouwelijk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Inhoud {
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StandaardMaakAanAntwoord))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
    public partial class RaadpleegAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BerichtReferentie[] berichtenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BerichtReferentie[] Berichten {
            get {
                return this.berichtenField;
            }
            set {
                if ((object.ReferenceEquals(this.berichtenField, value) != true)) {
                    this.berichtenField = value;
                    this.RaisePropertyChanged("Berichten");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
    public partial class HaalOpAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BerichtDetail berichtField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BerichtDetail Bericht {
            get {
                return this.berichtField;
            }
            set {
                if ((object.ReferenceEquals(this.berichtField, value) != true)) {
                    this.berichtField = value;
                    this.RaisePropertyChanged("Bericht");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StandaardMaakAanAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class StandaardMaakAanAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string identificatieField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectIdentificatie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ObjectIdentificatieEnType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BerichtReferentie))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="BerichtReferentie", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
    public partial class BerichtReferentie : ObjectIdentificatie {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string onderwerpField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> datumVerzondenField;
        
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
        public System.Nullable<System.DateTime> DatumVerzonden {
            get {
                return this.datumVerzondenField;
            }
            set {
                if ((this.datumVerzondenField.Equals(value) != true)) {
                    this.datumVerzondenField = value;
                    this.RaisePropertyChanged("DatumVerzonden");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BerichtDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
    public partial class BerichtDetail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        private string auteurField;
        
        private ObjectReferentie behoortBijField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BerichtBijlage[] bijlagenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> datumVerzondenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<GeadresseerdePartij> geadresseerdeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ObjectIdentificatie inAntwoordOpField;
        
        private bool indicatieSpoedField;
        
        private bool indicatieVertrouwelijkField;
        
        private string inhoudField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Auteur {
            get {
                return this.auteurField;
            }
            set {
                if ((object.ReferenceEquals(this.auteurField, value) != true)) {
                    this.auteurField = value;
                    this.RaisePropertyChanged("Auteur");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BerichtBijlage[] Bijlagen {
            get {
                return this.bijlagenField;
            }
            set {
                if ((object.ReferenceEquals(this.bijlagenField, value) != true)) {
                    this.bijlagenField = value;
                    this.RaisePropertyChanged("Bijlagen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DatumVerzonden {
            get {
                return this.datumVerzondenField;
            }
            set {
                if ((this.datumVerzondenField.Equals(value) != true)) {
                    this.datumVerzondenField = value;
                    this.RaisePropertyChanged("DatumVerzonden");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<GeadresseerdePartij> Geadresseerde {
            get {
                return this.geadresseerdeField;
            }
            set {
                if ((object.ReferenceEquals(this.geadresseerdeField, value) != true)) {
                    this.geadresseerdeField = value;
                    this.RaisePropertyChanged("Geadresseerde");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObjectIdentificatie InAntwoordOp {
            get {
                return this.inAntwoordOpField;
            }
            set {
                if ((object.ReferenceEquals(this.inAntwoordOpField, value) != true)) {
                    this.inAntwoordOpField = value;
                    this.RaisePropertyChanged("InAntwoordOp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieSpoed {
            get {
                return this.indicatieSpoedField;
            }
            set {
                if ((this.indicatieSpoedField.Equals(value) != true)) {
                    this.indicatieSpoedField = value;
                    this.RaisePropertyChanged("IndicatieSpoed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieVertrouwelijk {
            get {
                return this.indicatieVertrouwelijkField;
            }
            set {
                if ((this.indicatieVertrouwelijkField.Equals(value) != true)) {
                    this.indicatieVertrouwelijkField = value;
                    this.RaisePropertyChanged("IndicatieVertrouwelijk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Inhoud {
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="BerichtBijlage", Namespace="http://rechtspraak.nl/ToezichtS2S/Bericht/v2")]
    public partial class BerichtBijlage : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string beschrijvingField;
        
        private Bijlage bijlageField;
        
        private int volgnummerField;
        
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
        public string Beschrijving {
            get {
                return this.beschrijvingField;
            }
            set {
                if ((object.ReferenceEquals(this.beschrijvingField, value) != true)) {
                    this.beschrijvingField = value;
                    this.RaisePropertyChanged("Beschrijving");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Volgnummer {
            get {
                return this.volgnummerField;
            }
            set {
                if ((this.volgnummerField.Equals(value) != true)) {
                    this.volgnummerField = value;
                    this.RaisePropertyChanged("Volgnummer");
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class BerichtServiceClient : System.ServiceModel.ClientBase<_calviTra.Kei.BerichtService.BerichtService>, _calviTra.Kei.BerichtService.BerichtService {
        
        public BerichtServiceClient() {
        }
        
        public BerichtServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public BerichtServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BerichtServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BerichtServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public _calviTra.Kei.BerichtService.RaadpleegAntwoord Raadpleeg(_calviTra.Kei.BerichtService.RaadpleegVerzoek verzoek) {
            return base.Channel.Raadpleeg(verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.BerichtService.RaadpleegAntwoord> RaadpleegAsync(_calviTra.Kei.BerichtService.RaadpleegVerzoek verzoek) {
            return base.Channel.RaadpleegAsync(verzoek);
        }
        
        public _calviTra.Kei.BerichtService.HaalOpAntwoord HaalOp(_calviTra.Kei.BerichtService.HaalOpVerzoek verzoek) {
            return base.Channel.HaalOp(verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.BerichtService.HaalOpAntwoord> HaalOpAsync(_calviTra.Kei.BerichtService.HaalOpVerzoek verzoek) {
            return base.Channel.HaalOpAsync(verzoek);
        }
        
        public _calviTra.Kei.BerichtService.StandaardMaakAanAntwoord MaakAan(_calviTra.Kei.BerichtService.MaakAanVerzoek verzoek) {
            return base.Channel.MaakAan(verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.BerichtService.StandaardMaakAanAntwoord> MaakAanAsync(_calviTra.Kei.BerichtService.MaakAanVerzoek verzoek) {
            return base.Channel.MaakAanAsync(verzoek);
        }
    }
}
