/*
 * Sets up the system overview for the coulometric device. Two lists are involved: the module types
 * shown and the connected module types shown, and both hold the same four entries.
 * GetAquariusDevices feeds the system devices, the connected modules and both lists into a
 * FunctionalTestDevices collection. It initializes that collection before handing it to the base
 * class.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.HomeActivity.Data
{
    public class SystemOverview : SystemOverviewBase, Aquarius.BaseClasses.HomeActivity.Data.ISystemOverview
    {
        #region Overrides of SystemOverviewBase

        /// <summary>
        /// A new list is built on every access, so a caller that changes the returned list does not
        /// affect later reads.
        /// </summary>
        protected override List<ModuleType> ModuleTypesToShow => new List<ModuleType>
        {
            ModuleType.Eva,
            ModuleType.GeneratorElectrode,
            ModuleType.ActorModule,
            ModuleType.DPump,
        };

        /// <summary>
        /// This property returns the same four types, but as a separate list instance, because each
        /// read of ModuleTypesToShow builds a new list.
        /// </summary>
        protected override List<ModuleType> ConnectedModuleTypesToShow => ModuleTypesToShow;

        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
        {
            var devices = new FunctionalTestDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
            // Initialize runs before the return, so the base class always receives a collection
            // that is ready to use.
            devices.Initialize();
            return devices;
        }
        #endregion

        public SystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
            : base(core, armService, moduleManager, deviceCommunication)
        {
        }
    }
}
