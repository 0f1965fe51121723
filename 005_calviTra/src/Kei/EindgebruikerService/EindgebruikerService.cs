using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace _calviTra.Kei.EindgebruikerService
{
	[DataContractAttribute(Name="Verzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [KnownTypeAttribute(typeof(ValideerCertificaatVerzoek))]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class Verzoek : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        private VerzoekContext OperatieContextField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public VerzoekContext OperatieContext
        {
            get {
                return this.OperatieContextField;
            }
            set {
                if ((object.ReferenceEquals(this.OperatieContextField, value) != true))
                {
                    this.OperatieContextField = value;
                    this.RaisePropertyChanged("OperatieContext");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContractAttribute(Name="VerzoekContext", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class VerzoekContext : AntwoordContext
    {
        private string OrganisatieField;
        private SoortPersoonsRegister RegisterField;
        private SoftwareVersie SoftwareVersieField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Organisatie
        {
            get {
                return this.OrganisatieField;
            }
            set {
                if ((object.ReferenceEquals(this.OrganisatieField, value) != true))
                {
                    this.OrganisatieField = value;
                    this.RaisePropertyChanged("Organisatie");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortPersoonsRegister Register
        {
            get {
                return this.RegisterField;
            }
            set {
                if ((this.RegisterField.Equals(value) != true))
                {
                    this.RegisterField = value;
                    this.RaisePropertyChanged("Register");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public SoftwareVersie SoftwareVersie
        {
            get {
                return this.SoftwareVersieField;
            }
            set {
                if ((object.ReferenceEquals(this.SoftwareVersieField, value) != true))
                {
                    this.SoftwareVersieField = value;
                    this.RaisePropertyChanged("SoftwareVersie");
                }
            }
        }
    }

    [DataContractAttribute(Name="ValideerCertificaatVerzoek", Namespace="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2")]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class ValideerCertificaatVerzoek : Verzoek
    {
        private byte[] CertificaatField;
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public byte[] Certificaat
        {
            get {
                return this.CertificaatField;
            }
            set {
                if ((object.ReferenceEquals(this.CertificaatField, value) != true))
                {
                    this.CertificaatField = value;
                    this.RaisePropertyChanged("Certificaat");
                }
            }
        }
    }

    [DataContractAttribute(Name="AntwoordContext", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [KnownTypeAttribute(typeof(VerzoekContext))]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class AntwoordContext : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExterneReferentieField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExterneReferentie
        {
            get {
                return this.ExterneReferentieField;
            }
            set {
                if ((object.ReferenceEquals(this.ExterneReferentieField, value) != true))
                {
                    this.ExterneReferentieField = value;
                    this.RaisePropertyChanged("ExterneReferentie");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContractAttribute(Name="SoftwareVersie", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class SoftwareVersie : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        private string LeverancierField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PakketnaamField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersieField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Leverancier
        {
            get {
                return this.LeverancierField;
            }
            set {
                if ((object.ReferenceEquals(this.LeverancierField, value) != true))
                {
                    this.LeverancierField = value;
                    this.RaisePropertyChanged("Leverancier");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Pakketnaam
        {
            get {
                return this.PakketnaamField;
            }
            set {
                if ((object.ReferenceEquals(this.PakketnaamField, value) != true))
                {
                    this.PakketnaamField = value;
                    this.RaisePropertyChanged("Pakketnaam");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Versie
        {
            get {
                return this.VersieField;
            }
            set {
                if ((object.ReferenceEquals(this.VersieField, value) != true))
                {
                    this.VersieField = value;
                    this.RaisePropertyChanged("Versie");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContractAttribute(Name="Antwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [KnownTypeAttribute(typeof(ValideerCertificaatAntwoord))]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class Antwoord : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        private AntwoordContext OperatieContextField;
        private Verwerkingsresultaat VerwerkingsresultaatField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public AntwoordContext OperatieContext
        {
            get {
                return this.OperatieContextField;
            }
            set {
                if ((object.ReferenceEquals(this.OperatieContextField, value) != true))
                {
                    this.OperatieContextField = value;
                    this.RaisePropertyChanged("OperatieContext");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public Verwerkingsresultaat Verwerkingsresultaat
        {
            get {
                return this.VerwerkingsresultaatField;
            }
            set {
                if ((object.ReferenceEquals(this.VerwerkingsresultaatField, value) != true))
                {
                    this.VerwerkingsresultaatField = value;
                    this.RaisePropertyChanged("Verwerkingsresultaat");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContractAttribute(Name="Verwerkingsresultaat", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class Verwerkingsresultaat : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IncidentCodeField;
        private bool IndicatieCorrectVerwerktField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Melding[] MeldingenField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IncidentCode
        {
            get {
                return this.IncidentCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.IncidentCodeField, value) != true))
                {
                    this.IncidentCodeField = value;
                    this.RaisePropertyChanged("IncidentCode");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieCorrectVerwerkt
        {
            get {
                return this.IndicatieCorrectVerwerktField;
            }
            set {
                if ((this.IndicatieCorrectVerwerktField.Equals(value) != true))
                {
                    this.IndicatieCorrectVerwerktField = value;
                    this.RaisePropertyChanged("IndicatieCorrectVerwerkt");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Melding[] Meldingen
        {
            get {
                return this.MeldingenField;
            }
            set {
                if ((object.ReferenceEquals(this.MeldingenField, value) != true))
                {
                    this.MeldingenField = value;
                    this.RaisePropertyChanged("Meldingen");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContractAttribute(Name="ValideerCertificaatAntwoord", Namespace="http://rechtspraak.nl/ToezichtS2S/Eindgebruiker/v2")]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class ValideerCertificaatAntwoord : Antwoord
    {
        private bool IndicatieProductieOmgevingField;
        private bool IndicatieTestOmgevingField;
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieProductieOmgeving
        {
            get {
                return this.IndicatieProductieOmgevingField;
            }
            set {
                if ((this.IndicatieProductieOmgevingField.Equals(value) != true))
                {
                    this.IndicatieProductieOmgevingField = value;
                    this.RaisePropertyChanged("IndicatieProductieOmgeving");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IndicatieTestOmgeving
        {
            get {
                return this.IndicatieTestOmgevingField;
            }
            set {
                if ((this.IndicatieTestOmgevingField.Equals(value) != true))
                {
                    this.IndicatieTestOmgevingField = value;
                    this.RaisePropertyChanged("IndicatieTestOmgeving");
                }
            }
        }
    }

    [DataContractAttribute(Name="Melding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [KnownTypeAttribute(typeof(ObjectMelding))]
    [KnownTypeAttribute(typeof(BerichtMelding))]
    [KnownTypeAttribute(typeof(ValidatieMelding))]
    [KnownTypeAttribute(typeof(TestMelding))]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class Melding : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        private MeldingCode CodeField;
        private string OmschrijvingField;
        [System.ComponentModel.BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData
        {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public MeldingCode Code
        {
            get {
                return this.CodeField;
            }
            set {
                if ((this.CodeField.Equals(value) != true))
                {
                    this.CodeField = value;
                    this.RaisePropertyChanged("Code");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Omschrijving
        {
            get {
                return this.OmschrijvingField;
            }
            set {
                if ((object.ReferenceEquals(this.OmschrijvingField, value) != true))
                {
                    this.OmschrijvingField = value;
                    this.RaisePropertyChanged("Omschrijving");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContractAttribute(Name="ObjectMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class ObjectMelding : Melding
    {
        private string IdentificatieField;
        private SoortObject TypeField;
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Identificatie
        {
            get {
                return this.IdentificatieField;
            }
            set {
                if ((object.ReferenceEquals(this.IdentificatieField, value) != true))
                {
                    this.IdentificatieField = value;
                    this.RaisePropertyChanged("Identificatie");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public SoortObject Type
        {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true))
                {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
    }

    [DataContractAttribute(Name="BerichtMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Algemeen/v2")]
    [KnownTypeAttribute(typeof(ValidatieMelding))]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class BerichtMelding : Melding
    {
        private string OnderdeelField;
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Onderdeel
        {
            get {
                return this.OnderdeelField;
            }
            set {
                if ((object.ReferenceEquals(this.OnderdeelField, value) != true))
                {
                    this.OnderdeelField = value;
                    this.RaisePropertyChanged("Onderdeel");
                }
            }
        }
    }

    [DataContractAttribute(Name="ValidatieMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    [Serializable()]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class ValidatieMelding : BerichtMelding
    {
        private string GegevenField;
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Nullable<int> RegelnummerField;
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string Gegeven
        {
            get {
                return this.GegevenField;
            }
            set {
                if ((object.ReferenceEquals(this.GegevenField, value) != true))
                {
                    this.GegevenField = value;
                    this.RaisePropertyChanged("Gegeven");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> Regelnummer
        {
            get {
                return this.RegelnummerField;
            }
            set {
                if ((this.RegelnummerField.Equals(value) != true))
                {
                    this.RegelnummerField = value;
                    this.RaisePropertyChanged("Regelnummer");
                }
            }
        }
    }
}
