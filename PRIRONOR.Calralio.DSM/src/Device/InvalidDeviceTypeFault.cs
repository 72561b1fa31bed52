namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="InvalidDeviceTypeFault", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Faults")]
    public partial class InvalidDeviceTypeFault {
    }
}
