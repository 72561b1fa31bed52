/*
 * Defines the checklist test activity for a generator electrode. It overrides three things: the
 * title text id, the module type and the test type, so the shared checklist workflow runs against
 * generator electrodes. Every dependency, including the generator electrode test list, is passed
 * unchanged to ChecklistTestBaseActivity. The matching view model reads ModulesAreInDsm and
 * ModulesHaveSameCustomerIdAsEva from this activity to choose its warning text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.GeneratorElectrode
{
    public class GeneratorElectrodeTestActivity : ChecklistTestBaseActivity
    {
        #region Overrides of WorkflowTestBaseActivity

        /// <summary>
        /// A text identifier in the same "Aquarius:" key style as the counter caption in
        /// StatusAndStatistics, not literal display text.
        /// </summary>
        public override string ActivityNameTextId => "Aquarius:GeneratorElectrodeTitle";
        protected override ModuleType ModuleType => ModuleType.GeneratorElectrode;
        /// <summary>
        /// Selects the functional test type. This differs from the GeneratorElectrodeFunctional
        /// item that the test list uses for step B).
        /// </summary>
        protected override AquariusTest TestType => AquariusTest.GeneratorElectrodeFunctionalTest;
        #endregion

        /// <summary>
        /// The constructor adds no logic. Its parameter order must match the base constructor,
        /// because every argument is passed straight through.
        /// </summary>
        public GeneratorElectrodeTestActivity(IGeneratorElectrodeTestList testList, ICore core, IArmService armService, IDeviceCommunication deviceCommunication, IFunctionalTestDefinedModuleManager moduleManager, IConnectedModuleManager connectedModuleManager, IMethodExecutor methodExecutor, IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier, IRecordService recordService) 
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService)
        {
        }
    }
}
