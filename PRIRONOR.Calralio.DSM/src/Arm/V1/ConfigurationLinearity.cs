/*
 * Holds linearity test settings received from the service: a reference weight, a tolerance, a
 * maximum capacity and a flag. The property names are the element names on the wire.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationLinearity", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class ConfigurationLinearity {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ReferenceWeight { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Tolerance { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal MaxCap { get; set; }
        
        /// <summary>
        /// Declared as bool rather than bool?, so a reply without this element leaves it false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Absolute { get; set; }
    }
}
