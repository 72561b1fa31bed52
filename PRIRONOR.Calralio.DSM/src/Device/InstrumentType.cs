namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InstrumentType", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Enums")]
    public enum InstrumentType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MultiInterval = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MultipleRange = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SingleRange = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowComparator = 3,
    }
}
