/*
 * Sets which modules the d-drive module-definition step shows: only ModuleType.dDrive, both for
 * system modules and for connected modules. Core, the ARM service, the module manager and device
 * communication go to the base class. GetAquariusDevices supplies the device set as initialized
 * single-module functional test devices built from the filtered inputs.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DefineModules.Data {
    public class DDriveCalibrationSystemOverview : SystemOverviewBase, IDDriveCalibrationSystemOverview {


        /// <summary>
        /// A new list is returned on each read, so changes a caller makes to it do not persist.
        /// </summary>
        protected override List<ModuleType> ModuleTypesToShow { get { return new List<ModuleType> { ModuleType.dDrive }; } }
        /// <summary>
        /// Returns ModuleTypesToShow, so the connected-module filter is always the same as the
        /// system filter.
        /// </summary>
        protected override List<ModuleType> ConnectedModuleTypesToShow { get { return ModuleTypesToShow; } }

        public DDriveCalibrationSystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication) : base(core, armService, moduleManager, deviceCommunication) {}

        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow) {
            var result = new SingleModuleFunctionalTestDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
            // The devices are initialized before they are returned, so callers receive a ready
            // device set.
            result.Initialize();
            return result;
        }
    }
}
