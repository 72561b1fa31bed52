/*
 * Runs a device maintenance sequence as a chain of sub-workflows: preparation, as-found tests,
 * history export, visual checks, cleaning, functional tests, adjustment and repair, as-left tests,
 * service date and report creation. Each sub-workflow's Completed handler moves chapters between
 * the shown Chapters list and the private _inactiveChapters list, adds or removes the sub-workflow
 * in ActiveSubWorkflows, and sets WorkflowState. Continue-or-suspend steps sit between most
 * stages: an Ok result starts the next stage, a later non-Ok result rolls it back, and a pause or
 * checksum error recorded in the customer report ends the run early. After each transition
 * UpcomingChapters is rebuilt from _inactiveChapters and the IsNext flags are recomputed.
 * InitializeOtherChapters must run before any handler fires, because it creates the
 * continue-or-suspend and service date workflows that every handler reads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.DataManager;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.CreateCertificate;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.OsmanthusMaintenanceReport
{
    /// <summary>
    /// Keeps two chapter lists in step: the base class's Chapters holds what is shown, and
    /// _inactiveChapters holds what is still to come, in order. Most moves take a chapter out of
    /// one list and put it into the other, so a chapter normally sits in only one of them.
    /// </summary>
    public class OsmanthusMaintenanceReportExecutable : AnaNewDevicesMaintenanceReportBaseExecutable
    {
        /// <summary>
        /// Ordered list of chapters not yet shown. Its order becomes the order of UpcomingChapters.
        /// Chapters taken back from Chapters are inserted at index 0, so they are the next to come
        /// again.
        /// </summary>
        private ObservableCollection<Chapter> _inactiveChapters;
        /// <summary>
        /// The continue-or-suspend and service date workflows below are created in
        /// InitializeOtherChapters and are null until then; every Completed handler dereferences
        /// them.
        /// </summary>
        private IWorkflowItem _continueOrSuspendAfterAsFoundTestsWorkflow;
        private IWorkflowItem _continueOrSuspendAfterHistoryExportWorkflow;
        private IWorkflowItem _continueOrSuspendAfterCleaningWorkflow;
        private IWorkflowItem _continueOrSuspendAfterFunctionalTestsWorkflow;
        private IWorkflowItem _continueOrSuspendAfterAdjustmentsWorkflow;
        private IWorkflowItem _serviceDateWorkflow;
        private readonly IOsmanthusMaintenanceAsFoundTestWorkflow _asFoundTestWorkflow;
        private readonly IOsmanthusMaintenanceHistoryExportWorkflow _historyExportWorkflow;
        private readonly IOsmanthusMaintenanceVisualChecksWorkflow _visualChecksWorkflow;
        private readonly IOsmanthusMaintenanceCleaningWorkflow _cleaningWorkflow;
        private readonly IOsmanthusMaintenanceFunctionalTestsWorkflow _functionalTestsWorkflow;
        private readonly IOsmanthusMaintenanceAdjustmentAndRepairWorkflow _adjustmentAndRepairWorkflow;
        private readonly IOsmanthusMaintenanceAsLeftTestWorkflow _asLeftTestWorkflow;
        private readonly IOsmanthusMaintenanceTestChapterFactory _testChapterFactory;
        private readonly IActivity _maintenanceReportActivity; //Muss als Field abgespeichert werden, da es bei einer WeakReference gelöscht wird
        private readonly IOsmanthusCertificateReportDataManager _certificateReportDataManager;
        /// <summary>
        /// Filled in InitializeCustomerReportFileHandler from a suspended report; stays null when a
        /// new report file is created instead.
        /// </summary>
        private List<Dictionary<object, ExecutorResult>> _suspendedResults;
        /// <summary>
        /// Set from the certificate data manager when the customer report file handler is
        /// initialised; both Has...CertificateResults properties return false while it is false.
        /// </summary>
        private bool _hasFinishedCertificateReport;
        /// <summary>
        /// Per-test results that go with stored certificate data. When present together with a
        /// finished certificate report, the matching test chapters are cleared and these results
        /// are written into the report instead of running the tests.
        /// </summary>
        private IReadOnlyDictionary<OsmanthusTest, ExecutorResult> _importedAsFoundResults;
        private IReadOnlyDictionary<OsmanthusTest, ExecutorResult> _importedAsLeftResults;
        /// <summary>
        /// Backing field for WorkflowState; write it through the property so that changes are
        /// logged and announced.
        /// </summary>
        private OsmanthusMaintenanceWorkflowState _workflowState;
        /// <summary>
        /// One logger shared by every instance of this executable.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        public override string Name => OsmanthusText.MaintenanceTitle;
        protected override IActivity MaintenanceReportActivity => _maintenanceReportActivity;
        protected override System.Type PreparationActivityType => typeof(PreparationActivity);
        protected override System.Type CreateMaintenanceReportActivityType => typeof(CreateMaintenanceReportActivity);
        protected override TypeOfReport TypeOfReport { get; } = TypeOfReport.Maintenance;

        /// <summary>
        /// False when there is no finished certificate report, or when the imported as-found
        /// results are null or empty; Any() is only reached after the null check.
        /// </summary>
        public bool HasAsFoundCertificateResults
            => _hasFinishedCertificateReport && _importedAsFoundResults != null && _importedAsFoundResults.Any();

        public bool HasAsLeftCertificateResults
            => _hasFinishedCertificateReport && _importedAsLeftResults != null && _importedAsLeftResults.Any();

        /// <summary>
        /// Current stage of the sequence, set by the constructor and by the Completed handlers as
        /// chapters are shown or rolled back.
        /// </summary>
        public OsmanthusMaintenanceWorkflowState WorkflowState
        {
            get { return _workflowState; }
            private set
            {
                // Equal values are ignored, so setting AsFoundTest twice in a row logs and raises
                // PropertyChanged only once.
                if (value == _workflowState)
                {
                    return;
                }

                _workflowState = value;
                Logger.Debug($"WorkflowState changed to {_workflowState}");
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stores the sub-workflows and the chapter factory, throws ArgumentNullException for the
        /// checked arguments, and builds the maintenance report activity with a reference to this
        /// executable and the device services.
        /// </summary>
        public OsmanthusMaintenanceReportExecutable(IOsmanthusMaintenanceAsFoundTestWorkflow asFoundTestWorkflow,
            IOsmanthusMaintenanceHistoryExportWorkflow historyExportWorkflow,
            IOsmanthusMaintenanceVisualChecksWorkflow visualChecksWorkflow,
            IOsmanthusMaintenanceCleaningWorkflow cleaningWorkflow,
            IOsmanthusMaintenanceFunctionalTestsWorkflow functionalTestsWorkflow,
            IOsmanthusMaintenanceAdjustmentAndRepairWorkflow adjustmentAndRepairWorkflow,
            IOsmanthusMaintenanceAsLeftTestWorkflow asLeftTestWorkflow,
            IOsmanthusMaintenanceTestChapterFactory testChapterFactory,
            ICore core,
            IDsmService dsmService,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IOsmanthusCertificateReportDataManager certificateReportDataManager,
            IActivityFactory activityFactory,
            ICustomerReportFileHandler customerReportFileHandler,
            IRecordService recordService)
            : base(activityFactory, customerReportFileHandler, recordService)
        {
            if (asFoundTestWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(asFoundTestWorkflow));
            }

            if (historyExportWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(historyExportWorkflow));
            }

            if (visualChecksWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(visualChecksWorkflow));
            }

            if (cleaningWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(cleaningWorkflow));
            }

            if (functionalTestsWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(functionalTestsWorkflow));
            }

            if (adjustmentAndRepairWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(adjustmentAndRepairWorkflow));
            }

            if (adjustmentAndRepairWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(adjustmentAndRepairWorkflow));
            }

            if (asLeftTestWorkflow == null)
            {
                throw new System.ArgumentNullException(nameof(asLeftTestWorkflow));
            }

            if (testChapterFactory == null)
            {
                throw new System.ArgumentNullException(nameof(testChapterFactory));
            }

            if (core == null)
            {
                throw new System.ArgumentNullException(nameof(core));
            }

            if (dsmService == null)
            {
                throw new System.ArgumentNullException(nameof(dsmService));
            }

            if (activityFactory == null)
            {
                throw new System.ArgumentNullException(nameof(activityFactory));
            }

            if (certificateReportDataManager == null)
            {
                throw new System.ArgumentNullException(nameof(certificateReportDataManager));
            }

            // Starts empty; InitializeOtherChapters fills it with the as-found chapters and the
            // service date chapter.
            _inactiveChapters = new ObservableCollection<Chapter>();
            _asFoundTestWorkflow = asFoundTestWorkflow;
            _historyExportWorkflow = historyExportWorkflow;
            _visualChecksWorkflow = visualChecksWorkflow;
            _cleaningWorkflow = cleaningWorkflow;
            _functionalTestsWorkflow = functionalTestsWorkflow;
            _adjustmentAndRepairWorkflow = adjustmentAndRepairWorkflow;
            _certificateReportDataManager = certificateReportDataManager;
            _asLeftTestWorkflow = asLeftTestWorkflow;

            _testChapterFactory = testChapterFactory;
            // The activity is given this executable, so it can read state such as WorkflowState
            // from it.
            _maintenanceReportActivity = new OsmanthusMaintenanceReportActivity(this, core, dsmService, armService, deviceCommunication);

            // Set through the property, so a change is logged and announced like every later
            // transition.
            WorkflowState = OsmanthusMaintenanceWorkflowState.Initialize;
        }

        /// <summary>
        /// Reads the certificate status before anything else. The flag set here is what
        /// HasAsFoundCertificateResults and HasAsLeftCertificateResults read, so it has to be set
        /// before InitializeOtherChapters checks them.
        /// </summary>
        protected override void InitializeCustomerReportFileHandler()
        {
            _hasFinishedCertificateReport = _certificateReportDataManager.ValidCertificateReportExists();

            CustomerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport);
            // A new report file is created only when no suspended report exists; otherwise the
            // current report is kept and its suspended results are read from it.
            if (!CustomerReportFileHandler.WasSuspended())
            {
                CustomerReportFileHandler.CreateFile(TypeOfReport);
            }
            else
            {
                _suspendedResults = GetSuspendedResults(CustomerReportFileHandler.GetActCustomerReport());
            }
        }

        /// <summary>
        /// Builds the chapters of every sub-workflow once, subscribes each Completed handler, and
        /// creates the continue-or-suspend and service date workflows. Only the as-found chapters
        /// and the service date chapter go into _inactiveChapters here; the other chapters enter
        /// Chapters directly from the handlers.
        /// </summary>
        protected override async Task InitializeOtherChapters()
        {
            var asFoundTestChapter = _testChapterFactory.CreateAsFoundChapter(this);
            var asLeftTestChapter = _testChapterFactory.CreateAsLeftChapter(this);

            // These factory chapters are the first inactive entries, so they head the upcoming
            // list until the preparation step completes.
            foreach (var chapter in asFoundTestChapter)
            {
                _inactiveChapters.Add(chapter);
            }


            await _asFoundTestWorkflow.InitializeChaptersAsync(this);
            // With stored as-found certificate results the workflow's chapters are cleared, so no
            // as-found test chapters are shown; PreparationActivity_Completed then writes the
            // stored tables into the report.
            if (HasAsFoundCertificateResults)
            {
                _asFoundTestWorkflow.Chapters.Clear();
            }

            _asFoundTestWorkflow.Completed += AsFoundTestWorkflow_Completed;

            // The history export chapter is opened before its workflow initialises its chapters.
            _historyExportWorkflow.Chapter.IsOpen = true;
            await _historyExportWorkflow.InitializeChaptersAsync();
            _historyExportWorkflow.Completed += HistoryExportWorkflow_Completed;

            await _visualChecksWorkflow.InitializeChaptersAsync();
            _visualChecksWorkflow.Completed += VisualChecksWorkflow_Completed;

            await _cleaningWorkflow.InitializeChaptersAsync();
            _cleaningWorkflow.Completed += CleaningWorkflow_Completed;

            await _functionalTestsWorkflow.InitializeChaptersAsync(false);
            _functionalTestsWorkflow.Completed += FunctionalTestsWorkflow_Completed;

            await _adjustmentAndRepairWorkflow.InitializeChaptersAsync();
            await _asLeftTestWorkflow.InitializeChaptersAsync(this);
            // Same rule as for as-found: stored as-left certificate results clear the as-left
            // chapters before any handler can show them.
            if (HasAsLeftCertificateResults)
            {
                _asLeftTestWorkflow.Chapters.Clear();
            }

            _asLeftTestWorkflow.Completed += AsLeftTestWorkflow_Completed;
            // The as-left workflow's own continue-or-suspend workflow has to exist before its
            // Completed event can be subscribed on the next line.
            _asLeftTestWorkflow.InitializeContinueOrSuspendWorkflow();
            _asLeftTestWorkflow.ContinueOrSuspendWorkflow.Completed += AsLeftContinueOrSuspendWorkflow_Completed;

            // The as-found workflow's own continue-or-suspend item is deleted; the separate
            // continue-or-suspend workflow created below takes its place after the as-found tests.
            ContinueOrSuspendItem.DeleteItem(_asFoundTestWorkflow.ContinueOrSuspendWorkflow);

            // Each continue-or-suspend workflow is built with the state it stands for. Their
            // chapters are not put into _inactiveChapters here; the handlers add them straight to
            // Chapters.
            _continueOrSuspendAfterAsFoundTestsWorkflow = _testChapterFactory.CreateContinueOrSuspendAfterTestsWorkflow(
                OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterAsFoundTests);
            _continueOrSuspendAfterAsFoundTestsWorkflow.Completed += ContinueOrSuspendAfterAsFoundTestsWorkflow_Completed;

            _continueOrSuspendAfterHistoryExportWorkflow = _testChapterFactory.CreateContinueOrSuspendAfterTestsWorkflow(OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterHistoryExport);
            _continueOrSuspendAfterHistoryExportWorkflow.Completed += ContinueOrSuspendAfterHistoryExportWorkflow_Completed;

            _continueOrSuspendAfterCleaningWorkflow = _testChapterFactory.CreateContinueOrSuspendAfterTestsWorkflow(OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterCleaning);
            _continueOrSuspendAfterCleaningWorkflow.Completed += ContinueOrSuspendAfterCleaningWorkflow_Completed;

            _continueOrSuspendAfterFunctionalTestsWorkflow = _testChapterFactory.CreateContinueOrSuspendAfterTestsWorkflow(OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterFunctionalTests);
            _continueOrSuspendAfterFunctionalTestsWorkflow.Completed += ContinueOrSuspendAfterFunctionalTestsWorkflow_Completed;

            _continueOrSuspendAfterAdjustmentsWorkflow = _testChapterFactory.CreateContinueOrSuspendAfterTestsWorkflow(OsmanthusMaintenanceWorkflowState.AdjustmentsAndContinueOrSuspend);
            _continueOrSuspendAfterAdjustmentsWorkflow.Completed += ContinueOrSuspendAfterAdjustmentsWorkflow_Completed;

            // The service date chapter is added to _inactiveChapters below, so it appears as
            // upcoming from the start.
            _serviceDateWorkflow = _testChapterFactory.CreateServiceDateWorkflow();
            _serviceDateWorkflow.Completed += ServiceDateWorkflow_Completed;

            _inactiveChapters.Add(_serviceDateWorkflow.Chapter);
            // The create-report name is added to UpcomingChapters directly rather than through
            // _inactiveChapters; UpdateUpcomingChapters keeps it at the end only while it is
            // present.
            UpcomingChapters.Add(CreateMaintenanceReportWorkflow.Chapter.Name);

            // The handler is subscribed only after setup. This keeps the chapter setup above from
            // being copied into Chapters.
            ((INotifyCollectionChanged)_asLeftTestWorkflow.Chapters).CollectionChanged += AsLeftChapters_CollectionChanged;

            // The sequence starts not suspended; the pause branches in the handlers set this back
            // to true.
            IsSuspended = false;
        }

        /// <summary>
        /// Removes a workflow's current chapters from the inactive list; Remove does nothing for a
        /// chapter that is not there.
        /// </summary>
        private void RemoveWorkflowChaptersFromInactiveChapters(IWorkflow workflow)
        {
            foreach (var chapter in workflow.Chapters)
            {
                _inactiveChapters.Remove(chapter);
            }
        }

        /// <summary>
        /// Appends the workflow's chapters and, when the workflow exposes inactive chapters, those
        /// as well. There is no duplicate check, so calling it twice for the same workflow lists
        /// every chapter twice.
        /// </summary>
        private void AddWorkflowChaptersToInactiveChapters(IWorkflow workflow)
        {
            foreach (var chapter in workflow.Chapters)
            {
                _inactiveChapters.Add(chapter);
            }

            if (workflow is IWorkflowWithInactiveChapters inactiveChaptersWorkflow)
            {
                foreach (var chapter in inactiveChaptersWorkflow.InactiveChapters)
                {
                    _inactiveChapters.Add(chapter);
                }
            }
        }

        /// <summary>
        /// Appends each chapter to the end of Chapters and drops it from the inactive list, in the
        /// workflow's chapter order.
        /// </summary>
        private void AddWorkflowChaptersToActiveChapters(IWorkflow workflow)
        {
            foreach (var chapter in workflow.Chapters)
            {
                Chapters.Add(chapter);
                _inactiveChapters.Remove(chapter);
            }
        }

        /// <summary>
        /// Reverses AddWorkflowChaptersToActiveChapters. Because index counts up from 0, the
        /// chapters return to the front of the inactive list in their original order: chapters A
        /// and B with inactive list [X] give [A, B, X].
        /// </summary>
        private void RemoveWorkflowChaptersFromActiveChapters(IWorkflow workflow)
        {
            int index = 0;
            foreach (var chapter in workflow.Chapters)
            {
                Chapters.Remove(chapter);
                _inactiveChapters.Insert(index++, chapter);
            }
        }

        /// <summary>
        /// Rebuilds UpcomingChapters from the inactive list and adds the create-report name at the
        /// end only if it was already there. Example: inactive list [service date] with the
        /// create-report name present gives [service date, create report]; once
        /// ServiceDateWorkflow_Completed removes the name, it stays out.
        /// </summary>
        private void UpdateUpcomingChapters()
        {
            bool isCreateReportInUpcomingchapter = UpcomingChapters.Contains(this.CreateMaintenanceReportWorkflow?.Chapter.Name);
            UpcomingChapters.Clear();
            foreach (var chapter in _inactiveChapters)
            {
                UpcomingChapters.Add(chapter.Name);
            }

            if (isCreateReportInUpcomingchapter)
            {
                UpcomingChapters.Add(this.CreateMaintenanceReportWorkflow?.Chapter.Name);
            }
        }

        /// <summary>
        /// Only an Ok preparation result moves on. The last shown chapter is closed and the
        /// as-found workflow becomes active. With stored certificate results, the as-found
        /// completion handler is called at once so that its continue-or-suspend chapter can appear
        /// without running tests, the workflow is taken out of the active list, and the stored
        /// tables are written to the report.
        /// </summary>
        protected override void PreparationActivity_Completed(object sender, System.EventArgs e)
        {
            if (PreparationWorkflow.Result == ExecutorResult.Ok)
            {
                // Last() throws InvalidOperationException when Chapters is empty, so at least one
                // chapter must be shown before preparation completes.
                Chapters.Last().IsOpen = false;
                ActiveSubWorkflows.Add(_asFoundTestWorkflow);
                AddWorkflowChaptersToActiveChapters(_asFoundTestWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.AsFoundTest;
                if (this.HasAsFoundCertificateResults)
                {
                    AsFoundTestWorkflow_Completed(sender, e);
                    ActiveSubWorkflows.Remove(_asFoundTestWorkflow);

                    AddTablesFromFinishedResult(_certificateReportDataManager.TestResults[CertificateWorkflowSection.AsFound], _importedAsFoundResults);
                }

                UpdateUpcomingChapters();
                UpdateIsNext();
            }
        }

        /// <summary>
        /// Shows the continue-or-suspend chapter once the as-found workflow can finish, and takes
        /// it back when it can no longer finish. The paired conditions make repeated calls
        /// harmless: a second call with CanFinish still true finds the chapter already shown and
        /// changes nothing.
        /// </summary>
        private void AsFoundTestWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_continueOrSuspendAfterAsFoundTestsWorkflow.Chapter) && _asFoundTestWorkflow.CanFinish)
            {

                Chapters.Add(_continueOrSuspendAfterAsFoundTestsWorkflow.Chapter);
                _inactiveChapters.Remove(_continueOrSuspendAfterAsFoundTestsWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterAsFoundTests;

            }
            else if (Chapters.Contains(_continueOrSuspendAfterAsFoundTestsWorkflow.Chapter) && !_asFoundTestWorkflow.CanFinish)
            {
                Chapters.Remove(_continueOrSuspendAfterAsFoundTestsWorkflow.Chapter);
                // Index 0 makes the withdrawn chapter the next upcoming one again.
                _inactiveChapters.Insert(0, _continueOrSuspendAfterAsFoundTestsWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.AsFoundTest;
            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// A Suspend result on this step, with Suspend as the last workflow control in the report
        /// and a first child item "Error" titled "ChecksumError", ends the run: the as-found
        /// chapters are closed, HasChecksumError and CanFinish are set, and the method returns
        /// without refreshing the upcoming list or IsNext.
        /// </summary>
        private void ContinueOrSuspendAfterAsFoundTestsWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (_continueOrSuspendAfterAsFoundTestsWorkflow.Chapter.Result == ExecutorResult.Suspend && (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) == TypeOfWorkflowControl.Suspend))
            {
                ICustomerReportItem controlDetails = GetLastWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                // The child count check comes first, so getChild(0) is only called when a child
                // exists.
                if ((controlDetails.getNoOfChildren() > 0) && (controlDetails.getChild(0).getItemId() == "Error") && (controlDetails.getChild(0).getTitle() == "ChecksumError"))
                {
                    CloseChaptersForWorkflow(_asFoundTestWorkflow);
                    ActiveSubWorkflows.Remove(_asFoundTestWorkflow);

                    _continueOrSuspendAfterAsFoundTestsWorkflow.Chapter.IsOpen = false;

                    HasChecksumError = true;
                    CanFinish = true;
                    return;
                }
            }

            // Ok with history export not yet shown advances the sequence. First() throws if the
            // history export workflow has no chapters, so that workflow must have at least one
            // after initialisation.
            if (!Chapters.Contains(_historyExportWorkflow.Chapters.First()) && _continueOrSuspendAfterAsFoundTestsWorkflow.Result == ExecutorResult.Ok)
            {
                CloseChaptersForWorkflow(_asFoundTestWorkflow);
                ActiveSubWorkflows.Remove(_asFoundTestWorkflow);
                _continueOrSuspendAfterAsFoundTestsWorkflow.Chapter.IsOpen = false;

                // A pause recorded as the last workflow control stops here. The as-found stage is
                // already closed, history export is not started, the run is marked suspended and
                // finishable, and UpdateUpcomingChapters is skipped on this path.
                if (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) == TypeOfWorkflowControl.Pause)
                {
                    IsSuspended = true;
                    CanFinish = true;
                    UpdateIsNext();
                    return;
                }

                ActiveSubWorkflows.Add(_historyExportWorkflow);
                AddWorkflowChaptersToActiveChapters(_historyExportWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.HistoryExport;
            }
            else if (Chapters.Contains(_historyExportWorkflow.Chapters.First()) && _continueOrSuspendAfterAsFoundTestsWorkflow.Result != ExecutorResult.Ok)
            {
                // A non-Ok result after history export was already shown takes it out again and
                // returns its chapters to the front of the inactive list.
                ActiveSubWorkflows.Remove(_historyExportWorkflow);
                RemoveWorkflowChaptersFromActiveChapters(_historyExportWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterAsFoundTests;
            }
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Same show-or-withdraw rule as for the as-found tests, applied to the continue-or-suspend
        /// chapter after history export.
        /// </summary>
        private void HistoryExportWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_continueOrSuspendAfterHistoryExportWorkflow.Chapter)
                && _historyExportWorkflow.CanFinish)
            {
                Chapters.Add(_continueOrSuspendAfterHistoryExportWorkflow.Chapter);
                _inactiveChapters.Remove(_continueOrSuspendAfterHistoryExportWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterHistoryExport;
            }
            else if (Chapters.Contains(_continueOrSuspendAfterHistoryExportWorkflow.Chapter) &&
                     !_historyExportWorkflow.CanFinish)
            {
                Chapters.Remove(_continueOrSuspendAfterHistoryExportWorkflow.Chapter);
                _inactiveChapters.Insert(0, _continueOrSuspendAfterHistoryExportWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.HistoryExport;
            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Ok advances from history export to the visual checks, with the same pause check; a later
        /// non-Ok result rolls the visual checks back.
        /// </summary>
        private void ContinueOrSuspendAfterHistoryExportWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_visualChecksWorkflow.Chapters.First())
                && _continueOrSuspendAfterHistoryExportWorkflow.Result == ExecutorResult.Ok)
            {
                CloseChaptersForWorkflow(_historyExportWorkflow);
                ActiveSubWorkflows.Remove(_historyExportWorkflow);
                _continueOrSuspendAfterHistoryExportWorkflow.Chapter.IsOpen = false;

                if (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) ==
                    TypeOfWorkflowControl.Pause)
                {
                    IsSuspended = true;
                    CanFinish = true;
                    UpdateIsNext();
                    return;
                }

                ActiveSubWorkflows.Add(_visualChecksWorkflow);
                AddWorkflowChaptersToActiveChapters(_visualChecksWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.VisualChecks;
            }
            else if (Chapters.Contains(_visualChecksWorkflow.Chapters.First())
                     && _continueOrSuspendAfterHistoryExportWorkflow.Result != ExecutorResult.Ok)
            {
                ActiveSubWorkflows.Remove(_visualChecksWorkflow);
                RemoveWorkflowChaptersFromActiveChapters(_visualChecksWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterHistoryExport;
            }
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Visual checks have no continue-or-suspend step. Cleaning starts as soon as the visual
        /// checks can finish, and the visual checks workflow stays active until cleaning completes.
        /// </summary>
        private void VisualChecksWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_cleaningWorkflow.Chapters.First()) && _visualChecksWorkflow.CanFinish)
            {
                ActiveSubWorkflows.Add(_cleaningWorkflow);
                AddWorkflowChaptersToActiveChapters(_cleaningWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.Cleaning;
            }
            else if (Chapters.Contains(_cleaningWorkflow.Chapters.First()) && !_visualChecksWorkflow.CanFinish)
            {
                ActiveSubWorkflows.Remove(_cleaningWorkflow);
                RemoveWorkflowChaptersFromActiveChapters(_cleaningWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.VisualChecks;
            }
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Only now, once cleaning can finish, are the visual checks chapters closed and their
        /// workflow removed from the active list. A later rollback removes just the
        /// continue-or-suspend chapter and does not reopen the visual checks.
        /// </summary>
        private void CleaningWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_continueOrSuspendAfterCleaningWorkflow.Chapter) && _cleaningWorkflow.CanFinish)
            {
                CloseChaptersForWorkflow(_visualChecksWorkflow);
                ActiveSubWorkflows.Remove(_visualChecksWorkflow);
                Chapters.Add(_continueOrSuspendAfterCleaningWorkflow.Chapter);
                _inactiveChapters.Remove(_continueOrSuspendAfterCleaningWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterCleaning;
            }
            else if (Chapters.Contains(_continueOrSuspendAfterCleaningWorkflow.Chapter) && !_cleaningWorkflow.CanFinish)
            {
                Chapters.Remove(_continueOrSuspendAfterCleaningWorkflow.Chapter);
                _inactiveChapters.Insert(0, _continueOrSuspendAfterCleaningWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.Cleaning;
            }
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Ok advances from cleaning to the functional tests, with the same pause check and
        /// rollback as the earlier continue-or-suspend steps.
        /// </summary>
        private void ContinueOrSuspendAfterCleaningWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_functionalTestsWorkflow.Chapters.First()) &&
                _continueOrSuspendAfterCleaningWorkflow.Result == ExecutorResult.Ok)
            {
                CloseChaptersForWorkflow(_cleaningWorkflow);
                ActiveSubWorkflows.Remove(_cleaningWorkflow);
                _continueOrSuspendAfterCleaningWorkflow.Chapter.IsOpen = false;

                if (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) ==
                    TypeOfWorkflowControl.Pause)
                {
                    IsSuspended = true;
                    CanFinish = true;
                    UpdateIsNext();
                    return;
                }

                // The lamp replacement flag is read from the current report. When it is set, the
                // functional tests chapters are removed from the inactive list and the workflow
                // sets up its reset-lamp-usage chapter before its chapters are moved into Chapters
                // below, so that chapter is included in the move.
                if (IsLampReplaced())
                {
                    RemoveWorkflowChaptersFromInactiveChapters(_functionalTestsWorkflow);
                    _functionalTestsWorkflow.InitializeResetLampUsageChapter();
                }

                ActiveSubWorkflows.Add(_functionalTestsWorkflow);
                AddWorkflowChaptersToActiveChapters(_functionalTestsWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.FunctionalTests;
            }
            else if (Chapters.Contains(_functionalTestsWorkflow.Chapters.First()) &&
                     _continueOrSuspendAfterCleaningWorkflow.Result != ExecutorResult.Ok)
            {
                ActiveSubWorkflows.Remove(_functionalTestsWorkflow);
                RemoveWorkflowChaptersFromActiveChapters(_functionalTestsWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterCleaning;
            }
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Same show-or-withdraw rule, applied to the continue-or-suspend chapter after the
        /// functional tests.
        /// </summary>
        private void FunctionalTestsWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_continueOrSuspendAfterFunctionalTestsWorkflow.Chapter) &&
                _functionalTestsWorkflow.CanFinish)
            {
                Chapters.Add(_continueOrSuspendAfterFunctionalTestsWorkflow.Chapter);
                _inactiveChapters.Remove(_continueOrSuspendAfterFunctionalTestsWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterFunctionalTests;
            }
            else if (Chapters.Contains(_continueOrSuspendAfterFunctionalTestsWorkflow.Chapter) &&
                     !_functionalTestsWorkflow.CanFinish)
            {
                Chapters.Remove(_continueOrSuspendAfterFunctionalTestsWorkflow.Chapter);
                _inactiveChapters.Insert(0, _continueOrSuspendAfterFunctionalTestsWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.FunctionalTests;
            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Same checksum-error exit as after the as-found tests. On Ok, the adjustment and repair
        /// chapters and the continue-or-suspend chapter that follows them are shown together, under
        /// a single state.
        /// </summary>
        private void ContinueOrSuspendAfterFunctionalTestsWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (_continueOrSuspendAfterFunctionalTestsWorkflow.Chapter.Result == ExecutorResult.Suspend && (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) == TypeOfWorkflowControl.Suspend))
            {
                ICustomerReportItem controlDetails = GetLastWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                if ((controlDetails.getNoOfChildren() > 0) && (controlDetails.getChild(0).getItemId() == "Error") && (controlDetails.getChild(0).getTitle() == "ChecksumError"))
                {
                    CloseChaptersForWorkflow(_functionalTestsWorkflow);
                    ActiveSubWorkflows.Remove(_functionalTestsWorkflow);

                    _continueOrSuspendAfterFunctionalTestsWorkflow.Chapter.IsOpen = false;

                    HasChecksumError = true;
                    CanFinish = true;
                    return;
                }
            }

            if (!Chapters.Contains(_adjustmentAndRepairWorkflow.Chapters.First()) &&
                _continueOrSuspendAfterFunctionalTestsWorkflow.Result == ExecutorResult.Ok)
            {
                CloseChaptersForWorkflow(_functionalTestsWorkflow);
                ActiveSubWorkflows.Remove(_functionalTestsWorkflow);
                _continueOrSuspendAfterFunctionalTestsWorkflow.Chapter.IsOpen = false;

                if (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) ==
                    TypeOfWorkflowControl.Pause)
                {
                    IsSuspended = true;
                    CanFinish = true;
                    UpdateIsNext();
                    return;
                }

                ActiveSubWorkflows.Add(_adjustmentAndRepairWorkflow);
                AddWorkflowChaptersToActiveChapters(_adjustmentAndRepairWorkflow);

                // The continue-or-suspend chapter after adjustments is shown at once, not through
                // its own Completed handler, because adjustment and repair has no Completed
                // subscription.
                Chapters.Add(_continueOrSuspendAfterAdjustmentsWorkflow.Chapter);
                _inactiveChapters.Remove(_continueOrSuspendAfterAdjustmentsWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.AdjustmentsAndContinueOrSuspend;
            }
            else if (Chapters.Contains(_adjustmentAndRepairWorkflow.Chapters.First()) &&
                     _continueOrSuspendAfterFunctionalTestsWorkflow.Result != ExecutorResult.Ok)
            {
                // The rollback removes both the adjustment chapters and their continue-or-suspend
                // chapter, and puts the continue-or-suspend chapter back at the front of the
                // inactive list.
                Chapters.Remove(_continueOrSuspendAfterAdjustmentsWorkflow.Chapter);
                _inactiveChapters.Insert(0, _continueOrSuspendAfterAdjustmentsWorkflow.Chapter);
                ActiveSubWorkflows.Remove(_adjustmentAndRepairWorkflow);
                RemoveWorkflowChaptersFromActiveChapters(_adjustmentAndRepairWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ContinueOrSuspendAfterFunctionalTests;
            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }



        /// <summary>
        /// Closes adjustment and repair and starts the as-left tests, using the same checksum,
        /// pause and rollback rules as the other continue-or-suspend steps.
        /// </summary>
        private void ContinueOrSuspendAfterAdjustmentsWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (_continueOrSuspendAfterAdjustmentsWorkflow.Chapter.Result == ExecutorResult.Suspend && (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) == TypeOfWorkflowControl.Suspend))
            {
                ICustomerReportItem controlDetails = GetLastWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                if ((controlDetails.getNoOfChildren() > 0) && (controlDetails.getChild(0).getItemId() == "Error") && (controlDetails.getChild(0).getTitle() == "ChecksumError"))
                {
                    CloseChaptersForWorkflow(_adjustmentAndRepairWorkflow);
                    ActiveSubWorkflows.Remove(_adjustmentAndRepairWorkflow);

                    _continueOrSuspendAfterAdjustmentsWorkflow.Chapter.IsOpen = false;

                    HasChecksumError = true;
                    CanFinish = true;
                    return;
                }
            }

            if (!Chapters.Contains(_asLeftTestWorkflow.Chapters.First()) &&
                _continueOrSuspendAfterAdjustmentsWorkflow.Result == ExecutorResult.Ok)
            {
                CloseChaptersForWorkflow(_adjustmentAndRepairWorkflow);
                ActiveSubWorkflows.Remove(_adjustmentAndRepairWorkflow);
                _continueOrSuspendAfterAdjustmentsWorkflow.Chapter.IsOpen = false;

                // The as-left checkpoint section is written before the pause check, so it is in
                // the report file on both paths.
                Section asLeftSection = new Section(TypeOfControl.AsLeft.ToString(), TypeOfDataControl.CheckPoint.ToString());
                CustomerReportFileHandler.AddDataToFile(asLeftSection);

                if (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) ==
                    TypeOfWorkflowControl.Pause)
                {
                    IsSuspended = true;
                    CanFinish = true;
                    UpdateIsNext();
                    return;
                }

                ActiveSubWorkflows.Add(_asLeftTestWorkflow);

                AddWorkflowChaptersToActiveChapters(_asLeftTestWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.AsLeftTest;
                // With stored as-left certificate results, the as-left completion handler is
                // called at once to show the service date chapter, the workflow is dropped from
                // the active list when it has exactly one chapter, and the stored tables are
                // written to the report.
                if (HasAsLeftCertificateResults)
                {
                    AsLeftTestWorkflow_Completed(sender, e);
                    if (_asLeftTestWorkflow.Chapters.Count == 1)
                    {
                        ActiveSubWorkflows.Remove(_asLeftTestWorkflow);
                    }

                    AddTablesFromFinishedResult(_certificateReportDataManager.TestResults[CertificateWorkflowSection.AsLeft], _importedAsLeftResults);
                }
            }
            else if (Chapters.Contains(_asLeftTestWorkflow.Chapters.First()) &&
                     _continueOrSuspendAfterAdjustmentsWorkflow.Result != ExecutorResult.Ok)
            {
                ActiveSubWorkflows.Remove(_asLeftTestWorkflow);
                RemoveWorkflowChaptersFromActiveChapters(_asLeftTestWorkflow);
                WorkflowState = OsmanthusMaintenanceWorkflowState.AdjustmentsAndContinueOrSuspend;
            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Handles the continue-or-suspend step that belongs to the as-left workflow itself. It has
        /// the same checksum-error exit, but it closes the as-left chapters on Ok and resumes the
        /// as-left workflow instead of starting a new stage. Any other result only refreshes the
        /// upcoming list and IsNext.
        /// </summary>
        private void AsLeftContinueOrSuspendWorkflow_Completed(object sender, ContinueOrSuspendCompletedEventArgs e)
        {
            if (e.Result == ExecutorResult.Suspend && (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) == TypeOfWorkflowControl.Suspend))
            {
                ICustomerReportItem controlDetails = GetLastWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                if ((controlDetails.getNoOfChildren() > 0) && (controlDetails.getChild(0).getItemId() == "Error") && (controlDetails.getChild(0).getTitle() == "ChecksumError"))
                {
                    CloseChaptersForWorkflow(_asLeftTestWorkflow);
                    ActiveSubWorkflows.Remove(_asLeftTestWorkflow);

                    HasChecksumError = true;
                    CanFinish = true;
                    return;
                }
            }

            if (e.Result == ExecutorResult.Ok)
            {
                CloseChaptersForWorkflow(_asLeftTestWorkflow);
                var lastWorkflowControl = GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport());
                // The state is set before the pause check, so a paused run still reports
                // AsLeftTestStarted.
                WorkflowState = OsmanthusMaintenanceWorkflowState.AsLeftTestStarted;
                if (lastWorkflowControl == TypeOfWorkflowControl.Pause)
                {
                    IsSuspended = true;
                    CanFinish = true;
                    UpdateIsNext();
                    return;
                }

                // Resumes the as-left workflow after its own continue-or-suspend step.
                _asLeftTestWorkflow.ContinueWorkflow();
            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Shows the service date chapter once the as-left tests can finish. On rollback the state
        /// depends on whether the as-left workflow has started: NotStarted gives AsLeftTest, any
        /// other state gives AsLeftTestStarted.
        /// </summary>
        private void AsLeftTestWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(_serviceDateWorkflow.Chapter)
                && _asLeftTestWorkflow.CanFinish)
            {
                Chapters.Add(_serviceDateWorkflow.Chapter);
                _inactiveChapters.Remove(_serviceDateWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ServiceDate;
            }
            else if (Chapters.Contains(_serviceDateWorkflow.Chapter) && !_asLeftTestWorkflow.CanFinish)
            {
                Chapters.Remove(_serviceDateWorkflow.Chapter);
                _inactiveChapters.Insert(0, _serviceDateWorkflow.Chapter);
                if (_asLeftTestWorkflow.State == PRIRONOR.Calralio.Workflow.WorkflowState.NotStarted)
                {
                    WorkflowState = OsmanthusMaintenanceWorkflowState.AsLeftTest;
                }
                else
                {
                    WorkflowState = OsmanthusMaintenanceWorkflowState.AsLeftTestStarted;
                }
            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Ok on the service date closes the as-left tests and shows the create-report chapter. A
        /// later non-Ok result removes that chapter again and adds its name back to
        /// UpcomingChapters, where the rebuild below keeps it at the end.
        /// </summary>
        private void ServiceDateWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (!Chapters.Contains(CreateMaintenanceReportWorkflow.Chapter) &&
                _serviceDateWorkflow.Result == ExecutorResult.Ok)
            {
                CloseChaptersForWorkflow(_asLeftTestWorkflow);
                ActiveSubWorkflows.Remove(_asLeftTestWorkflow);
                _serviceDateWorkflow.Chapter.IsOpen = false;
                Chapters.Add(CreateMaintenanceReportWorkflow.Chapter);
                // The name has to be removed here, because UpdateUpcomingChapters keeps it only
                // while it is already in the list.
                UpcomingChapters.Remove(CreateMaintenanceReportWorkflow.Chapter.Name);
                _inactiveChapters.Remove(CreateMaintenanceReportWorkflow.Chapter);
                WorkflowState = OsmanthusMaintenanceWorkflowState.CreateReport;
            }
            else if (Chapters.Contains(CreateMaintenanceReportWorkflow.Chapter) &&
                     _serviceDateWorkflow.Result != ExecutorResult.Ok)
            {
                Chapters.Remove(CreateMaintenanceReportWorkflow.Chapter);
                UpcomingChapters.Add(CreateMaintenanceReportWorkflow.Chapter.Name);
                WorkflowState = OsmanthusMaintenanceWorkflowState.ServiceDate;
            }
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Ends the sequence. The same checksum-error exit applies; otherwise any result other than
        /// NotOk, Suspend included, closes the chapter, sets CanFinish and moves to Finished, while
        /// NotOk leaves everything as it is.
        /// </summary>
        protected override void CreateCertificateWorkflow_Completed(object sender, System.EventArgs e)
        {
            if (CreateMaintenanceReportWorkflow.Chapter.Result == ExecutorResult.Suspend && (GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) == TypeOfWorkflowControl.Suspend))
            {
                ICustomerReportItem controlDetails = GetLastWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                if ((controlDetails.getNoOfChildren() > 0) && (controlDetails.getChild(0).getItemId() == "Error") && (controlDetails.getChild(0).getTitle() == "ChecksumError"))
                {
                    CreateMaintenanceReportWorkflow.Chapter.IsOpen = false;

                    HasChecksumError = true;
                    CanFinish = true;
                    return;
                }
            }

            if (CreateMaintenanceReportWorkflow.Chapter.Result != ExecutorResult.NotOk)
            {
                CreateMaintenanceReportWorkflow.Chapter.IsOpen = false;
                CanFinish = true;
                WorkflowState = OsmanthusMaintenanceWorkflowState.Finished;
            }
        }

        /// <summary>
        /// Each call wraps the given report in a new OsmanthusMaintenanceReport helper and asks it
        /// for the last workflow control; nothing is cached, so the answer follows the current
        /// report contents.
        /// </summary>
        protected TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            var customerReportHelper = new CustomerReportXmlGenerators.OsmanthusMaintenanceReport(customerReport, null, string.Empty);
            return customerReportHelper.GetLastWorkflowControl();
        }

        /// <summary>
        /// Returns the item behind the last workflow control; callers check its child count before
        /// reading child 0.
        /// </summary>
        protected ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            var customerReportHelper = new CustomerReportXmlGenerators.OsmanthusMaintenanceReport(customerReport, null, string.Empty);
            return customerReportHelper.GetLastWorkflowControlDetails();
        }

        /// <summary>
        /// Reads the lamp replacement flag from the current customer report through a fresh helper.
        /// </summary>
        private bool IsLampReplaced()
        {
            var actCustomerReport = CustomerReportFileHandler.GetActCustomerReport();
            CustomerReportXmlGenerators.OsmanthusMaintenanceReport customerReportData = new CustomerReportXmlGenerators.OsmanthusMaintenanceReport(actCustomerReport, null, string.Empty);
            return customerReportData.IsLampReplaced();
        }

        /// <summary>
        /// For a chapter that belongs to an active sub-workflow, while that workflow cannot finish,
        /// every mandatory item that is not yet Ok, Suspend or ApiNotAvailable and can be started
        /// is marked next; once the workflow can finish, all of them are cleared. Every other
        /// chapter gets at most one next item, found by scanning from the end. Example: items [A
        /// mandatory, B optional, C mandatory], all startable, leave only C marked.
        /// </summary>
        protected override void UpdateIsNext()
        {
            foreach (var chapter in Chapters)
            {
                var isNextAlreadySet = false;
                if (ActiveSubWorkflows.Any(x => x.Chapters.Contains(chapter)))
                {
                    // When several active workflows own the chapter, the first one in
                    // ActiveSubWorkflows decides.
                    var workflow = ActiveSubWorkflows.First(x => x.Chapters.Contains(chapter));

                    foreach (var item in chapter.MandatoryItems)
                    {
                        if (!workflow.CanFinish && item.Result != ExecutorResult.Suspend && item.Result != ExecutorResult.Ok && item.Result != ExecutorResult.ApiNotAvailable && CanStartItem(item))
                        {
                            item.IsNext = true;
                        }
                        else
                        {
                            item.IsNext = false;
                        }
                    }
                }
                else
                {
                    // isNextAlreadySet is reset for each chapter, so each chapter outside the
                    // active workflows can still get its own next item.
                    for (int index = chapter.Items.Count - 1; index >= 0; index--)
                    {
                        if (!isNextAlreadySet && chapter.Items[index].IsMandatory && CanStartItem(chapter.Items[index]))
                        {
                            chapter.Items[index].IsNext = true;
                            isNextAlreadySet = true;
                        }
                        else
                        {
                            chapter.Items[index].IsNext = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the suspended results from the given report through a fresh helper.
        /// </summary>
        private List<Dictionary<object, ExecutorResult>> GetSuspendedResults(ICustomerReport customerReport)
        {
            var reportHelper = new CustomerReportXmlGenerators.OsmanthusMaintenanceReport(customerReport, null, string.Empty);
            return reportHelper.GetSuspendedResults();
        }


        /// <summary>
        /// This handler keeps Chapters in step with changes to the as-left workflow's chapters. A
        /// chapter removed from that list is also taken out of Chapters, and the as-left workflow's
        /// own inactive chapters are put back at the front in their order.
        /// </summary>
        private void AsLeftChapters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.Cast<Chapter>())
                {
                    Chapters.Remove(item);
                }

                // Reverse combined with Insert(0) keeps the original order: inactive chapters [P,
                // Q] with inactive list [S] give [P, Q, S]. Entries already in the list are
                // skipped. The cast throws InvalidCastException if the as-left workflow does not
                // implement IWorkflowWithInactiveChapters.
                foreach (var item in ((IWorkflowWithInactiveChapters)_asLeftTestWorkflow).InactiveChapters.Reverse())
                {
                    if (!_inactiveChapters.Contains(item))
                    {
                        _inactiveChapters.Insert(0, item);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.Cast<Chapter>())
                {
                    // Chapters added to the as-left workflow are also placed in Chapters, before the
                    // service date chapter when it is shown, otherwise at the end.
                    var indexOfServiceDate = Chapters.IndexOf(_serviceDateWorkflow.Chapter);
                    if (indexOfServiceDate > -1)
                    {
                        Chapters.Insert(indexOfServiceDate, item);
                    }
                    else
                    {
                        Chapters.Add(item);
                    }

                    // When a continue-or-suspend chapter appears, the last inactive chapter with
                    // that title is removed; Last throws InvalidOperationException if there is
                    // none.
                    if (item.Name == OsmanthusText.ContinueOrSuspendTitle)
                    {
                        _inactiveChapters.Remove(_inactiveChapters
                            .Last(x => x.Name == OsmanthusText.ContinueOrSuspendTitle));
                    }
                }

            }

            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Writes one section per finished test, named after the test, with the matching executor
        /// result as text and the stored table as its child. executorResults must hold every key of
        /// finishedResults, otherwise the indexer throws KeyNotFoundException.
        /// </summary>
        private void AddTablesFromFinishedResult(IReadOnlyDictionary<OsmanthusTest, ICustomerReportItem> finishedResults, IReadOnlyDictionary<OsmanthusTest, ExecutorResult> executorResults)
        {
            foreach (var test in finishedResults)
            {
                Section section = new Section(test.Key.ToString(), "", executorResults[test.Key].ToString());
                ICustomerReportItem tableData = test.Value;
                // addChild takes the item by ref, so it goes through the local variable rather
                // than test.Value directly.
                section.addChild(ref tableData);
                CustomerReportFileHandler.AddDataToFile(section);
            }
        }
    }
}
