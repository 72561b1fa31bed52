namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.ConductivityInput
{
    /// <summary>
    /// ConductivityInput Activity.
    /// </summary>
    public class ConductivityInputActivity : BaseClasses.Test.ConductivityInput.ConductivityInputBaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ConductivityInputActivity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public ConductivityInputActivity(
            ICore core,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
