/*
 * Calls the ARM service over SOAP through a WCF channel whose binding and address are set in code,
 * not read from an endpoint section of the configuration file. Each synchronous member passes its
 * arguments unchanged to the matching operation on the channel that ClientBase creates and opens
 * on first use. Each Async member wraps that same synchronous call in Task.Run, so the
 * Task-returning operations declared on IArmService are never invoked through this class. All
 * members of one instance share that channel, so once it faults, later calls on the instance fail
 * until a new client is created.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    
    
    /// <summary>
    /// Client of the DSM ARM service; the address is the ArmServiceAddress setting (loopback by default).
    /// The task-based members run the synchronous operation on the thread pool, which every WCF runtime
    /// the program meets supports, Mono included.
    /// </summary>
    public partial class ArmServiceClient : System.ServiceModel.ClientBase<IArmService>, IArmService {
        
        /// <summary>
        /// The address is read from settings each time a client is constructed, so clients built
        /// after ArmServiceAddress changes use the new value. Because the binding and address are
        /// passed in directly, no client endpoint configuration is needed.
        /// </summary>
        public ArmServiceClient() : 
                base(CreateBinding(), new System.ServiceModel.EndpointAddress(PRIRONOR.Calralio.DSM.Properties.Settings.Default.ArmServiceAddress)) {
        }
        
        /// <summary>
        /// Returns a new binding on each call and is internal, so other code in the assembly can
        /// build the same one. BasicHttpBinding sends SOAP 1.1 over HTTP without security unless
        /// configured otherwise. The received-message limit is raised from the WCF default of 65536
        /// bytes to int.MaxValue, so large replies such as long device arrays or file listings are
        /// not rejected with a quota error.
        /// </summary>
        internal static System.ServiceModel.Channels.Binding CreateBinding() {
            return new System.ServiceModel.BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
        }
        
        public UserInformation GetUserInformation() {
            // Blocks the calling thread for the whole round trip; service faults and transport
            // errors are thrown here as WCF exceptions.
            return base.Channel.GetUserInformation();
        }
        
        public System.Threading.Tasks.Task<UserInformation> GetUserInformationAsync() {
            // Task.Run moves the blocking call onto a thread-pool thread, which stays occupied
            // until the reply arrives. An exception from the call is stored in the returned task
            // and rethrown when the task is awaited. The task takes no cancellation token, so it
            // cannot be cancelled once started.
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetUserInformation());
        }
        
        public string GetRightsManagementData(string technicianId, ServiceTools serviceTool) {
            return base.Channel.GetRightsManagementData(technicianId, serviceTool);
        }
        
        public System.Threading.Tasks.Task<string> GetRightsManagementDataAsync(string technicianId, ServiceTools serviceTool) {
            // The lambda captures the arguments, and they are serialized only when the pool thread
            // makes the call.
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetRightsManagementData(technicianId, serviceTool));
        }
        
        public Device[] GetDevices(string serialNumber) {
            return base.Channel.GetDevices(serialNumber);
        }
        
        public System.Threading.Tasks.Task<Device[]> GetDevicesAsync(string serialNumber) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetDevices(serialNumber));
        }
        
        public Device[] GetDevicesByCustomerId(string customerId) {
            return base.Channel.GetDevicesByCustomerId(customerId);
        }
        
        public System.Threading.Tasks.Task<Device[]> GetDevicesByCustomerIdAsync(string customerId) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetDevicesByCustomerId(customerId));
        }
        
        public Device[] GetDevicesByCustomerIdAndModelTypes(string customerId, string[] modelTypes, bool includeInactive) {
            return base.Channel.GetDevicesByCustomerIdAndModelTypes(customerId, modelTypes, includeInactive);
        }
        
        public System.Threading.Tasks.Task<Device[]> GetDevicesByCustomerIdAndModelTypesAsync(string customerId, string[] modelTypes, bool includeInactive) {
            // The lambda captures the modelTypes array by reference, so changing its elements
            // before the pool thread serializes it changes what is sent.
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetDevicesByCustomerIdAndModelTypes(customerId, modelTypes, includeInactive));
        }
        
        public Device GetDevice(string customerId, string serialNumber) {
            return base.Channel.GetDevice(customerId, serialNumber);
        }
        
        public System.Threading.Tasks.Task<Device> GetDeviceAsync(string customerId, string serialNumber) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetDevice(customerId, serialNumber));
        }
        
        public Device GetDeviceById(long id) {
            return base.Channel.GetDeviceById(id);
        }
        
        public System.Threading.Tasks.Task<Device> GetDeviceByIdAsync(long id) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetDeviceById(id));
        }
        
        public ConfigurationWeighing[] GetModelWeighingConfigurations(string modelName, string manufacturer) {
            return base.Channel.GetModelWeighingConfigurations(modelName, manufacturer);
        }
        
        public System.Threading.Tasks.Task<ConfigurationWeighing[]> GetModelWeighingConfigurationsAsync(string modelName, string manufacturer) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetModelWeighingConfigurations(modelName, manufacturer));
        }
        
        public void AddServiceEvent(string customerId, string serialNumber, ServiceEvent serviceEvent, bool withFile) {
            // The operation returns nothing but is not one-way. The call still waits for the
            // service's empty reply, and a fault raised by the service is thrown to the caller.
            base.Channel.AddServiceEvent(customerId, serialNumber, serviceEvent, withFile);
        }
        
        public System.Threading.Tasks.Task AddServiceEventAsync(string customerId, string serialNumber, ServiceEvent serviceEvent, bool withFile) {
            // The returned task completes only after that empty reply arrives, so a completed task
            // means the service handled the request without a fault.
            return System.Threading.Tasks.Task.Run(() => this.Channel.AddServiceEvent(customerId, serialNumber, serviceEvent, withFile));
        }
        
        public ServiceEvent[] GetAllServiceEvents(string customerId, string serialNumber) {
            return base.Channel.GetAllServiceEvents(customerId, serialNumber);
        }
        
        public System.Threading.Tasks.Task<ServiceEvent[]> GetAllServiceEventsAsync(string customerId, string serialNumber) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetAllServiceEvents(customerId, serialNumber));
        }
        
        public void AddFileToUploadQueue(ServiceTools serviceTool, string filePath, string folder) {
            base.Channel.AddFileToUploadQueue(serviceTool, filePath, folder);
        }
        
        public System.Threading.Tasks.Task AddFileToUploadQueueAsync(ServiceTools serviceTool, string filePath, string folder) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.AddFileToUploadQueue(serviceTool, filePath, folder));
        }
        
        public bool DownloadSpecificFile(ServiceTools serviceTool, string sourceFile, string destinationFile) {
            // The bool is the service's own answer; a transport failure throws an exception
            // instead of returning false.
            return base.Channel.DownloadSpecificFile(serviceTool, sourceFile, destinationFile);
        }
        
        public System.Threading.Tasks.Task<bool> DownloadSpecificFileAsync(ServiceTools serviceTool, string sourceFile, string destinationFile) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.DownloadSpecificFile(serviceTool, sourceFile, destinationFile));
        }
        
        public ServiceFileData[] GetLocalFiles(ServiceTools serviceTool) {
            return base.Channel.GetLocalFiles(serviceTool);
        }
        
        public System.Threading.Tasks.Task<ServiceFileData[]> GetLocalFilesAsync(ServiceTools serviceTool) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetLocalFiles(serviceTool));
        }
        
        public string GetDownloadedFile(string fileName) {
            return base.Channel.GetDownloadedFile(fileName);
        }
        
        public System.Threading.Tasks.Task<string> GetDownloadedFileAsync(string fileName) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetDownloadedFile(fileName));
        }
        
        public string Decrypt(string text) {
            // The text is sent to the service and its reply is returned unchanged; nothing is
            // transformed locally.
            return base.Channel.Decrypt(text);
        }
        
        public System.Threading.Tasks.Task<string> DecryptAsync(string text) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.Decrypt(text));
        }
        
        public ServiceDocumentType GetServiceDocumentType(string documentTypeName) {
            return base.Channel.GetServiceDocumentType(documentTypeName);
        }
        
        public System.Threading.Tasks.Task<ServiceDocumentType> GetServiceDocumentTypeAsync(string documentTypeName) {
            return System.Threading.Tasks.Task.Run(() => this.Channel.GetServiceDocumentType(documentTypeName));
        }
        
        public bool AddServiceFile(string serialNumber, string customerNumber, ServiceDocumentType serviceDocumentType, string filePath, ServiceTools serviceTool, string modelName) {
            return base.Channel.AddServiceFile(serialNumber, customerNumber, serviceDocumentType, filePath, serviceTool, modelName);
        }
        
        public System.Threading.Tasks.Task<bool> AddServiceFileAsync(string serialNumber, string customerNumber, ServiceDocumentType serviceDocumentType, string filePath, ServiceTools serviceTool, string modelName) {
            // Only the filePath string is sent, not the content of the file, together with the
            // other five values in one request.
            return System.Threading.Tasks.Task.Run(() => this.Channel.AddServiceFile(serialNumber, customerNumber, serviceDocumentType, filePath, serviceTool, modelName));
        }
    }
}
