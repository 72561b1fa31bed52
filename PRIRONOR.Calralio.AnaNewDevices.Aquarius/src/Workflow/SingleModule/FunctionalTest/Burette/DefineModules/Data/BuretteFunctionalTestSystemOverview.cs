/*
 * Supplies the module overview for the burette functional test, restricted to burette modules for
 * both the system and the connected listings. The type lists come from two overridden properties
 * that the base class reads. GetAquariusDevices, an override hook, wraps the given devices,
 * connected modules and type lists in a SingleModuleFunctionalTestDevices and initializes it
 * before returning.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules.Data
{
    public class BuretteFunctionalTestSystemOverview : SystemOverviewBase, IBuretteFunctionalTestSystemOverview
    {
        /// <inheritdoc />
        protected override List<ModuleType> ModuleTypesToShow => new List<ModuleType> { ModuleType.Burette};

        /// <inheritdoc />
        protected override List<ModuleType> ConnectedModuleTypesToShow => ModuleTypesToShow;

        public BuretteFunctionalTestSystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication) : base(core, armService, moduleManager, deviceCommunication)
        {
        }

        /// <inheritdoc />
        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules,
                                                     IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
        {
            var devices = new SingleModuleFunctionalTestDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
            // Initialize is called before returning, so callers never receive an instance that has
            // not been initialized.
            devices.Initialize();
            return devices;
        }
    }
}
