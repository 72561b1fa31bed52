using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment.ConductivityAdjustment;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Adjustment.ConductivityAdjustment
{
    /// <summary>
    /// Represents the <see cref="ConductivityAdjustmentActivity">ConductivityAdjustmentActivity</see>.<br/>
    /// </summary>
    public class ConductivityAdjustmentActivity : ConductivityAdjustmentBaseActivity
    {
        #region Constructors

        /// <summary>
        /// Parametrises a new instance of the <see cref="ConductivityAdjustmentActivity">ConductivityAdjustmentActivity</see> class.
        /// </summary>
        public ConductivityAdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion Constructors
    }
}
