using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules.Data
{
    /// <summary>
    /// Implementation of a DDrive system overview.
    /// </summary>
    public class DDriveAdjustmentSystemOverview : SystemOverviewBase, IDDriveAdjustmentSystemOverview
    {
        /// <summary>
        /// Gets the module types to show.
        /// </summary>
        /// <value>
        /// The module types to show.
        /// </value>
        protected override List<ModuleType> ModuleTypesToShow
        {
            // A new list is built on every read, so a caller that changes the result does not
            // affect later reads.
            get
            {
                // Only D-Drive modules are offered for selection in this overview.
                return new List<ModuleType>
                {
                    ModuleType.dDrive
                };
            }
        }

        /// <summary>
        /// Gets the connected module types to show.
        /// </summary>
        /// <value>
        /// The connected module types to show.
        /// </value>
        protected override List<ModuleType> ConnectedModuleTypesToShow
        {
            // Connected modules are filtered by the same single D-Drive type, so changing one list
            // also changes the other.
            get { return ModuleTypesToShow; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DDriveAdjustmentSystemOverview"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="armService">The arm service.</param>
        /// <param name="moduleManager">The module manager.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        public DDriveAdjustmentSystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
            : base(core, armService, moduleManager, deviceCommunication)
        {
        }

        /// <summary>
        /// Gets the instance of AquariusDevices
        /// </summary>
        /// <returns>
        /// Instance of AquariusDevices to use.
        /// </returns>
        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
        {
            // This reuses the device set of the single-module functional test with the D-Drive
            // filters passed in.
            var devices = new SingleModuleFunctionalTestDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
            // Initialize must run before the devices are returned, so callers receive an instance
            // that is already populated.
            devices.Initialize();
            return devices;
        }
    }
}
