/*
 * Drives a preventive maintenance job as a chain of stages: preparation, inspection, cleaning and
 * parts, a first next-steps decision, functional tests together with adjustments and tests after
 * adjustment, a second decision, closing steps and report creation. Each stage's completion
 * handler appends the next stage's chapters to Chapters, drops the head of UpcomingChapters, adds
 * or removes entries in ActiveSubWorkflows, and then unsubscribes itself so that the step runs
 * once. InitializeAsync must run after construction, because it builds the preparation chapter and
 * subscribes to the sub-workflows' Completed events. At both decision points, the workflow control
 * read from the current customer report either opens the next stage or suspends the job and allows
 * it to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Adjustments;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.ClosingSteps;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.InspectionCleaningAndParts;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTests;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Maintenance
{
    /// <summary>
    /// Represents the executable aspects of the Preventive Maintenance workflow.
    /// </summary>
    public class MaintenanceExecutable : DrabeBexBaseWorkflowExecutable
    {
        /// <summary>
        /// The stage opened after preparation; its chapters stay in Chapters until the first
        /// next-steps item completes, and only then are they closed.
        /// </summary>
        private readonly IInspectionCleaningAndPartsWorkflow _inspectionCleaningAndPartsWorkflow;
        /// <summary>
        /// The first decision point; its chapter is appended when the inspection, cleaning and
        /// parts stage raises Completed.
        /// </summary>
        private ActivityWorkflowItem _defineNextStepsItem;
        private Chapter _defineNextStepsChapter;
        /// <summary>
        /// The second decision point; its chapter is appended together with the adjustment chapters
        /// when the functional tests complete.
        /// </summary>
        private ActivityWorkflowItem _specialDefineNextStepsItem;
        private Chapter _specialDefineNextStepsChapter;
        private readonly IClosingStepsWorkflow _closingStepsWorkflow;

        /// <summary>
        /// These dictionaries have the same shape that MaintenanceResult carries and that
        /// InspectionCleaningAndPartsWorkflow.InitializeAsync(result) takes, with the activity key
        /// mapped to its stored result.
        /// </summary>
        private Dictionary<object, ExecutorResult> _inspectionCleaningAndPartsResults;
        private Dictionary<object, ExecutorResult> _functionalTestsResults;
        private Dictionary<object, ExecutorResult> _adjustmentsResults;
        private Dictionary<object, ExecutorResult> _testsAfterAdjustmentResults;
        private Dictionary<object, ExecutorResult> _closingStepsResults;

        /// <summary>
        /// The interface to manage the newly created workflow item objects.
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// The shared activity, not part of the workflow.
        /// </summary>
        private readonly Activity.IActivity _preventiveMaintenanceActivity;

        /// <summary>
        /// The long description for this process.
        /// </summary>
        public override string Name => DrabeBexText.PreventiveMaintenanceTitle;

        /// <summary>
        /// Set the report type for Preventive Maintenance Jobs. 
        /// </summary>
        protected override TypeOfReport TypeOfReport => TypeOfReport.PreventiveMaintenanceJob;

        /// <summary>
        /// Sets up the executable aspects of the Preventive Maintenance process.
        /// </summary>
        /// <param name="recordService">The SDM recording interface.</param>
        /// <param name="core">The core interface for creating ui dialogs.</param>
        /// <param name="activityFactory">The interface to manage the newly created workflow item objects.</param>
        /// <param name="drabeBexCommunication">The interface to perform the actual module tests.</param>
        /// <param name="dsmService">The DSM interface to manage reporting.</param>
        /// <param name="armService">The ARM interface to manage user access control.</param>
        /// <param name="customerReportFileHandler">The object to handle reporting.</param>
        /// <param name="inspectionCleaningAndPartsWorkflow">The Inspection, Cleaning and Parts sub-workflow.</param>
        /// <param name="functionalTestsWorkflow">The FunctionalTests sub-workflow.</param>
        /// <param name="adjustmentsWorkflow">The Adjustments sub-workflow.</param>
        /// <param name="testsAfterAdjustmentWorkflow">The TestsAfterAdjustment sub-workflow.</param>
        /// <param name="closingStepsWorkflow">The ClosingSteps sub-workflow.</param>
        public MaintenanceExecutable(
            IRecordService recordService,
            ICore core,
            IActivityFactory activityFactory,
            IDrabeBexCommunication drabeBexCommunication,
            DSM.IDsmService dsmService,
            DSM.Arm.V1.IArmService armService,
            ICustomerReportFileHandler customerReportFileHandler,
            IInspectionCleaningAndPartsWorkflow inspectionCleaningAndPartsWorkflow,
            IFunctionalTestsWorkflow functionalTestsWorkflow,
            IAdjustmentsWorkflow adjustmentsWorkflow,
            ITestsAfterAdjustmentWorkflow testsAfterAdjustmentWorkflow,
            IClosingStepsWorkflow closingStepsWorkflow)
            : base(
                 customerReportFileHandler,
                 recordService)
        {
            // All guards run before anything is stored or created, so a null dependency fails with
            // its parameter name and no activity is built.
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (activityFactory == null)
            {
                throw new ArgumentNullException(nameof(activityFactory));
            }

            if (drabeBexCommunication == null)
            {
                throw new ArgumentNullException(nameof(drabeBexCommunication));
            }

            if (dsmService == null)
            {
                throw new ArgumentNullException(nameof(dsmService));
            }

            if (armService == null)
            {
                throw new ArgumentNullException(nameof(armService));
            }

            if (inspectionCleaningAndPartsWorkflow == null)
            {
                throw new ArgumentNullException(nameof(inspectionCleaningAndPartsWorkflow));
            }

            if (functionalTestsWorkflow == null)
            {
                throw new ArgumentNullException(nameof(functionalTestsWorkflow));
            }

            if (adjustmentsWorkflow == null)
            {
                throw new ArgumentNullException(nameof(adjustmentsWorkflow));
            }

            if (testsAfterAdjustmentWorkflow == null)
            {
                throw new ArgumentNullException(nameof(testsAfterAdjustmentWorkflow));
            }

            if (closingStepsWorkflow == null)
            {
                throw new ArgumentNullException(nameof(closingStepsWorkflow));
            }

            // The activity gets this executable as its shared data; the chapters built below do
            // not contain it.
            _preventiveMaintenanceActivity = new MaintenanceActivity(this, core, drabeBexCommunication, dsmService, armService);

            _activityFactory = activityFactory;
            // Chapters starts empty here; InitializeAsync and the stage handlers fill it in order.
            Chapters = new System.Collections.ObjectModel.ObservableCollection<Chapter>();

            _inspectionCleaningAndPartsWorkflow = inspectionCleaningAndPartsWorkflow;
            _functionalTestsWorkflow = functionalTestsWorkflow;
            _adjustmentsWorkflow = adjustmentsWorkflow;
            _testsAfterAdjustmentWorkflow = testsAfterAdjustmentWorkflow;
            _closingStepsWorkflow = closingStepsWorkflow;
        }

        /// <summary>
        /// Initializes the activity.
        /// </summary>
        /// <returns>The asynchronous task for initializing the activity.</returns>
        public override async System.Threading.Tasks.Task InitializeAsync()
        {
            // The base initialization runs first; the preparation chapter is then appended after
            // anything the base may have added.
            await base.InitializeAsync();

            Chapter chapter = new Chapter { IsFilteredList = false, Name = Name};

            // Preparation is optional, but only its Completed result opens the next stage.
            _preparationItem = new ActivityWorkflowItem(_activityFactory, typeof(Checklist.Preparation.PmPreparationActivity), chapter)
            {
                IsMandatory = false
            };
            _preparationItem.Completed += _preparationActivity_Completed;
            chapter.AddItem(_preparationItem);
            Chapters.Add(chapter);

            // Each handler removes itself after it advances the job. Every call to InitializeAsync
            // adds another preparation chapter and another set of these subscriptions.
            _inspectionCleaningAndPartsWorkflow.Completed += _inspectionCleaningAndPartsWorkflow_Completed;
            _functionalTestsWorkflow.Completed += _functionalTestsWorkflow_Completed;
            _adjustmentsWorkflow.Completed += _adjustmentsWorkflow_Completed;
            _testsAfterAdjustmentWorkflow.Completed += _testsAfterAdjustmentWorkflow_Completed;
            _closingStepsWorkflow.Completed += _closingStepsWorkflow_Completed;
        }

        private void _preparationActivity_Completed(object sender, EventArgs e)
        {
            // Any result other than Completed leaves the handler subscribed, so a later completion
            // can still advance the job.
            if (_preparationItem.Result == ExecutorResult.Completed)
            {
                // Finds the first chapter whose name matches the item's name and collapses it;
                // First throws InvalidOperationException if no chapter matches.
                Chapters.First(x => x?.Name == _preparationItem.Name).IsOpen = false;

                // The head of UpcomingChapters is taken to be this stage, so each RemoveAt(0) must
                // pair with the stage being opened.
                ActiveSubWorkflows.Add(_inspectionCleaningAndPartsWorkflow);
                UpcomingChapters.RemoveAt(0);
                foreach (var chapter in _inspectionCleaningAndPartsWorkflow.Chapters) Chapters.Add(chapter);

                _preparationItem.Completed -= _preparationActivity_Completed;
            }
        }

        private void _inspectionCleaningAndPartsWorkflow_Completed(object sender, EventArgs e)
        {
            // For InspectionCleaningAndPartsWorkflow this event fires once cleaning ends Completed
            // or LeftUnfinished. The decision chapter therefore appears while that stage stays
            // active and its remaining items can still be run.
            UpcomingChapters.RemoveAt(0);
            Chapters.Add(_defineNextStepsChapter);

            _inspectionCleaningAndPartsWorkflow.Completed -= _inspectionCleaningAndPartsWorkflow_Completed;
        }

        private void _defineNextStepsActivity_Completed(object sender, EventArgs e)
        {
            // Only a Completed decision closes the inspection stage. The unsubscribe below also
            // sits inside this branch, so other results can retry.
            if (_defineNextStepsItem.Result == ExecutorResult.Completed)
            {
                CloseChaptersForWorkflow(_inspectionCleaningAndPartsWorkflow);
                ActiveSubWorkflows.Remove(_inspectionCleaningAndPartsWorkflow);

                Chapters.First(x => x?.Name == _defineNextStepsItem.Name).IsOpen = false;

                // The decision is read from the current customer report. A value other than
                // Continue or Stop opens nothing but still unsubscribes the handler.
                switch (GetWorkflowControl(this.CustomerReportFileHandler.GetActCustomerReport()))
                {
                    case TypeOfWorkflowControl.Continue:
                        ActiveSubWorkflows.Add(_functionalTestsWorkflow);
                        UpcomingChapters.RemoveAt(0);
                        foreach (var chapter in _functionalTestsWorkflow.Chapters) Chapters.Add(chapter);
                        break;
                    case TypeOfWorkflowControl.Stop:
                        // Stop ends the job here: the functional tests are never opened, and
                        // finishing is allowed at once.
                        IsSuspended = true;
                        CanFinish = true; // The previous IsSuspended won't kick in because the user still needs to click Complete, making this point somewhat moot anyway. But just in case.
                        break;
                }

                _defineNextStepsItem.Completed -= _defineNextStepsActivity_Completed;
            }
        }

        /// <summary>
        /// Wraps the given report and returns the per-stage results that the wrapper computes.
        /// </summary>
        private MaintenanceResult GetMaintenanceResults(ICustomerReport customerReport)
        {
            var maintenance = new DrabeBexMaintenanceReport(customerReport);
            return maintenance.GetMaintenanceResults();
        }


        /// <summary>
        /// A new wrapper is built on each call, so the decision reflects the report's content at
        /// the moment the item completes.
        /// </summary>
        private TypeOfWorkflowControl GetWorkflowControl(ICustomerReport customerReport)
        {
            var maintenance = new DrabeBexMaintenanceReport(customerReport);
            return maintenance.GetWorkflowControl();
        }

        /// <summary>
        /// Three stages open at once, so UpcomingChapters must hold the adjustments, tests after
        /// adjustment and second decision entries at its head, in that order. The functional tests
        /// stay active until one of the later handlers closes them.
        /// </summary>
        private void _functionalTestsWorkflow_Completed(object sender, EventArgs e)
        {
            ActiveSubWorkflows.Add(_adjustmentsWorkflow);
            UpcomingChapters.RemoveAt(0);
            foreach (var chapter in _adjustmentsWorkflow.Chapters) Chapters.Add(chapter);

            ActiveSubWorkflows.Add(_testsAfterAdjustmentWorkflow);
            UpcomingChapters.RemoveAt(0);
            foreach (var chapter in _testsAfterAdjustmentWorkflow.Chapters) Chapters.Add(chapter);

            UpcomingChapters.RemoveAt(0);
            Chapters.Add(_specialDefineNextStepsChapter);

            _functionalTestsWorkflow.Completed -= _functionalTestsWorkflow_Completed;
        }

        private void _adjustmentsWorkflow_Completed(object sender, EventArgs e)
        {
            // Whichever of adjustments or tests after adjustment completes first closes the
            // functional test chapters. The other handler and the second decision repeat the same
            // close and remove.
            CloseChaptersForWorkflow(_functionalTestsWorkflow);
            ActiveSubWorkflows.Remove(_functionalTestsWorkflow);

            _adjustmentsWorkflow.Completed -= _adjustmentsWorkflow_Completed;
        }

        private void _testsAfterAdjustmentWorkflow_Completed(object sender, EventArgs e)
        {
            CloseChaptersForWorkflow(_functionalTestsWorkflow);
            ActiveSubWorkflows.Remove(_functionalTestsWorkflow);

            _testsAfterAdjustmentWorkflow.Completed -= _testsAfterAdjustmentWorkflow_Completed;
        }

        private void _specialDefineNextStepsActivity_Completed(object sender, EventArgs e)
        {
            // Only a Completed second decision closes every test-related stage and removes it from
            // ActiveSubWorkflows.
            if (_specialDefineNextStepsItem.Result == ExecutorResult.Completed)
            {
                CloseChaptersForWorkflow(_functionalTestsWorkflow);
                ActiveSubWorkflows.Remove(_functionalTestsWorkflow);
                CloseChaptersForWorkflow(_adjustmentsWorkflow);
                ActiveSubWorkflows.Remove(_adjustmentsWorkflow);
                CloseChaptersForWorkflow(_testsAfterAdjustmentWorkflow);
                ActiveSubWorkflows.Remove(_testsAfterAdjustmentWorkflow);

                // Last rather than First is used, so if an earlier chapter has the same name as
                // this item, the later second-decision chapter is the one collapsed.
                Chapters.Last(x => x?.Name == _specialDefineNextStepsItem.Name).IsOpen = false;

                // The rules here match the first decision: Continue opens the closing steps, Stop
                // suspends the job and allows finishing, and any other value opens nothing.
                switch (GetWorkflowControl(this.CustomerReportFileHandler.GetActCustomerReport()))
                {
                    case TypeOfWorkflowControl.Continue:
                        ActiveSubWorkflows.Add(_closingStepsWorkflow);
                        UpcomingChapters.RemoveAt(0);
                        foreach (var chapter in _closingStepsWorkflow.Chapters) Chapters.Add(chapter);
                        break;
                    case TypeOfWorkflowControl.Stop:
                        IsSuspended = true;
                        CanFinish = true; // The previous IsSuspended won't kick in because the user still needs to click Complete, making this point somewhat moot anyway. But just in case.
                        break;
                }

                _specialDefineNextStepsItem.Completed -= _specialDefineNextStepsActivity_Completed;
            }
        }

        private void _closingStepsWorkflow_Completed(object sender, EventArgs e)
        {
            // The report chapter is appended only after closing steps, so it is reached only
            // through a Continue at the second decision.
            UpcomingChapters.RemoveAt(0);
            Chapters.Add(_createReportChapter);

            _closingStepsWorkflow.Completed -= _closingStepsWorkflow_Completed;
        }

        private void _createReportActivity_Completed(object sender, EventArgs e)
        {
            // Both a finished report and one still waiting to be sent count as the end of the job;
            // other results keep the handler subscribed.
            if (_createReportItem.Result == ExecutorResult.Completed || _createReportItem.Result == ExecutorResult.PendingSendReport)
            {
                CloseChaptersForWorkflow(_closingStepsWorkflow);
                ActiveSubWorkflows.Remove(_closingStepsWorkflow);

                Chapters.First(x => x?.Name == _createReportItem.Name).IsOpen = false;

                _createReportItem.Completed -= _createReportActivity_Completed;

                // PendingSendReport clears IsSuspended, while Completed leaves it as it was;
                // finishing is allowed in both cases.
                if (_createReportItem.Result == ExecutorResult.PendingSendReport)
                {
                    IsSuspended = false;
                }

                CanFinish = true;
            }
        }
    }

    /// <summary>
    /// Summarizes the results of the executable aspects of the Preventive Maintenance workflow.
    /// </summary>
    public class MaintenanceResult
    {
        /// <summary>
        /// Gets or sets the result of the Inspection, Cleaning and Parts sub-workflow.
        /// </summary>
        public Dictionary<object, ExecutorResult> InspectionCleaningAndPartsResults { get; set; }

        /// <summary>
        /// Gets or sets the result of the Functional Tests sub-workflow.
        /// </summary>
        public Dictionary<object, ExecutorResult> FunctionalTestsResults { get; set; }

        /// <summary>
        /// Gets or sets the result of the Adjustments sub-workflow.
        /// </summary>
        public Dictionary<object, ExecutorResult> AdjustmentsResults { get; set; }

        /// <summary>
        /// Gets or sets the result of the Tests After Adjustment sub-workflow.
        /// </summary>
        public Dictionary<object, ExecutorResult> TestsAfterAdjustmentResults { get; set; }

        /// <summary>
        /// Gets or sets the result of the Closing Steps sub-workflow.
        /// </summary>
        public Dictionary<object, ExecutorResult> ClosingStepsResults { get; set; }
    }
}
