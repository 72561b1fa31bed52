/*
 * Dark current as-left adjustment activity that matches the dark current adjustment activity
 * except for its TestType, OsmanthusTest.DarkCurrentAsLeftAdjustment. Its result stays separate
 * although both enum members show the same title. Executor settings and record output come from
 * DarkCurrentAdjustmentBaseActivity, which receives the constructor arguments unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment.DarkCurrent;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Record; // IRecordService

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrentAsLeft
{
    /// <summary>
    /// Runs the same executor method, SANUVEPAdjDC, as the non-as-left dark current activity.
    /// </summary>
    public class DarkCurrentAsLeftAdjustmentActivity : DarkCurrentAdjustmentBaseActivity
    {
        //-------------------------------------------------------------------------------------------
        // overrides
        //-------------------------------------------------------------------------------------------
        protected override OsmanthusTest TestType => OsmanthusTest.DarkCurrentAsLeftAdjustment;

        //-------------------------------------------------------------------------------------------
        // construction, initialization
        //-------------------------------------------------------------------------------------------
        public DarkCurrentAsLeftAdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
            // construction complete
        }
    }
}
