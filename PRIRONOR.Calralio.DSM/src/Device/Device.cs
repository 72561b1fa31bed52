namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Device", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices")]
    public partial class Device {
    }
}
