using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
  #region MainDevice

  namespace SerialNumber
  {
    /// <summary>
    /// Class for getting and setting the Main Device serial number for the activity
    /// </summary>
    public class SerialNumberActivity : SerialNumberBaseActivity
    {
      #region Device Parameters
      /// <summary>
      /// The address to read/write the serial number
      /// </summary>
      protected override string PropertyAddress => AquariusConstants.MainDeviceSerialNumberPropertyAddress;

      /// <summary>
      /// Marks this activity as acting on the main device, not on an attached device.
      /// </summary>
      protected override bool IsMainDevice => true;

      #endregion

      #region Constructors

      public SerialNumberActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
        : base(core, deviceCommunication, recordService, armService)
      {
      }

      /// <summary>
      /// Gets the default value 
      /// </summary>
      /// <param name="cancellationToken"></param>
      /// <returns></returns>
      public override Task<string> GetDefaultValue(CancellationToken cancellationToken)
      {
        // Get the default value from the current insturment in the DSM
        return Task.FromResult(Core.Context.DsmDevice.SerialNumber);
      }      
      #endregion
    }
  }

  #endregion
}
