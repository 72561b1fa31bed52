namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InterfaceTest
{
    /// <summary>
    /// Activity for the interface test.
    /// </summary>
    public class InterfaceTestActivity : BaseClasses.Test.InterfaceTest.InterfaceTestBaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="InterfaceTestActivity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public InterfaceTestActivity(
            ICore core,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
