namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.ParameterCheck
{
    using BaseClasses.Checklist.ParameterCheck;

    /// <summary>
    /// Parameter check activity.
    /// </summary>
    public class ParameterCheckActivity : ParameterCheckBaseActivity
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ParameterCheckActivity"/> class.
        /// </summary>
        /// <param name="parameterCheckChecklist">Reference to <see cref="IParameterCheckChecklist"/> class.</param>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        public ParameterCheckActivity(BaseClasses.Checklist.ParameterCheck.IParameterCheckChecklist parameterCheckChecklist, ICore core, CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication, Record.IRecordService recordService)
            : base(parameterCheckChecklist, core, deviceCommunication, recordService)
        {
            // Nothing to do.
        }
    }
}
