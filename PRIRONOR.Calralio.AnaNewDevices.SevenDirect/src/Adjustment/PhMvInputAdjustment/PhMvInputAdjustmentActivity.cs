using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.PhMvInputAdjustment;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.PhMvInputAdjustment
{
    /// <summary>
    /// Represents the <see cref="PhMvInputAdjustmentActivity">PhMvInputAdjustmentActivity</see>.<br/>
    /// </summary>
    public class PhMvInputAdjustmentActivity : PhMvInputAdjustmentBaseActivity
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="PhMvInputAdjustmentActivity">PhMvInputAdjustmentActivity</see> class.
        /// </summary>
        public PhMvInputAdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion Constructors
    }
}
