namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhTempNtc30kOhm
{
    /// <summary>
    /// Activity for the ph temp 30k ohm test.
    /// </summary>
    public class PhTempNtc30kOhmActivity : BaseClasses.Test.PhTempNtc30kOhm.PhTempNtc30kOhmBaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="PhTempNtc30kOhmActivity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public PhTempNtc30kOhmActivity(
            ICore core,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
