/*
 * Abstract base for an activity that loads a module serial number. It adds only a title text id,
 * and passes all six services unchanged to ModifyModuleDataBaseActivity, which holds the
 * behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber
{
    public abstract class ModuleSerialNumberBaseActivity : ModifyModuleDataBaseActivity
    {
        /// <summary>
        /// This returns a resource key string. SerialNumberBaseActivity.Name instead returns
        /// already resolved AquariusText.
        /// </summary>
        public override string ActivityNameTextId => "Aquarius:LoadSerialNumberTitle";

        public ModuleSerialNumberBaseActivity(IDeviceProperties propertyList, 
            IConnectedModuleManager moduleManager, 
            ICore core, 
            IDeviceCommunication deviceCommunication, 
            IRecordService recordService, 
            IArmService armService) 
            : base(propertyList, moduleManager, core, deviceCommunication, recordService, armService)
        {
        }
    }
}
