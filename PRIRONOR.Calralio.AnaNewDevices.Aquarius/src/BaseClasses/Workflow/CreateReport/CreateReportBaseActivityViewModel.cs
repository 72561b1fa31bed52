namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.CreateReport
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;

    /// <summary>
    ///     Creates the customer Report activity. This activity is used when only the report should be ended. The certificate
    ///     should not be printed.
    /// </summary>
    public abstract class CreateReportBaseActivityViewModel : AnaNewDevicesCreateCertificateBaseActivityViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CreateReportBaseActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public CreateReportBaseActivityViewModel(CreateReportBaseActivity activity)
            : base(activity)
        {
        }
    }
}
