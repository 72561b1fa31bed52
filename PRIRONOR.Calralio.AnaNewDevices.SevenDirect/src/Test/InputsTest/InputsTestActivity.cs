namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest
{
    using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InputsTest;
    using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager;
    using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.DSM;
    using PRIRONOR.Calralio.Record;

    /// <summary>
    /// InputsTest Activity.
    /// </summary>
    public class InputsTestActivity : InputsTestBaseActivity, IInputsTestActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputsTestActivity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="dsmService">Reference to <see cref="IDsmService"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        /// <param name="certificateReportDataManager">Reference to <see cref="ISevenDirectCertificateReportDataManager"/> class.</param>
        /// <param name="customerReportFileHandler">Reference to <see cref="ICustomerReportFileHandler"/> class.</param>
        public InputsTestActivity(ICore core, IDeviceCommunication deviceCommunication, IDsmService dsmService, IRecordService recordService, ISevenDirectCertificateReportDataManager certificateReportDataManager, ICustomerReportFileHandler customerReportFileHandler)
            : base(core, deviceCommunication, dsmService, recordService, certificateReportDataManager, customerReportFileHandler)
        {
            // Nothing to do.
        }

        /// <summary>
        /// Gets the test type.
        /// </summary>
        protected override SevenDirectTest TestType => SevenDirectTest.Inputs;
    }
}
