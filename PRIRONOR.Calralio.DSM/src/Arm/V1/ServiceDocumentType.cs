/*
 * Data contract holding one document type name, exchanged with the DSM service under its V1 models
 * XML namespace.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceDocumentType", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public partial class ServiceDocumentType {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
    }
}
