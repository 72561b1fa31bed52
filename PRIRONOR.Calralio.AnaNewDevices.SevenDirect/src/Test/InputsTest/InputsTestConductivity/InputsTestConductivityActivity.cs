namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestConductivity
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
    /// InputsTestConductivity Activity.
    /// </summary>
    public class InputsTestConductivityActivity : InputsTestBaseActivity, IInputsTestActivity
    {
        /// <summary>
        /// Gets the amount of files that the tools of the test have.
        /// </summary>
        protected override int amountToolFiles => 2;

        /// <summary>
        /// Gets the test type.
        /// </summary>
        protected override SevenDirectTest TestType => SevenDirectTest.InputsConductivity;

        /// <summary>
        /// Gets string for the first tool.
        /// </summary>
        public override string ToolText1 => AnaSevenText.ConductivityCalibrationKit;

        /// <summary>
        /// Gets the service tool type for the first tool.
        /// </summary>
        public override EServiceTool ServiceToolType1 => EServiceTool.eServiceTool_Resistance;

        /// <summary>
        /// Gets string for the second tool.
        /// </summary>
        public override string ToolText2 => AnaSevenText.MeterCalibrationKit;

        /// <summary>
        /// Gets the service tool type for the second tool.
        /// </summary>
        public override EServiceTool ServiceToolType2 => EServiceTool.eServiceTool_Temperature;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputsTestConductivityActivity"/> class.
        /// </summary>
        /// <param name="core">Reference to <see cref="ICore"/> class.</param>
        /// <param name="deviceCommunication">Reference to <see cref="IDeviceCommunication"/> class.</param>
        /// <param name="dsmService">Reference to <see cref="IDsmService"/> class.</param>
        /// <param name="recordService">Reference to <see cref="IRecordService"/> class.</param>
        /// <param name="certificateReportDataManager">Reference to <see cref="ISevenDirectCertificateReportDataManager"/> class.</param>
        /// <param name="customerReportFileHandler">Reference to <see cref="ICustomerReportFileHandler"/> class.</param>
        public InputsTestConductivityActivity(ICore core, IDeviceCommunication deviceCommunication, IDsmService dsmService, IRecordService recordService, ISevenDirectCertificateReportDataManager certificateReportDataManager, ICustomerReportFileHandler customerReportFileHandler)
             : base(core, deviceCommunication, dsmService, recordService, certificateReportDataManager, customerReportFileHandler)
        {
            // Nothing to do.
        }
    }
}
