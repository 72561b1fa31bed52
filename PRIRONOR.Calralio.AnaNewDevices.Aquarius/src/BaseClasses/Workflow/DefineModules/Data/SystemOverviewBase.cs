namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CommonBaseClasses.Data;
    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.ModuleManager;
    using ModuleManager.Connected;
    using PRIRONOR.Calralio.DSM;
    using PRIRONOR.Calralio.DSM.Arm.V1;

    /// <summary>
    ///     Interface for a complete device with all its modules with module names and serial numbers.
    /// </summary>
    public abstract class SystemOverviewBase : ObservableObject, ISystemBaseOverview
    {
        private readonly IArmService _armService;
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IConnectedModuleManager _moduleManager;

        /// <summary>
        ///     Modules on the device such as a UI and a DV
        /// </summary>
        protected abstract List<ModuleType> ModuleTypesToShow { get; }

        /// <summary>
        ///     Modules on the device that can be connected to the ModuleBoard.
        /// </summary>
        protected abstract List<ModuleType> ConnectedModuleTypesToShow { get; }

        /// <summary>
        ///     Extracts the data from the connected modules.
        /// </summary>
        /// <param name="systemDevices">All devices in the same system as this.</param>
        /// <param name="connectedModules">Module Names and Serial numbers for all connected modules.</param>
        /// <param name="moduleTypesToShow">
        ///     Sequence for at which index (iteration in loop is done in this order).
        ///     If anything is null then the item is not visible.
        /// </param>
        /// <param name="connectedModuleTypesToShow">Number S/N S/W version for the connected modules that are visible.</param>
        /// <returns>AquariusDevices</returns>
        protected abstract IAquariusDevices GetAquariusDevices(
            IEnumerable<Device> systemDevices,
            Dictionary<ModuleType, IList<IModuleData>> connectedModules,
            IList<ModuleType> moduleTypesToShow,
            IList<ModuleType> connectedModuleTypesToShow);

        /// <summary>
        ///     Gets the aquarius all devices.
        /// </summary>
        /// <value>
        ///     The aquarius all devices.
        /// </value>
        public IAquariusDevices AquariusDevices { get; private set; }

        /// <summary>
        ///     Gets the DSM model types.
        /// </summary>
        /// <value>
        ///     The DSM model types.
        /// </value>
        protected string[] DsmModelTypes
        {
            // A new array is returned on each read, so a caller that changes it cannot affect
            // later queries.
            get { return new[] { "Titrator", "Accessories" }; }
        }

        /// <summary>
        ///     Initializes a new Aquarius devices overview.
        /// </summary>
        /// <param name="core">The ANA Devices core.</param>
        /// <param name="armService">The device database connection.</param>
        /// <param name="moduleManager">The module manager.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <exception cref="ArgumentNullException">
        ///     core
        ///     or
        ///     armService
        ///     or
        ///     moduleManager
        ///     or
        ///     deviceCommunication
        /// </exception>
        public SystemOverviewBase(
            ICore core,
            IArmService armService,
            IConnectedModuleManager moduleManager,
            IDeviceCommunication deviceCommunication)
        {
            // All four dependencies are required; a null argument fails at construction instead of
            // during Initialize.
            if (core == null) throw new ArgumentNullException("core");
            if (armService == null) throw new ArgumentNullException("armService");
            if (moduleManager == null) throw new ArgumentNullException("moduleManager");
            if (deviceCommunication == null) throw new ArgumentNullException("deviceCommunication");

            _core = core;
            _armService = armService;
            _moduleManager = moduleManager;
            _deviceCommunication = deviceCommunication;
        }

        /// <summary>
        ///     Initializes a new Aquarius devices overview.
        /// </summary>
        public virtual async Task Initialize(CancellationToken cancellationToken)
        {
            // The module manager is initialised before any module data is read, so the lookups in
            // the loop below see its current state.
            await _moduleManager.Initialize(cancellationToken);

            var systemName = string.Empty;
            var dsmDevice = _core.Context.DsmDevice;

            // A failed lookup is swallowed and leaves the system name empty, which results in an
            // empty system device list rather than an aborted initialisation.
            try
            {
                systemName = (await _armService.GetDeviceByIdAsync(dsmDevice.Id)).SystemName;
            }
            catch
            {
            }

            var customerId = _core.Context.DsmDevice.DsmCustomer.Id;
            // Starts empty so that a device without a system name is never matched against every
            // device of the customer that also has no system name.
            var systemDevices = new List<Device>().AsEnumerable();
            if (!string.IsNullOrWhiteSpace(systemName))
            {
                // Only devices of the customer whose model type is one of DsmModelTypes and whose
                // system name equals this device's system name are kept.
                systemDevices = (await _armService.GetDevicesByCustomerIdAndModelTypesAsync(customerId, DsmModelTypes, false))
                    .Where(device => device.SystemName == systemName);
            }

            var connectedModules = new Dictionary<ModuleType, IList<IModuleData>>();
            // Each module type may appear only once in ModuleTypesToShow, because Dictionary.Add
            // throws on a duplicate key.
            foreach (var moduleType in ModuleTypesToShow)
            {
                // The UI entry is built from the DSM device itself with module number 1 and its
                // firmware version read from the instrument, not from the module manager.
                if (moduleType == ModuleType.Eva)
                {
                    // The cast throws if the property value is not a string; a null value passes
                    // through as a null version.
                    var swVersion = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceFirmwareVersionPropertyAddress);
                    connectedModules.Add(
                        moduleType,
                        new List<IModuleData>
                        {
                            new ModuleData(
                                dsmDevice.ModelName,
                                dsmDevice.SerialNumber,
                                moduleType,
                                1,
                                true,
                                swVersion)
                        });
                }
                else
                {
                    // Every other type is asked of the module manager; the list is copied so the
                    // dictionary owns its own list.
                    var moduleData = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(moduleType, cancellationToken);
                    connectedModules.Add(moduleType, new List<IModuleData>(moduleData));
                }
            }

            // Set only after all modules were gathered; if any await above throws, AquariusDevices
            // keeps its previous value.
            AquariusDevices = GetAquariusDevices(
                systemDevices,
                connectedModules,
                ModuleTypesToShow,
                ConnectedModuleTypesToShow);
        }
    }
}
