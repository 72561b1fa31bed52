// Stands in for the DSM server: answers the ARM service contract from what its store holds and receives.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace DsmServer
{
    // With exception details on, Mono hands a thrown FaultException to the client as a fault with its
    // message (FaultException<ExceptionDetail>); without, as a bare "internal error" fault.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ArmService : IArmService
    {
        private readonly DsmStore _store;

        public ArmService(DsmStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Null while nobody is logged in to the DSM.
        /// </summary>
        public UserInformation GetUserInformation()
        {
            return _store.User;
        }

        /// <summary>
        /// The store holds one rights document a technician, whatever the asking tool.
        /// </summary>
        public string GetRightsManagementData(string technicianId, ServiceTools serviceTool)
        {
            string data;
            if (technicianId == null || !_store.RightsManagementData.TryGetValue(technicianId, out data))
            {
                throw new FaultException($"No rights management data for technician '{technicianId}'.");
            }

            return data;
        }

        public Device[] GetDevices(string serialNumber)
        {
            return _store.Devices.Where(d => d.SerialNumber == serialNumber).ToArray();
        }

        public Device[] GetDevicesByCustomerId(string customerId)
        {
            return _store.Devices.Where(d => d.CustomerId == customerId).ToArray();
        }

        /// <summary>
        /// The store keeps no inactive devices, so includeInactive changes nothing.
        /// </summary>
        public Device[] GetDevicesByCustomerIdAndModelTypes(string customerId, string[] modelTypes, bool includeInactive)
        {
            return GetDevicesByCustomerId(customerId).Where(d => modelTypes.Contains(d.ModelType)).ToArray();
        }

        public Device GetDevice(string customerId, string serialNumber)
        {
            Device device = GetDevicesByCustomerId(customerId).FirstOrDefault(d => d.SerialNumber == serialNumber);
            if (device == null)
            {
                throw new FaultException($"Device '{serialNumber}' of customer '{customerId}' not found.");
            }

            return device;
        }

        /// <summary>
        /// Null for an unknown id (e.g. 0, a device not in the DSM).
        /// </summary>
        public Device GetDeviceById(long id)
        {
            return _store.Devices.FirstOrDefault(d => d.Id == id);
        }

        public ConfigurationWeighing[] GetModelWeighingConfigurations(string modelName, string manufacturer)
        {
            return _store.WeighingConfigurations.Where(c => c.ModelName == modelName && c.Manufacturer == manufacturer)
                .Select(c => c.Configuration).ToArray();
        }

        public void AddServiceEvent(string customerId, string serialNumber, ServiceEvent serviceEvent, bool withFile)
        {
            serviceEvent.CustomerId = customerId;
            serviceEvent.SerialNumber = serialNumber;
            _store.ServiceEvents.Add(serviceEvent);
        }

        public ServiceEvent[] GetAllServiceEvents(string customerId, string serialNumber)
        {
            return _store.ServiceEvents.Where(e => e.CustomerId == customerId && e.SerialNumber == serialNumber).ToArray();
        }

        /// <summary>
        /// Takes the file in under "folder\name". The tool is not part of the path, as the program
        /// downloads a file with another tool than the one that uploaded it.
        /// </summary>
        public void AddFileToUploadQueue(ServiceTools serviceTool, string filePath, string folder)
        {
            if (!File.Exists(filePath))
            {
                throw new FaultException($"File '{filePath}' not found.");
            }

            _store.Files[folder + @"\" + Path.GetFileName(filePath)] = File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Writes the held file to the destination under the program's "LARS III" folder of the DSM
        /// folder; false when the server holds no such file.
        /// </summary>
        public bool DownloadSpecificFile(ServiceTools serviceTool, string sourceFile, string destinationFile)
        {
            byte[] content;
            if (!_store.Files.TryGetValue(sourceFile, out content))
            {
                return false;
            }

            string path = Path.Combine(_store.LocalFolder, "LARS III", ToLocalPath(destinationFile));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return true;
        }

        public ServiceFileData[] GetLocalFiles(ServiceTools serviceTool)
        {
            string folder = Path.Combine(DistributionFolder, serviceTool.ToString());
            if (!Directory.Exists(folder))
            {
                return new ServiceFileData[0];
            }

            return Directory.GetFiles(folder).Select(f => new ServiceFileData { FileName = Path.GetFileName(f) }).ToArray();
        }

        public string GetDownloadedFile(string fileName)
        {
            string path = Directory.Exists(DistributionFolder)
                ? Directory.GetFiles(DistributionFolder, fileName, SearchOption.AllDirectories).FirstOrDefault()
                : null;
            if (path == null)
            {
                throw new FaultException($"File '{fileName}' has not been downloaded.");
            }

            return path;
        }

        /// <summary>
        /// The stand-in holds no key of the real DSM: what it hands out "encrypted" is Base64 of the UTF-8
        /// text, and anything else cannot be decrypted.
        /// </summary>
        public string Decrypt(string text)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            catch (FormatException)
            {
                throw new FaultException("The text cannot be decrypted.");
            }
        }

        public ServiceDocumentType GetServiceDocumentType(string documentTypeName)
        {
            return _store.ServiceDocumentTypes.Contains(documentTypeName)
                ? new ServiceDocumentType { Name = documentTypeName }
                : null;
        }

        /// <summary>
        /// Keeps the file under "customer\serial number\document type\name"; false for an unknown
        /// document type or a missing file.
        /// </summary>
        public bool AddServiceFile(string serialNumber, string customerNumber, ServiceDocumentType serviceDocumentType,
            string filePath, ServiceTools serviceTool, string modelName)
        {
            if (serviceDocumentType == null || !_store.ServiceDocumentTypes.Contains(serviceDocumentType.Name) || !File.Exists(filePath))
            {
                return false;
            }

            _store.Files[string.Join(@"\", customerNumber, serialNumber, serviceDocumentType.Name, Path.GetFileName(filePath))] =
                File.ReadAllBytes(filePath);
            return true;
        }

        private string DistributionFolder => Path.Combine(_store.LocalFolder, "FileDistribution");

        private static string ToLocalPath(string dsmPath)
        {
            return dsmPath.Replace('\\', Path.DirectorySeparatorChar);
        }

        // The task-based members answer like the synchronous ones.

        public Task<UserInformation> GetUserInformationAsync() => Task.Run(() => GetUserInformation());

        public Task<string> GetRightsManagementDataAsync(string technicianId, ServiceTools serviceTool) => Task.Run(() => GetRightsManagementData(technicianId, serviceTool));

        public Task<Device[]> GetDevicesAsync(string serialNumber) => Task.Run(() => GetDevices(serialNumber));

        public Task<Device[]> GetDevicesByCustomerIdAsync(string customerId) => Task.Run(() => GetDevicesByCustomerId(customerId));

        public Task<Device[]> GetDevicesByCustomerIdAndModelTypesAsync(string customerId, string[] modelTypes, bool includeInactive) => Task.Run(() => GetDevicesByCustomerIdAndModelTypes(customerId, modelTypes, includeInactive));

        public Task<Device> GetDeviceAsync(string customerId, string serialNumber) => Task.Run(() => GetDevice(customerId, serialNumber));

        public Task<Device> GetDeviceByIdAsync(long id) => Task.Run(() => GetDeviceById(id));

        public Task<ConfigurationWeighing[]> GetModelWeighingConfigurationsAsync(string modelName, string manufacturer) => Task.Run(() => GetModelWeighingConfigurations(modelName, manufacturer));

        public Task AddServiceEventAsync(string customerId, string serialNumber, ServiceEvent serviceEvent, bool withFile) => Task.Run(() => AddServiceEvent(customerId, serialNumber, serviceEvent, withFile));

        public Task<ServiceEvent[]> GetAllServiceEventsAsync(string customerId, string serialNumber) => Task.Run(() => GetAllServiceEvents(customerId, serialNumber));

        public Task AddFileToUploadQueueAsync(ServiceTools serviceTool, string filePath, string folder) => Task.Run(() => AddFileToUploadQueue(serviceTool, filePath, folder));

        public Task<bool> DownloadSpecificFileAsync(ServiceTools serviceTool, string sourceFile, string destinationFile) => Task.Run(() => DownloadSpecificFile(serviceTool, sourceFile, destinationFile));

        public Task<ServiceFileData[]> GetLocalFilesAsync(ServiceTools serviceTool) => Task.Run(() => GetLocalFiles(serviceTool));

        public Task<string> GetDownloadedFileAsync(string fileName) => Task.Run(() => GetDownloadedFile(fileName));

        public Task<string> DecryptAsync(string text) => Task.Run(() => Decrypt(text));

        public Task<ServiceDocumentType> GetServiceDocumentTypeAsync(string documentTypeName) => Task.Run(() => GetServiceDocumentType(documentTypeName));

        public Task<bool> AddServiceFileAsync(string serialNumber, string customerNumber, ServiceDocumentType serviceDocumentType,
            string filePath, ServiceTools serviceTool, string modelName) => Task.Run(() => AddServiceFile(serialNumber, customerNumber, serviceDocumentType, filePath, serviceTool, modelName));
    }
}
