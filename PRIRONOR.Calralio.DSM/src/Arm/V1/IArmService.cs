/*
 * Declares the SOAP contract of the ARM service that ArmServiceClient implements. Each operation
 * appears twice, once synchronous and once returning a Task, with identical Action and ReplyAction
 * strings. WCF pairs a method with its Async-suffixed twin into one operation, so both send the
 * same message and the service sees no difference. Every operation declares a ReplyAction, the
 * void ones included, so each call waits for a response. Parameter and operation names become
 * element and action names in the messages, so renaming them here breaks compatibility with the
 * service.
 */
namespace PRIRONOR.Calralio.DSM.Arm.V1 {
    
    
    /// <summary>
    /// ConfigurationName only names the contract for endpoint entries in a configuration file. The
    /// wire name stays the interface name in the default contract namespace, because Name and
    /// Namespace are not set.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PRIRONOR.Calralio.DSM.Arm.V1.IArmService")]
    public interface IArmService {
        
        /// <summary>
        /// Takes no arguments, so the request body carries only the empty operation element.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetUserInformation", ReplyAction="http://tempuri.org/IArmService/GetUserInformationResponse")]
        UserInformation GetUserInformation();
        
        /// <summary>
        /// Shares the Action and ReplyAction of the synchronous method, which is what lets WCF
        /// treat the two as one operation. A mismatch in either string makes WCF reject the
        /// contract when it loads it.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetUserInformation", ReplyAction="http://tempuri.org/IArmService/GetUserInformationResponse")]
        System.Threading.Tasks.Task<UserInformation> GetUserInformationAsync();
        
        /// <summary>
        /// technicianId and serviceTool are serialized as child elements named after the
        /// parameters; the reply is a single string.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetRightsManagementData", ReplyAction="http://tempuri.org/IArmService/GetRightsManagementDataResponse")]
        string GetRightsManagementData(string technicianId, ServiceTools serviceTool);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetRightsManagementData", ReplyAction="http://tempuri.org/IArmService/GetRightsManagementDataResponse")]
        System.Threading.Tasks.Task<string> GetRightsManagementDataAsync(string technicianId, ServiceTools serviceTool);
        
