/*
 * A variant of the piston home position adjustment activity for the functional test workflow. It
 * adds no behavior and only forwards its dependencies to the base class.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonHomePosition.Workflow
{
    ///<inheritdoc/>
    public class DDriveAdjustmentActivity : PistonHomePositionAdjustmentBaseActivity
    {
        /// <summary>
        /// The functional-test defined module manager and the connected module manager arrive
        /// separately and go to the base in that order, so the base gets two distinct module
        /// sources instead of one object passed twice.
        /// </summary>
        public DDriveAdjustmentActivity(IDDriveAdjustmentList testList, ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication, IFunctionalTestDefinedModuleManager moduleManager,
            IConnectedModuleManager connectedModuleManager, IMethodExecutor methodExecutor, IFunctionalTestToolsDataList functionalTestToolDataList,
            IEventNotifier eventNotifier, IRecordService recordService) :
            base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService)
        {}
    }
}
