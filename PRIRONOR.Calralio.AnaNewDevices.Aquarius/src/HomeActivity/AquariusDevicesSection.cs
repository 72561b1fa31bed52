/*
 * Gathers the devices and modules to show for the current instrument and builds them into an
 * IAquariusDevices object. Initialize first looks up the current device. It then finds the same
 * customer's Titrator and Accessories devices that share the current device's system name. Next it
 * collects module data for four module types, taking the main unit's data from the device record
 * plus a firmware read, and the others from the module manager. GetAquariusDevices wraps both
 * results in an initialized FunctionalTestDevices, which is stored in AquariusDevices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.CalculationData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.DeviceConnectionLogger;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Method;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MethodScript.SequenceList;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.StatusData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Method.MethodLanguage;
using PRIRONOR.Calralio.CommonBaseLoggersHighLevelFunctions.Loggers;
using PRIRONOR.Calralio.CommonBaseExtensionsHighLevelFunctions.CoreExtensions;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.StyleDsmExtension.StyleDsmExtensions.Devices;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using ViewModelBase = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ViewBase.ViewModelBase;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MethodScript;
using PRIRONOR.Calralio.CommonBaseClasses.ApplicationSettings;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ApplicationSettings;
using PRIRONOR.Calralio.CommonBaseServicesHighLevelFunctions.Globalisation;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MethodScript.DynamicExecution;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity
{
    public class AquariusDevicesSection
    {
        /// <summary>
        /// Null until Initialize finishes. It is set only after every await succeeds, so a failed
        /// or cancelled run leaves the earlier value in place.
        /// </summary>
        public IAquariusDevices AquariusDevices { get; private set; }


        public async Task Initialize(CancellationToken cancellationToken,
            ICore core,
            IArmService armService,
            IConnectedModuleManager moduleManager,
            IDeviceCommunication deviceCommunication)
        {
            var currentDeviceId = core.Context.DsmDevice.Id;
            // The cancellation token reaches only device communication and the module manager, not
            // these arm service calls.
            var currentDevice = await armService.GetDeviceByIdAsync(currentDeviceId);
            var systemName = currentDevice.SystemName;
            var customerId = core.Context.DsmDevice.DsmCustomer.Id;
            // Stays empty when the current device has no system name, so no other devices are
            // requested.
            IEnumerable<Device> systemDevices = new List<Device>();
            if (!string.IsNullOrWhiteSpace(systemName))
            {
                var devices = await armService.GetDevicesByCustomerIdAndModelTypesAsync(
                    customerId, new[] { "Titrator", "Accessories" }, false);
                // Where is deferred, so the system name filter runs each time the sequence is
                // enumerated, not here.
                systemDevices = devices.Where(device => device.SystemName == systemName);
            }

            var connectedModules = new Dictionary<ModuleType, IList<IModuleData>>();

            // Modules are queried and added in this order. Each type appears once, so
            // Dictionary.Add below never meets a duplicate key.
            var moduleTypesToShow = new List<ModuleType>
            {
                ModuleType.Eva, ModuleType.dDrive, ModuleType.dSens, ModuleType.Burette
            };

            foreach (var moduleType in moduleTypesToShow)
            {
                IList<IModuleData> moduleData;
                if (moduleType == ModuleType.Eva)
                {
                    // The main unit is described from the arm service record plus a firmware value
                    // read over device communication. The cast throws if that value is a non-null
                    // object of another type.
                    var firmwareVersion = (string)await deviceCommunication.GetProperty(cancellationToken,
                        AquariusConstants.MainDeviceFirmwareVersionPropertyAddress);
                    moduleData = new List<IModuleData>
                    {
                        new ModuleData(
                            currentDevice.ModelName,
                            currentDevice.SerialNumber,
                            moduleType,
                            true,
                            firmwareVersion)
                    };
                }
                else
                {
                    // Copies the module manager's result into a new list held by the dictionary.
                    moduleData = new List<IModuleData>(
                        await moduleManager.GetModuleNamesAndSerialNumbersAsync(moduleType, cancellationToken));
                }

                connectedModules.Add(moduleType, moduleData);
            }

            // The same list is passed both as the types to show and as the connected types to
            // show.
            AquariusDevices = GetAquariusDevices(systemDevices,
                connectedModules,
                moduleTypesToShow, moduleTypesToShow);
        }

        private IAquariusDevices GetAquariusDevices(
            IEnumerable<Device> systemDevices,
            Dictionary<ModuleType, IList<IModuleData>> connectedModules,
            IList<ModuleType> moduleTypesToShow,
            IList<ModuleType> connectedModuleTypesToShow)
        {
            var devices = new FunctionalTestDevices(systemDevices,
                connectedModules, moduleTypesToShow, connectedModuleTypesToShow);

            // Initialize runs before the object is returned, so callers receive it already set up.
            devices.Initialize();

            return devices;
        }
    }


}
