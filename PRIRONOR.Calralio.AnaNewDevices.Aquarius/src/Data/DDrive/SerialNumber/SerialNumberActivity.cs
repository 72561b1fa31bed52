/*
 * Binds the shared module serial number activity to the dDrive. It fixes the module type and
 * passes the dDrive serial number set and every service unchanged to
 * ModuleSerialNumberBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SerialNumber
{
  public class SerialNumberActivity : ModuleSerialNumberBaseActivity
  {
    protected override ModuleType ModuleType
    {
      get
      {
        return ModuleType.dDrive;
      }
    }

    /// <summary>
    /// Typing propertyList as IDDriveSerialNumber keeps other modules' property sets out of this
    /// activity.
    /// </summary>
    public SerialNumberActivity(IDDriveSerialNumber propertyList,  IConnectedModuleManager moduleManager,
      ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
      : base(propertyList, moduleManager, core, deviceCommunication, recordService, armService)
    {
    }
  }
}
