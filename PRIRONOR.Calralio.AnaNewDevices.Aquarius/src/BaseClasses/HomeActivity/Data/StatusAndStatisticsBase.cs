/*
 * Base for status and statistics screens that group counters per connected module and fill them
 * with values read from the device. Initialize clears CountersList and awaits the module manager's
 * Initialize. InitializeCounters asks that same manager for the modules of one type and builds a
 * counter list for each module and template pair. It returns a new collection and leaves
 * CountersList untouched. UpdateCounterValues then reads every property of such a collection
 * through the device communication.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data
{
    public abstract class StatusAndStatisticsBase : ObservableObject, IStatusAndStatisticsBase
    {
        public ObservableCollection<IDevicePropertiesList> CountersList { get; } = new ObservableCollection<IDevicePropertiesList>();

        private readonly IConnectedModuleManager _moduleManager;
        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException before any field
        /// is set.
        /// </summary>
        public StatusAndStatisticsBase(IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
        {
            if (moduleManager == null)
                throw new ArgumentNullException(nameof(moduleManager));
            if (deviceCommunication == null)
                throw new ArgumentNullException(nameof(deviceCommunication));

            _moduleManager = moduleManager;
            _deviceCommunication = deviceCommunication;
        }

        public async virtual Task Initialize(CancellationToken cancellationToken)
        {
            CountersList.Clear();
            await _moduleManager.Initialize(cancellationToken);
        }

        protected async Task<ObservableCollection<IDevicePropertiesList>> InitializeCounters(
            ModuleType moduleType,
            string nameKey,
            List<IDevicePropertiesList> devicePropertiesList,
            CancellationToken cancellationToken)
        {
            string name = LocalizationManager.Translate(nameKey);
            var modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(moduleType, cancellationToken);
            int modulesCount = modules.Count;
            // moduleCounter keeps counting across both loops, so every built list gets a distinct
            // index: two modules with one template give lists 1 and 2, and two modules with two
            // templates give 1 to 4.
            int moduleCounter = 1;
            var moduleCounters = new ObservableCollection<IDevicePropertiesList>();

            // An empty template list, or no modules of this type, yields an empty collection.
            if (devicePropertiesList.Count > 0)
            {
                foreach (var module in modules)
                {
                    foreach (var d in devicePropertiesList)
                    {
                        var deviceList = new DevicePropertiesList(d.List, moduleCounter++, module)
                        {
                            NameKey = nameKey
                        };
                        // With several modules the module's SerialNumber is appended to the
                        // translated name so the lists can be told apart; a single module keeps
                        // the plain name.
                        if (modulesCount > 1)
                            deviceList.Name = $"{name} {module.SerialNumber}";
                        else if (modulesCount == 1)
                            deviceList.Name = name;
                        moduleCounters.Add(deviceList);
                    }
                }
            }

            return moduleCounters;
        }

        protected async Task UpdateCounterValues(ObservableCollection<IDevicePropertiesList> moduleCounters, CancellationToken cancellationToken)
        {
            foreach (var moduleCounter in moduleCounters)
            {
                foreach (var property in moduleCounter.List)
                {
                    // A failed read skips only that property and the rest are still read; Reset
                    // runs only after a successful update.
                    try
                    {
                        property.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, property.PropertyAddress));
                        property.Reset();
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
