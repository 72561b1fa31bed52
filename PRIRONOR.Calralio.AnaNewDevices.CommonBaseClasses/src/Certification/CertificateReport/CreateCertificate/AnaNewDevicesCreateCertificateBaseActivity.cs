/*
 * Certificate-creation step that can be switched into a checksum-failure mode instead of producing
 * a certificate. A derived class calls InitializeChecksumError, which sets the error flag, marks
 * the result Failed, moves State to CertificateCreationMissingFiles and appends an error section
 * to the customer report. ProceedAsync then sees that state and completes at once, skipping the
 * base certificate creation, so the error must be set before ProceedAsync runs for the skip to
 * happen.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate
{
    /// <seealso cref="PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate.CreateCertificateBaseActivity" />
    public abstract class AnaNewDevicesCreateCertificateBaseActivity : CreateCertificateBaseActivity
    {
        /// <summary>
        /// Starts false; only InitializeChecksumError sets it, and only to true.
        /// </summary>
        private bool _hasChecksumError;
        /// <summary>
        /// Kept here as well as passed to the base so the private report-entry writer can reach the
        /// same handler.
        /// </summary>
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>
        /// Gets a value indicating whether this instance has checksum error.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has checksum error; otherwise, <c>false</c>.
        /// </value>
        public bool HasChecksumError
        {
            get => _hasChecksumError;
            // Private so only this class can raise the error; callers and bindings can only read
            // it.
            private set
            {
                // Setting the same value again raises no change notification, so a second
                // InitializeChecksumError does not notify twice.
                if (value == _hasChecksumError)
                {
                    return ;
                }

                _hasChecksumError = value;
                RaisePropertyChanged(nameof(HasChecksumError));
            }
        }

        public override string Name => CommonBaseClassesText.CreateCertificateReportTitle;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnaNewDevicesCreateCertificateBaseActivity"/> class.
        /// </summary>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        public AnaNewDevicesCreateCertificateBaseActivity(ICustomerReportFileHandler customerReportFileHandler, CertificateSettings certificateSettings) : base(customerReportFileHandler, certificateSettings)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Initializes the checksum error.
        /// </summary>
        protected void InitializeChecksumError()
        {
            // The flag is set before Result and State so anything reacting to those changes
            // already sees the error.
            HasChecksumError = true;
            Result = ExecutorResult.Failed;
            // This state is what ProceedAsync checks to bypass certificate creation.
            State = CreateRecordState.CertificateCreationMissingFiles;

            // The report entry is written last, after the activity already reads as failed.
            CreateChecksumErrorReportEntry();
        }

        /// <summary>
        /// Creates the checksum error report entry.
        /// </summary>
        private void CreateChecksumErrorReportEntry()
        {
            // The section is tagged as a workflow control of kind CustomerReportStoppedDueError,
            // marking the report as stopped by an error.
            var sectionItem = new Section(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.CustomerReportStoppedDueError.ToString());
            ICustomerReportItem textItem = new Text("Error", "ChecksumError");
            // The child is passed by ref because the declared variable type is the interface.
            sectionItem.addChild(ref textItem);
            _customerReportFileHandler.AddDataToFile(sectionItem);
        }

        /// <summary>
        /// Proceeds this instance.
        /// </summary>
        /// <returns></returns>
        public override async Task ProceedAsync()
        {
            // The state is tested rather than HasChecksumError, so the skip follows the state set
            // in InitializeChecksumError.
            if (State == CreateRecordState.CertificateCreationMissingFiles)
            {
                // Signals completion with no certificate created; Result stays Failed.
                RaiseCompleted();
            }
            else
            {
                await base.ProceedAsync();
            }
        }
    }
}
