namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.ConductivityTempInput
{
    /// <summary>
    /// Activity for the conductivity temperature input test.
    /// </summary>
    public class ConductivityTempInputActivity : BaseClasses.Test.ConductivityTempInput.ConductivityTempInputBaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ConductivityTempInputActivity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public ConductivityTempInputActivity(
            ICore core,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            Record.IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
