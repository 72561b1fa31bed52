/*
 * Builds the device overview for DDrive set-counters and is exported to MEF under its own
 * interface. The list of module types to show and the list of connected module types to show both
 * contain only dDrive. The constructor passes core, arm service, connected-module manager and
 * device communication to the base overview. GetAquariusDevices wraps the given system devices and
 * connected modules in a SingleModuleFunctionalTestDevices object and initializes it. Unlike the
 * Burette and DPump variants, the DDrive module-definition activity imports this overview and not
 * a functional-test one.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using ModuleType = PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DefineModules.Data
{
    public interface IDDriveSetCountersSystemOverview : ISystemBaseOverview
    {
    }

    [Export(typeof(IDDriveSetCountersSystemOverview))]
    public class DDriveSetCountersSystemOverview : SystemOverviewBase, IDDriveSetCountersSystemOverview
    {
        #region Fields

        /// <summary>
        /// A new list is built on every read, so callers can change the list they get without
        /// touching this class. Only DDrive modules are listed.
        /// </summary>
        protected override List<ModuleType> ModuleTypesToShow
        {
            get
            {
                return new List<ModuleType>
                {
                    ModuleType.dDrive
                };
            }
        }
        /// <summary>
        /// It delegates to ModuleTypesToShow, so it also yields a new one-item dDrive list on each
        /// read, and a change to that getter changes both filters.
        /// </summary>
        protected override List<ModuleType> ConnectedModuleTypesToShow
        {
            get { return ModuleTypesToShow; }
        }

        #endregion
        #region Methods

        [ImportingConstructor]
        public DDriveSetCountersSystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
            : base(core, armService, moduleManager, deviceCommunication)
        {
        }

        /// <summary>
        /// All four arguments go to the constructor unchanged; no filtering happens in this method.
        /// </summary>
        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
        {
            var allDevices = new SingleModuleFunctionalTestDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
            // Initialize is called before the object is returned, so callers never get an instance
            // that has skipped it.
            allDevices.Initialize();
            return allDevices;
        }
        #endregion
    }
}
