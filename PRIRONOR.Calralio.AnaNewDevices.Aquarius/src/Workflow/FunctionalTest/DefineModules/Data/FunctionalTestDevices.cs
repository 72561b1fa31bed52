/*
 * Builds the module list for the functional test's define-modules step from DSM devices and
 * connected modules. The base does the work, and this class only supplies the concrete module
 * type.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data
{
    public class FunctionalTestDevices : AquariusDevices
    {
        public FunctionalTestDevices(IEnumerable<Device> dsmDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules,
            ICollection<ModuleType> moduleTypesToShow, ICollection<ModuleType> connectedModuleTypesToShow) :
            base(dsmDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow)
        {
        }

        /// <summary>
        /// Hook the base uses to create a module entry. Returning FunctionalTestModule makes every
        /// entry created through it follow the functional-test rules for multiple selection,
        /// mandatory modules and enabling.
        /// </summary>
        protected override IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion,
            bool isInSystem, bool isConnected, bool isInDsm, bool isSelected)
        {
            return new FunctionalTestModule(moduleType, modelName, serialNumber, softwareVersion, isInSystem, isConnected, isInDsm, isSelected);
        }
    }
}
