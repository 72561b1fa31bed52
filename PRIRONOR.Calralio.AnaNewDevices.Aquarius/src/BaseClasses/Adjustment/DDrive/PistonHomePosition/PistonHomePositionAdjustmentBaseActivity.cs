/*
 * Abstract base for the dDrive piston home position adjustment, built on
 * ChecklistTestBaseActivity. It fixes the title text id, targets the dDrive module type and
 * reports DDriveAdjustment as its test type, then forwards every dependency to the checklist base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition
{
    public abstract class PistonHomePositionAdjustmentBaseActivity : ChecklistTestBaseActivity
    {
        public override string ActivityNameTextId { get { return "Aquarius:PistonHomePositionTitle"; } }

        /// <summary>
        /// Apart from the title id and the list type, the module type and test type are what set
        /// this class apart from the dSens adjustment base.
        /// </summary>
        protected override PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType ModuleType { get { return PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType.dDrive; } }

        protected override AquariusTest TestType { get { return AquariusTest.DDriveAdjustment; } }

        /// <summary>
        /// Every argument is forwarded unchanged, and the final base argument is always null for
        /// this activity.
        /// </summary>
        public PistonHomePositionAdjustmentBaseActivity(IPistonHomePositionAdjustmentBasetList adjustmentList, ICore core, PRIRONOR.Calralio.DSM.Arm.V1.IArmService armService, PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication, PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.IAquariusBaseModuleManager moduleManager, PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected.IConnectedModuleManager connectedModuleManager, PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor.IMethodExecutor methodExecutor, PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools.IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier, PRIRONOR.Calralio.Record.IRecordService recordService)
            : base(adjustmentList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService, null)
        {
        }
    }
}
