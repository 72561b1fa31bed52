/*
 * Dark current adjustment activity that reports OsmanthusTest.DarkCurrentAdjustment as its
 * TestType. DarkCurrentAdjustmentBaseActivity supplies the executor settings made on activation
 * and the result entry in the record. That base also receives core, device communication and
 * record service unchanged from the constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment.DarkCurrent;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Record; // IRecordService

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.DarkCurrent
{
    /// <summary>
    /// Shares its base with DarkCurrentAsLeftAdjustmentActivity, so only TestType separates the
    /// two.
    /// </summary>
    public class DarkCurrentAdjustmentActivity : DarkCurrentAdjustmentBaseActivity
    {
        //-------------------------------------------------------------------------------------------
        // overrides
        //-------------------------------------------------------------------------------------------
        protected override OsmanthusTest TestType => OsmanthusTest.DarkCurrentAdjustment;

        //-------------------------------------------------------------------------------------------
        // construction, initialization
        //-------------------------------------------------------------------------------------------
        public DarkCurrentAdjustmentActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
            // construction complete
        }
    }
}
