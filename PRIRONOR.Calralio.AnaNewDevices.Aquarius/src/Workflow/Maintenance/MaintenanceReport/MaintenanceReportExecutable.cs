/*
 * Runs a preventive-maintenance report as a chain of sub-workflows from a shared collection,
 * moving each one into and out of the active set as it completes. On a fresh start the base class
 * fills the collection. When the customer report was suspended, the saved maintenance results seed
 * the collection and the number of define-next-steps rounds, and InitializeAsync replays earlier
 * workflows as finished up to the matching round. Workflow_Completed handles each finished
 * sub-workflow: it refreshes chapters once modules are defined, swaps chapters inside a
 * repeat-adjustments workflow, then closes finished workflows and opens the following ones. Every
 * read of report state wraps the current customer report in a new AquariusMaintenanceReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.MaintenanceReport
{
    public class MaintenanceReportExecutable : AquariusReportBaseExecutable
    {
        private readonly IActivity _maintenanceReportActivity;
        private readonly IMaintenanceWorkflowCollection _workflowCollection;
        /// <summary>
        /// Number of define-next-steps rounds stored in a suspended report; it is only set in
        /// InitializeWorkflowCollection's suspended branch and stays 0 otherwise.
        /// </summary>
        private int _defineNextStepCount;

        public override string Name => AquariusText.PreventiveMaintenanceTitle;
        protected override TypeOfReport TypeOfReport => TypeOfReport.PreventiveMaintenance;
        protected override IActivity WorkflowActivity => _maintenanceReportActivity;

        public MaintenanceReportExecutable(IMaintenanceWorkflowCollection maintenanceWorkflowChapters, ICore core, IDsmService dsmService,
            IArmService armService, IDeviceCommunication deviceCommunication, IAquariusCustomerReportFileHandler customerReportFileHandler,
            IRecordService recordService) : base(maintenanceWorkflowChapters, customerReportFileHandler, recordService)
        {
            // The activity gets this executable so it can act on the running report, and it is
            // exposed through WorkflowActivity.
            _maintenanceReportActivity = new MaintenanceReportActivity(this, core, dsmService, armService, deviceCommunication);
            // Starts empty; chapters appear only as workflows are added through
            // AddWorkflowChaptersToActiveChapters.
            Chapters = new System.Collections.ObjectModel.ObservableCollection<Chapter>();
            _workflowCollection = maintenanceWorkflowChapters;
        }

        private MaintenanceResult GetMaintenanceResults(ICustomerReport customerReport)
        {
            // A new wrapper is built on each call, so these helpers cache nothing and always
            // reflect the report passed in.
            return new AquariusMaintenanceReport(customerReport, "").GetMaintenanceResults();
        }

        protected override TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            return new AquariusMaintenanceReport(customerReport, "").GetLastWorkflowControl();
        }

        protected override ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            return new AquariusMaintenanceReport(customerReport, "").GetLastWorkflowControlDetails();
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // The replay runs only when resuming, and it relies on _defineNextStepCount having
            // been read from the saved report first.
            if (CustomerReportFileHandler.WasSuspended())
            {
                // Counts workflows of either round type, which are treated alike as
                // define-next-steps rounds.
                var defineNextStepCounter = _workflowCollection.List.Count(workflow => workflow is IDefineNextStepsWorkflow || workflow is IRepeatAdjustmentsWorkflow);
                // Walks backwards, skipping rounds until the remaining count equals the saved one.
                // With three rounds and a saved count of 1, the last two are skipped and the first
                // is matched. With a saved count of 0, all three are skipped and nothing is
                // replayed.
                for (var i = _workflowCollection.List.Count - 1; i >= 0; --i)
                {
                    var defineNextStepsWorkflow = (IAquariusBaseWorkflow)(_workflowCollection.List[i] as IDefineNextStepsWorkflow) ?? _workflowCollection.List[i] as IRepeatAdjustmentsWorkflow;
                    if (defineNextStepsWorkflow != null)
                    {
                        if (defineNextStepCounter > _defineNextStepCount)
                        {
                            --defineNextStepCounter;
                            continue;
                        }
                        
                        // Every workflow up to and including the matched round is replayed as
                        // finished. A define-modules workflow rebuilds chapters from the chosen
                        // modules instead of being shown.
                        for (var j = 0; j <= i; ++j)
                        {
                            if (_workflowCollection.List[j] is IDefineModulesWorkflow)
                            {
                                foreach (var maintenanceWorkflow in _workflowCollection.MaintenanceWorkflows)
                                {
                                    await maintenanceWorkflow.RefreshChaptersFromDefinedModules(CancellationToken.None);
                                }

                                RefreshInactiveChapters();
                            }
                            else
                            {
                                ActiveSubWorkflows.Add(_workflowCollection.List[j]);
                                AddWorkflowChaptersToActiveChapters(_workflowCollection.List[j]);
                            }
                            CloseChaptersForWorkflow(_workflowCollection.List[j]);
                            ActiveSubWorkflows.Remove(_workflowCollection.List[j]);
                            _workflowCollection.List[j].SetToFinished();
                        }
                        // Opens the workflows after the matched round using the same batching as
                        // Workflow_Completed. Workflows without mandatory items are opened
                        // together, and a workflow with a mandatory item is opened only when it
                        // comes first in the run.
                        var nextWorkflow = _workflowCollection.GetNextWorkflow(defineNextStepsWorkflow);
                        do
                        {
                            ActiveSubWorkflows.Add(nextWorkflow);
                            AddWorkflowChaptersToActiveChapters(nextWorkflow);
                            var currWf = nextWorkflow;
                            nextWorkflow = _workflowCollection.GetNextWorkflow(nextWorkflow);
                            if (HasMandatoryActivity(currWf) || nextWorkflow == null)
                                break;
                        } while (!HasMandatoryActivity(nextWorkflow));

                        // Only the latest matching round is replayed, so the outer loop stops
                        // here.
                        break;
                    }
                }
                // Runs even when no round matched, so upcoming and next markers are refreshed in
                // every resume.
                UpdateUpcomingChapters();
                UpdateIsNext();
            }
        }

        protected override async Task InitializeWorkflowCollection()
        {
            if (CustomerReportFileHandler.WasSuspended())
            {
                // Reads the saved results from the report being resumed and seeds the collection
                // with them, in place of the base initialization.
                var result = GetMaintenanceResults(CustomerReportFileHandler.GetActCustomerReport());
                _defineNextStepCount = result.DefineNextStepCount;
                await _workflowCollection.InitializeAsync(result);
            }
            else
            {
                await base.InitializeWorkflowCollection();
            }
        }

        /// <summary>
        /// This is async void, so callers do not wait for the awaited chapter refreshes. Each block
        /// below tests the sender against a different workflow type.
        /// </summary>
        protected override async void Workflow_Completed(object sender, EventArgs e)
        {
            IAquariusBaseWorkflow currentWorkflow = sender as IDefineModulesWorkflow;
            // Chapters are rebuilt only when the define-modules step can finish, that is, once
            // modules have actually been chosen.
            if (currentWorkflow != null && currentWorkflow.CanFinish)
            {
                foreach (var maintenanceWorkflow in _workflowCollection.MaintenanceWorkflows)
                {
                    await maintenanceWorkflow.RefreshChaptersFromDefinedModules(CancellationToken.None);
                }
                RefreshInactiveChapters();
            }
            currentWorkflow = sender as IDefineNextStepsWorkflow;
            // Reads only the first chapter's result. A pass combined with a report control of
            // Suspending suspends the whole report and lets it finish.
            if (currentWorkflow != null && currentWorkflow.Chapters.First().Result == ExecutorResult.Pass)
            {
                TypeOfWorkflowControl typeOfWorkflowControl = GetWorkflowControl(CustomerReportFileHandler.GetActCustomerReport());
                if (typeOfWorkflowControl == TypeOfWorkflowControl.Suspending)
                {
                    IsSuspended = true;
                    CanFinish = true;
                }
            }

            // While this stays true, the generic close-and-advance step below is skipped, so the
            // repeat workflow keeps its place.
            bool isRepeatAdjustmentInProgress = false;
            currentWorkflow = sender as IRepeatAdjustmentsWorkflow;
            if (currentWorkflow != null)
            {
                isRepeatAdjustmentInProgress = true;                
                // The action taken depends on which of the workflow's chapters has just completed.
                switch (await ((IRepeatAdjustmentsWorkflow)currentWorkflow).GetCompletedRepeatChapter())
                {
                    case RepeatChapterType.Adjustment:
                        // Swaps the adjustments chapter for a functional-test chapter only once.
                        // The new chapter is inserted just before the closing next-steps chapter,
                        // and the adjustments chapter before it is removed.
                        if (!currentWorkflow.Chapters.Any(chapter => chapter.Name == AquariusText.FunctionalTestsAfterAdjustmentsWorkflowTitle))
                        {
                            currentWorkflow.Chapters.Insert(currentWorkflow.Chapters.Count - 1, ((IRepeatAdjustmentsWorkflow)currentWorkflow).CreateFunctionalTestsAfterAdjustmentsChapter());
                            // Starting from [Adjustments, NextSteps], inserting at index 1 gives
                            // three chapters, so index Count - 3 = 0 is the adjustments chapter.
                            currentWorkflow.Chapters.Remove(currentWorkflow.Chapters[currentWorkflow.Chapters.Count - 3]); // remove Adjustments Chapter
                        }
                        break;
                    // After the repeated functional test, only a special define-next-steps chapter
                    // is left. With CanFinish false the later branch keeps this workflow active.
                    case RepeatChapterType.FunctionalTest:
                        foreach (var chapter in currentWorkflow.Chapters)
                            chapter.IsOpen = false;
                        currentWorkflow.Chapters.Clear();
                        currentWorkflow.Chapters.Add(((IRepeatAdjustmentsWorkflow)currentWorkflow).CreateSpecialDefineNextStepsChapter());
                        RefreshInactiveChapters();
                        ((RepeatAdjustmentsWorkflow)currentWorkflow).CanFinish = false;
                        UpdateIsNext();
                        break;
                    // Suspending or NewWorkFlow clears the in-progress flag so the generic close
                    // logic can run. NeedAdjustment keeps the workflow in its repeat loop.
                    case RepeatChapterType.DefineNextSteps:
                        TypeOfWorkflowControl typeOfWorkflowControl = GetWorkflowControl(CustomerReportFileHandler.GetActCustomerReport());
                        if (typeOfWorkflowControl == TypeOfWorkflowControl.Suspending || typeOfWorkflowControl == TypeOfWorkflowControl.NewWorkFlow)
                        {
                            isRepeatAdjustmentInProgress = false;
                        }
                        // SetWorkflowControl is not awaited, so its awaited adjustments-chapter
                        // creation may complete after this handler has gone on.
                        SetWorkflowControl(currentWorkflow);
                        break;
                }
            }

            // Every remaining step applies to any sub-workflow type, not only the ones handled
            // above.
            currentWorkflow = sender as IAquariusBaseWorkflow;
            if (currentWorkflow == null)
            {
                return;
            }

            // The next workflow is looked up before the current one is closed and marked finished.
            var nextWorkflow = _workflowCollection.GetNextWorkflow(currentWorkflow);
            if (currentWorkflow.CanFinish && !isRepeatAdjustmentInProgress)
            {
                var workflow = currentWorkflow;
                // Closes the current workflow. If it has a mandatory item, it also closes the
                // earlier workflows back to the previous one that has one. For example, when
                // mandatory B completes after optional A, both are closed. When optional A
                // completes, only A is closed.
                do
                {
                    CloseChaptersForWorkflow(workflow);
                    ActiveSubWorkflows.Remove(workflow);
                    workflow.SetToFinished();
                    workflow = _workflowCollection.GetPrevWorkflow(workflow);
                } while (HasMandatoryActivity(currentWorkflow) && workflow != null && !HasMandatoryActivity(workflow));

                // The report can finish only after its last sub-workflow has completed.
                if (nextWorkflow == null)
                {
                    CanFinish = true;
                }
                else if (!IsSuspended && nextWorkflow.InactiveChapters.Any() && !Chapters.Contains(nextWorkflow.InactiveChapters.First()))
                {
                    // This runs only when the report is not suspended, the next workflow has
                    // inactive chapters, and its first inactive chapter is not already shown. It
                    // uses the same batching as the resume path.
                    do
                    {
                        ActiveSubWorkflows.Add(nextWorkflow);
                        AddWorkflowChaptersToActiveChapters(nextWorkflow);
                        var currWf = nextWorkflow;
                        nextWorkflow = _workflowCollection.GetNextWorkflow(nextWorkflow);
                        if (HasMandatoryActivity(currWf) || nextWorkflow == null)
                            break;
                    } while (!HasMandatoryActivity(nextWorkflow));
                }
            }
            else if (!currentWorkflow.CanFinish)
            {
                // A workflow that cannot finish takes the focus back, so a following workflow that
                // was already shown is hidden and made inactive again.
                if (nextWorkflow != null && Chapters.Contains(nextWorkflow.Chapters.FirstOrDefault()))
                {
                    nextWorkflow.SetToInactive();
                    ActiveSubWorkflows.Remove(nextWorkflow);
                    RemoveWorkflowChaptersFromActiveChapters(nextWorkflow);
                }
                if (!ActiveSubWorkflows.Contains(currentWorkflow))
                {
                    ActiveSubWorkflows.Add(currentWorkflow);
                }
                currentWorkflow.SetToActive();
            }
            // Runs after every path except the early return for a sender that is not an
            // IAquariusBaseWorkflow.
            UpdateUpcomingChapters();
            UpdateIsNext();
        }

        private TypeOfWorkflowControl GetWorkflowControl(ICustomerReport customerReport)
        {
            return new AquariusMaintenanceReport(customerReport, "").GetWorkflowControl();
        }

        /// <summary>
        /// Acts on the control decision stored in the report. NewWorkFlow closes this workflow and
        /// opens only the next one, without batching. Suspending ends the report. NeedAdjustment
        /// rebuilds this workflow's chapters as adjustments followed by a special define-next-steps
        /// chapter, so another round of adjustments begins.
        /// </summary>
        private async void SetWorkflowControl(IAquariusBaseWorkflow currentWorkflow)
        {
            TypeOfWorkflowControl typeOfWorkflowControl = GetWorkflowControl(CustomerReportFileHandler.GetActCustomerReport());
            switch (typeOfWorkflowControl)
            {
                case TypeOfWorkflowControl.NewWorkFlow:
                    CloseChaptersForWorkflow(currentWorkflow);
                    ActiveSubWorkflows.Remove(currentWorkflow);
                    currentWorkflow.SetToFinished();
                    var nextWorkflow = _workflowCollection.GetNextWorkflow(currentWorkflow);
                    ActiveSubWorkflows.Add(nextWorkflow);
                    AddWorkflowChaptersToActiveChapters(nextWorkflow);
                    break;
                case TypeOfWorkflowControl.Suspending:
                    IsSuspended = true;
                    CanFinish = true;
                    CloseChaptersForWorkflow(currentWorkflow);
                    ActiveSubWorkflows.Remove(currentWorkflow);
                    currentWorkflow.SetToFinished();
                    break;
                case TypeOfWorkflowControl.NeedAdjustment:
                    foreach(var chapter in currentWorkflow.Chapters)
                        chapter.IsOpen = false;
                    currentWorkflow.Chapters.Clear();
                    currentWorkflow.Chapters.Add(await ((IRepeatAdjustmentsWorkflow)currentWorkflow).CreateAdjustmentsChapter());
                    currentWorkflow.Chapters.Add(((IRepeatAdjustmentsWorkflow)currentWorkflow).CreateSpecialDefineNextStepsChapter());
                    ((RepeatAdjustmentsWorkflow)currentWorkflow).CanFinish = false;
                    UpdateIsNext();
                    break;
            }
        }

        /// <summary>
        /// True if any item in any chapter is mandatory. A workflow with no chapters or no items
        /// counts as optional.
        /// </summary>
        private bool HasMandatoryActivity(IAquariusBaseWorkflow workflow)
        {
            return workflow.Chapters.Any(chapter => chapter.Items.Any(item => item.IsMandatory));
        }
    }
}
