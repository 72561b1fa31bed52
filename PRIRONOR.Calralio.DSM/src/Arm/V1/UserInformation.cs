/*
 * Data contract describing the logged-in technician by id and first and last name, together with a
 * DSM version string, as exchanged with the DSM service.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="UserInformation", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class UserInformation {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TechnicianID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DSMVersion { get; set; }
    }
}
