namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data
{
    using System.Collections.Generic;
    using CommonBaseClasses.Data;
    using CommonBaseClasses.ModuleManager;
    using BaseClasses.Workflow.DefineModules.Data;
    using DSM.Arm.V1;

    /// <summary>
    /// Holds Aquarius.Device properties
    /// </summary>
    public class SingleModuleFunctionalTestDevices : AquariusDevices
    {
        #region Constructors

        /// <summary>
        /// Devices.
        /// </summary>
        /// <param name="dsmDevices">or system devices. Devices returned from DsmInformation</param>
        /// <param name="connectedModules">Modules which are connected physically, connected to Arm </param>
        /// <param name="moduleTypesToShow">modules to show in system overview</param>
        /// <param name="connectedModuleTypesToShow">modules to show in system overview as connected</param>
        public SingleModuleFunctionalTestDevices(IEnumerable<Device> dsmDevices,
            Dictionary<ModuleType, IList<IModuleData>> connectedModules, ICollection<ModuleType> moduleTypesToShow, ICollection<ModuleType> connectedModuleTypesToShow)
           : base(dsmDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Every module in this set is built as a single-module functional test module, with all
        /// the flags passed through unchanged.
        /// </summary>
        protected override IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion,
            bool isInSystem, bool isConnected, bool isInDsm, bool isSelected)
        {

            return new SingleModuleFunctionalTestModule(moduleType, modelName, serialNumber, softwareVersion, isInSystem, isConnected, isInDsm, isSelected);
        }

        #endregion
    }
}
