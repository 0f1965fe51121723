using System;
using System.Runtime.Serialization;

namespace _calviTra.Kei.BeslissingService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidatieMelding", Namespace="http://rechtspraak.nl/ToezichtS2S/Formulier/v2")]
    [System.SerializableAttribute()]
    public partial class ValidatieMelding : _calviTra.Kei.BeslissingService.BerichtMelding {
        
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
}
