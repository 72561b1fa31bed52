/*
 * Variant of the dSens adjustment activity for the functional test workflow. Module data comes
 * from the functional test's defined-module manager, while the connected manager is still passed
 * on as a separate argument.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DSensor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DSensor.Workflow
{
    public class DSensorAdjustmentActivity : DSensorAdjustmentBaseActivity
    {
        /// <summary>
        /// The parameters are ordered differently from the non-workflow activity, but the base call
        /// receives them in the same positions. Swapping the two manager arguments would give the
        /// base the wrong module source.
        /// </summary>
        public DSensorAdjustmentActivity(IDSensorAdjustmentList testList, ICore core, IArmService armService,
                                         IDeviceCommunication deviceCommunication, IFunctionalTestDefinedModuleManager moduleManager,
                                         IConnectedModuleManager connectedModuleManager, IMethodExecutor methodExecutor,
                                         IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier,
                                         IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService)
        {
        }
    }
}
