namespace _calviTra.Kei.MetadataService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Verzoek", Namespace="http://rechtspraak.nl/Service/Algemeen/v1")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegCodelijstRelatieVerzoek))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RaadpleegCodelijstVerzoek))]
    public partial class Verzoek : ExtensibleDataObject {

        private VerzoekContext OperatieContextField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public VerzoekContext OperatieContext {
            get {
                return this.OperatieContextField;
            }
            set {
                if ((object.ReferenceEquals(this.OperatieContextField, value) != true)) {
                    this.OperatieContextField = value;
                    this.RaisePropertyChanged("OperatieContext");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegCodelijstRelatieVerzoek", Namespace="http://rechtspraak.nl/Service/Metadata/v1")]
    public partial class RaadpleegCodelijstRelatieVerzoek : Verzoek {

        private string Identificatie1Field;

        private string Identificatie2Field;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Identificatie1 {
            get {
                return this.Identificatie1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Identificatie1Field, value) != true)) {
                    this.Identificatie1Field = value;
                    this.RaisePropertyChanged("Identificatie1");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Identificatie2 {
            get {
                return this.Identificatie2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Identificatie2Field, value) != true)) {
                    this.Identificatie2Field = value;
                    this.RaisePropertyChanged("Identificatie2");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaadpleegCodelijstVerzoek", Namespace="http://rechtspraak.nl/Service/Metadata/v1")]
    public partial class RaadpleegCodelijstVerzoek : Verzoek {

        private string IdentificatieField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Identificatie {
            get {
                return this.IdentificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.IdentificatieField, value) != true)) {
                    this.IdentificatieField = value;
                    this.RaisePropertyChanged("Identificatie");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="Meldingen", Namespace="http://rechtspraak.nl/Service/Algemeen/v1", ItemName="Melding")]
    public partial class Meldingen : System.Collections.Generic.List<Melding> {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="CodelijstWaarden", Namespace="http://rechtspraak.nl/Service/Metadata", ItemName="CodelijstWaarde")]
    public partial class CodelijstWaarden : System.Collections.Generic.List<CodelijstWaarde> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CodelijstWaarde", Namespace="http://rechtspraak.nl/Service/DataTypes")]
    public partial class CodelijstWaarde : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> GeldigTotEnMetField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> GeldigVanafField;

        private string TitelField;

        private string WaardeField;

        [global::System.ComponentModel.Browsable(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> GeldigTotEnMet {
            get {
                return this.GeldigTotEnMetField;
            }
            set {
                if ((this.GeldigTotEnMetField.Equals(value) != true)) {
                    this.GeldigTotEnMetField = value;
                    this.RaisePropertyChanged("GeldigTotEnMet");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> GeldigVanaf {
            get {
                return this.GeldigVanafField;
            }
            set {
                if ((this.GeldigVanafField.Equals(value) != true)) {
                    this.GeldigVanafField = value;
                    this.RaisePropertyChanged("GeldigVanaf");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Titel {
            get {
                return this.TitelField;
            }
            set {
                if ((object.ReferenceEquals(this.TitelField, value) != true)) {
                    this.TitelField = value;
                    this.RaisePropertyChanged("Titel");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Waarde {
            get {
                return this.WaardeField;
            }
            set {
                if ((object.ReferenceEquals(this.WaardeField, value) != true)) {
                    this.WaardeField = value;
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
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="CodelijstRelatieWaarden", Namespace="http://rechtspraak.nl/Service/Metadata", ItemName="CodelijstRelatieWaarde")]
    public partial class CodelijstRelatieWaarden : System.Collections.Generic.List<CodelijstRelatieWaarde> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CodelijstRelatieWaarde", Namespace="http://rechtspraak.nl/Service/DataTypes")]
    public partial class CodelijstRelatieWaarde : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> GeldigTotEnMetField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> GeldigVanafField;

        private string Waarde1Field;

        private string Waarde2Field;

        [global::System.ComponentModel.Browsable(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> GeldigTotEnMet {
            get {
                return this.GeldigTotEnMetField;
            }
            set {
                if ((this.GeldigTotEnMetField.Equals(value) != true)) {
                    this.GeldigTotEnMetField = value;
                    this.RaisePropertyChanged("GeldigTotEnMet");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> GeldigVanaf {
            get {
                return this.GeldigVanafField;
            }
            set {
                if ((this.GeldigVanafField.Equals(value) != true)) {
                    this.GeldigVanafField = value;
                    this.RaisePropertyChanged("GeldigVanaf");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Waarde1 {
            get {
                return this.Waarde1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Waarde1Field, value) != true)) {
                    this.Waarde1Field = value;
                    this.RaisePropertyChanged("Waarde1");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Waarde2 {
            get {
                return this.Waarde2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Waarde2Field, value) != true)) {
                    this.Waarde2Field = value;
                    this.RaisePropertyChanged("Waarde2");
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
