/*
 * Piston force adjustment outside the workflow. It adds only the DDrive module type, the title
 * text id and a constructor; ModifyModuleDataBaseActivity does the work with the injected property
 * list and services.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce
{
    /// <summary>
    /// Standalone piston force adjustment that writes one DDrive property through the
    /// modify-module-data base.
    /// </summary>
    public class PistonForceAdjustmentActivity : ModifyModuleDataBaseActivity
    {
        /// <summary>
        /// Tells the base which module type to work on.
        /// </summary>
        protected override ModuleType ModuleType => ModuleType.dDrive;
        /// <summary>
        /// This title id is shared with the workflow variant.
        /// </summary>
        public override string ActivityNameTextId => "Aquarius:PistonForceAdjustmentTitle";

        /// <summary>
        /// The property list type decides which properties the container injects; every argument
        /// goes to the base unchanged and in the same order.
        /// </summary>
        public PistonForceAdjustmentActivity(IPistonForceAdjustmentProperties propertyList, IConnectedModuleManager moduleManager, ICore core,
            IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService) :
            base(propertyList, moduleManager, core, deviceCommunication, recordService, armService)
        {}
    }
}