        /// <summary>
        /// Looks up devices by serial number alone and returns an array, unlike GetDevice, which
        /// also takes the customer id and returns one Device.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevices", ReplyAction="http://tempuri.org/IArmService/GetDevicesResponse")]
        Device[] GetDevices(string serialNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevices", ReplyAction="http://tempuri.org/IArmService/GetDevicesResponse")]
        System.Threading.Tasks.Task<Device[]> GetDevicesAsync(string serialNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevicesByCustomerId", ReplyAction="http://tempuri.org/IArmService/GetDevicesByCustomerIdResponse")]
        Device[] GetDevicesByCustomerId(string customerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevicesByCustomerId", ReplyAction="http://tempuri.org/IArmService/GetDevicesByCustomerIdResponse")]
        System.Threading.Tasks.Task<Device[]> GetDevicesByCustomerIdAsync(string customerId);
        
        /// <summary>
        /// modelTypes is sent as a list of string elements and includeInactive as a boolean
        /// element; both are passed to the service as given.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevicesByCustomerIdAndModelTypes", ReplyAction="http://tempuri.org/IArmService/GetDevicesByCustomerIdAndModelTypesResponse")]
        Device[] GetDevicesByCustomerIdAndModelTypes(string customerId, string[] modelTypes, bool includeInactive);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevicesByCustomerIdAndModelTypes", ReplyAction="http://tempuri.org/IArmService/GetDevicesByCustomerIdAndModelTypesResponse")]
        System.Threading.Tasks.Task<Device[]> GetDevicesByCustomerIdAndModelTypesAsync(string customerId, string[] modelTypes, bool includeInactive);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevice", ReplyAction="http://tempuri.org/IArmService/GetDeviceResponse")]
        Device GetDevice(string customerId, string serialNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDevice", ReplyAction="http://tempuri.org/IArmService/GetDeviceResponse")]
        System.Threading.Tasks.Task<Device> GetDeviceAsync(string customerId, string serialNumber);
        
        /// <summary>
        /// The id is a long, the same type as Device.Id.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDeviceById", ReplyAction="http://tempuri.org/IArmService/GetDeviceByIdResponse")]
        Device GetDeviceById(long id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDeviceById", ReplyAction="http://tempuri.org/IArmService/GetDeviceByIdResponse")]
        System.Threading.Tasks.Task<Device> GetDeviceByIdAsync(long id);
        
        /// <summary>
        /// Takes a model name and a manufacturer rather than a device. The reply's
        /// ConfigurationWeighing objects are deserialized together with their nested repeatability,
        /// eccentricity, sensitivity and linearity parts.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetModelWeighingConfigurations", ReplyAction="http://tempuri.org/IArmService/GetModelWeighingConfigurationsResponse")]
        ConfigurationWeighing[] GetModelWeighingConfigurations(string modelName, string manufacturer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetModelWeighingConfigurations", ReplyAction="http://tempuri.org/IArmService/GetModelWeighingConfigurationsResponse")]
        System.Threading.Tasks.Task<ConfigurationWeighing[]> GetModelWeighingConfigurationsAsync(string modelName, string manufacturer);
        
        /// <summary>
        /// Returns void yet declares a ReplyAction, so it is not one-way: the client waits for the
        /// reply and receives service faults as exceptions. withFile is only a flag, and this
        /// message carries no file content.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/AddServiceEvent", ReplyAction="http://tempuri.org/IArmService/AddServiceEventResponse")]
        void AddServiceEvent(string customerId, string serialNumber, ServiceEvent serviceEvent, bool withFile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/AddServiceEvent", ReplyAction="http://tempuri.org/IArmService/AddServiceEventResponse")]
        System.Threading.Tasks.Task AddServiceEventAsync(string customerId, string serialNumber, ServiceEvent serviceEvent, bool withFile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetAllServiceEvents", ReplyAction="http://tempuri.org/IArmService/GetAllServiceEventsResponse")]
        ServiceEvent[] GetAllServiceEvents(string customerId, string serialNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetAllServiceEvents", ReplyAction="http://tempuri.org/IArmService/GetAllServiceEventsResponse")]
        System.Threading.Tasks.Task<ServiceEvent[]> GetAllServiceEventsAsync(string customerId, string serialNumber);
        
        /// <summary>
        /// Sends a tool value, a file path and a folder; the file itself is not part of the
        /// message.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/AddFileToUploadQueue", ReplyAction="http://tempuri.org/IArmService/AddFileToUploadQueueResponse")]
        void AddFileToUploadQueue(ServiceTools serviceTool, string filePath, string folder);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/AddFileToUploadQueue", ReplyAction="http://tempuri.org/IArmService/AddFileToUploadQueueResponse")]
        System.Threading.Tasks.Task AddFileToUploadQueueAsync(ServiceTools serviceTool, string filePath, string folder);
        
        /// <summary>
        /// The bool is read from the reply message; transport errors raise exceptions instead of
        /// producing false.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/DownloadSpecificFile", ReplyAction="http://tempuri.org/IArmService/DownloadSpecificFileResponse")]
        bool DownloadSpecificFile(ServiceTools serviceTool, string sourceFile, string destinationFile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/DownloadSpecificFile", ReplyAction="http://tempuri.org/IArmService/DownloadSpecificFileResponse")]
        System.Threading.Tasks.Task<bool> DownloadSpecificFileAsync(ServiceTools serviceTool, string sourceFile, string destinationFile);
        
        /// <summary>
        /// Only the tool is sent; the reply is an array of ServiceFileData.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetLocalFiles", ReplyAction="http://tempuri.org/IArmService/GetLocalFilesResponse")]
        ServiceFileData[] GetLocalFiles(ServiceTools serviceTool);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetLocalFiles", ReplyAction="http://tempuri.org/IArmService/GetLocalFilesResponse")]
        System.Threading.Tasks.Task<ServiceFileData[]> GetLocalFilesAsync(ServiceTools serviceTool);
        
        /// <summary>
        /// The file name goes out as a string, and the reply is a single string.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDownloadedFile", ReplyAction="http://tempuri.org/IArmService/GetDownloadedFileResponse")]
        string GetDownloadedFile(string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetDownloadedFile", ReplyAction="http://tempuri.org/IArmService/GetDownloadedFileResponse")]
        System.Threading.Tasks.Task<string> GetDownloadedFileAsync(string fileName);
        
        /// <summary>
        /// The text is sent as it is, and the service's reply string is returned. Its size is
        /// limited only by the binding's quotas.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/Decrypt", ReplyAction="http://tempuri.org/IArmService/DecryptResponse")]
        string Decrypt(string text);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/Decrypt", ReplyAction="http://tempuri.org/IArmService/DecryptResponse")]
        System.Threading.Tasks.Task<string> DecryptAsync(string text);
        
        /// <summary>
        /// Resolves a document type by name; the returned ServiceDocumentType is the type that
        /// AddServiceFile takes.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetServiceDocumentType", ReplyAction="http://tempuri.org/IArmService/GetServiceDocumentTypeResponse")]
        ServiceDocumentType GetServiceDocumentType(string documentTypeName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/GetServiceDocumentType", ReplyAction="http://tempuri.org/IArmService/GetServiceDocumentTypeResponse")]
        System.Threading.Tasks.Task<ServiceDocumentType> GetServiceDocumentTypeAsync(string documentTypeName);
        
        /// <summary>
        /// Sends six values in one request, each as an element named after its parameter.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/AddServiceFile", ReplyAction="http://tempuri.org/IArmService/AddServiceFileResponse")]
        bool AddServiceFile(string serialNumber, string customerNumber, ServiceDocumentType serviceDocumentType, string filePath, ServiceTools serviceTool, string modelName);
        
        /// <summary>
        /// The task completes with the bool from the same reply that the synchronous version
        /// receives.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArmService/AddServiceFile", ReplyAction="http://tempuri.org/IArmService/AddServiceFileResponse")]
        System.Threading.Tasks.Task<bool> AddServiceFileAsync(string serialNumber, string customerNumber, ServiceDocumentType serviceDocumentType, string filePath, ServiceTools serviceTool, string modelName);
    }
}
