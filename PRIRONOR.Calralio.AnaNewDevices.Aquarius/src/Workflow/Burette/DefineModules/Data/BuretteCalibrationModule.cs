/*
 * Module entry for the burette calibration setup that fixes the selection rules. Burettes may be
 * selected more than once, dDrive and burette modules are mandatory, and every module is enabled.
 * Both constructors pass their values to the base unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data
{
    public class BuretteCalibrationModule : AquariusModule
    {
        public override bool IsMultipleSelectionAllowed
        {
            // Any other module type, such as a dDrive, allows only a single selection.
            get { return ModuleType == ModuleType.Burette; }
        }

        public override bool IsMandatory
        {
            // Any module type other than these two is optional.
            get { return ModuleType == ModuleType.dDrive || ModuleType == ModuleType.Burette; }
        }

        public override bool IsEnabled
        {
            get { return true; }
        }

        public BuretteCalibrationModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion, bool isInSystem, bool isConnected, bool isInDsm, bool isSelected)
            : base(moduleType, modelName, serialNumber, softwareVersion, isInSystem, isConnected, isInDsm, isSelected)
        {
        }

        public BuretteCalibrationModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
            : base(moduleType, modelName, serialNumber, softwareVersion)
        {
        }
    }
}
