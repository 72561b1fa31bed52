using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
  #region MainDevice

  namespace SetCounters
  {
    /// <summary>
    /// Class to set Counters values
    /// </summary>
    public class SetCountersActivity : SetCountersBaseActivity
    {
      #region Constructors

      /// <summary>
      /// Constructor for the Main Device counters class
      /// </summary>
      public SetCountersActivity(IMainDeviceCounters propertyList, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
        : base(propertyList, core, deviceCommunication, recordService, armService)
      {
      }
      #endregion
    }
  }

  #endregion
}
