/*
 * Serves the spindle compensation step for a dDrive module by reusing
 * ModifyModuleDataBaseActivity. The class only fixes the module type and the title text id and
 * forwards its injected services, so all reading and editing of module data is inherited.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
    public class SpindleCompensationAdjustmentActivity : ModifyModuleDataBaseActivity
    {
        protected override ModuleType ModuleType { get { return ModuleType.dDrive; } }

        /// <summary>
        /// Activity Name loaded into the execution list
        /// </summary>
        public override string ActivityNameTextId { get { return "Aquarius:SpindleCompensationTitle"; } }

        /// <summary>
        /// Taking ISpindleCompensationAdjustmentProperties rather than a general property list ties
        /// the activity to the spindle compensation property set. Every dependency goes to the base
        /// unchanged and in the same order.
        /// </summary>
        public SpindleCompensationAdjustmentActivity(ISpindleCompensationAdjustmentProperties propertyList, IConnectedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(propertyList, moduleManager, core, deviceCommunication, recordService, armService)
        {
        }
    }
}
