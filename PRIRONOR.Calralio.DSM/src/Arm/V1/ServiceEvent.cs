/*
 * Data contract for one service event exchanged with the DSM service. It records the customer,
 * device serial number and technician, the event name and time, whether it succeeded, and an
 * attached file name and document location.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceEvent", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class ServiceEvent {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomerId { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNumber { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechnicianId { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventName { get; set; }
        
        /// <summary>
        /// Non-nullable, so if the element is missing when deserializing, this stays
        /// DateTime.MinValue rather than null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime TimeStamp { get; set; }
        
        /// <summary>
        /// Likewise defaults to false when the element is missing, which cannot be told apart from
        /// an explicit false result.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Result { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string File { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DocumentLocation { get; set; }
    }
}
