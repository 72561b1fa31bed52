using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps
{
    /// <seealso cref="DefineNextStepsBaseActivity" />
    public abstract class AnaNewDevicesDefineNextStepsBaseActivity : DefineNextStepsBaseActivity
    {
        private bool _hasChecksumError;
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
            private set
            {
                if (value == _hasChecksumError)
                {
                    return ;
                }

                _hasChecksumError = value;
                RaisePropertyChanged(nameof(HasChecksumError));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnaNewDevicesDefineNextStepsBaseActivity"/> class.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="defineNextStepsList">The define next steps list.</param>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        public AnaNewDevicesDefineNextStepsBaseActivity(IRecordService recordService, IDefineNextStepsList defineNextStepsList, ICustomerReportFileHandler customerReportFileHandler) : base(recordService, defineNextStepsList, customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Initializes the checksum error.
        /// </summary>
        protected void InitializeChecksumError()
        {
            // The flag is set before State so views reacting to the state change already see the
            // error.
            HasChecksumError = true;
            Result = ExecutorResult.Failed;
            State = ChecklistActivityState.ChecksumError;

            // The failure is written to the customer report at the moment it is detected.
            CreateChecksumErrorReportEntry();
        }

        /// <summary>
        /// Creates the checksum error report entry.
        /// </summary>
        private void CreateChecksumErrorReportEntry()
        {
            // Section keys are the enum names, so renaming those members changes the report
            // content.
            var sectionItem = new Section(TypeOfControl.WorkflowControl.ToString(), TypeOfWorkflowControl.CustomerReportStoppedDueError.ToString());
            ICustomerReportItem textItem = new Text("Error", "ChecksumError");
            sectionItem.addChild(ref textItem);
            _customerReportFileHandler.AddDataToFile(sectionItem);
        }

        /// <summary>
        /// Finishes this instance.
        /// </summary>
        /// <returns></returns>
        public override Task Finish()
        {
            // With a checksum error the base finishing work is skipped and the activity completes
            // directly.
            if (HasChecksumError)
            {
                RaiseCompleted();
                return Task.FromResult(0);
            }

            return base.Finish();
        }
    }
}
