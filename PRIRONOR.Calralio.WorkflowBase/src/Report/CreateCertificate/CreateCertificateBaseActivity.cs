/*
 * Collects certificate data the user enters beyond what the device provides and writes it to the
 * customer report as a section. The constructor resets Settings, and their modification state
 * drives HasUnsavedData. In WaitForCreating, ProceedAsync first runs a subclass hook, then adds
 * the section through the file handler, then hands over to the base proceed step.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate
{
    public abstract class CreateCertificateBaseActivity : CreateRecordBaseActivity
    {

        #region Attributes

        /// <summary>
        /// The view model binds its editable properties to this object by property name.
        /// </summary>
        public readonly CertificateBaseSettings Settings;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        #endregion

        #region Constructor

        public CreateCertificateBaseActivity(ICustomerReportFileHandler customerReportFileHandler, CertificateBaseSettings certificateBaseSettings) : base(customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler;
            Settings = certificateBaseSettings;
            // Clears whatever values the settings object held before this activity received it.
            Settings.Reset();
        }

        #endregion

        #region Public methods

        public override async Task ProceedAsync()
        {
            if (State == CreateRecordState.WaitForCreating)
            {
                // The hook runs first, so anything a subclass does happens before the entry is
                // built from Settings.
                PerformAdditionalTaskBeforeCreatingCustomerReportEntry();

                CreateCustomerReportEntry();
            }

            // Runs in every state; the entry is added only in WaitForCreating.
            await base.ProceedAsync();
        }

        #endregion

        #region Override methods

        public override bool HasUnsavedData => Settings.HasModifications;


        /// <summary>
        /// Creates a section withe the certificate data - for further usage in the repot activity.
        /// </summary>
        private void CreateCustomerReportEntry()
        {
            // Each item uses an AdditionalCertificateData name as its key, an empty second
            // argument and the setting as its value.
            var certificateDataSection = new Section("CertificateData", "AdditionalCertificateData");
            // We can not get all needed information from lars. Thatswhy we ask the user to complete this data and add it to the data for the final certificate.
            ICustomerReportItem nextServiceDate = new Text(AdditionalCertificateData.NextServiceDate.ToString(), string.Empty, Settings.NextServiceDate);
            certificateDataSection.addChild(ref nextServiceDate);
            // Example: WeightSetNo "" becomes the NAbig text, while "WS-12" is written unchanged.
            // Only an exact empty string is replaced, so null passes through, and NextServiceDate
            // above gets no substitution.
            ICustomerReportItem referenceWeightSetNo = new Text(AdditionalCertificateData.ReferenceWeightSetNo.ToString(), string.Empty, Settings.WeightSetNo == string.Empty ? WorkflowBaseText.NAbig : Settings.WeightSetNo);
            certificateDataSection.addChild(ref referenceWeightSetNo);
            ICustomerReportItem referenceWeightCertificateNo = new Text(AdditionalCertificateData.ReferenceWeightCertificateNo.ToString(), string.Empty, Settings.CertificateNo == string.Empty ? WorkflowBaseText.NAbig : Settings.CertificateNo);
            certificateDataSection.addChild(ref referenceWeightCertificateNo);
            ICustomerReportItem referenceWeightDateOfIssue = new Text(AdditionalCertificateData.ReferenceWeightDateOfIssue.ToString(), string.Empty, Settings.DateOfIssue == string.Empty ? WorkflowBaseText.NAbig : Settings.DateOfIssue);
            certificateDataSection.addChild(ref referenceWeightDateOfIssue);
            ICustomerReportItem referenceWeightCalibrationDueDate = new Text(AdditionalCertificateData.ReferenceWeightCalibrationDueDate.ToString(), string.Empty, Settings.CalibrationDueDate == string.Empty ? WorkflowBaseText.NAbig : Settings.CalibrationDueDate);
            certificateDataSection.addChild(ref referenceWeightCalibrationDueDate);
            ICustomerReportItem remarks = new Text(AdditionalCertificateData.Remarks.ToString(), string.Empty, Settings.Remarks == string.Empty ? WorkflowBaseText.NAbig : Settings.Remarks);
            certificateDataSection.addChild(ref remarks);

            _customerReportFileHandler.AddDataToFile(certificateDataSection);
        }


        #endregion

        #region Virtual methods

        protected virtual void PerformAdditionalTaskBeforeCreatingCustomerReportEntry()
        {
            //Performing additional task - for example mc
        }

        #endregion
    }
}
