/*
 * Workflow variant of the main-device test activity. It differs from MainDeviceTestActivity only
 * in taking an IMainDeviceWorkflowTestList, and forwards every dependency to the same base.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using DataTestNames = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.AquariusTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice.Workflow
{
    #region MainDeviceTestActivity

    public class MainDeviceWorkflowTestActivity : MainDeviceTestBaseActivity
    {
        /// <summary>
        /// Arguments reach MainDeviceTestBaseActivity in the order received, so the checklist
        /// contents come from whichever IMainDeviceWorkflowTestList is injected, for example
        /// MainDeviceWorkflowTestList.
        /// </summary>
        public MainDeviceWorkflowTestActivity(IMainDeviceWorkflowTestList testList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IConnectedModuleManager moduleManager,
            IMethodExecutor methodExecutor,
            IEventNotifier eventNotifier,
            IRecordService recordService) : base(testList, core, armService, deviceCommunication, moduleManager, methodExecutor, eventNotifier, recordService)
        {
        }
    }

    #endregion
}
