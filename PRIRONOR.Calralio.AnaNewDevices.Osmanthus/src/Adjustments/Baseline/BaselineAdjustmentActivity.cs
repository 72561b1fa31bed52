/*
 * Baseline adjustment activity that reports OsmanthusTest.BaselineAdjustment as its TestType.
 * Everything else comes from BaselineAdjustmentBaseActivity, including the executor settings made
 * on activation and the result entry written to the record. The constructor hands core, device
 * communication and record service straight to that base.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment.BaselineAdjustment;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Record; // IRecordService

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.Baseline
{
    /// <summary>
    /// Shares its base with BaseLineAsLeftAdjustmentActivity, so the two differ only in TestType.
    /// </summary>
    public class BaseLineAdjustmentActivity : BaselineAdjustmentBaseActivity
    {
        //-------------------------------------------------------------------------------------------
        // overrides
        //-------------------------------------------------------------------------------------------
        protected override OsmanthusTest TestType => OsmanthusTest.BaselineAdjustment;

        //-------------------------------------------------------------------------------------------
        // construction, initialization
        //-------------------------------------------------------------------------------------------
        public BaseLineAdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
            // construction complete
        }
    }
}
