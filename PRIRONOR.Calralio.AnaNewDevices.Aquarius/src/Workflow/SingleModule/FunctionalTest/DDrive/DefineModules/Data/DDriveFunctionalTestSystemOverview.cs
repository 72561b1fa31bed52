/*
 * Provides the system overview for the dDrive functional test, restricted to dDrive and burette
 * modules. The core, arm service, module manager and device communication are passed unchanged to
 * the base class. The overrides here provide two things. The first is the module type lists that
 * decide which modules are listed as present and which as connected. The second is the device set
 * that GetAquariusDevices builds from the system devices and connected modules.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DefineModules.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using BaseClasses.ModuleManager.Connected;
    using BaseClasses.Workflow.DefineModules.Data;
    using CommonBaseClasses.Data;
    using CommonBaseClasses.DeviceCommunication;
    using CommonBaseClasses.ModuleManager;
    using DSM.Arm.V1;

    public class DDriveFunctionalTestSystemOverview : SystemOverviewBase, IDDriveFunctionalTestSystemOverview
    {
        #region Overrides

        /// <summary>
        /// A new list is built on each read, so a caller that alters the list it gets cannot change
        /// what later reads return.
        /// </summary>
        protected override List<ModuleType> ModuleTypesToShow => new List<ModuleType> { ModuleType.dDrive, ModuleType.Burette };

        /// <summary>
        /// Connected modules are filtered by the same two types as shown modules, yet each read
        /// still yields its own separate list.
        /// </summary>
        protected override List<ModuleType> ConnectedModuleTypesToShow => ModuleTypesToShow;

        #endregion

        #region Constructor 

        public DDriveFunctionalTestSystemOverview(ICore core, IArmService armService,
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
            // The four arguments go to the device set unchanged, and Initialize runs before the
            // set is returned, so no caller receives a set that has not been initialized.
            Workflow.SingleModule.FunctionalTest.Data.SingleModuleFunctionalTestDevices dSensDevices =
                new Workflow.SingleModule.FunctionalTest.Data.SingleModuleFunctionalTestDevices(systemDevices, connectedModules,
                    moduleTypesToShow, connectedModuleTypesToShow);
            dSensDevices.Initialize();
            return dSensDevices;
        }

        #endregion
    }
}
