namespace _calviTra.Kei.MetadataService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtensibleDataObject", Namespace="http://rechtspraak.nl/Service/Algemeen/v1")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Verzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VerzoekContext))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Antwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Melding))]
    public partial class ExtensibleDataObject : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="VerzoekContext", Namespace="http://rechtspraak.nl/Service/Algemeen/v1")]
    public partial class VerzoekContext : ExtensibleDataObject {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string externeReferentieField;
        
        private string organisatieField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Melding", Namespace="http://rechtspraak.nl/Service/Algemeen/v1")]
    public partial class Melding : ExtensibleDataObject {
        
        private string codeField;
        
        private string omschrijvingField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Code {
            get {
                return this.codeField;
            }
            set {
                if ((object.ReferenceEquals(this.codeField, value) != true)) {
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Antwoord", Namespace="http://rechtspraak.nl/Service/Algemeen/v1")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegCodelijstAntwoord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegCodelijstRelatieAntwoord))]
    public partial class Antwoord : ExtensibleDataObject {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Meldingen meldingenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Meldingen Meldingen {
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegCodelijstAntwoord", Namespace="http://rechtspraak.nl/Service/Metadata/v1")]
    public partial class RaadpleegCodelijstAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CodelijstWaarden waardenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CodelijstWaarden Waarden {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegCodelijstRelatieAntwoord", Namespace="http://rechtspraak.nl/Service/Metadata/v1")]
    public partial class RaadpleegCodelijstRelatieAntwoord : Antwoord {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CodelijstRelatieWaarden waardenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CodelijstRelatieWaarden Waarden {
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
}
