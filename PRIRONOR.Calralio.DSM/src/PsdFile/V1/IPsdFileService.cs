namespace PRIRONOR.Calralio.DSM.PsdFile.V1 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PRIRONOR.Calralio.DSM.PsdFile.V1.IPsdFileService")]
    public interface IPsdFileService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPsdFileService/GetLatestPsdFile", ReplyAction="http://tempuri.org/IPsdFileService/GetLatestPsdFileResponse")]
        Psd_File GetLatestPsdFile(
                    string deviceKey, 
                    byte dataTypeId, 
                    byte contextId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPsdFileService/GetLatestPsdFile", ReplyAction="http://tempuri.org/IPsdFileService/GetLatestPsdFileResponse")]
        System.Threading.Tasks.Task<Psd_File> GetLatestPsdFileAsync(string deviceKey, byte dataTypeId, byte contextId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPsdFileService/GetDataTypeIds", ReplyAction="http://tempuri.org/IPsdFileService/GetDataTypeIdsResponse")]
        System.Collections.Generic.Dictionary<byte, string> GetDataTypeIds();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPsdFileService/GetDataTypeIds", ReplyAction="http://tempuri.org/IPsdFileService/GetDataTypeIdsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<byte, string>> GetDataTypeIdsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPsdFileService/GetContextIds", ReplyAction="http://tempuri.org/IPsdFileService/GetContextIdsResponse")]
        System.Collections.Generic.Dictionary<byte, string> GetContextIds();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPsdFileService/GetContextIds", ReplyAction="http://tempuri.org/IPsdFileService/GetContextIdsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<byte, string>> GetContextIdsAsync();
    }
}
