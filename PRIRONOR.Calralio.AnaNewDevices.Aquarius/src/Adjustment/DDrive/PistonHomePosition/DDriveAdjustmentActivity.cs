/*
 * Specializes the piston home position adjustment activity without adding behavior. Its
 * constructor only forwards the injected services to PistonHomePositionAdjustmentBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonHomePosition
{
    ///<inheritdoc/>
    public class DDriveAdjustmentActivity : PistonHomePositionAdjustmentBaseActivity
    {
        /// <summary>
        /// The single IConnectedModuleManager is passed twice, filling both module manager
        /// parameters of the base. The Workflow variant instead takes a separate functional-test
        /// defined module manager for the first of these parameters.
        /// </summary>
        public DDriveAdjustmentActivity(IDDriveAdjustmentList testList, ICore core, IArmService armService,
            IDeviceCommunication deviceCommunication, IConnectedModuleManager moduleManager, IMethodExecutor methodExecutor,
            IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier, IRecordService recordService) :
            base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService)
        {}
    }
}
