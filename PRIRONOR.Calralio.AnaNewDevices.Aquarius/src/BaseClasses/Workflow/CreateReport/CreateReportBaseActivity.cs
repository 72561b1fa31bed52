namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.CreateReport
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

    /// <summary>
    ///     Creates the customer Report activity. This activity is used when only the report should be ended. The certificate
    ///     should not be printed.
    /// </summary>
    public abstract class CreateReportBaseActivity : AnaNewDevicesCreateCertificateBaseActivity
    {
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        ///     Gets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public override string Name
        {
            get { return Properties.AquariusText.ReportCreationTitle; }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CreateReportBaseActivity" /> class.
        /// </summary>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        /// <param name="certificateSettings">The certificate settings.</param>
        public CreateReportBaseActivity(
            ICustomerReportFileHandler customerReportFileHandler,
            CertificateSettings certificateSettings)
            : base(customerReportFileHandler, certificateSettings)
        {
            _customerReportFileHandler =
                customerReportFileHandler;
        }

        /// <summary>
        ///     Stuff to do before creating a new Customer Report Entry and after archiving the old one
        ///     Can be used by derived class to update stuff like the next service date
        /// </summary>
        protected override void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            // Runs after the old report entry is archived and before the new one is created, so
            // the date comes from the report being closed.
            UpdateNextServiceDate();
        }

        /// <summary>
        /// Reads the next service date from the current customer report and stores it in the
        /// certificate settings.
        /// </summary>
        private void UpdateNextServiceDate()
        {
            var result = new AquariusFunctionalTestsReport(
                    _customerReportFileHandler.GetActCustomerReport(),
                    "")
                .GetNextServiceDateSection();
            // If the section has no children, the setting keeps its previous value; only the first
            // child is used.
            if (result.getNoOfChildren() > 0)
            {
                Settings.NextServiceDate = result.getChild(0).getValue();
            }
        }
    }
}
