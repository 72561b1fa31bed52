namespace PRIRONOR.Calralio.DSM.PsdFile.V1 {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Psd_File")]
    public partial class Psd_File {
    }
}
