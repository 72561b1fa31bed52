using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.TemperaturePt1000Adjustment;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.TemperaturePt1000Adjustment
{
    /// <summary>
    /// Represents the <see cref="TemperaturePt1000AdjustmentActivity">TemperaturePt1000AdjustmentActivity</see>.<br/>
    /// </summary>
    public class TemperaturePt1000AdjustmentActivity : TemperaturePt1000AdjustmentBaseActivity
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="TemperaturePt1000AdjustmentActivity">TemperaturePt1000AdjustmentActivity</see> class.
        /// </summary>
        public TemperaturePt1000AdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion Constructors
    }
}
