namespace PRIRONOR.Calralio.DSM.Device {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceType", Namespace="http://schemas.datacontract.org/2004/07/PRIRONOR.TD.Contracts.Devices.Enums")]
    public enum DeviceType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckWeigher = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AutomaticWeighing = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Barcode = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Titrator = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weighing = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MetalDetector = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thermal = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Terminal = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XRay = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Accessories = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AutoChem = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DRInstrument = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dimensioning = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pipettes = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ph = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pro = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vision = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Quantos = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UvVis = 19,
    }
}
