namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhMvInput
{
    using BaseClasses.Test.PhMvInput;

    /// <summary>
    /// Activity for the ph mv input test.
    /// </summary>
    public class PhMvInputActivity : PhMvInputBaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="PhMvInputActivity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public PhMvInputActivity(
            ICore core,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
