using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    /// <summary>
    ///     Manages the list of maintenance workflows.
    /// </summary>
    public class MaintenanceWorkflowCollection : AquariusBaseWorkflowCollection, IMaintenanceWorkflowCollection
    {

        #region public properties

        /// <summary>
        ///     Gets the list of selected workflows.
        /// </summary>
        /// <value>
        ///     The list of selected workflows.
        /// </value>
        public override ObservableCollection<IAquariusBaseWorkflow> List => _workflowList;

        /// <summary>
        ///     Gets the maintenance workflows list.
        /// </summary>
        /// <value>
        ///     The maintenance workflows list.
        /// </value>
        public List<IMaintenanceWorkflow> MaintenanceWorkflows { get; }

        #endregion

        #region private fields

        /// <summary>
        /// Order matters: InitializeAsync and GetPrevWorkflow rely on the index of each workflow in
        /// this list.
        /// </summary>
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList =
            new ObservableCollection<IAquariusBaseWorkflow>();

        #endregion

        #region public construction and initialization

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="defineModulesWorkflow">The defineModulesWorkflow to construct with.</param>
        /// <param name="preparationWorkflow">The preparation collection to construct with.</param>
        /// <param name="functionalTestsAsFoundWorkflow">The functional tests as found workflow to construct with.</param>
        /// <param name="visualInspectionWorkflow">The visual inspection workflow to construct with.</param>
        /// <param name="defineNextStepWorkflow1">The first define next step workflow to construct with.</param>
        /// <param name="cleaningWorkflow">The cleaning workflow to construct with.</param>
        /// <param name="defineNextStepWorkflow2">The second define next step workflow to construct with.</param>
        /// <param name="functionalTestsAsLeftWorkflow">The functional tests as left workflow to construct with.</param>
        /// <param name="defineNextStepWorkflow3">The third define next step workflow to construct with.</param>
        /// <param name="repeatAdjustmentWorkflow">The repeat adjustment workflow to construct with.</param>
        /// <param name="closingStepsWorkflow">The closing workflow steps to construct  with.</param>
        public MaintenanceWorkflowCollection(
            FunctionalTest.Workflows.IDefineModulesWorkflow defineModulesWorkflow,
            IPreparationWorkflow preparationWorkflow,
            IFunctionalTestsAsFoundWorkflow functionalTestsAsFoundWorkflow,
            IVisualInspectionWorkflow visualInspectionWorkflow,
            IDefineNextStepsWorkflow defineNextStepWorkflow1,
            ICleaningWorkflow cleaningWorkflow,
            IDefineNextStepsWorkflow defineNextStepWorkflow2,
            IFunctionalTestsAsLeftWorkflow functionalTestsAsLeftWorkflow,
            IDefineNextStepsWorkflow defineNextStepWorkflow3,
            IRepeatAdjustmentsWorkflow repeatAdjustmentWorkflow,
            IClosingStepsWorkflow closingStepsWorkflow)
        {
            if (defineModulesWorkflow == null) throw new ArgumentNullException(nameof(defineModulesWorkflow));
            if (preparationWorkflow == null) throw new ArgumentNullException(nameof(preparationWorkflow));
            if (functionalTestsAsFoundWorkflow == null)
                throw new ArgumentNullException(nameof(functionalTestsAsFoundWorkflow));
            if (visualInspectionWorkflow == null) throw new ArgumentNullException(nameof(visualInspectionWorkflow));
            if (defineNextStepWorkflow1 == null) throw new ArgumentNullException(nameof(defineNextStepWorkflow1));
            if (cleaningWorkflow == null) throw new ArgumentNullException(nameof(cleaningWorkflow));
            if (defineNextStepWorkflow2 == null) throw new ArgumentNullException(nameof(defineNextStepWorkflow2));
            if (functionalTestsAsLeftWorkflow == null)
                throw new ArgumentNullException(nameof(functionalTestsAsLeftWorkflow));
            if (defineNextStepWorkflow3 == null) throw new ArgumentNullException(nameof(defineNextStepWorkflow3));
            if (repeatAdjustmentWorkflow == null) throw new ArgumentNullException(nameof(repeatAdjustmentWorkflow));
            if (closingStepsWorkflow == null) throw new ArgumentNullException(nameof(closingStepsWorkflow));
            _workflowList.Add(defineModulesWorkflow);
            _workflowList.Add(preparationWorkflow);
            _workflowList.Add(functionalTestsAsFoundWorkflow);
            _workflowList.Add(visualInspectionWorkflow);
            _workflowList.Add(defineNextStepWorkflow1);
            _workflowList.Add(cleaningWorkflow);
            _workflowList.Add(defineNextStepWorkflow2);
            _workflowList.Add(functionalTestsAsLeftWorkflow);
            _workflowList.Add(defineNextStepWorkflow3);
            _workflowList.Add(repeatAdjustmentWorkflow);
            _workflowList.Add(closingStepsWorkflow);
            // Holds only the workflows that implement IMaintenanceWorkflow; the define-modules,
            // preparation, define-next-steps and repeat workflows are left out.
            MaintenanceWorkflows = new List<IMaintenanceWorkflow>
            {
                functionalTestsAsFoundWorkflow,
                visualInspectionWorkflow,
                cleaningWorkflow,
                functionalTestsAsLeftWorkflow,
                closingStepsWorkflow
            };
        }

        /// <summary>
        /// Initializes all workflows in the workflow list with pre-saved result data
        /// </summary>
        /// <param name="results">Saved result data from MaintenanceReport</param>
        public Task InitializeAsync(MaintenanceResult results)
        {
            // -1 means nothing was executed, so every workflow starts fresh.
            var lastExecutedWorkflow = -1;
            var numDefineSteps = 0;

            for (var i = 0; i < List.Count; i++)
            {
                // Define-next-steps workflows act as checkpoints: the Nth one counts as done when
                // the saved DefineNextStepCount is at least N. With count 2, the index of the
                // second one (6) becomes the last executed.
                if (List[i].Name == WorkflowBaseText.DefineNextStepsTitle)
                {
                    numDefineSteps++;

                    // Needed to take then adjacent define next step chapters into account
                    if (numDefineSteps <= results.DefineNextStepCount)
                    {
                        lastExecutedWorkflow = i;
                    }
                }
            }

            // Plus 1 to continue with the next workflow in the list, unless there was not define next steps chapter yet
            if (numDefineSteps < results.DefineNextStepCount)
            {
                lastExecutedWorkflow++;
            } 

            for (var i = 0; i < List.Count; i++)
            {
                var item = List[i];
                if (i > lastExecutedWorkflow)
                {
                    // Workflows after the boundary start without results; the returned task is not
                    // awaited.
                    item.InitializeAsync();
                }
                else
                {
                    ((ICertificateAsFoundTestBaseWorkflow) item).InitializeAsync(results.List);
                }
                // Every workflow starts inactive regardless of whether it was restored.
                item.SetToInactive();
            }

            return Task.FromResult(0);
        }

        #endregion

        /// <summary>
        ///     Gets the previous workflow in the list.
        /// </summary>
        /// <param name="currentWorkflow">The current workflow.</param>
        public IAquariusBaseWorkflow GetPrevWorkflow(IAquariusBaseWorkflow currentWorkflow)
        {
            // Returns null both for a workflow not in the list and for the first one.
            var currentIndex = List.IndexOf(currentWorkflow);
            var prevIndex = currentIndex - 1;
            return currentIndex < 0 || prevIndex < 0 ? null : List[prevIndex];
        }
    }
}
