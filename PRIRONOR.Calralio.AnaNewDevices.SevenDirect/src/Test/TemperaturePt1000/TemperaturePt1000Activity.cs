namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.TemperaturePt1000
{
    /// <summary>
    /// Activity for the temperature pt1000 test.
    /// </summary>
    public class TemperaturePt1000Activity : BaseClasses.Test.TemperaturePt1000.TemperaturePt1000BaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="TemperaturePt1000Activity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public TemperaturePt1000Activity(
            ICore core,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
