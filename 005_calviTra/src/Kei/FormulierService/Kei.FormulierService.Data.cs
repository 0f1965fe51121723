namespace _calviTra.Kei.FormulierService {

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
    [System.Runtime.Serialization.DataContractAttribute(Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpSjabloonAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DienInAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DienInBijlageAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(HaalOpBijlageAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZoekSjablonenAntwoord))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectIdentificatie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ObjectIdentificatieEnType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ObjectIdentificatieEnVersie))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FormulierReferentie))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectIdentificatieEnVersie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class ObjectIdentificatieEnVersie : ObjectIdentificatie {
        
        private int modelVersieField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectReferentie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class ObjectReferentie : ObjectIdentificatieEnType {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ArrayOfModelVersie mogelijkeModelVersiesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ArrayOfModelVersie MogelijkeModelVersies {
            get {
                return this.mogelijkeModelVersiesField;
            }
            set {
                if ((object.ReferenceEquals(this.mogelijkeModelVersiesField, value) != true)) {
                    this.mogelijkeModelVersiesField = value;
                    this.RaisePropertyChanged("MogelijkeModelVersies");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfModelVersie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2", ItemName="ModelVersie")]
    public partial class ArrayOfModelVersie : System.Collections.Generic.List<int> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NotificatieObjectReferentie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class NotificatieObjectReferentie : ObjectIdentificatieEnType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BehoortBij", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class BehoortBij : ObjectIdentificatieEnType {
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class RaadpleegAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private RaadpleegFormulier[] formulierenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RaadpleegFormulier[] Formulieren {
            get {
                return this.formulierenField;
            }
            set {
                if ((object.ReferenceEquals(this.formulierenField, value) != true)) {
                    this.formulierenField = value;
                    this.RaisePropertyChanged("Formulieren");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpSjabloonAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class HaalOpSjabloonAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FormulierSjabloonSpecificatie formulierSjabloonField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FormulierSjabloonSpecificatie FormulierSjabloon {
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DienInAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class DienInAntwoord : Antwoord {
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DienInBijlageAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class DienInBijlageAntwoord : Antwoord {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class HaalOpAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FormulierDetail formulierField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FormulierDetail Formulier {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpBijlageAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class HaalOpBijlageAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Bijlage bijlageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string volgnummerField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ZoekSjablonenAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class ZoekSjablonenAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FormulierSjabloonIdentificatie[] sjablonenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FormulierSjabloonIdentificatie[] Sjablonen {
            get {
                return this.sjablonenField;
            }
            set {
                if ((object.ReferenceEquals(this.sjablonenField, value) != true)) {
                    this.sjablonenField = value;
                    this.RaisePropertyChanged("Sjablonen");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegFormulier", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class RaadpleegFormulier : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private FormulierReferentie dataField;
        
        private FormulierSjabloonIdentificatie sjabloonField;
        
        private SoortVerwerking[] toegestaneVerwerkingField;
        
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
        public FormulierReferentie Data {
            get {
                return this.dataField;
            }
            set {
                if ((object.ReferenceEquals(this.dataField, value) != true)) {
                    this.dataField = value;
                    this.RaisePropertyChanged("Data");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public FormulierSjabloonIdentificatie Sjabloon {
            get {
                return this.sjabloonField;
            }
            set {
                if ((object.ReferenceEquals(this.sjabloonField, value) != true)) {
                    this.sjabloonField = value;
                    this.RaisePropertyChanged("Sjabloon");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public SoortVerwerking[] ToegestaneVerwerking {
            get {
                return this.toegestaneVerwerkingField;
            }
            set {
                if ((object.ReferenceEquals(this.toegestaneVerwerkingField, value) != true)) {
                    this.toegestaneVerwerkingField = value;
                    this.RaisePropertyChanged("ToegestaneVerwerking");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="FormulierReferentie", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class FormulierReferentie : ObjectIdentificatieEnVersie {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string volgnummerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> datumIngediendField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DatumIngediend {
            get {
                return this.datumIngediendField;
            }
            set {
                if ((this.datumIngediendField.Equals(value) != true)) {
                    this.datumIngediendField = value;
                    this.RaisePropertyChanged("DatumIngediend");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormulierSjabloonIdentificatie", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class FormulierSjabloonIdentificatie : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        private int modelVersieField;
        
        private string titelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DatumTijd beginDatumField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DatumTijd eindDatumField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Titel {
            get {
                return this.titelField;
            }
            set {
                if ((object.ReferenceEquals(this.titelField, value) != true)) {
                    this.titelField = value;
                    this.RaisePropertyChanged("Titel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DatumTijd BeginDatum {
            get {
                return this.beginDatumField;
            }
            set {
                if ((object.ReferenceEquals(this.beginDatumField, value) != true)) {
                    this.beginDatumField = value;
                    this.RaisePropertyChanged("BeginDatum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DatumTijd EindDatum {
            get {
                return this.eindDatumField;
            }
            set {
                if ((object.ReferenceEquals(this.eindDatumField, value) != true)) {
                    this.eindDatumField = value;
                    this.RaisePropertyChanged("EindDatum");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Gegeven", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class Gegeven : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        private Waarde waardeField;
        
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
        public Waarde Waarde {
            get {
                return this.waardeField;
            }
            set {
                if ((object.ReferenceEquals(this.waardeField, value) != true)) {
                    this.waardeField = value;
                    this.RaisePropertyChanged("Waarde");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Waarde", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EnkelvoudigeWaarde))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Tekst))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Indicator))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GeheelGetal))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DecimaalGetal))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DatumTijd))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Selectie))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Lijst))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BinaireWaarde))]
    public partial class Waarde : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(Name="EnkelvoudigeWaarde", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Tekst))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Indicator))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GeheelGetal))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DecimaalGetal))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DatumTijd))]
    public partial class EnkelvoudigeWaarde : Waarde {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Tekst", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class Tekst : EnkelvoudigeWaarde {
        
        private string waardeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Waarde {
            get {
                return this.waardeField;
            }
            set {
                if ((object.ReferenceEquals(this.waardeField, value) != true)) {
                    this.waardeField = value;
                    this.RaisePropertyChanged("Waarde");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Indicator", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class Indicator : EnkelvoudigeWaarde {
        
        private bool indicatieField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool Indicatie {
            get {
                return this.indicatieField;
            }
            set {
                if ((this.indicatieField.Equals(value) != true)) {
                    this.indicatieField = value;
                    this.RaisePropertyChanged("Indicatie");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GeheelGetal", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class GeheelGetal : EnkelvoudigeWaarde {
        
        private int getalField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Getal {
            get {
                return this.getalField;
            }
            set {
                if ((this.getalField.Equals(value) != true)) {
                    this.getalField = value;
                    this.RaisePropertyChanged("Getal");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DecimaalGetal", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class DecimaalGetal : EnkelvoudigeWaarde {
        
        private decimal getalField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public decimal Getal {
            get {
                return this.getalField;
            }
            set {
                if ((this.getalField.Equals(value) != true)) {
                    this.getalField = value;
                    this.RaisePropertyChanged("Getal");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatumTijd", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class DatumTijd : EnkelvoudigeWaarde {
        
        private System.DateTime datumField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime Datum {
            get {
                return this.datumField;
            }
            set {
                if ((this.datumField.Equals(value) != true)) {
                    this.datumField = value;
                    this.RaisePropertyChanged("Datum");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Selectie", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class Selectie : Waarde {
        
        private string[] waardeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string[] Waarde {
            get {
                return this.waardeField;
            }
            set {
                if ((object.ReferenceEquals(this.waardeField, value) != true)) {
                    this.waardeField = value;
                    this.RaisePropertyChanged("Waarde");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Lijst", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class Lijst : Waarde {
        
        private LijstRegel[] regelsField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public LijstRegel[] Regels {
            get {
                return this.regelsField;
            }
            set {
                if ((object.ReferenceEquals(this.regelsField, value) != true)) {
                    this.regelsField = value;
                    this.RaisePropertyChanged("Regels");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LijstRegel", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class LijstRegel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int regelnummerField;
        
        private Gegeven[] gegevensField;
        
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
        public int Regelnummer {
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Gegeven[] Gegevens {
            get {
                return this.gegevensField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevensField, value) != true)) {
                    this.gegevensField = value;
                    this.RaisePropertyChanged("Gegevens");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="BinaireWaarde", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class BinaireWaarde : Waarde {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string beschrijvingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Bijlage bijlageField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormulierSjabloonSpecificatie", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class FormulierSjabloonSpecificatie : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string titelField;
        
        private string soortFormulierField;
        
        private bool indicatieAanmakenMogelijkField;
        
        private bool indicatieConceptMogelijkField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string toelichtingFormulierField;
        
        private Gegeven1[] gegevensField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Relevantieregel[] relevantieregelsField;
        
        private Sectie[] sectiesField;
        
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
        public string Titel {
            get {
                return this.titelField;
            }
            set {
                if ((object.ReferenceEquals(this.titelField, value) != true)) {
                    this.titelField = value;
                    this.RaisePropertyChanged("Titel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string SoortFormulier {
            get {
                return this.soortFormulierField;
            }
            set {
                if ((object.ReferenceEquals(this.soortFormulierField, value) != true)) {
                    this.soortFormulierField = value;
                    this.RaisePropertyChanged("SoortFormulier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieAanmakenMogelijk {
            get {
                return this.indicatieAanmakenMogelijkField;
            }
            set {
                if ((this.indicatieAanmakenMogelijkField.Equals(value) != true)) {
                    this.indicatieAanmakenMogelijkField = value;
                    this.RaisePropertyChanged("IndicatieAanmakenMogelijk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieConceptMogelijk {
            get {
                return this.indicatieConceptMogelijkField;
            }
            set {
                if ((this.indicatieConceptMogelijkField.Equals(value) != true)) {
                    this.indicatieConceptMogelijkField = value;
                    this.RaisePropertyChanged("IndicatieConceptMogelijk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ToelichtingFormulier {
            get {
                return this.toelichtingFormulierField;
            }
            set {
                if ((object.ReferenceEquals(this.toelichtingFormulierField, value) != true)) {
                    this.toelichtingFormulierField = value;
                    this.RaisePropertyChanged("ToelichtingFormulier");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Gegeven1[] Gegevens {
            get {
                return this.gegevensField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevensField, value) != true)) {
                    this.gegevensField = value;
                    this.RaisePropertyChanged("Gegevens");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Relevantieregel[] Relevantieregels {
            get {
                return this.relevantieregelsField;
            }
            set {
                if ((object.ReferenceEquals(this.relevantieregelsField, value) != true)) {
                    this.relevantieregelsField = value;
                    this.RaisePropertyChanged("Relevantieregels");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Sectie[] Secties {
            get {
                return this.sectiesField;
            }
            set {
                if ((object.ReferenceEquals(this.sectiesField, value) != true)) {
                    this.sectiesField = value;
                    this.RaisePropertyChanged("Secties");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Gegeven", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Tekst1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Indicator1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GeheelGetal1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DecimaalGetal1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DatumTijd1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Selectie1))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Afbeelding))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Document))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Lijst1))]
    public partial class Gegeven1 : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        private bool indicatieAlleenLezenField;
        
        private bool indicatieExtraValidatieField;
        
        private bool indicatieRelevantField;
        
        private bool indicatieVerplichtField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieAlleenLezen {
            get {
                return this.indicatieAlleenLezenField;
            }
            set {
                if ((this.indicatieAlleenLezenField.Equals(value) != true)) {
                    this.indicatieAlleenLezenField = value;
                    this.RaisePropertyChanged("IndicatieAlleenLezen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieExtraValidatie {
            get {
                return this.indicatieExtraValidatieField;
            }
            set {
                if ((this.indicatieExtraValidatieField.Equals(value) != true)) {
                    this.indicatieExtraValidatieField = value;
                    this.RaisePropertyChanged("IndicatieExtraValidatie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieRelevant {
            get {
                return this.indicatieRelevantField;
            }
            set {
                if ((this.indicatieRelevantField.Equals(value) != true)) {
                    this.indicatieRelevantField = value;
                    this.RaisePropertyChanged("IndicatieRelevant");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieVerplicht {
            get {
                return this.indicatieVerplichtField;
            }
            set {
                if ((this.indicatieVerplichtField.Equals(value) != true)) {
                    this.indicatieVerplichtField = value;
                    this.RaisePropertyChanged("IndicatieVerplicht");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Tekst", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class Tekst1 : Gegeven1 {
        
        private bool indicatieMeerregeligField;
        
        private int maximaleLengteField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieMeerregelig {
            get {
                return this.indicatieMeerregeligField;
            }
            set {
                if ((this.indicatieMeerregeligField.Equals(value) != true)) {
                    this.indicatieMeerregeligField = value;
                    this.RaisePropertyChanged("IndicatieMeerregelig");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int MaximaleLengte {
            get {
                return this.maximaleLengteField;
            }
            set {
                if ((this.maximaleLengteField.Equals(value) != true)) {
                    this.maximaleLengteField = value;
                    this.RaisePropertyChanged("MaximaleLengte");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Indicator", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class Indicator1 : Gegeven1 {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GeheelGetal", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class GeheelGetal1 : Gegeven1 {
        
        private int minimumField;
        
        private int maximumField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Minimum {
            get {
                return this.minimumField;
            }
            set {
                if ((this.minimumField.Equals(value) != true)) {
                    this.minimumField = value;
                    this.RaisePropertyChanged("Minimum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Maximum {
            get {
                return this.maximumField;
            }
            set {
                if ((this.maximumField.Equals(value) != true)) {
                    this.maximumField = value;
                    this.RaisePropertyChanged("Maximum");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DecimaalGetal", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class DecimaalGetal1 : Gegeven1 {
        
        private decimal minimumField;
        
        private decimal maximumField;
        
        private int precisieField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public decimal Minimum {
            get {
                return this.minimumField;
            }
            set {
                if ((this.minimumField.Equals(value) != true)) {
                    this.minimumField = value;
                    this.RaisePropertyChanged("Minimum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public decimal Maximum {
            get {
                return this.maximumField;
            }
            set {
                if ((this.maximumField.Equals(value) != true)) {
                    this.maximumField = value;
                    this.RaisePropertyChanged("Maximum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Precisie {
            get {
                return this.precisieField;
            }
            set {
                if ((this.precisieField.Equals(value) != true)) {
                    this.precisieField = value;
                    this.RaisePropertyChanged("Precisie");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatumTijd", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class DatumTijd1 : Gegeven1 {
        
        private bool indicatieDatumField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieDatum {
            get {
                return this.indicatieDatumField;
            }
            set {
                if ((this.indicatieDatumField.Equals(value) != true)) {
                    this.indicatieDatumField = value;
                    this.RaisePropertyChanged("IndicatieDatum");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Selectie", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class Selectie1 : Gegeven1 {
        
        private bool indicatieMeerkeuzeField;
        
        private MogelijkeWaarde[] mogelijkeWaardenField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieMeerkeuze {
            get {
                return this.indicatieMeerkeuzeField;
            }
            set {
                if ((this.indicatieMeerkeuzeField.Equals(value) != true)) {
                    this.indicatieMeerkeuzeField = value;
                    this.RaisePropertyChanged("IndicatieMeerkeuze");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public MogelijkeWaarde[] MogelijkeWaarden {
            get {
                return this.mogelijkeWaardenField;
            }
            set {
                if ((object.ReferenceEquals(this.mogelijkeWaardenField, value) != true)) {
                    this.mogelijkeWaardenField = value;
                    this.RaisePropertyChanged("MogelijkeWaarden");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MogelijkeWaarde", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class MogelijkeWaarde : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string identificatieField;
        
        private string tekstField;
        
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
        public string Tekst {
            get {
                return this.tekstField;
            }
            set {
                if ((object.ReferenceEquals(this.tekstField, value) != true)) {
                    this.tekstField = value;
                    this.RaisePropertyChanged("Tekst");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Afbeelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class Afbeelding : Gegeven1 {
        
        private SoortMimeType[] toegestaneContentField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public SoortMimeType[] ToegestaneContent {
            get {
                return this.toegestaneContentField;
            }
            set {
                if ((object.ReferenceEquals(this.toegestaneContentField, value) != true)) {
                    this.toegestaneContentField = value;
                    this.RaisePropertyChanged("ToegestaneContent");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Document", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class Document : Gegeven1 {
        
        private SoortMimeType[] toegestaneContentField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public SoortMimeType[] ToegestaneContent {
            get {
                return this.toegestaneContentField;
            }
            set {
                if ((object.ReferenceEquals(this.toegestaneContentField, value) != true)) {
                    this.toegestaneContentField = value;
                    this.RaisePropertyChanged("ToegestaneContent");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Lijst", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class Lijst1 : Gegeven1 {
        
        private Gegeven1[] gegevensField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Gegeven1[] Gegevens {
            get {
                return this.gegevensField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevensField, value) != true)) {
                    this.gegevensField = value;
                    this.RaisePropertyChanged("Gegevens");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Relevantieregel", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class Relevantieregel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string relevantGegevenIdentificatieField;
        
        private Operand linkerOperandField;
        
        private SoortVergelijking operatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Operand rechterOperandField;
        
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
        public string RelevantGegevenIdentificatie {
            get {
                return this.relevantGegevenIdentificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.relevantGegevenIdentificatieField, value) != true)) {
                    this.relevantGegevenIdentificatieField = value;
                    this.RaisePropertyChanged("RelevantGegevenIdentificatie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Operand LinkerOperand {
            get {
                return this.linkerOperandField;
            }
            set {
                if ((object.ReferenceEquals(this.linkerOperandField, value) != true)) {
                    this.linkerOperandField = value;
                    this.RaisePropertyChanged("LinkerOperand");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortVergelijking Operator {
            get {
                return this.operatorField;
            }
            set {
                if ((this.operatorField.Equals(value) != true)) {
                    this.operatorField = value;
                    this.RaisePropertyChanged("Operator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Operand RechterOperand {
            get {
                return this.rechterOperandField;
            }
            set {
                if ((object.ReferenceEquals(this.rechterOperandField, value) != true)) {
                    this.rechterOperandField = value;
                    this.RaisePropertyChanged("RechterOperand");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Operand", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GegevenOperand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WaardeOperand))]
    public partial class Operand : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(Name="GegevenOperand", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class GegevenOperand : Operand {
        
        private string gegevenIdentificatieField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string GegevenIdentificatie {
            get {
                return this.gegevenIdentificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevenIdentificatieField, value) != true)) {
                    this.gegevenIdentificatieField = value;
                    this.RaisePropertyChanged("GegevenIdentificatie");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WaardeOperand", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Sjabloon")]
    public partial class WaardeOperand : Operand {
        
        private EnkelvoudigeWaarde waardeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public EnkelvoudigeWaarde Waarde {
            get {
                return this.waardeField;
            }
            set {
                if ((object.ReferenceEquals(this.waardeField, value) != true)) {
                    this.waardeField = value;
                    this.RaisePropertyChanged("Waarde");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Sectie", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Opmaak")]
    public partial class Sectie : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string titelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Element[] elementenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Sectie[] sectiesField;
        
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
        public string Titel {
            get {
                return this.titelField;
            }
            set {
                if ((object.ReferenceEquals(this.titelField, value) != true)) {
                    this.titelField = value;
                    this.RaisePropertyChanged("Titel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Element[] Elementen {
            get {
                return this.elementenField;
            }
            set {
                if ((object.ReferenceEquals(this.elementenField, value) != true)) {
                    this.elementenField = value;
                    this.RaisePropertyChanged("Elementen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Sectie[] Secties {
            get {
                return this.sectiesField;
            }
            set {
                if ((object.ReferenceEquals(this.sectiesField, value) != true)) {
                    this.sectiesField = value;
                    this.RaisePropertyChanged("Secties");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Element", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Opmaak")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Vraag))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Tabel))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Lijst2))]
    public partial class Element : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Vraag", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Opmaak")]
    public partial class Vraag : Element {
        
        private string gegevenIdentificatieField;
        
        private string tekstField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string toelichtingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string eenheidVoorvoegselField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string eenheidAchtervoegselField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string GegevenIdentificatie {
            get {
                return this.gegevenIdentificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevenIdentificatieField, value) != true)) {
                    this.gegevenIdentificatieField = value;
                    this.RaisePropertyChanged("GegevenIdentificatie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Tekst {
            get {
                return this.tekstField;
            }
            set {
                if ((object.ReferenceEquals(this.tekstField, value) != true)) {
                    this.tekstField = value;
                    this.RaisePropertyChanged("Tekst");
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
        public string EenheidVoorvoegsel {
            get {
                return this.eenheidVoorvoegselField;
            }
            set {
                if ((object.ReferenceEquals(this.eenheidVoorvoegselField, value) != true)) {
                    this.eenheidVoorvoegselField = value;
                    this.RaisePropertyChanged("EenheidVoorvoegsel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EenheidAchtervoegsel {
            get {
                return this.eenheidAchtervoegselField;
            }
            set {
                if ((object.ReferenceEquals(this.eenheidAchtervoegselField, value) != true)) {
                    this.eenheidAchtervoegselField = value;
                    this.RaisePropertyChanged("EenheidAchtervoegsel");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Tabel", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Opmaak")]
    public partial class Tabel : Element {
        
        private Kolom[] kolommenField;
        
        private Cel[] cellenField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Kolom[] Kolommen {
            get {
                return this.kolommenField;
            }
            set {
                if ((object.ReferenceEquals(this.kolommenField, value) != true)) {
                    this.kolommenField = value;
                    this.RaisePropertyChanged("Kolommen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Cel[] Cellen {
            get {
                return this.cellenField;
            }
            set {
                if ((object.ReferenceEquals(this.cellenField, value) != true)) {
                    this.cellenField = value;
                    this.RaisePropertyChanged("Cellen");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Lijst", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Opmaak")]
    public partial class Lijst2 : Element {
        
        private string gegevenIdentificatieField;
        
        private string tekstField;
        
        private Element[] elementenField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string GegevenIdentificatie {
            get {
                return this.gegevenIdentificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.gegevenIdentificatieField, value) != true)) {
                    this.gegevenIdentificatieField = value;
                    this.RaisePropertyChanged("GegevenIdentificatie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Tekst {
            get {
                return this.tekstField;
            }
            set {
                if ((object.ReferenceEquals(this.tekstField, value) != true)) {
                    this.tekstField = value;
                    this.RaisePropertyChanged("Tekst");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Element[] Elementen {
            get {
                return this.elementenField;
            }
            set {
                if ((object.ReferenceEquals(this.elementenField, value) != true)) {
                    this.elementenField = value;
                    this.RaisePropertyChanged("Elementen");
                }
            }
        }
    }
}
