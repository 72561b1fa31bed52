/*
 * Concrete dSens adjustment activity that works from the connected-module manager. It adds no
 * members of its own and only supplies DSensorAdjustmentBaseActivity with its dependencies.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DSensor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DSensor
{
    public class DSensorAdjustmentActivity : DSensorAdjustmentBaseActivity
    {
        /// <summary>
        /// The one injected connected manager fills both module-manager parameters of the base. The
        /// Workflow variant instead fills the first of them with a functional-test defined-module
        /// manager.
        /// </summary>
        public DSensorAdjustmentActivity(IDSensorAdjustmentList testList, ICore core, IArmService armService,
                                         IDeviceCommunication deviceCommunication, IConnectedModuleManager moduleManager,
                                         IMethodExecutor methodExecutor, IFunctionalTestToolsDataList functionalTestToolDataList,
                                         IEventNotifier eventNotifier, IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService)
        {
        }
    }
}
