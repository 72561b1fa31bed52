/*
 * Module entry for single-module functional tests. Only one module may be selected, and every
 * entry is enabled. An entry is mandatory only for the dDrive, Burette, dSens, dPump and
 * GeneratorElectrode types. Both constructors forward to the base; the shorter one leaves the
 * presence and selection flags to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data
{
    public class SingleModuleFunctionalTestModule : AquariusModule
    {
        public override bool IsMultipleSelectionAllowed => false;
        /// <summary>
        /// A Burette module reports true, while any type outside the five listed reports false.
        /// </summary>
        public override bool IsMandatory => ModuleType == ModuleType.dDrive || ModuleType == ModuleType.Burette || ModuleType == ModuleType.dSens || ModuleType == ModuleType.dPump
            || ModuleType == ModuleType.GeneratorElectrode;
        public override bool IsEnabled => true;

        public SingleModuleFunctionalTestModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion,
                                          bool isInSystem, bool isConnected, bool isInDsm, bool isSelected)
        : base(moduleType, modelName, serialNumber, softwareVersion, isInSystem, isConnected, isInDsm, isSelected)
        {
        }

        public SingleModuleFunctionalTestModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
        : base(moduleType, modelName, serialNumber, softwareVersion)
        {
        }
    }
}
