using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.HomeActivity.Data;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity.Data
{
    /// <summary>
    /// Class SystemOverview.
    /// Implements the <see cref="SystemOverviewBase" />
    /// Implements the <see cref="ISystemOverview" />
    /// </summary>
    /// <seealso cref="SystemOverviewBase" />
    /// <seealso cref="ISystemOverview" />
    public class SystemOverview : SystemOverviewBase, ISystemOverview
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemOverview"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="armService">The arm service.</param>
        /// <param name="moduleManager">The module manager.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        public SystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication) : 
            base(core, armService, moduleManager, deviceCommunication)
        {
        }

        /// <summary>
        /// Gets the module types to show.
        /// </summary>
        /// <value>The module types to show.</value>
        protected override List<ModuleType> ModuleTypesToShow
        {
            // The list order is the order in which modules are passed to the base class.
            get { return new List<ModuleType> { ModuleType.Eva, ModuleType.dDrive, ModuleType.dSens, ModuleType.Burette, ModuleType.dPump }; }
        }

        /// <summary>
        /// Gets the connected module types to show.
        /// </summary>
        /// <value>The connected module types to show.</value>
        protected override List<ModuleType> ConnectedModuleTypesToShow => ModuleTypesToShow;

        /// <summary>
        /// Gets the Aquarius devices.
        /// </summary>
        /// <param name="systemDevices">The system devices.</param>
        /// <param name="connectedModules">The connected modules.</param>
        /// <param name="moduleTypesToShow">The module types to show.</param>
        /// <param name="connectedModuleTypesToShow">The connected module types to show.</param>
        /// <returns>IAquariusDevices.</returns>
        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices,
            Dictionary<ModuleType, IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
        {
            // Returns FunctionalTestDevices, which are defined under the functional test workflow
            // namespace and reused for the home overview.
            var functionalTestDevices = new FunctionalTestDevices(systemDevices, connectedModules,
                 moduleTypesToShow, connectedModuleTypesToShow);
            // Initialize is called before the devices are returned, so callers receive an object
            // that is ready to use.
            functionalTestDevices.Initialize();
            return functionalTestDevices;
        }
    }
}
