/*
 * Adds a class string to the WeighingRanges members, for the configuration attached to a Device;
 * the inherited members are serialized first.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceConfigurationWeighing", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class DeviceConfigurationWeighing : WeighingRanges {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Class { get; set; }
    }
}
