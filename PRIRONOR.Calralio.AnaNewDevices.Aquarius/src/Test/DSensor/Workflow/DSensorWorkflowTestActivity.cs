/*
 * Workflow variant of the DSensor test activity. It uses the same base class as
 * DSensorTestActivity but is driven by a workflow test list and a functional-test defined-module
 * manager.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor.Workflow
{
    #region DSensorTestActivity

    public class DSensorWorkflowTestActivity : DSensorTestBaseActivity
    {
        /// <summary>
        /// Unlike DSensorTestActivity, this passes the defined-module manager as the first
        /// module-manager argument and the connected manager as the second. The base receives both,
        /// so their order must match its parameters; swapping them would hand each manager to the
        /// wrong slot.
        /// </summary>
        public DSensorWorkflowTestActivity(IDSensorWorkflowTestList testList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager,
            IMethodExecutor methodExecutor,
            IFunctionalTestToolsDataList functionalTestToolDataList,
            IEventNotifier eventNotifier,
            IRecordService recordService) : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService)
        {

        }
    }

    #endregion
}
