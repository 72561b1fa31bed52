namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DefineNextSteps
{
    using CommonBaseClasses.Certification.CertificateReport.DefineNextSteps;

    /// <summary>
    /// A view model for the define next steps activity.
    /// </summary>
    public class DefineNextStepsActivityViewModel : AnaNewDevicesDefineNextStepsBaseActivityViewModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity">The define next steps activity.</param>
        public DefineNextStepsActivityViewModel(DefineNextStepsActivity activity)
            : base(activity)
        {
        }
    }
}
