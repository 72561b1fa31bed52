/*
 * Burette test activity for the workflow variant. It takes the workflow test list, the functional
 * test module manager, the functional test tools list and the manual checklist, and passes all
 * eleven dependencies unchanged to the burette base activity. It adds no state or behavior of its
 * own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow
{
    public class BuretteWorkflowTestActivity : BuretteTestBaseActivity
    {
        /// <summary>
        /// Because nothing is stored here, the arguments must line up one-to-one with the base
        /// constructor's parameters.
        /// </summary>
        public BuretteWorkflowTestActivity(IBuretteWorkflowTestList testList, ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication, IFunctionalTestDefinedModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager, IMethodExecutor methodExecutor,
            IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier,
            IRecordService recordService, IBuretteChecklist manualChecklist) : base(testList, core, armService,
            deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList,
            eventNotifier, recordService, manualChecklist)
        {
        }
    }
}
