/*
 * Configures the generic module-data editing workflow activity for spindle compensation. It
 * targets modules of type dDrive, names the activity by a text id, and hands the spindle
 * compensation property list and its services to ModifyModuleDataWorkflowBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation.Workflow
{
    public class SpindleCompensationAdjustmentActivity : ModifyModuleDataWorkflowBaseActivity
    {
        /// <summary>
        /// Overrides the module kind that the base class reads through this property.
        /// </summary>
        protected override ModuleType ModuleType => ModuleType.dDrive;
        public override string ActivityNameTextId => "Aquarius:SpindleCompensationTitle";

        public SpindleCompensationAdjustmentActivity(ISpindleCompensationAdjustmentProperties propertyList, IConnectedModuleManager connectedModuleManager,
            IFunctionalTestDefinedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService,
            IArmService armService) :
            base(propertyList, connectedModuleManager, moduleManager, core, deviceCommunication, recordService, armService)
        {}
    }
}
