/*
 * Runs a certificate report as four stages in order: an as-found test sub-workflow, a mandatory
 * define-next-steps item, an as-left test sub-workflow and a mandatory create-certificate item.
 * InitializeAsync must run before any handler fires, because it creates the two single-item
 * chapters, queues all four stage names in UpcomingChapters, initializes both sub-workflows and
 * subscribes to their events. Each Completed handler moves the next stage from UpcomingChapters
 * into Chapters once the current stage can finish, undoes that when it no longer can, and then
 * recomputes IsNext. A suspended report that has stored as-found results resumes directly at the
 * as-left stage.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    /// <summary>
    /// Basis für den Pruefbericht mit
    /// - As Found Test
    /// - As Left Check
    /// - Zertifikat erstellen
    /// </summary>
    public abstract class CertificateReportBaseExecutable : ReportBaseExecutable
    {
        private readonly ICertificateAsFoundTestBaseWorkflow _asFoundTestWorkflow;
        private readonly ICertificateAsLeftTestBaseWorkflow _asLeftTestWorkflow;
        /// <summary>
        /// Not readonly because it is assigned in InitializeAsync, not in the constructor.
        /// </summary>
        private ActivityWorkflowItem _defineNextStepsWorkflow;
        private ActivityWorkflowItem _createCertificateWorkflow;
        private readonly IActivityFactory _activityFactory;
        /// <summary>
        /// Stays null unless a suspended report yielded at least one stored as-found result;
        /// HasAsFoundResults and the resume path in InitializeAsync depend on this.
        /// </summary>
        private System.Collections.Generic.Dictionary<object, ExecutorResult> _asFoundResults;

        protected abstract IActivity CertificateReportActivity { get; }

        protected abstract Type CreateCertificateActivityType { get; }
        protected abstract string CreateCertificateSectionTitle { get; }

        protected abstract Type DefineNextStepsActivityType { get; }
        protected abstract string DefineNextStepsSectionTitle { get; }

        /// <summary>
        /// Called only when resuming a suspended report; an empty dictionary is treated the same as
        /// no results.
        /// </summary>
        protected abstract System.Collections.Generic.Dictionary<object, ExecutorResult> GetAsFoundResults(PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.ICustomerReport customerReport);

        /// <summary>
        /// Selects the branch taken in _defineNextStepsWorkflow_Completed once the
        /// define-next-steps item has passed.
        /// </summary>
        protected abstract TypeOfWorkflowControl GetWorkflowControl(PRIRONOR.Calralio.CustomerReportFunctions.Interfaces.ICustomerReport customerReport);

        protected bool HasAsFoundResults => _asFoundResults != null;

        protected ICertificateAsFoundTestBaseWorkflow AsFoundTestWorkflow => _asFoundTestWorkflow;

        protected ICertificateAsLeftTestBaseWorkflow AsLeftTestWorkflow => _asLeftTestWorkflow;

        protected IWorkflowItem DefineNextStepsWorkflow => _defineNextStepsWorkflow;

        protected IWorkflowItem CreateCertificateWorkflow => _createCertificateWorkflow;

        /// <summary>
        /// Erstellung des Pruefberichts mit As Found Test, As Left Test und Zertifikat erstellen.
        /// </summary>
        /// <param name="recordService">Record Service</param>
        /// <param name="activityFactory">Activity Factory aus dem DI Container</param>
        /// <param name="asFoundTestWorkflow">"As Found Test" Workflow</param>
        /// <param name="asLeftTestWorkflow">"As Left Test" Workflow</param>
        /// <exception cref="ArgumentNullException"></exception>
        public CertificateReportBaseExecutable(PRIRONOR.Calralio.Record.IRecordService recordService, IActivityFactory activityFactory,
            ICertificateAsFoundTestBaseWorkflow asFoundTestWorkflow, ICertificateAsLeftTestBaseWorkflow asLeftTestWorkflow,
            ICustomerReportFileHandler customerReportFileHandler)
            : base(customerReportFileHandler, recordService)
        {
            // recordService and customerReportFileHandler have already been handed to the base
            // constructor before these checks run.
            if (recordService == null)
                throw new ArgumentNullException(nameof(recordService));

            if (activityFactory == null)
                throw new ArgumentNullException(nameof(activityFactory));

            if (asFoundTestWorkflow == null)
                throw new ArgumentNullException(nameof(asFoundTestWorkflow));

            if (asLeftTestWorkflow == null)
                throw new ArgumentNullException(nameof(asLeftTestWorkflow));

            if (customerReportFileHandler == null)
                throw new ArgumentNullException(nameof(customerReportFileHandler));

            this._activityFactory = activityFactory;

            // Starts empty and is filled stage by stage from InitializeAsync and the Completed
            // handlers.
            Chapters = new System.Collections.ObjectModel.ObservableCollection<Chapter>();

            _asFoundTestWorkflow = asFoundTestWorkflow;
            _asLeftTestWorkflow = asLeftTestWorkflow;
        }

        public async override Task InitializeAsync()
        {
            // Checked first, so a subclass without a dashboard activity fails before any file is
            // created or any event is subscribed.
            if (CertificateReportActivity == null)
                throw new ArgumentNullException(nameof(CertificateReportActivity));

            CustomerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport);
            
            DashBoard = CertificateReportActivity;
            DashBoard.Completed += DashBoard_Completed;
            DashBoard.PropertyChanged += Dashboard_PropertyChanged;

            // A fresh report gets a new file; a suspended one is reloaded and its as-found results
            // are read back.
            if (!CustomerReportFileHandler.WasSuspended())
                CustomerReportFileHandler.CreateFile(TypeOfReport);
            else
            {
                var asFoundResults = GetAsFoundResults(CustomerReportFileHandler.GetActCustomerReport());
                // For example, a dictionary with 0 entries leaves _asFoundResults null, so the
                // report starts again from the as-found test.
                if (asFoundResults.Count > 0)
                    _asFoundResults = asFoundResults;
            }

            var defineNextStepsChapter = new Chapter() { Name = DefineNextStepsSectionTitle };
            // On resume, the item is created as a CertificateActivityWorkflowItem with Passed as
            // its finished result; otherwise it is a plain ActivityWorkflowItem.
            if (_asFoundResults != null)
                _defineNextStepsWorkflow = new CertificateActivityWorkflowItem(_activityFactory, DefineNextStepsActivityType,
                    defineNextStepsChapter, ExecutorResult.Passed)
                { IsMandatory = true };
            else
                _defineNextStepsWorkflow = new ActivityWorkflowItem(_activityFactory, DefineNextStepsActivityType,
                    defineNextStepsChapter)
                { IsMandatory = true };
            defineNextStepsChapter.AddItem(_defineNextStepsWorkflow);

            var createCertificateChapter = new Chapter() { Name = CreateCertificateSectionTitle };
            _createCertificateWorkflow = new ActivityWorkflowItem(_activityFactory, CreateCertificateActivityType,
                createCertificateChapter)
            { IsMandatory = true };
            createCertificateChapter.AddItem(_createCertificateWorkflow);

            // The queue holds the stage order. Each later Remove takes a stage out of the queue
            // when its chapters become visible, and the handlers insert stages back at index 0
            // when they are hidden again.
            UpcomingChapters.Add(_asFoundTestWorkflow.Name);
            UpcomingChapters.Add(_defineNextStepsWorkflow.Name);
            UpcomingChapters.Add(_asLeftTestWorkflow.Name);
            UpcomingChapters.Add(_createCertificateWorkflow.Name);

            // Receives null for a fresh report, or the stored results on resume.
            await _asFoundTestWorkflow.InitializeAsync(_asFoundResults);
            _asFoundTestWorkflow.PropertyChanged += Workflow_PropertyChanged;
            _asFoundTestWorkflow.Completed += _asFoundTestWorkflow_Completed;
            // The first entry of ActiveSubWorkflows decides which chapter UpdateIsNext treats with
            // the mandatory-item rule.
            ActiveSubWorkflows.Add(_asFoundTestWorkflow);
            UpcomingChapters.Remove(_asFoundTestWorkflow.Name);

            foreach (var chapter in _asFoundTestWorkflow.Chapters)
            {
                Chapters.Add(chapter);
            }

            // define next steps
            _defineNextStepsWorkflow.PropertyChanged += Workflow_PropertyChanged;
            _defineNextStepsWorkflow.Completed += _defineNextStepsWorkflow_Completed;

            await _asLeftTestWorkflow.InitializeAsync();
            _asLeftTestWorkflow.Completed += _asLeftTestWorkflow_Completed;
            _asLeftTestWorkflow.PropertyChanged += Workflow_PropertyChanged;

            // create certificate
            _createCertificateWorkflow.PropertyChanged += Workflow_PropertyChanged;
            _createCertificateWorkflow.Completed += _createCertificateWorkflow_Completed;

            // falls schon ein As found Result vorhanden ist, so wird der weitere Report angezeigt
            if (_asFoundResults != null)
            {
                // Does the same as the default branch of _defineNextStepsWorkflow_Completed, but
                // without consulting GetWorkflowControl.
                UpcomingChapters.Remove(_defineNextStepsWorkflow.Name);
                Chapters.Add(_defineNextStepsWorkflow.Chapter);
                CloseChaptersForWorkflow(_asFoundTestWorkflow);
                ActiveSubWorkflows.Remove(_asFoundTestWorkflow);
                _defineNextStepsWorkflow.Chapter.IsOpen = false;
                ActiveSubWorkflows.Add(_asLeftTestWorkflow);
                UpcomingChapters.Remove(_asLeftTestWorkflow.Name);

                foreach (var chapter in _asLeftTestWorkflow.Chapters)
                {
                    Chapters.Add(chapter);
                }
            }
            // Base initialization runs last, after Chapters and UpcomingChapters reflect the
            // starting stage.
            await base.InitializeAsync();
        }

        private void _asFoundTestWorkflow_Completed(object sender, EventArgs e)
        {
            // Shows the define-next-steps chapter once the as-found test can finish, and hides it
            // again if that state reverts; in all other cases only IsNext is refreshed.
            if (!Chapters.Contains(_defineNextStepsWorkflow.Chapter) && _asFoundTestWorkflow.CanFinish)
            {
                UpcomingChapters.Remove(_defineNextStepsWorkflow.Name);
                Chapters.Add(_defineNextStepsWorkflow.Chapter);
            }
            else if (Chapters.Contains(_defineNextStepsWorkflow.Chapter) && !_asFoundTestWorkflow.CanFinish)
            {
                Chapters.Remove(_defineNextStepsWorkflow.Chapter);

                // Index 0 puts the stage back ahead of the as-left and certificate names that are
                // still queued.
                if (!UpcomingChapters.Contains(_defineNextStepsWorkflow.Name))
                    UpcomingChapters.Insert(0, _defineNextStepsWorkflow.Name);
            }
            UpdateIsNext();
        }

        protected virtual void _defineNextStepsWorkflow_Completed(object sender, EventArgs e)
        {
            // The first as-left chapter marks whether the as-left stage is visible, so the as-left
            // workflow must expose at least one chapter or First throws.
            if (!Chapters.Contains(_asLeftTestWorkflow.Chapters.First()) && _defineNextStepsWorkflow.Result == ExecutorResult.Passed)
            {
                CloseChaptersForWorkflow(_asFoundTestWorkflow);

                ActiveSubWorkflows.Remove(_asFoundTestWorkflow);

                _defineNextStepsWorkflow.Chapter.IsOpen = false;

                var workflowControl = GetWorkflowControl(CustomerReportFileHandler.GetActCustomerReport());
                switch (workflowControl)
                {
                    // The report is suspended and may finish without the as-left test or the
                    // certificate.
                    case TypeOfWorkflowControl.ServiceStickerIsPresent:
                        {
                            IsSuspended = true;
                            CanFinish = true;
                            UpdateIsNext();
                            return;
                        }
                    // The as-left chapters are shown but closed right away, and the certificate
                    // chapter is opened directly, so the as-left test is bypassed.
                    case TypeOfWorkflowControl.DeviceOutOfService:
                        ActiveSubWorkflows.Add(_asLeftTestWorkflow);
                        UpcomingChapters.Remove(_asLeftTestWorkflow.Name);

                        foreach (var chapter in _asLeftTestWorkflow.Chapters)
                        {
                            Chapters.Add(chapter);
                        }

                        Chapters.Add(_createCertificateWorkflow.Chapter);
                        UpcomingChapters.Remove(_createCertificateWorkflow.Name);

                        CloseChaptersForWorkflow(_asLeftTestWorkflow);

                        ActiveSubWorkflows.Remove(_asLeftTestWorkflow);

                        break;
                    default:
                        ActiveSubWorkflows.Add(_asLeftTestWorkflow);
                        UpcomingChapters.Remove(_asLeftTestWorkflow.Name);

                        foreach (var chapter in _asLeftTestWorkflow.Chapters)
                        {
                            Chapters.Add(chapter);
                        }

                        break;
                }
            }
            else if (Chapters.Contains(_asLeftTestWorkflow.Chapters.First()) && _defineNextStepsWorkflow.Result != ExecutorResult.Passed)
            {
                // The result is no longer Passed, so the as-left stage is withdrawn and queued
                // again.
                ActiveSubWorkflows.Remove(_asLeftTestWorkflow);

                foreach (var chapter in _asLeftTestWorkflow.Chapters)
                {
                    Chapters.Remove(chapter);
                }

                if (!UpcomingChapters.Contains(_asLeftTestWorkflow.Name))
                    UpcomingChapters.Insert(0, _asLeftTestWorkflow.Name);
            }
            UpdateIsNext();
        }

        protected virtual void _asLeftTestWorkflow_Completed(object sender, EventArgs e)
        {
            // Same show/hide toggle as the as-found handler, here gating the certificate chapter
            // on the as-left test.
            if (!Chapters.Contains(_createCertificateWorkflow.Chapter) && _asLeftTestWorkflow.CanFinish)
            {
                Chapters.Add(_createCertificateWorkflow.Chapter);
                UpcomingChapters.Remove(_createCertificateWorkflow.Name);
            }
            else if (Chapters.Contains(_createCertificateWorkflow.Chapter) && !_asLeftTestWorkflow.CanFinish)
            {
                Chapters.Remove(_createCertificateWorkflow.Chapter);
                UpcomingChapters.Insert(0, _createCertificateWorkflow.Name);
            }
            UpdateIsNext();
        }

        protected virtual void _createCertificateWorkflow_Completed(object sender, EventArgs e)
        {
            // Any result other than NotStarted ends the report. Unlike the other handlers, IsNext
            // is not recomputed here.
            if (_createCertificateWorkflow.Chapter.Result != ExecutorResult.NotStarted)
            {
                CloseChaptersForWorkflow(_asLeftTestWorkflow);

                ActiveSubWorkflows.Remove(_asLeftTestWorkflow);

                _createCertificateWorkflow.Chapter.IsOpen = false;

                CanFinish = true;
            }
        }

        /// <summary>
        /// Routine für "As Found Test"
        /// Während "As Found Test" wird die Eigenschaft "IsNext" aus der Basisklasse benutzt.
        /// Ab "As Left Test" wird die Eigenschaft "IsNext" an alle missing Tasks oder aus der Instructions durchgereicht,
        /// dann wirde der direkt als nächster gestarted
        /// </summary>
        protected override void UpdateIsNext()
        {
            // Shared across all chapters, so at most one item outside the active sub-workflow's
            // chapter is marked next.
            bool hasIsNextItem = false;
            foreach (var chapter in Chapters)
            {
                // Only the chapter whose name matches the first active sub-workflow uses the
                // mandatory-item rule; every other chapter, including those of inactive
                // sub-workflows, falls through to the single-next rule.
                if ((chapter.Name == _asLeftTestWorkflow.Name || chapter.Name == _asFoundTestWorkflow.Name)
                    && ActiveSubWorkflows.Count > 0 && chapter.Name == ActiveSubWorkflows.First().Name)
                {
                    // Once the active sub-workflow can finish, none of its mandatory items is
                    // marked next.
                    var currentWorkFlowFinished = ActiveSubWorkflows.First().CanFinish;
                    foreach (var item in chapter.MandatoryItems)
                    {
                        if (item.Result != ExecutorResult.Passed && item.Result != ExecutorResult.Failed
                            && CanStartItem(item) && !currentWorkFlowFinished)
                        {
                            item.IsNext = true;
                        }
                        else
                            item.IsNext = false;
                    }
                }
                else
                {
                    // Walking backwards makes the last startable item of a chapter the winner.
                    // With chapters [A, B] both having startable items, the last startable item of
                    // A is marked next, and every item of B is cleared.
                    for (int i = chapter.Items.Count - 1; i >= 0; i--)
                    {
                        if (!hasIsNextItem && CanStartItem(chapter.Items[i]))
                        {
                            chapter.Items[i].IsNext = true;
                            hasIsNextItem = true;
                        }
                        else
                        {
                            chapter.Items[i].IsNext = false;
                        }
                    }
                }
            }
        }

        private void Dashboard_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // These literal names must match the property names raised by the dashboard activity.
            if (e.PropertyName == "DeviceNotInDsm" || e.PropertyName == "HasNoUserRights")
            {
                // Assumes CertificateReportActivity is a CertificateReportBaseActivity; any other
                // type makes this cast throw.
                var dashboard = (CertificateReportBaseActivity)DashBoard;
                ProcessDeviceError(dashboard.DeviceNotInDsm || dashboard.HasNoUserRights);
            }
        }

        /// <summary>
        /// Passing false does nothing, so clearing a flag later does not restore the removed
        /// chapters.
        /// </summary>
        private void ProcessDeviceError(bool hasErrors)
        {
            if (hasErrors)
            {
                CanFinish = true;
                Chapters.Clear();
                ActiveSubWorkflows.Remove(_asFoundTestWorkflow);

                if (!UpcomingChapters.Contains(_asFoundTestWorkflow.Name))
                    UpcomingChapters.Insert(0, _asFoundTestWorkflow.Name);
            }
        }
    }
}
