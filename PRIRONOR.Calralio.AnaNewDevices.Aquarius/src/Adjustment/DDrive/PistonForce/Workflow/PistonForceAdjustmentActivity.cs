/*
 * Piston force adjustment run inside the functional test workflow. Like the standalone activity it
 * only fixes the DDrive module type and the title text id, and forwards its services to
 * ModifyModuleDataWorkflowBaseActivity, which does the work.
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

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce.Workflow
{
    /// <summary>
    /// Workflow variant; it also takes the functional-test module manager.
    /// </summary>
    public class PistonForceAdjustmentActivity : ModifyModuleDataWorkflowBaseActivity
    {
        protected override ModuleType ModuleType => ModuleType.dDrive;
        /// <summary>
        /// Same text id as the standalone activity, so both show the same title.
        /// </summary>
        public override string ActivityNameTextId => "Aquarius:PistonForceAdjustmentTitle";
        /// <summary>
        /// The connected-module manager is passed before the functional-test defined module
        /// manager, in the same order as the base call.
        /// </summary>
        public PistonForceAdjustmentActivity(IPistonForceAdjustmentProperties propertyList, IConnectedModuleManager connectedModuleManager,
            IFunctionalTestDefinedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService,
            IArmService armService) :
            base(propertyList, connectedModuleManager, moduleManager, core, deviceCommunication, recordService, armService)
        {}
    }
}
