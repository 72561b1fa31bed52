/*
 * Drives the whole maintenance run as a chain of chapters: preparation, the maintenance test
 * workflow, an optional service date step and report creation. Chapter names wait in
 * UpcomingChapters and move into Chapters as each step's completion handler fires. The handlers
 * also pull a chapter back out when an earlier step is redone and no longer passes. The executable
 * owns its dashboard activity and listens to it, so the service date chapter is created only once
 * the device turns out to support it. The report file is created with the maintenance type and is
 * read again later to detect a checksum failure.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.ParameterCheck;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InterfaceTest;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.CreateCertificate;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.CustomerReportXmlGenerators.CertificateReport;


namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.SevenDirectMaintenanceReport
{
    public class SevenDirectMaintenanceExecutable : AnaNewDevicesMaintenanceReportBaseExecutable
    {
        #region private fields
        /// <summary>
        /// The injected maintenance test workflow; its events are wired in InitializeOtherChapters.
        /// </summary>
        private readonly IWorkflow _maintenanceWorkflow;
        private readonly SevenDirectMaintenanceActivity _maintenanceReportActivity;
        private readonly ISevenDirectMaintenanceTestChapterFactory _testChapterFactory;
        /// <summary>
        /// Null until the activity reports service date support; it also keeps the chapter from
        /// being created twice.
        /// </summary>
        private IWorkflowItem _serviceDateWorkflow;
        #endregion
        #region public property overrides

        public override string Name
        {
            get
            {
                return AnaSevenText.PerformPmTitle;
            }
        }
        #endregion

        #region protected property overrides

        protected override IActivity MaintenanceReportActivity
        {
            get { return _maintenanceReportActivity; }
        }

        protected override Type PreparationActivityType
        {
            get { return typeof(PreparationActivity); }
        }

        protected override Type CreateMaintenanceReportActivityType
        {
            get { return typeof(CreateMaintenanceReportActivity); }
        }

        protected override TypeOfReport TypeOfReport
        {
            get { return TypeOfReport.Maintenance; }
        }
        #endregion

        #region private helper properties
        /// <summary>
        /// Read live from the activity, so it stays false until the activity's initialization has
        /// checked the software version.
        /// </summary>
        private bool _hasServiceDateActivity
        {
            get { return _maintenanceReportActivity.HasServiceDateActivity; }
        }
        #endregion
        #region constructor
        public SevenDirectMaintenanceExecutable(ISevenDirectMaintenanceWorkflow sevenDirectMaintenanceWorkflow, ICore core,
            IDsmService dsmService, IArmService armService,
            CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication,
            ISevenDirectMaintenanceTestChapterFactory testChapterFactory, IActivityFactory activityFactory,
            ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(activityFactory, customerReportFileHandler, recordService)
        {
            // preconditions
            if (sevenDirectMaintenanceWorkflow == null) throw new ArgumentNullException("sevenDirectMaintenanceWorkflow");

            if (activityFactory == null) throw new ArgumentNullException("activityFactory");

            if (core == null) throw new ArgumentNullException("core");

            if (dsmService == null) throw new ArgumentNullException("dsmService");
            if (activityFactory == null) throw new ArgumentNullException("activityFactory");
            if (testChapterFactory == null) throw new ArgumentNullException("testChapterFactory");

            _maintenanceWorkflow = sevenDirectMaintenanceWorkflow;

            // The activity receives this executable as its workflow. Its PropertyChanged is
            // subscribed here, so a change raised during the activity's later initialization is
            // caught.
            _maintenanceReportActivity = new SevenDirectMaintenanceActivity(this, core, dsmService, armService, deviceCommunication);
            _maintenanceReportActivity.PropertyChanged += Activity_PropertyChanged;
            _testChapterFactory = testChapterFactory;
        }
        #endregion

        protected override void InitializeCustomerReportFileHandler()
        {
            CustomerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport);
            // The report type is set before the file of that type is created.
            CustomerReportFileHandler.CreateFile(TypeOfReport);
        }
        protected override async Task InitializeOtherChapters()
        {
            // The workflow is awaited before its events are wired, so events raised during its
            // initialization are not handled here.
            await _maintenanceWorkflow.InitializeAsync();
            _maintenanceWorkflow.PropertyChanged += Workflow_PropertyChanged;
            _maintenanceWorkflow.Completed += MaintenanceWorkflow_Completed;
            // Queued in run order: maintenance tests, then report creation. The service date name
            // is appended separately once support is known.
            UpcomingChapters.Add(_maintenanceWorkflow.Name);
            UpcomingChapters.Add(CreateMaintenanceReportWorkflow.Chapter.Name);
        }

        /// <summary>
        /// Once the dashboard knows that the firmware keeps a next service date, the service date
        /// step is queued; it is shown in place of the report when the maintenance tests are done.
        /// </summary>
        private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to that property, only when it is true, and only once.
            if (e.PropertyName != nameof(SevenDirectMaintenanceActivity.HasServiceDateActivity) || !_hasServiceDateActivity || _serviceDateWorkflow != null)
            {
                return;
            }

            // Only the chapter's single item is kept; the chapter itself is reached later through
            // the item's Chapter.
            _serviceDateWorkflow = _testChapterFactory.CreateServiceDateChapter().Items[0];
            _serviceDateWorkflow.PropertyChanged += Workflow_PropertyChanged;
            _serviceDateWorkflow.Completed += ServiceDateWorkflow_Completed;
            UpcomingChapters.Add(_serviceDateWorkflow.Chapter.Name);
        }

        #region Overridden workflow event implementations
        protected override void PreparationActivity_Completed(object sender, EventArgs e)
        {
            // A preparation result other than Pass leaves the maintenance chapters queued.
            if (PreparationWorkflow.Result != ExecutorResult.Pass) return;
            // The most recently shown chapter is closed before the maintenance chapters are
            // appended after it.
            Chapters.Last().IsOpen = false;
            ActiveSubWorkflows.Add(_maintenanceWorkflow);
            UpcomingChapters.Remove(_maintenanceWorkflow.Name);
            foreach (var chapter in _maintenanceWorkflow.Chapters)
            {
                Chapters.Add(chapter);
            }
        }

        #endregion
        #region private event implementations
        private void MaintenanceWorkflow_Completed(object sender, EventArgs e)
        {
            // decide whether the maintenance report or the 'next service date' activit should be shown
            var item = _hasServiceDateActivity ? _serviceDateWorkflow : CreateMaintenanceReportWorkflow;            
            // Example: the tests finish with CanFinish true, so the next chapter is shown and
            // dropped from the queue. If a retest then leaves CanFinish false, the chapter is
            // removed again and put back at the front of the queue. A repeated event with no
            // change does nothing.
            if (!Chapters.Contains(item.Chapter) && _maintenanceWorkflow.CanFinish)
            {
                Chapters.Add(item.Chapter);
                UpcomingChapters.Remove(item.Chapter.Name);
            }
            else if (Chapters.Contains(item.Chapter) && !_maintenanceWorkflow.CanFinish)
            {
                Chapters.Remove(item.Chapter);
                UpcomingChapters.Insert(0, item.Chapter.Name);
            }
            this.UpdateIsNext();
        }
        private void ServiceDateWorkflow_Completed(object sender, EventArgs e)
        {
            // When the service date step passes, the maintenance chapters are closed, their
            // sub-workflow is dropped and the report chapter is shown. The Contains check stops a
            // second pass from adding the report chapter twice.
            if (!Chapters.Contains(CreateMaintenanceReportWorkflow.Chapter) && _serviceDateWorkflow.Result == ExecutorResult.Pass)
            {
                CloseChaptersForWorkflow(_maintenanceWorkflow);
                ActiveSubWorkflows.Remove(_maintenanceWorkflow);
                _serviceDateWorkflow.Chapter.IsOpen = false;
                Chapters.Add(CreateMaintenanceReportWorkflow.Chapter);
                UpcomingChapters.Remove(CreateMaintenanceReportWorkflow.Chapter.Name);
            }
            else if (Chapters.Contains(CreateMaintenanceReportWorkflow.Chapter) && _serviceDateWorkflow.Result != ExecutorResult.Pass)
            {
                // A later non-passing result retracts the report chapter; its name goes back at
                // the end of the queue, not the front.
                Chapters.Remove(CreateMaintenanceReportWorkflow.Chapter);
                UpcomingChapters.Add(CreateMaintenanceReportWorkflow.Chapter.Name);
            }
            this.UpdateIsNext();
        }
        protected override void CreateCertificateWorkflow_Completed(object sender, EventArgs e)
        {
            // check if a checksum error occurred. If so, show appropriate screen and enable finish button.
            if (CreateMaintenanceReportWorkflow.Chapter.Result == ExecutorResult.Fail && 
                GetWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) == TypeOfWorkflowControl.FinalWorkflow)
            {
                // Read from the current customer report.
                var workflowControlSection = GetWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                // Only a first child with item id Error and title ChecksumError counts; any other
                // failure falls through to the normal path below.
                if (workflowControlSection.getNoOfChildren() > 0 &&
                    workflowControlSection.getChild(0).getItemId() == "Error" &&
                    workflowControlSection.getChild(0).getTitle() == "ChecksumError")
                {
                    // With a service date step, the maintenance chapters were already closed when
                    // that step passed.
                    if (!_hasServiceDateActivity)
                    {
                        CloseChaptersForWorkflow(_maintenanceWorkflow);
                        ActiveSubWorkflows.Remove(_maintenanceWorkflow);
                    }
                    CreateMaintenanceReportWorkflow.Chapter.IsOpen = false;
                    HasChecksumError = true;
                    CanFinish = true;
                    return;
                }
            }
            // A result still at its default value means the report step has not finished, so
            // nothing is closed yet.
            if (CreateMaintenanceReportWorkflow.Chapter.Result == default(ExecutorResult)) return;
            if (!_hasServiceDateActivity)
            {
                CloseChaptersForWorkflow(_maintenanceWorkflow);
                ActiveSubWorkflows.Remove(_maintenanceWorkflow);
            }
            CreateMaintenanceReportWorkflow.Chapter.IsOpen = false;
            CanFinish = true;
        }
        #endregion
        #region private helper methods
        private TypeOfWorkflowControl GetWorkflowControl(CustomerReportFunctions.Interfaces.ICustomerReport customerReport)
        {
            // A fresh generator is built over the report on each call.
            var control = new CustomerReportXmlGenerators.CertificateReport.SevenDirectMaintenanceReport(customerReport, "");
            return control.GetWorkflowControl();
        }
        private CustomerReportFunctions.Interfaces.ICustomerReportItem GetWorkflowControlDetails(CustomerReportFunctions.Interfaces.ICustomerReport customerReport)
        {
            var control = new CustomerReportXmlGenerators.CertificateReport.SevenDirectMaintenanceReport(customerReport, "");
            return control.GetWorkflowControlDetails();
        }
        #endregion
    }
}
