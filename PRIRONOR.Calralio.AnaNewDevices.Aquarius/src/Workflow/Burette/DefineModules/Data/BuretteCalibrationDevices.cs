/*
 * Specialises the Aquarius device list for burette calibration. The base constructor receives the
 * system devices, the connected modules and the types to show. Each module the base builds comes
 * from GetAquariusModule, which returns a BuretteCalibrationModule so the burette-specific
 * selection and mandatory rules apply.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data
{
    public class BuretteCalibrationDevices : AquariusDevices
    {
        public BuretteCalibrationDevices(IEnumerable<Device> dsmDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules,
            ICollection<ModuleType> moduleTypesToShow, ICollection<ModuleType> connectedModuleTypesToShow)
            : base(dsmDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow)
        {
        }

        /// <summary>
        /// Every argument and flag is passed through unchanged; only the concrete module type
        /// differs.
        /// </summary>
        protected override IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber,
                                                             string softwareVersion, bool isInSystem, bool isConnected, bool isInDsm, bool isSelected)
        {
            return new BuretteCalibrationModule(moduleType, modelName, serialNumber, softwareVersion, isInSystem, isConnected, isInDsm, isSelected);
        }
    }
}
