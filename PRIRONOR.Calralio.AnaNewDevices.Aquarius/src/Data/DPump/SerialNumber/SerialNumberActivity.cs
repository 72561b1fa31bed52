/*
 * Serial-number activity for the pump module, in which the base activity does all reading and
 * writing of the serial number. This subclass only supplies the module type and passes its
 * dependencies through.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SerialNumber
{
  /// <summary>
  /// Serial-number step for DPump modules; the module type decides which connected module the base
  /// activity uses.
  /// </summary>
  public class SerialNumberActivity : ModuleSerialNumberBaseActivity
  {
    /// <summary>
    /// Returns the same constant on every read, so the activity can never switch to another module
    /// type.
    /// </summary>
    protected override ModuleType ModuleType => ModuleType.dPump;

    /// <summary>
    /// The typed property list ties this activity to the pump serial-number interface; all six
    /// arguments go unchanged to the base constructor.
    /// </summary>
    public SerialNumberActivity(IDPumpSerialNumber propertyList, IConnectedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication,
      IRecordService recordService, IArmService armService) : base(propertyList, moduleManager,core, deviceCommunication, recordService, armService)
    {
    }
  }
}
