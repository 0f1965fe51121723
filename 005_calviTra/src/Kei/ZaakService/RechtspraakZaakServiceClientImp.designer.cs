namespace _calviTra.Kei.ZaakService {
    using System.Runtime.Serialization;
    using System;
    
    
    #region Generatie code voor gegevenscontract ArrayOfIdentificatieCode uit System.ServiceModel.Design
    // ArrayOfIdentificatieCode
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1819:GeschikteMatricestypen", Justification="Is vereist voor serialisatie / deserialisatie.")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfIdentificatieCode", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2", ItemName="IdentificatieCode")]
    public partial class ArrayOfIdentificatieCode : System.Collections.Generic.List<string> {
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract Melding uit System.ServiceModel.Design
    // Melding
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
        
        private MeldingCode CodeField;
        
        private string OmschrijvingField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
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
                return this.CodeField;
            }
            set {
                if ((this.CodeField.Equals(value) != true)) {
                    this.CodeField = value;
                    this.RaisePropertyChanged("Code");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Omschrijving {
            get {
                return this.OmschrijvingField;
            }
            set {
                if ((object.ReferenceEquals(this.OmschrijvingField, value) != true)) {
                    this.OmschrijvingField = value;
                    this.RaisePropertyChanged("Omschrijving");
                }
            }
        }
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract ObjectMelding uit System.ServiceModel.Design
    // ObjectMelding
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class ObjectMelding : Melding {
        
        private string IdentificatieField;
        
        private SoortObject TypeField;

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

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortObject Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract BerichtMelding uit System.ServiceModel.Design
    // BerichtMelding
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BerichtMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ValidatieMelding))]
    public partial class BerichtMelding : Melding {
        
        private string OnderdeelField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Onderdeel {
            get {
                return this.OnderdeelField;
            }
            set {
                if ((object.ReferenceEquals(this.OnderdeelField, value) != true)) {
                    this.OnderdeelField = value;
                    this.RaisePropertyChanged("Onderdeel");
                }
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract ValidatieMelding uit System.ServiceModel.Design
    // ValidatieMelding
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidatieMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    public partial class ValidatieMelding : BerichtMelding {
        
        private string GegevenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> RegelnummerField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Gegeven {
            get {
                return this.GegevenField;
            }
            set {
                if ((object.ReferenceEquals(this.GegevenField, value) != true)) {
                    this.GegevenField = value;
                    this.RaisePropertyChanged("Gegeven");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Regelnummer {
            get {
                return this.RegelnummerField;
            }
            set {
                if ((this.RegelnummerField.Equals(value) != true)) {
                    this.RegelnummerField = value;
                    this.RaisePropertyChanged("Regelnummer");
                }
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract TestMelding uit System.ServiceModel.Design
    // TestMelding
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TestMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    public partial class TestMelding : Melding {
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract ZaakDetail uit System.ServiceModel.Design
    // ZaakDetail
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ZaakDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CurateleZaakDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BewindsZaakDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MentorschapsZaakDetail))]
    public partial class ZaakDetail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string BehandellocatieField;
        
        private Zaakbeloning[] BeloningenField;
        
        private string BetrokkeneIdentificatieField;
        
        private string CbmNummerField;
        
        private string DatumAanvangField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatumEindeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatumEindeBepaaldeDuurField;
        
        private string DatumUitspraakField;
        
        private Gerecht GerechtField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private GerelateerdeZaak[] GerelateerdeZakenField;
        
        private bool IndicatieInStaatTotBeschikkingshandelingenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IndicatieTaakverdelingField;
        
        private string RekestnummerField;
        
        private SoortMaatregel SoortMaatregelField;
        
        private Zaakuitvoerder[] UitvoerdersField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Behandellocatie {
            get {
                return this.BehandellocatieField;
            }
            set {
                if ((object.ReferenceEquals(this.BehandellocatieField, value) != true)) {
                    this.BehandellocatieField = value;
                    this.RaisePropertyChanged("Behandellocatie");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Zaakbeloning[] Beloningen {
            get {
                return this.BeloningenField;
            }
            set {
                if ((object.ReferenceEquals(this.BeloningenField, value) != true)) {
                    this.BeloningenField = value;
                    this.RaisePropertyChanged("Beloningen");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string BetrokkeneIdentificatie {
            get {
                return this.BetrokkeneIdentificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.BetrokkeneIdentificatieField, value) != true)) {
                    this.BetrokkeneIdentificatieField = value;
                    this.RaisePropertyChanged("BetrokkeneIdentificatie");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string CbmNummer {
            get {
                return this.CbmNummerField;
            }
            set {
                if ((object.ReferenceEquals(this.CbmNummerField, value) != true)) {
                    this.CbmNummerField = value;
                    this.RaisePropertyChanged("CbmNummer");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string DatumAanvang {
            get {
                return this.DatumAanvangField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumAanvangField, value) != true)) {
                    this.DatumAanvangField = value;
                    this.RaisePropertyChanged("DatumAanvang");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatumEinde {
            get {
                return this.DatumEindeField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumEindeField, value) != true)) {
                    this.DatumEindeField = value;
                    this.RaisePropertyChanged("DatumEinde");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatumEindeBepaaldeDuur {
            get {
                return this.DatumEindeBepaaldeDuurField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumEindeBepaaldeDuurField, value) != true)) {
                    this.DatumEindeBepaaldeDuurField = value;
                    this.RaisePropertyChanged("DatumEindeBepaaldeDuur");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string DatumUitspraak {
            get {
                return this.DatumUitspraakField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumUitspraakField, value) != true)) {
                    this.DatumUitspraakField = value;
                    this.RaisePropertyChanged("DatumUitspraak");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Gerecht Gerecht {
            get {
                return this.GerechtField;
            }
            set {
                if ((object.ReferenceEquals(this.GerechtField, value) != true)) {
                    this.GerechtField = value;
                    this.RaisePropertyChanged("Gerecht");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public GerelateerdeZaak[] GerelateerdeZaken {
            get {
                return this.GerelateerdeZakenField;
            }
            set {
                if ((object.ReferenceEquals(this.GerelateerdeZakenField, value) != true)) {
                    this.GerelateerdeZakenField = value;
                    this.RaisePropertyChanged("GerelateerdeZaken");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieInStaatTotBeschikkingshandelingen {
            get {
                return this.IndicatieInStaatTotBeschikkingshandelingenField;
            }
            set {
                if ((this.IndicatieInStaatTotBeschikkingshandelingenField.Equals(value) != true)) {
                    this.IndicatieInStaatTotBeschikkingshandelingenField = value;
                    this.RaisePropertyChanged("IndicatieInStaatTotBeschikkingshandelingen");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IndicatieTaakverdeling {
            get {
                return this.IndicatieTaakverdelingField;
            }
            set {
                if ((this.IndicatieTaakverdelingField.Equals(value) != true)) {
                    this.IndicatieTaakverdelingField = value;
                    this.RaisePropertyChanged("IndicatieTaakverdeling");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Rekestnummer {
            get {
                return this.RekestnummerField;
            }
            set {
                if ((object.ReferenceEquals(this.RekestnummerField, value) != true)) {
                    this.RekestnummerField = value;
                    this.RaisePropertyChanged("Rekestnummer");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortMaatregel SoortMaatregel {
            get {
                return this.SoortMaatregelField;
            }
            set {
                if ((this.SoortMaatregelField.Equals(value) != true)) {
                    this.SoortMaatregelField = value;
                    this.RaisePropertyChanged("SoortMaatregel");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Zaakuitvoerder[] Uitvoerders {
            get {
                return this.UitvoerdersField;
            }
            set {
                if ((object.ReferenceEquals(this.UitvoerdersField, value) != true)) {
                    this.UitvoerdersField = value;
                    this.RaisePropertyChanged("Uitvoerders");
                }
            }
        }
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract Gerecht uit System.ServiceModel.Design
    // Gerecht
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Gerecht", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class Gerecht : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NaamField;
        
        private string OINField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Naam {
            get {
                return this.NaamField;
            }
            set {
                if ((object.ReferenceEquals(this.NaamField, value) != true)) {
                    this.NaamField = value;
                    this.RaisePropertyChanged("Naam");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string OIN {
            get {
                return this.OINField;
            }
            set {
                if ((object.ReferenceEquals(this.OINField, value) != true)) {
                    this.OINField = value;
                    this.RaisePropertyChanged("OIN");
                }
            }
        }
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract CurateleZaakDetail uit System.ServiceModel.Design
    // CurateleZaakDetail
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CurateleZaakDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class CurateleZaakDetail : ZaakDetail {
        
        private string DatumEindeProvisioneelBewindField;
        
        private GrondCuratele GrondField;
        
        private bool IndicatieInStaatRVTeBeoordelenField;
        
        private bool IndicatieProvisioneelField;
        
        private bool IndicatieRegisterField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string DatumEindeProvisioneelBewind {
            get {
                return this.DatumEindeProvisioneelBewindField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumEindeProvisioneelBewindField, value) != true)) {
                    this.DatumEindeProvisioneelBewindField = value;
                    this.RaisePropertyChanged("DatumEindeProvisioneelBewind");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public GrondCuratele Grond {
            get {
                return this.GrondField;
            }
            set {
                if ((this.GrondField.Equals(value) != true)) {
                    this.GrondField = value;
                    this.RaisePropertyChanged("Grond");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieInStaatRVTeBeoordelen {
            get {
                return this.IndicatieInStaatRVTeBeoordelenField;
            }
            set {
                if ((this.IndicatieInStaatRVTeBeoordelenField.Equals(value) != true)) {
                    this.IndicatieInStaatRVTeBeoordelenField = value;
                    this.RaisePropertyChanged("IndicatieInStaatRVTeBeoordelen");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieProvisioneel {
            get {
                return this.IndicatieProvisioneelField;
            }
            set {
                if ((this.IndicatieProvisioneelField.Equals(value) != true)) {
                    this.IndicatieProvisioneelField = value;
                    this.RaisePropertyChanged("IndicatieProvisioneel");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieRegister {
            get {
                return this.IndicatieRegisterField;
            }
            set {
                if ((this.IndicatieRegisterField.Equals(value) != true)) {
                    this.IndicatieRegisterField = value;
                    this.RaisePropertyChanged("IndicatieRegister");
                }
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract BewindsZaakDetail uit System.ServiceModel.Design
    // BewindsZaakDetail
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BewindsZaakDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class BewindsZaakDetail : ZaakDetail {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatumWijzigingBeperktBewindField;
        
        private GrondBewind GrondField;
        
        private bool IndicatieBeperktField;
        
        private bool IndicatieInStaatRVTeBeoordelenField;
        
        private bool IndicatieRegisterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ToelichtingBeperkingField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatumWijzigingBeperktBewind {
            get {
                return this.DatumWijzigingBeperktBewindField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumWijzigingBeperktBewindField, value) != true)) {
                    this.DatumWijzigingBeperktBewindField = value;
                    this.RaisePropertyChanged("DatumWijzigingBeperktBewind");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public GrondBewind Grond {
            get {
                return this.GrondField;
            }
            set {
                if ((this.GrondField.Equals(value) != true)) {
                    this.GrondField = value;
                    this.RaisePropertyChanged("Grond");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieBeperkt {
            get {
                return this.IndicatieBeperktField;
            }
            set {
                if ((this.IndicatieBeperktField.Equals(value) != true)) {
                    this.IndicatieBeperktField = value;
                    this.RaisePropertyChanged("IndicatieBeperkt");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieInStaatRVTeBeoordelen {
            get {
                return this.IndicatieInStaatRVTeBeoordelenField;
            }
            set {
                if ((this.IndicatieInStaatRVTeBeoordelenField.Equals(value) != true)) {
                    this.IndicatieInStaatRVTeBeoordelenField = value;
                    this.RaisePropertyChanged("IndicatieInStaatRVTeBeoordelen");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieRegister {
            get {
                return this.IndicatieRegisterField;
            }
            set {
                if ((this.IndicatieRegisterField.Equals(value) != true)) {
                    this.IndicatieRegisterField = value;
                    this.RaisePropertyChanged("IndicatieRegister");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ToelichtingBeperking {
            get {
                return this.ToelichtingBeperkingField;
            }
            set {
                if ((object.ReferenceEquals(this.ToelichtingBeperkingField, value) != true)) {
                    this.ToelichtingBeperkingField = value;
                    this.RaisePropertyChanged("ToelichtingBeperking");
                }
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract MentorschapsZaakDetail uit System.ServiceModel.Design
    // MentorschapsZaakDetail
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MentorschapsZaakDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class MentorschapsZaakDetail : ZaakDetail {
        
        private GrondMentorschap GrondField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public GrondMentorschap Grond {
            get {
                return this.GrondField;
            }
            set {
                if ((this.GrondField.Equals(value) != true)) {
                    this.GrondField = value;
                    this.RaisePropertyChanged("Grond");
                }
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract Zaakbeloning uit System.ServiceModel.Design
    // Zaakbeloning
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Zaakbeloning", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class Zaakbeloning : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string BeloningField;
        
        private string DatumAanvangField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatumEindeField;
        
        private bool IndicatieEenmaligField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Beloning {
            get {
                return this.BeloningField;
            }
            set {
                if ((object.ReferenceEquals(this.BeloningField, value) != true)) {
                    this.BeloningField = value;
                    this.RaisePropertyChanged("Beloning");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string DatumAanvang {
            get {
                return this.DatumAanvangField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumAanvangField, value) != true)) {
                    this.DatumAanvangField = value;
                    this.RaisePropertyChanged("DatumAanvang");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatumEinde {
            get {
                return this.DatumEindeField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumEindeField, value) != true)) {
                    this.DatumEindeField = value;
                    this.RaisePropertyChanged("DatumEinde");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieEenmalig {
            get {
                return this.IndicatieEenmaligField;
            }
            set {
                if ((this.IndicatieEenmaligField.Equals(value) != true)) {
                    this.IndicatieEenmaligField = value;
                    this.RaisePropertyChanged("IndicatieEenmalig");
                }
            }
        }
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract GerelateerdeZaak uit System.ServiceModel.Design
    // GerelateerdeZaak
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GerelateerdeZaak", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    public partial class GerelateerdeZaak : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatumAanvangField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatumEindeField;
        
        private string ZaakkenmerkField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatumAanvang {
            get {
                return this.DatumAanvangField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumAanvangField, value) != true)) {
                    this.DatumAanvangField = value;
                    this.RaisePropertyChanged("DatumAanvang");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatumEinde {
            get {
                return this.DatumEindeField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumEindeField, value) != true)) {
                    this.DatumEindeField = value;
                    this.RaisePropertyChanged("DatumEinde");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Zaakkenmerk {
            get {
                return this.ZaakkenmerkField;
            }
            set {
                if ((object.ReferenceEquals(this.ZaakkenmerkField, value) != true)) {
                    this.ZaakkenmerkField = value;
                    this.RaisePropertyChanged("Zaakkenmerk");
                }
            }
        }
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
    
    
    #region Generatie code voor gegevenscontract Zaakuitvoerder uit System.ServiceModel.Design
    // Zaakuitvoerder
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Zaakuitvoerder", Namespace="http://rechtspraak.nl/ToezichtS2S/Zaak/v2.3")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProfessioneelUitvoerder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProfessioneelNatuurlijkPersoonUitvoerder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProfessioneelUitvoerderskantoor))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ParticulierUitvoerder))]
    public partial class Zaakuitvoerder : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string DatumAanvangField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatumEindeField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string DatumAanvang {
            get {
                return this.DatumAanvangField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumAanvangField, value) != true)) {
                    this.DatumAanvangField = value;
                    this.RaisePropertyChanged("DatumAanvang");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatumEinde {
            get {
                return this.DatumEindeField;
            }
            set {
                if ((object.ReferenceEquals(this.DatumEindeField, value) != true)) {
                    this.DatumEindeField = value;
                    this.RaisePropertyChanged("DatumEinde");
                }
            }
        }
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
}
