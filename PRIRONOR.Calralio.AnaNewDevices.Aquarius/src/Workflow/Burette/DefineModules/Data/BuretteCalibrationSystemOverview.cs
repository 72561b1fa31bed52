/*
 * System overview for burette calibration. It limits both the shown and the connected module types
 * to dDrive and burette. It builds the device list as BuretteCalibrationDevices and initialises
 * that list before returning it.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data
{
    public class BuretteCalibrationSystemOverview : SystemOverviewBase, IBuretteCalibrationSystemOverview
    {
        protected override List<ModuleType> ModuleTypesToShow
        {
            // A new list is built on each read, so a caller that changes it does not affect later
            // reads.
            get { return new List<ModuleType>() { ModuleType.dDrive, ModuleType.Burette }; }
        }

        protected override List<ModuleType> ConnectedModuleTypesToShow
        {
            // Same two types as ModuleTypesToShow, again as a fresh list on each read.
            get { return ModuleTypesToShow; }
        }

        public BuretteCalibrationSystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
            : base(core, armService, moduleManager, deviceCommunication)
        {
        }

        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices, Dictionary<ModuleType,
            IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
        {
            var aquariusDevices = new BuretteCalibrationDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
            // Initialize runs here, so the base receives a device list that is already
            // initialised.
            aquariusDevices.Initialize();
            return aquariusDevices;
        }
    }
}
