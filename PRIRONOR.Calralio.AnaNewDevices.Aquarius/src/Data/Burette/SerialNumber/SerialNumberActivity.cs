using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SerialNumber
{
    /// <summary>
    /// Class containing activities for loading serial number glasses
    /// </summary>
    public class SerialNumberActivity : ModuleSerialNumberBaseActivity
    {
        /// <summary>
        /// Gets the activity name text id
        /// </summary>
        public override string ActivityNameTextId
        {
            get
            {
                // Text id used to look up the localized activity title.
                return "Aquarius:LoadSerialNumberGlassTitle";
            }
        }

        /// <summary>
        /// Gets the module type 
        /// </summary>
        protected override ModuleType ModuleType 
        {
            get
            {
                // Limits this activity to burette modules, so serial numbers are only loaded into
                // connected burettes.
                return ModuleType.Burette;
            }
        }

        /// <summary>
        /// Creates a new instance of the SerialNumberActivity class
        /// </summary>
        /// <param name="propertyList">Properties list containing serial numbers to update</param>
        /// <param name="moduleManager">Module manager contain modules for this class</param>
        /// <param name="core">AIHS Core</param>
        /// <param name="deviceCommunication">Communication path to the device</param>
        /// <param name="recordService">Allows records to be created</param>
        /// <param name="armService">DSM access</param>
        public SerialNumberActivity(IBuretteSerialNumber propertyList, IConnectedModuleManager moduleManager, ICore core, 
            IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService) :
            base(propertyList, moduleManager, core, deviceCommunication, recordService, armService)
        {
        }        
    }
}
