/*
 * Drives a report activity made of several sub-workflows shown one after another. InitializeAsync
 * hooks the dashboard and every workflow, fills a private list of inactive chapters and activates
 * workflows only while no chapter is shown yet. When a workflow completes, the finished workflow
 * is closed and the next one activated. If the completing workflow cannot finish yet, a successor
 * that was started early is deactivated instead. Changes to a workflow's chapter collection move
 * chapters between the shown Chapters and the inactive list, whose names feed UpcomingChapters,
 * and UpdateIsNext marks which items may run next. An external error in the customer report, or a
 * device error on the dashboard, lets the report finish early.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using CustomerReportFunctions;
    using Workflow;
    using CustomerReportFunctions.Interfaces;
    using WorkflowBase.Report;
    using Activity;
    using Record;
    using WorkflowBase.Report.CertificateReport;
    using PRIRONOR.Calralio.Workflow;

    public abstract class AquariusReportBaseExecutable : ReportBaseExecutable
    {
        #region Class members

        /// <summary>
        /// Ordered sub-workflows; GetNextWorkflow on this collection decides which workflow follows
        /// a completed one.
        /// </summary>
        private readonly IAquariusBaseWorkflowCollection _workflowCollection;
        /// <summary>
        /// Chapters not currently shown; UpdateUpcomingChapters copies their names, in this order,
        /// into UpcomingChapters.
        /// </summary>
        private ObservableCollection<Chapter> _inactiveChapters;

        private bool _hasError;

        #endregion

        #region AquariusReportBaseExecutable members

        /// <summary>
        /// Must be non-null when InitializeAsync runs, which uses it as the DashBoard and throws
        /// otherwise.
        /// </summary>
        protected abstract IActivity WorkflowActivity { get; }

        /// <summary>
        /// Consulted on every workflow property change; only ExternalError sends
        /// Workflow_PropertyChanged down its error path.
        /// </summary>
        protected abstract TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport);
        protected abstract ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport);

        /// <summary>
        /// Set only from Workflow_PropertyChanged; the setter raises PropertyChanged only when the
        /// value actually changes.
        /// </summary>
        public bool HasError
        {
            get { return _hasError; }
            private set
            {
                if (value == _hasError)
                {
                    return;
                }

                _hasError = value;

                RaisePropertyChanged(nameof(HasError));
            }
        }
        /// <summary>
        /// Filled with the value of the first child of the last workflow-control entry when that
        /// child's id is "Error".
        /// </summary>
        public string ErrorText { get; private set; }

        #endregion

        public AquariusReportBaseExecutable(IAquariusBaseWorkflowCollection workflowCollection,
            ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(customerReportFileHandler, recordService)
        {
            _workflowCollection = workflowCollection;
            _inactiveChapters = new ObservableCollection<Chapter>();
        }

        /// <summary>
        /// Order matters. The file handler is set up before the workflow collection is initialized,
        /// and all workflows are hooked before UpcomingChapters and the base initialization run.
        /// </summary>
        public override async Task InitializeAsync()
        {
            if (WorkflowActivity == null)
            {
                throw new ArgumentNullException("WorkflowActivity");
            }

            DashBoard = WorkflowActivity;
            // The dashboard must also implement INotifyPropertyChanged, since the cast used for
            // the property-changed subscription throws otherwise.
            DashBoard.Completed += DashBoard_Completed;
            ((INotifyPropertyChanged)DashBoard).PropertyChanged += Dashboard_PropertyChanged;

            InitializeCustomerReportFileHandler();
            await InitializeWorkflowCollection();
            foreach (var workflow in _workflowCollection.List)
            {
                AddWorkflowChaptersToInactiveChapters(workflow);
                // Later changes to this workflow's chapter collection move entries between
                // Chapters and the inactive list through WorkflowChapters_CollectionChanged.
                workflow.Chapters.CollectionChanged += WorkflowChapters_CollectionChanged;
                // Workflows are activated here only while Chapters is still empty; once an
                // activation has brought chapters in, the remaining workflows stay inactive.
                if (Chapters.Count < 1)
                {
                    AddWorkflowChaptersToActiveChapters(workflow);
                    ActiveSubWorkflows.Add(workflow);

                }
                workflow.PropertyChanged += Workflow_PropertyChanged;
                workflow.Completed += Workflow_Completed;
            }

            UpdateUpcomingChapters();
            await base.InitializeAsync();
        }

        /// <summary>
        /// Virtual so derived classes can change how the workflow collection is prepared;
        /// InitializeAsync awaits it before reading the list.
        /// </summary>
        protected virtual async Task InitializeWorkflowCollection()
        {
            await _workflowCollection.InitializeAsync();
        }

        /// <summary>
        /// Handles a sub-workflow's Completed event; senders that are not IAquariusBaseWorkflow are
        /// ignored.
        /// </summary>
        protected virtual void Workflow_Completed(object sender, EventArgs e)
        {
            var workflow = sender as IAquariusBaseWorkflow;
            if (workflow == null)
            {
                return;
            }
            // Looked up before any state changes; null means the completed workflow is the last in
            // the collection.
            var nextWorkflow = _workflowCollection.GetNextWorkflow(workflow);

            // current workflow terminated successfully
            if (workflow.CanFinish)
            {
                CloseChaptersForWorkflow(workflow);
                ActiveSubWorkflows.Remove(workflow);
                workflow.SetToFinished();

                // all sub workflows are terminated
                if (nextWorkflow == null)
                {
                    // Only completion of the last workflow lets the whole report finish.
                    CanFinish = true;
                }
                // another workflow will be executed
                else
                {
                    // Skips activation if the first chapter of the next workflow is already shown,
                    // so its chapters are not added twice.
                    if (!Chapters.Contains(nextWorkflow.Chapters.FirstOrDefault()))
                    {
                        ActiveSubWorkflows.Add(nextWorkflow);
                        AddWorkflowChaptersToActiveChapters(nextWorkflow);
                    }
                }
            }
            // current workflow is not terminated
            else if (!workflow.CanFinish)
            {
                // a workflow after current workflow is already active
                if ((nextWorkflow != null)
                    && (Chapters.Contains(nextWorkflow.Chapters.FirstOrDefault())))
                {
                    // A successor whose first chapter is already shown is deactivated and dropped
                    // from ActiveSubWorkflows, so the unfinished workflow is continued before it.
                    nextWorkflow.SetToInactive();
                    ActiveSubWorkflows.Remove(nextWorkflow);
                    RemoveWorkflowChaptersFromActiveChapters(nextWorkflow);
                }
                // Keeps the workflow from being listed twice when it reports an unfinished
                // completion more than once.
                if (!ActiveSubWorkflows.Contains(workflow))
                {
                    ActiveSubWorkflows.Add(workflow);
                }
                workflow.SetToActive();
            }

            // Refreshed after every completion, whichever branch ran, because either branch may
            // have changed which chapters are shown.
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Reacts only to DeviceNotInDsm and HasNoUserRights; for those two properties the
        /// dashboard is cast to CertificateReportBaseActivity, which throws for any other type.
        /// </summary>
        private void Dashboard_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CertificateReportBaseActivity.DeviceNotInDsm)
                || e.PropertyName == nameof(CertificateReportBaseActivity.HasNoUserRights))
            {

                var dashBoard = (CertificateReportBaseActivity)DashBoard;
                ProcessDeviceError(dashBoard.DeviceNotInDsm || dashBoard.HasNoUserRights);
            }
        }

        /// <summary>
        /// False does nothing, so a cleared error does not bring chapters back. True lets the
        /// report finish and deactivates the first workflow in the collection.
        /// </summary>
        private void ProcessDeviceError(bool hasErrors)
        {
            if (hasErrors)
            {
                CanFinish = true;

                var workflow = _workflowCollection.List.FirstOrDefault();
                if (workflow != null)
                {
                    RemoveWorkflowChaptersFromActiveChapters(workflow);
                }

                UpdateUpcomingChapters();
            }
        }

        /// <summary>
        /// The report type is set first; a suspended report keeps its existing file, otherwise a
        /// new file is created for TypeOfReport.
        /// </summary>
        protected void InitializeCustomerReportFileHandler()
        {
            CustomerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport);
            if (!CustomerReportFileHandler.WasSuspended())
            {
                CustomerReportFileHandler.CreateFile(TypeOfReport);
            }
        }

        /// <summary>
        /// Appends the workflow's current chapters and then its inactive chapters to the private
        /// inactive list, without checking for duplicates.
        /// </summary>
        protected void AddWorkflowChaptersToInactiveChapters(IAquariusBaseWorkflow workflow)
        {
            foreach (var chapter in workflow.Chapters)
            {
                _inactiveChapters.Add(chapter);
            }

            foreach (var chapter in workflow.InactiveChapters)
            {
                _inactiveChapters.Add(chapter);
            }
        }

        /// <summary>
        /// Only calls SetToActive; Chapters is not touched here directly.
        /// </summary>
        protected void AddWorkflowChaptersToActiveChapters(IAquariusBaseWorkflow workflow)
        {
            workflow.SetToActive();
        }

        /// <summary>
        /// Only calls SetToInactive; Chapters is not touched here directly.
        /// </summary>
        protected void RemoveWorkflowChaptersFromActiveChapters(IAquariusBaseWorkflow workflow)
        {
            workflow.SetToInactive();
        }

        /// <summary>
        /// Keeps Chapters and the inactive list in step with a workflow's chapter collection.
        /// Removed chapters leave Chapters and go to the front of the inactive list, added ones
        /// join Chapters and leave the inactive list, and non-Chapter items are ignored.
        /// </summary>
        protected void WorkflowChapters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    var chapter = item as Chapter;
                    if (chapter != null)
                    {
                        Chapters.Remove(chapter);
                        // Inserting at index 0 puts the most recently removed chapter first among
                        // the upcoming names.
                        _inactiveChapters.Insert(0, chapter);
                    }
                }
            }
            // Old items are handled before new ones, so on a Replace event the old chapter is
            // hidden before the new one is shown.
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    var chapter = item as Chapter;
                    if (chapter != null)
                    {
                        Chapters.Add(chapter);
                        _inactiveChapters.Remove(chapter);
                    }
                }
            }
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        /// <summary>
        /// Rebuilds UpcomingChapters from scratch from the inactive list, so it must run after
        /// every change to that list.
        /// </summary>
        protected void UpdateUpcomingChapters()
        {
            UpcomingChapters.Clear();
            foreach (var chapter in _inactiveChapters)
            {
                UpcomingChapters.Add(chapter.Name);
            }
        }

        /// <summary>
        /// Recomputes IsNext for each shown chapter. In chapters owned by an active sub-workflow,
        /// each mandatory item is flagged if the workflow cannot finish yet, its result is not
        /// Error, Fail, Undefined or Cancelled, and CanStartItem accepts it; optional items keep
        /// their flag. Other chapters get at most one flag.
        /// </summary>
        protected override void UpdateIsNext()
        {
            foreach (var chapter in Chapters)
            {
                // Walking the items backwards with this flag marks the highest-index mandatory
                // item that can start; for example, startable mandatory items at 1 and 3 leave
                // only item 3 flagged.
                var successorAlreadySet = false;
                if (ActiveSubWorkflows.Any(x => (x).Chapters.Contains(chapter)))
                {
                    // If several active sub-workflows contain the chapter, the first one decides.
                    var subWorkflow = ActiveSubWorkflows.First(x => (x)
                        .Chapters.Contains(chapter));

                    foreach (var item in chapter.MandatoryItems)
                    {
                        if (!subWorkflow.CanFinish && item.Result != ExecutorResult.Error &&
                            item.Result != ExecutorResult.Fail
                            && item.Result != ExecutorResult.Undefined && item.Result != ExecutorResult.Cancelled &&
                            CanStartItem(item))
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
                    for (var i = chapter.Items.Count - 1; i >= 0; i--)
                    {
                        if (!successorAlreadySet && chapter.Items[i].IsMandatory
                            && CanStartItem(chapter.Items[i]))
                        {
                            chapter.Items[i].IsNext = true;
                            successorAlreadySet = true;
                        }
                        else
                        {
                            chapter.Items[i].IsNext = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the latest workflow-control entry of the current customer report is ExternalError
        /// and its first child has id "Error", the workflow's chapters are closed, the error is
        /// published, the report may finish and the base handler is skipped. In every other case
        /// the event goes to the base handler.
        /// </summary>
        protected override void Workflow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var workflow = sender as IAquariusBaseWorkflow;
            var actCustomerReport = CustomerReportFileHandler.GetActCustomerReport();
            if (workflow != null && actCustomerReport != null && GetLastWorkflowControl(actCustomerReport) == TypeOfWorkflowControl.ExternalError)
            {
                // getChild(0) is guarded by the child count, so an entry without children falls
                // through to the base handler.
                var workflowControlCustomerReport = GetLastWorkflowControlDetails(actCustomerReport);
                if (workflowControlCustomerReport.getNoOfChildren() > 0
                    && workflowControlCustomerReport.getChild(0).getItemId() == "Error")
                {
                    CloseChaptersForWorkflow(workflow);
                    ActiveSubWorkflows.Remove(workflow);
                    HasError = true;
                    ErrorText = workflowControlCustomerReport.getChild(0).getValue();
                    CanFinish = true;
                    return;
                }
            }
            base.Workflow_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Rebuilds the inactive list from each workflow's InactiveChapters only, unlike
        /// InitializeAsync, which also adds each workflow's Chapters; UpcomingChapters is not
        /// refreshed here.
        /// </summary>
        protected void RefreshInactiveChapters()
        {
            _inactiveChapters.Clear();
            foreach (var workflow in _workflowCollection.List)
            {
                foreach (var chapter in workflow.InactiveChapters)
                {
                    _inactiveChapters.Add(chapter);
                }
            }
        }
    }
}
