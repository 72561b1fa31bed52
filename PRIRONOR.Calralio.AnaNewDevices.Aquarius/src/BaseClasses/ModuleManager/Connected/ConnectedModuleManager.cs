/*
 * Reads module information from a connected Aquarius instrument: how many modules of each kind it
 * has, their serial numbers, display names and software versions, and whether the ARM service
 * knows a serial number. Initialize must run first, because it caches the instrument info that
 * GetModuleName and GetSoftwareVersion search by serial number. Counts and serial numbers are read
 * one property at a time through IDeviceCommunication, using addresses from AquariusConstants.
 * Most lookups catch their exceptions and return 0, an empty string or false, so the caller does
 * not fail.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;
using ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Device = PRIRONOR.Calralio.DSM.Arm.V1.Device;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected
{
    public class ConnectedModuleManager : AquariusBaseModuleManager, IConnectedModuleManager
    {
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        /// <summary>
        /// Only Initialize sets this field, so it is null until then. Until it is set, the name and
        /// version lookups that search it fail inside their catch blocks and return empty strings.
        /// </summary>
        private IInstrumentInfo _instrumentInfo;
        private readonly IArmService _armService;
        public ConnectedModuleManager(ICore core, IDeviceCommunication deviceCommunication, IArmService armService)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (deviceCommunication == null)
            {
                throw new ArgumentNullException(nameof(deviceCommunication));
            }

            if (armService == null)
            {
                throw new ArgumentNullException(nameof(armService));
            }

            _core = core;
            _deviceCommunication = deviceCommunication;
            _armService = armService;
        }

        public IInstrumentInfo InstrumentInfo => _instrumentInfo;

        /// <summary>
        /// Throws unless the core reports a live connection, then caches the instrument info read
        /// from the device for later lookups.
        /// </summary>
        public override async Task Initialize(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            _instrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
        }

        /// <summary>
        /// Adds only the connection check here; the collection itself comes from the base
        /// implementation.
        /// </summary>
        public override async Task<ICollection<IModuleData>> GetModuleNamesAndSerialNumbersAsync(ModuleType moduleType, CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            return await base.GetModuleNamesAndSerialNumbersAsync(moduleType, cancellationToken);
        }

        /// <summary>
        /// Maps the module type to the property that holds its count and reads that count from the
        /// device. Types that have no count property get a fixed answer without any device call.
        /// </summary>
        protected override async Task<int> GetNumberOfModules(ModuleType moduleType, CancellationToken cancellationToken)
        {
            int numberOfModules = 0;

            string propertyAddress;

            switch (moduleType)
            {
                case ModuleType.dDrive:
                    propertyAddress = AquariusConstants.DDriveNumberPropertyAddress;
                    break;
                case ModuleType.Burette:
                    propertyAddress = AquariusConstants.BuretteNumberPropertyAddress;
                    break;
                case ModuleType.dSens:
                    propertyAddress = AquariusConstants.DSensNumberPropertyAddress;
                    break;
                case ModuleType.dPump:
                    propertyAddress = AquariusConstants.DPumpNumberPropertyAddress;
                    break;
                case ModuleType.GeneratorElectrode:
                    propertyAddress = AquariusConstants.GeneratorElectrodeNumberPropertyAddress;
                    break;
                case ModuleType.Eva:
                case ModuleType.Terminal:
                case ModuleType.GeneratorInterface:
                    // Only 1 available
                    numberOfModules = 1;
                    return numberOfModules;
                // Any other type, including ReferenceBurette and None, reports zero modules.
                default:
                    return numberOfModules;
            }
            
            // Get the number of modules
            try
            {
                // If the read fails, or the value is not a boxed int, the count stays 0 and that
                // module kind looks absent.
                numberOfModules = (int)await _deviceCommunication.GetProperty(cancellationToken, propertyAddress);
            }
            catch
            {
            }

            // At most one dDrive and one burette are reported. A device value of 2 for Burette
            // becomes 1, while a value of 3 for dSens stays 3.
            if (moduleType == ModuleType.dDrive || moduleType == ModuleType.Burette)
            {
                if (numberOfModules > 1)
                {
                    numberOfModules = 1;
                }
            }

            return numberOfModules;
        }

        /// <summary>
        ///     Get modulename that ansvers to the supplied modules moduletype and modulenumber.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="moduleNumber"></param>
        /// <param name="moduleSerialNumber">Used for keyboards, senosors, dpumps, dsens</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected override async Task<string> GetModuleName(ModuleType moduleType, int moduleNumber, string moduleSerialNumber, CancellationToken cancellationToken)
        {
            string moduleName = string.Empty;

            try
            { 
                ModuleType inputModuleType = moduleType;

                // A reference burette is listed under the burette name, so it is matched as an
                // ordinary burette.
                if (moduleType == ModuleType.ReferenceBurette)
                {
                    inputModuleType = ModuleType.Burette;
                }

                // Get all module informations
                foreach (IModuleInfo moduleInfo in _instrumentInfo.ModuleInfos)
                {
                    if (inputModuleType == GetModuleTypeFromModuleInfoName(moduleInfo.Name))
                    {
                        if(moduleSerialNumber == moduleInfo.SerialNumber)
                        {
                            moduleName = moduleInfo.Name;
                            break;
                        }
                    }
                }

                // Add to string
                if (moduleType == ModuleType.Burette || moduleType == ModuleType.ReferenceBurette)
                {
                    int volume = (int)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.GetBuretteVolumePropertyAddress(moduleNumber));
                    moduleName += string.Format(" {0} mL", volume);
                }
            }
            catch
            {
            }

            return moduleName;
        }

        /// <summary>
        /// Turns the name strings in the instrument's module infos into module types. The main
        /// instrument maps to Eva, and any unknown name maps to None, which then matches no
        /// burette, sensor or pump request in GetModuleName.
        /// </summary>
        private ModuleType GetModuleTypeFromModuleInfoName(string moduleInfoName)
        {
            switch (moduleInfoName)
            {
                case "Instrument":
                    return ModuleType.Eva;
                case "Terminal":
                    return ModuleType.Terminal;
                case "dDrive":
                    return ModuleType.dDrive;
                case "Burette":
                    return ModuleType.Burette;
                case "Pump":
                    return ModuleType.dPump;
                case "Sensor":
                    return ModuleType.dSens;
                case "Generator Electrode":
                    return ModuleType.GeneratorElectrode;
                case "Coulometer Board":
                    return ModuleType.GeneratorInterface;
                default:
                    return ModuleType.None;

            }
        }

        /// <summary>
        /// Burettes and reference burettes always report Text.NA. Every other type takes the
        /// version from the first cached module info with the given serial number, and a missing
        /// match or missing instrument info gives an empty string.
        /// </summary>
        public override string GetSoftwareVersion(ModuleType moduleType, int moduleNumber, string moduleSerialNumber)
        {
            string softwareVersion = string.Empty;

            try
            {
                if (moduleType == ModuleType.Burette || moduleType == ModuleType.ReferenceBurette)
                {
                    softwareVersion = Text.NA;
                }
                else
                {
                    softwareVersion = _instrumentInfo.ModuleInfos.First(x => x.SerialNumber == moduleSerialNumber).SoftwareVersion;
                }
            }
            catch
            {
            }

            return softwareVersion;
        }

        /// <summary>
        /// Builds the property address for the module number and reads the serial number as a
        /// string. Eva reads the main device serial number whatever moduleNumber is.
        /// </summary>
        public override async Task<string> GetModuleSerialNumberAsync(ModuleType moduleType, int moduleNumber, CancellationToken cancellationToken)
        {
            string serialNumber = String.Empty;

            string propertyAddress;

            switch (moduleType)
            {
                case ModuleType.dDrive:
                    propertyAddress = AquariusConstants.GetDDriveSerialNumberPropertyAddress(moduleNumber);
                    break;
                case ModuleType.Burette:
                    propertyAddress = AquariusConstants.GetBuretteSerialNumberPropertyAddress(moduleNumber);
                    break;
                case ModuleType.dSens:
                    propertyAddress = AquariusConstants.GetDSensorSerialNumberPropertyAddress(moduleNumber);
                    break;
                case ModuleType.dPump:
                    propertyAddress = AquariusConstants.GetDPumpSerialNumberPropertyAddress(moduleNumber);
                    break;
                case ModuleType.GeneratorElectrode:
                    propertyAddress = AquariusConstants.GetGeneratorElectrodeSerialNumberPropertyAddress(moduleNumber);
                    break;
                case ModuleType.GeneratorInterface:
                    propertyAddress = AquariusConstants.GetGeneratorInterfaceSerialNumberPropertyAddress(moduleNumber);
                    break;
                case ModuleType.Eva:
                    propertyAddress = AquariusConstants.MainDeviceSerialNumberPropertyAddress;
                    break;
                // Terminal, ReferenceBurette and any other unlisted type return an empty serial
                // number without reading the device.
                default:
                    return serialNumber;
            }

            try
            {
                // A failed read or a non-string value leaves the result empty.
                serialNumber = (string)await _deviceCommunication.GetProperty(cancellationToken, propertyAddress);
            }
            catch
            {
            }

            return serialNumber;
        }

        /// <summary>
        /// Asks the ARM service for the devices registered under the serial number; the answer
        /// depends only on that serial number. Any exception from the call counts as not found, so
        /// a service error and an unknown device both return false.
        /// </summary>
        public override async Task<bool> IsDeviceInDsm(ModuleType moduleType, string serialNumber)
        {
            try
            {
                Device[] devices = await _armService.GetDevicesAsync(serialNumber);
                return devices.Any();
            }
            catch
            {
                return false;
            }
        }
    }
}
