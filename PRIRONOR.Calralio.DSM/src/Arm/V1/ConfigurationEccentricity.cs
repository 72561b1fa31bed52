/*
 * Holds the reference weight and tolerance of an eccentricity test as the service serializes them.
 * The DataContract Name and Namespace fix the wire names, so the class can be renamed, but its
 * properties cannot.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationEccentricity", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class ConfigurationEccentricity {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ReferenceWeight { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Tolerance { get; set; }
    }
}
