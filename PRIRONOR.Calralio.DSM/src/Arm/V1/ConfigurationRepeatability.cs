/*
 * Holds repeatability settings from the service. When their elements are missing, the point count,
 * reference weight and tolerance stay 0, while the five nullable decimals stay null. Property
 * names are the element names, so they must match the service's contract exactly.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationRepeatability", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class ConfigurationRepeatability {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Points { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ReferenceWeight { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Tolerance { get; set; }
        
        /// <summary>
        /// Nullable, so a nil or missing element from the service leaves this null instead of a
        /// number.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? RepRefWtValueFineRange { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? RepTolWtValuePlusFineRange { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? Rep5ABARefWtValue { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? Rep5ABATolWtValuePlus { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal? McStabilisationTimeValue { get; set; }
    }
}
