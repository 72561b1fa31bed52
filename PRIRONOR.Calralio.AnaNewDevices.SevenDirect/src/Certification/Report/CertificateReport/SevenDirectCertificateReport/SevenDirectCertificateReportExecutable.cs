namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.SevenDirectCertificateReport
{
    #region using

    using System;
    using System.Collections.Generic;
    using CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
    using CommonBaseClasses.DeviceCommunication;
    using Preparation;
    using CertificateReport.CreateCertificate;
    using DefineNextSteps;
    using Activity;
    using CustomerReportFunctions.Interfaces;
    using DSM;
    using DSM.Arm.V1;
    using Logging;
    using Record;
    using Workflow;
    using WorkflowBase.Report.CertificateReport;
    using Properties;

    #endregion

    /// <summary>
    /// Workflow to perform the report with certificate for 7Direct models.
    /// </summary>
    public class SevenDirectCertificateReportExecutable : AnaNewDevicesCertificateReportBaseExecutable
    {
        #region private fields
        private readonly IActivity _certificateReportActivity;
        private readonly ISevenDirectCertificateTestChapterFactory _testChapterFactory;

        private IWorkflowItem _serviceDateWorkflow;

        #endregion

        #region public properties
        /// <summary>
        /// includes the necessary certificate activity
        /// </summary>
        protected override IActivity CertificateReportActivity
        {
            get { return _certificateReportActivity; }
        }

        /// <summary>
        /// Returns activity type for the certificate activity.
        /// </summary>
        protected override Type CertificatePreparationActivityType
        {
            get { return typeof(Activities.Certification.Report.CertificateReport.Preparation.PreparationActivity); }
        }

        /// <summary>
        /// Returns activity type for the create certificate activity.
        /// </summary>
        protected override Type CreateCertificateActivityType
        {
            get { return typeof(CertificateReport.CreateCertificate.CreateCertificateActivity); }
        }

        /// <summary>
        /// Returns section title for the create certificate activity.
        /// </summary>
        protected override string CreateCertificateSectionTitle
        {
            get { return AnaSevenText.CreateCertificateReportTitle; }
        }

        /// <summary>
        /// Returns activity type for the define next steps activity.
        /// </summary>
        protected override Type DefineNextStepsActivityType
        {
            get { return typeof(Activities.Certification.Report.CertificateReport.DefineNextSteps.DefineNextStepsActivity); }
        }

        /// <summary>
        /// Returns section title for the define next steps activity.
        /// </summary>
        protected override string DefineNextStepsSectionTitle
        {
            get { return AnaSevenText.DefineNextStepsTitle; }
        }

        /// <summary>
        /// Returns the worfklows type of report.
        /// </summary>
        protected override TypeOfReport TypeOfReport
        {
            get
            {
                return TypeOfReport.SevenDirect;
            }
        }
        #endregion

        #region private properties
        private SevenDirectCertificateReportActivity _certificateActivity
        {
            get { return (SevenDirectCertificateReportActivity)_certificateReportActivity; }
        }

        private bool _hasServiceDateActivity
        {
            get { return _certificateActivity.HasServiceDateActivity; }
        }
        #endregion

        #region public Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="activityFactory">The activity factory.</param>
        /// <param name="asFoundTestWorkflow">The as found test workflow .</param>
        /// <param name="asLeftTestWorkflow">The as left test workflow.</param>
        /// <param name="customerReportFileHandler">Accesses the customer report file.</param>
        /// <param name="core">Core object as testing stub.</param>
        /// <param name="dsmService">The device service manager service. Needed to create Certificate.</param>
        /// <param name="armService">The ARM service manager service. Needed to create Certificate.</param>
        /// <param name="deviceCommunication">Testing stub.</param>
        /// <param name="testChapterFactory">Testing stub.</param>
        public SevenDirectCertificateReportExecutable(
            IRecordService recordService,
            IActivityFactory activityFactory,
            ISevenDirectCertificateAsFoundTestWorkflow asFoundTestWorkflow,
            ISevenDirectCertificateAsLeftTestWorkflow asLeftTestWorkflow,
            ICustomerReportFileHandler customerReportFileHandler,
            ICore core,
            IDsmService dsmService,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            ISevenDirectCertificateTestChapterFactory testChapterFactory)
            : base(recordService, activityFactory, asFoundTestWorkflow, asLeftTestWorkflow, customerReportFileHandler)
        {
            if (core == null)
                throw new ArgumentNullException("core");
            if (dsmService == null)
                throw new ArgumentNullException("dsmService");
            if (armService == null)
                throw new ArgumentNullException("armService");
            if (customerReportFileHandler == null)
                throw new ArgumentNullException("customerReportFileHandler");

            _certificateReportActivity = new SevenDirectCertificateReportActivity(this, core, dsmService, armService, deviceCommunication);
            _certificateReportActivity.PropertyChanged += Activity_PropertyChanged;
            _testChapterFactory = testChapterFactory;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Catch 'Completed' event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void _defineNextStepsWorkflow_Completed(object sender, EventArgs e)
        {
            base._defineNextStepsWorkflow_Completed(sender, e);

            if (!_hasServiceDateActivity || !Chapters.Contains(CreateCertificateWorkflow.Chapter) ||
                DefineNextStepsWorkflow.Result != ExecutorResult.Passed)
            {
                return;
            }

            var subWorkflow = GetWorkflowControl(CustomerReportFileHandler.GetActCustomerReport());
            Logger.Debug(string.Format("DefineNextStepsWorkflow_Completed: TypeOfControl = {0}", subWorkflow.ToString()));

            if (subWorkflow != TypeOfWorkflowControl.ServiceDateWorkflow)
            {
                return;
            }

            Chapters.Remove(CreateCertificateWorkflow.Chapter);
            UpcomingChapters.Add(CreateCertificateWorkflow.Chapter.Name);

            Chapters.Add(_serviceDateWorkflow.Chapter);
            UpcomingChapters.Remove(_serviceDateWorkflow.Chapter.Name);
            UpdateIsNext();
        }

        /// <summary>
        /// Catch 'Completed' event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void _asLeftTestWorkflow_Completed(object sender, EventArgs e)
        {
            //add create cert workflow, if as left test workflow is completed and could be finished
            //remove create cert workflow, if as left test workflow is not completed and/or could not be finished
            var showWorkflow = _hasServiceDateActivity ? _serviceDateWorkflow : CreateCertificateWorkflow;

            if (Chapters.Contains(showWorkflow.Chapter) == false)
            {
                if (AsLeftTestWorkflow.CanFinish)
                {
                    Chapters.Add(showWorkflow.Chapter);
                    UpcomingChapters.Remove(showWorkflow.Chapter.Name);
                }
            }
            else
            {
                if (AsLeftTestWorkflow.CanFinish == false)
                {
                    Chapters.Remove(showWorkflow.Chapter);
                    UpcomingChapters.Insert(0, showWorkflow.Chapter.Name);
                }
            }
            UpdateIsNext();
        }

        /// <summary>
        /// Once the dashboard knows that the firmware keeps a next service date, the service date
        /// step is queued; it is shown in place of the certificate when the as-left test is done.
        /// </summary>
        private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SevenDirectCertificateReportActivity.HasServiceDateActivity) || !_hasServiceDateActivity || _serviceDateWorkflow != null)
            {
                return;
            }

            _serviceDateWorkflow = _testChapterFactory.CreateServiceDateChapter().Items[0];
            _serviceDateWorkflow.PropertyChanged += Workflow_PropertyChanged;
            _serviceDateWorkflow.Completed += ServiceDateWorkflow_Completed;
            UpcomingChapters.Add(_serviceDateWorkflow.Chapter.Name);
        }

        private void ServiceDateWorkflow_Completed(object sender, EventArgs e)
        {
            if (!Chapters.Contains(CreateCertificateWorkflow.Chapter) && _serviceDateWorkflow.Result == ExecutorResult.Passed)
            {
                //service date has been left. behave as if as left has been rechecked
                CloseChaptersForWorkflow(AsLeftTestWorkflow);
                ActiveSubWorkflows.Remove(AsLeftTestWorkflow);
                _serviceDateWorkflow.Chapter.IsOpen = false;

                //add certificate workflow
                Chapters.Add(CreateCertificateWorkflow.Chapter);
                UpcomingChapters.Remove(CreateCertificateWorkflow.Chapter.Name);
            }
            else if (Chapters.Contains(CreateCertificateWorkflow.Chapter) && _serviceDateWorkflow.Result != ExecutorResult.Passed)
            {
                //remove certificate workflow
                Chapters.Remove(CreateCertificateWorkflow.Chapter);
                UpcomingChapters.Add(CreateCertificateWorkflow.Chapter.Name);
            }
            UpdateIsNext();
        }

        /// <summary>
        /// Returns (test, resultFile) entries for each test available in a given customer report.
        /// </summary>
        protected override Dictionary<object, ExecutorResult> GetAsFoundResults(ICustomerReport customerReport)
        {
            return new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport(customerReport, string.Empty).GetAsFoundResults();
        }

        /// <summary>
        /// Returns workflow control value for a given customer report.
        /// </summary>
        protected override TypeOfWorkflowControl GetWorkflowControl(ICustomerReport customerReport)
        {
            var reportSensor = new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport(customerReport, string.Empty);
            return reportSensor.GetWorkflowControl();
        }

        /// <summary>
        /// Returns workflow control section for a given customer report.
        /// </summary>
        protected override ICustomerReportItem GetWorkflowControlDetails(ICustomerReport customerReport)
        {
            var reportSensor = new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport(customerReport, string.Empty);
            return reportSensor.GetWorkflowControlDetails();
        }

        /// <summary>
        /// Returns workflow control value for a given customer report.
        /// </summary>
        protected override TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            var reportSensor = new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport(customerReport, string.Empty);
            return reportSensor.GetLastWorkflowControl();
        }

        /// <summary>
        /// Returns workflow control section for a given customer report.
        /// </summary>
        protected override ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            var reportSensor = new Activities.CustomerReportXmlGenerators.CertificateReport.SevenDirectCertificateReport(customerReport, string.Empty);
            return reportSensor.GetLastWorkflowControlDetails();
        }
        #endregion

        #region private logger
        private static readonly ILogger Logger = new Logger();
        #endregion
    }
}
