namespace _calviTra.Kei.ZaakService {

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
    }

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoortMaatregel", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public enum SoortMaatregel : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Curatele = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bewind = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mentorschap = 3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GrondBewind", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public enum GrondBewind : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Lichamelijke of geestelijke toestand")]
        Lichamelijkeofgeestelijketoestand = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Verkwisting of problematische schulden")]
        Verkwistingofproblematischeschulden = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GrondCuratele", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public enum GrondCuratele : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Lichamelijke of geestelijke toestand")]
        Lichamelijkeofgeestelijketoestand = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Gewoonte van drank- of drugsmisbruik")]
        Gewoontevandrankofdrugsmisbruik = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GrondMentorschap", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public enum GrondMentorschap : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value="Lichamelijke of geestelijke toestand")]
        Lichamelijkeofgeestelijketoestand = 1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Verzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZoekAntwoord))]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ZoekAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class ZoekAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ArrayOfIdentificatieCode zakenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ArrayOfIdentificatieCode Zaken {
            get {
                return this.zakenField;
            }
            set {
                if ((object.ReferenceEquals(this.zakenField, value) != true)) {
                    this.zakenField = value;
                    this.RaisePropertyChanged("Zaken");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HaalOpAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class HaalOpAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ZaakDetail zaakField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZaakDetail Zaak {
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfessioneelUitvoerder", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProfessioneelNatuurlijkPersoonUitvoerder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProfessioneelUitvoerderskantoor))]
    public partial class ProfessioneelUitvoerder : Zaakuitvoerder {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfessioneelNatuurlijkPersoonUitvoerder", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class ProfessioneelNatuurlijkPersoonUitvoerder : ProfessioneelUitvoerder {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfessioneelUitvoerderskantoor", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class ProfessioneelUitvoerderskantoor : ProfessioneelUitvoerder {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ParticulierUitvoerder", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class ParticulierUitvoerder : Zaakuitvoerder {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3", ConfigurationName="Kei.ZaakService.ZaakService")]
    public interface ZaakService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/Zoek", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/ZoekResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.ZaakService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/ZoekAntwoordFault", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        _calviTra.Kei.ZaakService.ZoekAntwoord Zoek(_calviTra.Kei.ZaakService.Verzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/Zoek", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/ZoekResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.ZaakService.ZoekAntwoord> ZoekAsync(_calviTra.Kei.ZaakService.Verzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/HaalOpResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(_calviTra.Kei.ZaakService.Antwoord), Action="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/HaalOpAntwoordFault", Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
        _calviTra.Kei.ZaakService.HaalOpAntwoord HaalOp(_calviTra.Kei.ZaakService.HaalOpVerzoek Verzoek);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/HaalOp", ReplyAction="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3/ZaakService/HaalOpResponse")]
        System.Threading.Tasks.Task<_calviTra.Kei.ZaakService.HaalOpAntwoord> HaalOpAsync(_calviTra.Kei.ZaakService.HaalOpVerzoek Verzoek);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ZaakServiceClient : System.ServiceModel.ClientBase<_calviTra.Kei.ZaakService.ZaakService>, _calviTra.Kei.ZaakService.ZaakService {
        
        public ZaakServiceClient() {
        }
        
        public ZaakServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ZaakServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ZaakServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ZaakServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public _calviTra.Kei.ZaakService.ZoekAntwoord Zoek(_calviTra.Kei.ZaakService.Verzoek Verzoek) {
            return base.Channel.Zoek(Verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.ZaakService.ZoekAntwoord> ZoekAsync(_calviTra.Kei.ZaakService.Verzoek Verzoek) {
            return base.Channel.ZoekAsync(Verzoek);
        }
        
        public _calviTra.Kei.ZaakService.HaalOpAntwoord HaalOp(_calviTra.Kei.ZaakService.HaalOpVerzoek Verzoek) {
            return base.Channel.HaalOp(Verzoek);
        }
        
        public System.Threading.Tasks.Task<_calviTra.Kei.ZaakService.HaalOpAntwoord> HaalOpAsync(_calviTra.Kei.ZaakService.HaalOpVerzoek Verzoek) {
            return base.Channel.HaalOpAsync(Verzoek);
        }
    }
}
