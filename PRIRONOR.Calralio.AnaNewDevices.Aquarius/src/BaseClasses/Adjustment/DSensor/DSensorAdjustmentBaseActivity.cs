/*
 * Abstract base for the dSens adjustment, built on ChecklistTestBaseActivity. It fixes the title
 * text id, the dSens module type and the DSensAdjustment test type, and forwards every dependency
 * unchanged. The connected and Workflow adjustment activities both derive from it.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DSensor
{
    public abstract class DSensorAdjustmentBaseActivity : ChecklistTestBaseActivity
    {
        public override string ActivityNameTextId { get { return "Aquarius:PolarizedSensorTitle"; } }
        protected override PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType ModuleType { get { return PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType.dSens; } }
        protected override AquariusTest TestType { get { return AquariusTest.DSensAdjustment; } }

        /// <summary>
        /// Taking IDSensorAdjustmentBaseList lets both concrete activities pass their
        /// IDSensorAdjustmentList. As in the piston home position base, the final base argument is
        /// always null here.
        /// </summary>
        public DSensorAdjustmentBaseActivity(IDSensorAdjustmentBaseList testList, ICore core, PRIRONOR.Calralio.DSM.Arm.V1.IArmService armService, PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication, PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.IAquariusBaseModuleManager moduleManager, PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected.IConnectedModuleManager connectedModuleManager, PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor.IMethodExecutor methodExecutor, PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools.IFunctionalTestToolsDataList functionalTestToolDataList, IEventNotifier eventNotifier, PRIRONOR.Calralio.Record.IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService, null)
        {
        }
    }
}
