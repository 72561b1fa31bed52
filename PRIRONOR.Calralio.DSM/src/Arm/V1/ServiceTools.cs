namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceTools", Namespace="http://schemas.datacontract.org/2004/07/DSMApplication.Service.V1.Models")]
    public enum ServiceTools {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MiraCal = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lars2 = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Insite = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MiraCalPlus = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DSM = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WinDataBack = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RetailSuite = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocGenerator = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GPSS = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Calralio = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LarsIII = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TechnicianSkill = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdvancedCalibration = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Workflow = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DmsSetupReport = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Qualification = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationMonitor = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MasterTaskSwitch = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        c_measurementReader = 19,
        
        // The tool the DropLet balances (part 017) ask their rights for.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BalanceTool = 20,
    }
}
