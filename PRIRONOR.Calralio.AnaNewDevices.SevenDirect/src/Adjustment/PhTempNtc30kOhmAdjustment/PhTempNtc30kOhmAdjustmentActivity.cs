using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhTempNtc30kOhmAdjustment;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.PhTempNtc30kOhmAdjustment
{
    /// <summary>
    /// Represents the <see cref="PhTempNtc30kOhmAdjustmentActivity">PhTempNtc30kOhmAdjustmentActivity</see>.<br/>
    /// </summary>
    public class PhTempNtc30kOhmAdjustmentActivity : PhTempNtc30kOhmAdjustmentBaseActivity
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="PhTempNtc30kOhmAdjustmentActivity">PhTempNtc30kOhmAdjustmentActivity</see> class.
        /// </summary>
        public PhTempNtc30kOhmAdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion Constructors
    }
}
