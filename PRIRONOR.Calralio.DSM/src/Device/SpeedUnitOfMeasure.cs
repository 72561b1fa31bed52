namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SpeedUnitOfMeasure", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Enums")]
    public enum SpeedUnitOfMeasure {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MeterPerSecond = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MeterPerMinute = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FeetPerSecond = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FeetPerMinute = 3,
    }
}
