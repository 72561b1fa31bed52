/*
 * Provides the system overview for the dPump functional test, restricted to dPump modules. Its
 * constructor passes the core, arm service, module manager and device communication to the base
 * class. The overrides supply the module types listed as present and as connected, together with
 * the device set that GetAquariusDevices builds. That set wraps the system devices and connected
 * modules as single-module functional test devices.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DefineModules.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using BaseClasses.ModuleManager.Connected;
    using BaseClasses.Workflow.DefineModules.Data;
    using CommonBaseClasses.Data;
    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.ModuleManager;
    using DSM.Arm.V1;

    public class DPumpFunctionalTestSystemOverview : SystemOverviewBase, IDPumpFunctionalTestSystemOverview
    {
        #region Overrides

        /// <summary>
        /// Builds a new single-entry list on each read, so a caller that modifies the returned list
        /// does not affect later reads.
        /// </summary>
        protected override List<ModuleType> ModuleTypesToShow => new List<ModuleType> { ModuleType.dPump };

        /// <summary>
        /// Connected modules use the same one type as shown modules, still as a separate list
        /// instance each time.
        /// </summary>
        protected override List<ModuleType> ConnectedModuleTypesToShow => ModuleTypesToShow;

        #endregion

        #region Constructor 

        public DPumpFunctionalTestSystemOverview(ICore core, IArmService armService,
            IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
            : base(core, armService, moduleManager, deviceCommunication)
        {
        }

        #endregion

        #region Abstracts under Implementation

        /// <summary>
        ///  Get Aquarius devices from System devices
        /// </summary>
        /// <param name="systemDevices">system devices</param>
        /// <param name="connectedModules"></param>
        /// <param name="moduleTypesToShow">devices to show in System Overview</param>
        /// <param name="connectedModuleTypesToShow"></param>
        /// <returns></returns>
        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices,
            Dictionary<ModuleType, IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
        {
            // The arguments are handed to the device set as they are, and Initialize is called
            // before returning, so callers never get a set that has not been initialized.
            Workflow.SingleModule.FunctionalTest.Data.SingleModuleFunctionalTestDevices dSensDevices =
                new Workflow.SingleModule.FunctionalTest.Data.SingleModuleFunctionalTestDevices(systemDevices, connectedModules,
                    moduleTypesToShow, connectedModuleTypesToShow);
            dSensDevices.Initialize();
            return dSensDevices;
        }

        #endregion
    }
}
