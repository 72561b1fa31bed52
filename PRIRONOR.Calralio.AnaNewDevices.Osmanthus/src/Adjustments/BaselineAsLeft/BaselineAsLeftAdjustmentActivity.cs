/*
 * Baseline as-left adjustment activity that matches the baseline adjustment activity except for
 * its TestType, OsmanthusTest.BaselineAsLeftAdjustment. Its result stays separate even though both
 * enum members show the same display title. Executor settings and record output come from
 * BaselineAdjustmentBaseActivity, which receives the constructor arguments unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment.BaselineAdjustment;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Record; // IRecordService

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.BaselineAsLeft
{
    /// <summary>
    /// Runs the same executor method, SANUVEPAdjBL, as the non-as-left baseline activity.
    /// </summary>
    public class BaseLineAsLeftAdjustmentActivity : BaselineAdjustmentBaseActivity
    {
        //-------------------------------------------------------------------------------------------
        // overrides
        //-------------------------------------------------------------------------------------------
        protected override OsmanthusTest TestType => OsmanthusTest.BaselineAsLeftAdjustment;

        //-------------------------------------------------------------------------------------------
        // construction, initialization
        //-------------------------------------------------------------------------------------------
        public BaseLineAsLeftAdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
            // construction complete
        }
    }
}
