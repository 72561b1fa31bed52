namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LengthUnitOfMeasure", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Enums")]
    public enum LengthUnitOfMeasure {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inch = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Centimeter = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Meter = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Millimeter = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Feet = 4,
    }
}
