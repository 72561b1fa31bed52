/*
 * Module entry that carries the functional test's rules. These decide which module types may be
 * picked more than once, which types are required, and when an entry is enabled.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data
{
    public class FunctionalTestModule : AquariusModule
    {
        /// <summary>
        /// True only for dDrive, dPump, Burette and dSens. Every other type allows a single
        /// selection.
        /// </summary>
        public override bool IsMultipleSelectionAllowed
        {
            get
            {
                return ModuleType == ModuleType.dDrive
                       || ModuleType == ModuleType.dPump
                       || ModuleType == ModuleType.Burette
                       || ModuleType == ModuleType.dSens;
            }
        }

        /// <summary>
        /// True only for Terminal, dDrive, Burette and Eva.
        /// </summary>
        public override bool IsMandatory
        {
            get
            {
                return ModuleType == ModuleType.Terminal
                       || ModuleType == ModuleType.dDrive
                       || ModuleType == ModuleType.Burette
                       || ModuleType == ModuleType.Eva;
            }
        }

        /// <summary>
        /// Only a Terminal depends on its connection. An unconnected Terminal gives false, while
        /// any other type gives true whether it is connected or not.
        /// </summary>
        public override bool IsEnabled => ModuleType != ModuleType.Terminal || IsConnected;

        public FunctionalTestModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion,
            bool isInSystem, bool isConnected, bool isInDsm, bool isSelected) : base(moduleType, modelName, serialNumber,
            softwareVersion, isInSystem, isConnected, isInDsm, isSelected)
        {
        }

        public FunctionalTestModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion) :
            base(moduleType, modelName, serialNumber, softwareVersion)
        {
        }
    }
}
