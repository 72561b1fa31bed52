namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MassUnitOfMeasure", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Enums")]
    public enum MassUnitOfMeasure {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gram = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Kilogram = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pound = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Microgram = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ounce = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Carat = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Milligram = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ton = 7,
    }
}
