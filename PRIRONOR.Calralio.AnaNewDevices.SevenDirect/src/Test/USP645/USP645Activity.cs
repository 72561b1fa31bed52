namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.USP645
{
    /// <summary>
    /// Activity for the USP 645 test.
    /// </summary>
    public class USP645Activity : BaseClasses.Test.USP645.USP645BaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="USP645Activity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public USP645Activity(
            ICore core,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
