using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace _calviTra.Kei.FormulierService
{
	[GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContractAttribute(Name="Kolom", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Opmaak")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	public class Kolom : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
	{
		[NonSerializedAttribute()]
		private ExtensionDataObject extensionDataField;
		
		private Int32 BreedteField;
		
		private Int32 IndexField;

		[BrowsableAttribute(false)]
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMemberAttribute(IsRequired=true)]
		public Int32 Breedte
		{
			get
			{
				return this.BreedteField;
			}
			set
			{
				if ((this.BreedteField.Equals(value) != true))
				{
					this.BreedteField = value;
					this.RaisePropertyChanged("Breedte");
				}
			}
		}

		[DataMemberAttribute(IsRequired=true)]
		public Int32 Index
		{
			get
			{
				return this.IndexField;
			}
			set
			{
				if ((this.IndexField.Equals(value) != true))
				{
					this.IndexField = value;
					this.RaisePropertyChanged("Index");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContractAttribute(Name="Cel", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2/Opmaak")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	public class Cel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
	{
		[NonSerializedAttribute()]
		private ExtensionDataObject extensionDataField;
		
		private Element ElementField;
		
		private Int32 KolomField;
		
		private Int32 RijField;

		[BrowsableAttribute(false)]
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
		public Element Element
		{
			get
			{
				return this.ElementField;
			}
			set
			{
				if ((object.ReferenceEquals(this.ElementField, value) != true))
				{
					this.ElementField = value;
					this.RaisePropertyChanged("Element");
				}
			}
		}

		[DataMemberAttribute(IsRequired=true)]
		public Int32 Kolom
		{
			get
			{
				return this.KolomField;
			}
			set
			{
				if ((this.KolomField.Equals(value) != true))
				{
					this.KolomField = value;
					this.RaisePropertyChanged("Kolom");
				}
			}
		}

		[DataMemberAttribute(IsRequired=true)]
		public Int32 Rij
		{
			get
			{
				return this.RijField;
			}
			set
			{
				if ((this.RijField.Equals(value) != true))
				{
					this.RijField = value;
					this.RaisePropertyChanged("Rij");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContractAttribute(Name="FormulierDetail", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	public class FormulierDetail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
	{
		[NonSerializedAttribute()]
		private ExtensionDataObject extensionDataField;
		
		private ObjectReferentie BehoortBijField;
		
		[OptionalFieldAttribute()]
		private Nullable<System.DateTime> DatumIngediendField;
		
		[OptionalFieldAttribute()]
		private Nullable<System.DateTime> DatumLaatstIngediendField;
		
		private SoortVerwerking[] ToegestaneVerwerkingField;
		
		private string VolgnummerField;
		
		[OptionalFieldAttribute()]
		private string VoorgaandFormulierIdentificatieField;
		
		private Gegeven[] WaardenField;
		
		[BrowsableAttribute(false)]
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}
		
		[DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
		public ObjectReferentie BehoortBij
		{
			get
			{
				return this.BehoortBijField;
			}
			set
			{
				if ((object.ReferenceEquals(this.BehoortBijField, value) != true))
				{
					this.BehoortBijField = value;
					this.RaisePropertyChanged("BehoortBij");
				}
			}
		}
		
		[DataMemberAttribute()]
		public Nullable<System.DateTime> DatumIngediend
		{
			get
			{
				return this.DatumIngediendField;
			}
			set
			{
				if ((this.DatumIngediendField.Equals(value) != true))
				{
					this.DatumIngediendField = value;
					this.RaisePropertyChanged("DatumIngediend");
				}
			}
		}
		
		[DataMemberAttribute()]
		public Nullable<System.DateTime> DatumLaatstIngediend
		{
			get
			{
				return this.DatumLaatstIngediendField;
			}
			set
			{
				if ((this.DatumLaatstIngediendField.Equals(value) != true))
				{
					this.DatumLaatstIngediendField = value;
					this.RaisePropertyChanged("DatumLaatstIngediend");
				}
			}
		}
		
		[DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
		public SoortVerwerking[] ToegestaneVerwerking
		{
			get
			{
				return this.ToegestaneVerwerkingField;
			}
			set
			{
				if ((object.ReferenceEquals(this.ToegestaneVerwerkingField, value) != true))
				{
					this.ToegestaneVerwerkingField = value;
					this.RaisePropertyChanged("ToegestaneVerwerking");
				}
			}
		}
		
		[DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
		public string Volgnummer
		{
			get
			{
				return this.VolgnummerField;
			}
			set
			{
				if ((object.ReferenceEquals(this.VolgnummerField, value) != true))
				{
					this.VolgnummerField = value;
					this.RaisePropertyChanged("Volgnummer");
				}
			}
		}
		
		[DataMemberAttribute()]
		public string VoorgaandFormulierIdentificatie
		{
			get
			{
				return this.VoorgaandFormulierIdentificatieField;
			}
			set
			{
				if ((object.ReferenceEquals(this.VoorgaandFormulierIdentificatieField, value) != true))
				{
					this.VoorgaandFormulierIdentificatieField = value;
					this.RaisePropertyChanged("VoorgaandFormulierIdentificatie");
				}
			}
		}
		
		[DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
		public Gegeven[] Waarden
		{
			get
			{
				return this.WaardenField;
			}
			set
			{
				if ((object.ReferenceEquals(this.WaardenField, value) != true))
				{
					this.WaardenField = value;
					this.RaisePropertyChanged("Waarden");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	[DebuggerStepThroughAttribute()]
	public class FormulierServiceClient : ClientBase<FormulierService>, FormulierService
	{
		public FormulierServiceClient()
		{
		}
		
		public FormulierServiceClient(string endpointConfigurationName) :
				base(endpointConfigurationName)
		{
		}
		
		public FormulierServiceClient(string endpointConfigurationName, string remoteAddress) :
				base(endpointConfigurationName, remoteAddress)
		{
		}
		
		public FormulierServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
				base(endpointConfigurationName, remoteAddress)
		{
		}
		
		public FormulierServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
				base(binding, remoteAddress)
		{
		}
		
		public RaadpleegAntwoord Raadpleeg(RaadpleegVerzoek Verzoek)
		{
			return base.Channel.Raadpleeg(Verzoek);
		}
		
		public Task<RaadpleegAntwoord> RaadpleegAsync(RaadpleegVerzoek Verzoek)
		{
			return base.Channel.RaadpleegAsync(Verzoek);
		}
		
		public HaalOpSjabloonAntwoord HaalOpSjabloon(StandaardHaalOpVerzoek Verzoek)
		{
			return base.Channel.HaalOpSjabloon(Verzoek);
		}
		
		public Task<HaalOpSjabloonAntwoord> HaalOpSjabloonAsync(StandaardHaalOpVerzoek Verzoek)
		{
			return base.Channel.HaalOpSjabloonAsync(Verzoek);
		}
		
		public DienInAntwoord DienIn(DienInVerzoek Verzoek)
		{
			return base.Channel.DienIn(Verzoek);
		}
		
		public Task<DienInAntwoord> DienInAsync(DienInVerzoek Verzoek)
		{
			return base.Channel.DienInAsync(Verzoek);
		}
		
		public DienInBijlageAntwoord DienInBijlage(DienInBijlageVerzoek Verzoek)
		{
			return base.Channel.DienInBijlage(Verzoek);
		}
		
		public Task<DienInBijlageAntwoord> DienInBijlageAsync(DienInBijlageVerzoek Verzoek)
		{
			return base.Channel.DienInBijlageAsync(Verzoek);
		}
		
		public HaalOpAntwoord HaalOp(HaalOpVerzoek Verzoek)
		{
			return base.Channel.HaalOp(Verzoek);
		}
		
		public Task<HaalOpAntwoord> HaalOpAsync(HaalOpVerzoek Verzoek)
		{
			return base.Channel.HaalOpAsync(Verzoek);
		}
		
		public HaalOpBijlageAntwoord HaalOpBijlage(HaalOpBijlageVerzoek Verzoek)
		{
			return base.Channel.HaalOpBijlage(Verzoek);
		}
		
		public Task<HaalOpBijlageAntwoord> HaalOpBijlageAsync(HaalOpBijlageVerzoek Verzoek)
		{
			return base.Channel.HaalOpBijlageAsync(Verzoek);
		}
		
		public Antwoord TrekIn(TrekInVerzoek Verzoek)
		{
			return base.Channel.TrekIn(Verzoek);
		}
		
		public Task<Antwoord> TrekInAsync(TrekInVerzoek Verzoek)
		{
			return base.Channel.TrekInAsync(Verzoek);
		}
		
		public ZoekSjablonenAntwoord ZoekSjablonen(Verzoek Verzoek)
		{
			return base.Channel.ZoekSjablonen(Verzoek);
		}
		
		public Task<ZoekSjablonenAntwoord> ZoekSjablonenAsync(Verzoek Verzoek)
		{
			return base.Channel.ZoekSjablonenAsync(Verzoek);
		}
	}
}
