namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AutomaticWeighingType", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Enums")]
    public enum AutomaticWeighingType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Catchweigher = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Checkweigher = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GravimetricFiller = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WeighingDrabeBex = 3,
    }
}
