/*
 * Runs the inputs test as an executor activity that can skip measuring when a valid certificate
 * report already exists. OnInitializeAsync asks the certificate report data manager once and
 * caches the answer in _hasFinishedCertificateReport. When a valid report exists, it loads that
 * report's result items for the method and sets the customer report type to InputsTest. Activation
 * then requests zero tool files instead of amountToolFiles. OnActivatedAsync skips the base flow,
 * writes the record data section to a temp XML file and sets Result itself. Proceed then moves the
 * AsFoundCertificateExists state to MethodFinishedState before handing over to the base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InputsTest
{
    public abstract class InputsTestBaseActivity : ExecutorBaseActivity
    {
        #region Fields

        protected readonly ISevenDirectCertificateReportDataManager _certificateReportDataManager;
        /// <summary>
        /// Set only in OnInitializeAsync, yet OnActivateAsync and OnActivatedAsync both branch on
        /// it, so initialization has to run before activation.
        /// </summary>
        private bool _hasFinishedCertificateReport;
        protected readonly IDsmService _dsmService;
        /// <summary>
        /// Starts as an empty list and is replaced through the out argument in OnInitializeAsync
        /// only when a valid report exists; otherwise it stays empty.
        /// </summary>
        private List<CertificateTestResultItem> _testResultItems = new List<CertificateTestResultItem>();

        #endregion

        #region Properties

        public override string ActivityNameTextId => "Activities:FunctionalTestInput";
        
        public override string ActivityNameTextIdForRecords => ActivityNameTextId;

        protected ICustomerReportFileHandler CustomerReportFileHandler { get; }

        /// <summary>
        /// Number of tool files requested when no valid certificate report exists; derived classes
        /// may override the default of 3.
        /// </summary>
        protected virtual int amountToolFiles => 3;

        public List<CertificateTestResultItem> TestResultItems => _testResultItems;

        #endregion

        #region Constructors

        /// <summary>
        /// Throws ArgumentNullException for a null customer report file handler or report data
        /// manager; dsmService is not checked, although OnInitializeAsync calls it whenever a valid
        /// report exists.
        /// </summary>
        public InputsTestBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IDsmService dsmService, Record.IRecordService recordService, ISevenDirectCertificateReportDataManager certificateReportDataManager, ICustomerReportFileHandler customerReportFileHandler)
            : base(core, deviceCommunication, recordService)
        {
            if (customerReportFileHandler == null)
                throw new ArgumentNullException(nameof(customerReportFileHandler));
            if (certificateReportDataManager == null)
                throw new ArgumentNullException(nameof(certificateReportDataManager));

            _dsmService = dsmService;
            _certificateReportDataManager = certificateReportDataManager;
            CustomerReportFileHandler = customerReportFileHandler;
        }
        
        #endregion

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            // Assigned here as well as in OnActivateAsync because CreateMethodResultXml below
            // needs the method name during initialization, before activation runs.
            MethodName = "SpHSDInputsTest";

            // Customer report and UI controlling
            _hasFinishedCertificateReport = _certificateReportDataManager.ValidCertificateReportExists();

            if (_hasFinishedCertificateReport)
            {
                // Load actual certificate report as prefill xml
                var dsmSession = await _dsmService.GetDsmSessionAsync();
                _certificateReportDataManager.CreateMethodResultXml(MethodName, dsmSession.User.DisplayName, out _testResultItems);
                // The field now refers to a new list rather than a modified one, so anything bound
                // to TestResultItems has to be notified explicitly.
                RaisePropertyChanged(nameof(TestResultItems));
                CustomerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport.InputsTest);
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            MethodName = "SpHSDInputsTest";
            // Example: with a valid report 0 tool files are requested; without one,
            // amountToolFiles, which is 3 unless overridden.
            AmountOfToolFiles = _hasFinishedCertificateReport ? 0 : amountToolFiles;
            ActualDataClassFormat = DataClassFormat.InputsTestFormat;
            MethodComment = "";

            // All settings are assigned before this call, so the base activation runs with this
            // method name, tool file count and data format.
            await base.OnActivateAsync(cancellationToken);
        }
        
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Without a valid report the normal base execution runs and nothing below it executes.
            if (!_hasFinishedCertificateReport)
            {
                await base.OnActivatedAsync(cancellationToken);
                return;
            }

            // Execution flow for [CertificateConfirmationState]:
            SelectedSevenDirectMethod = SevenDirectMethods.SpHSDNone;
            // Proceed checks for this state and turns it into MethodFinishedState.
            AnaSevenExecutorState = AnaSevenExecutorState.AsFoundCertificateExists;

            // Get correct record data path
            var tempFileFolder = CommonBaseConstants.CertificateTempPath;
            if (!Directory.Exists(tempFileFolder))
                Directory.CreateDirectory(tempFileFolder);

            // Example: with MethodName "SpHSDInputsTest" the record data goes to
            // SpHSDInputsTest.xml in the certificate temp folder.
            var tempFileName = $"{MethodName}.xml";
            var tempFilePath = Path.Combine(tempFileFolder, tempFileName);
            // The out result of writing the record data section becomes the activity Result, in
            // place of a measured outcome.
            CreateSensorTestRecordDataSection(tempFilePath, out var result);

            // Finish method
            Result = result;

            // Create customer report
            if (_needsCustomerReportEntry && TestType != SevenDirectTest.ExecutorTest)
                CreateCustomerReportEntry(tempFileName);
        }

        /// <summary>
        /// In AsFoundCertificateExists the state is set to MethodFinishedState before the base
        /// Proceed runs; every other state goes straight to the base.
        /// </summary>
        public override async Task Proceed()
        {
            // Execution flow for [CertificateConfirmationState]:
            switch (AnaSevenExecutorState)
            {
                case AnaSevenExecutorState.AsFoundCertificateExists:
                    AnaSevenExecutorState = AnaSevenExecutorState.MethodFinishedState;
                    await base.Proceed();
                    break;
                default:
                    await base.Proceed();
                    break;
            }
        }
    }
}
