/*
 * Adds the four test settings of one model configuration to the members inherited from
 * WeighingRanges. These objects are what GetModelWeighingConfigurations returns. The base type's
 * data members are serialized before these, and each nested part is null when the service omits
 * it.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationWeighing", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class ConfigurationWeighing : WeighingRanges {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConfigurationRepeatability Repeatability { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConfigurationEccentricity Eccentricity { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConfigurationSensitivity Sensitivity { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConfigurationLinearity Linearity { get; set; }
    }
}
