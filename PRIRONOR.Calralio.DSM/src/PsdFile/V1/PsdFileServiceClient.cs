/*
 * Client for the DSM PSD file service, reached over WCF. It can fetch the latest PSD file for a
 * device key, data type id and context id, and it can list the id-to-name dictionaries for data
 * types and contexts. Each async variant runs the same blocking channel call on the thread pool.
 */
namespace PRIRONOR.Calralio.DSM.PsdFile.V1 {
    
    
    /// <summary>
    /// Client of the DSM PSD file service; the address is the PsdFileServiceAddress setting (loopback by default).
    /// </summary>
    public partial class PsdFileServiceClient : System.ServiceModel.ClientBase<IPsdFileService>, IPsdFileService {
        
        /// <summary>
        /// Takes its binding from the Arm service client's CreateBinding. The address is read from
        /// settings each time a client is constructed.
        /// </summary>
        public PsdFileServiceClient() : 
                base(PRIRONOR.Calralio.DSM.Arm.V1.ArmServiceClient.CreateBinding(), new System.ServiceModel.EndpointAddress(PRIRONOR.Calralio.DSM.Properties.Settings.Default.PsdFileServiceAddress)) {
        }
        
        /// <summary>
        /// Blocking call through the WCF channel. Faults and communication errors surface as
        /// exceptions thrown from here.
        /// </summary>
        public Psd_File GetLatestPsdFile(string deviceKey, byte dataTypeId, byte contextId) {
            return base.Channel.GetLatestPsdFile(deviceKey, dataTypeId, contextId);
        }
        
        /// <summary>
        /// Not a true asynchronous channel operation. Task.Run holds a thread-pool thread for the
        /// whole round trip, and exceptions surface when the task is awaited.
        /// </summary>
        public System.Threading.Tasks.Task<Psd_File> GetLatestPsdFileAsync(string deviceKey, byte dataTypeId, byte contextId) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetLatestPsdFile(deviceKey, dataTypeId, contextId));
        }
        
        public System.Collections.Generic.Dictionary<byte, string> GetDataTypeIds() {
            return base.Channel.GetDataTypeIds();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<byte, string>> GetDataTypeIdsAsync() {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetDataTypeIds());
        }
        
        public System.Collections.Generic.Dictionary<byte, string> GetContextIds() {
            return base.Channel.GetContextIds();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<byte, string>> GetContextIdsAsync() {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetContextIds());
        }
    }
}
