/*
 * Describes the modules offered for a single-module functional test.
 * SingleModuleFunctionalTestModuleList names the selectable types.
 * SingleModuleFunctionalTestDevices passes its inputs unchanged to AquariusDevices and only
 * overrides GetAquariusModule. As a result, modules made through that factory are
 * SingleModuleFunctionalTestModule instances. Those modules allow no multiple selection, treat a
 * fixed set of types as mandatory, and enable dPump only while it is connected.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules.Data
{
    /// <summary>
    /// A new array is built on each access, in the order dDrive, Burette, dSens, dPump. SensorCable
    /// and GeneratorElectrode are not in this list.
    /// </summary>
    public class SingleModuleFunctionalTestModuleList : ISingleModuleFunctionalTestModuleList
    {
        /// <summary>
        /// The module types a single-module functional test can be run on.
        /// </summary>
        public IEnumerable<ModuleType> ModuleTypeList => new[] { ModuleType.dDrive, ModuleType.Burette, ModuleType.dSens, ModuleType.dPump };
    }

    /// <summary>
    /// Adds no state of its own; it only swaps the module factory so the base collection holds
    /// single-module test modules.
    /// </summary>
    public class SingleModuleFunctionalTestDevices : AquariusDevices
    {
        #region constructor(s)
        public SingleModuleFunctionalTestDevices(IEnumerable<DSM.Arm.V1.Device> dsmDevices,
                                        Dictionary<ModuleType, IList<CommonBaseClasses.ModuleManager.IModuleData>> connectedModules,
                                        ICollection<ModuleType> moduleTypesToShow,
                                        ICollection<ModuleType> connectedModuleTypesToShow) : base(dsmDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow)
        {
        }
        #endregion

        protected override IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion, bool isInSystem, bool isConnected, bool isInDsm, bool isSelected)
        {
            // All eight values are passed straight through, so the flags keep the meaning the base
            // AquariusModule gives them.
            return new SingleModuleFunctionalTestModule(moduleType, modelName, serialNumber, softwareVersion, isInSystem, isConnected, isInDsm, isSelected);
        }
    }
    /// <summary>
    /// IsEnabled is false only for a dPump that is not connected. For example, a disconnected dPump
    /// is disabled, while a disconnected dSens stays enabled.
    /// </summary>
    public class SingleModuleFunctionalTestModule : AquariusModule
    {
        /// <summary>
        /// Only one module of each type can be selected in a single-module test.
        /// </summary>
        public override bool IsMultipleSelectionAllowed => false;

        /// <summary>
        /// PrenebAccessory is mandatory here though not in ModuleTypesToShow; every other type is
        /// optional.
        /// </summary>
        public override bool IsMandatory
        {
            get
            {
                // Six types are mandatory: dSens, GeneratorElectrode, dPump, dDrive, Burette and
                // SensorCable. Any other type, for example Terminal, falls to the default case and
                // is optional.
                switch (ModuleType)
                {
                    case ModuleType.dSens:
                    case ModuleType.GeneratorElectrode:
                    case CommonBaseClasses.Data.ModuleType.dPump:
                    case CommonBaseClasses.Data.ModuleType.dDrive:
                    case CommonBaseClasses.Data.ModuleType.Burette:
                    case CommonBaseClasses.Data.ModuleType.SensorCable:
                        return true;
                    default:
                        return false;
                }
            }
        }


        /// <summary>
        /// A Preneb can be chosen only while connected; every other type is always enabled.
        /// </summary>
        public override bool IsEnabled => ModuleType != ModuleType.dPump || IsConnected;

        #region constructor(s)
        public SingleModuleFunctionalTestModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion, bool isInSystem, bool isConnected, bool isInDsm, bool isSelected)
            : base(moduleType, modelName, serialNumber, softwareVersion, isInSystem, isConnected, isInDsm, isSelected)
        {
        }

        /// <summary>
        /// This overload leaves the in-system, connected, in-DSM and selected flags to the base
        /// constructor.
        /// </summary>
        public SingleModuleFunctionalTestModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
            : base(moduleType, modelName, serialNumber, softwareVersion)
        {
        }
        #endregion
    }
}
