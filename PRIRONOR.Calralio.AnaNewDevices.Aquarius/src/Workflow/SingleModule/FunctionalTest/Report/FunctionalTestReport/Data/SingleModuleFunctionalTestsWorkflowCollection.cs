using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    /// <summary>
    /// Definiert die Workflowkollektion für den einfachen FunktionalTestWorkflow.
    /// </summary>
    public class SingleModuleFunctionalTestsWorkflowCollection : AquariusBaseWorkflowCollection,
        ISingleModuleFunctionalTestsWorkflowCollection
    {
        /// <summary>
        /// Enthält die Liste mit den Workflows der Applikation.
        /// </summary>
        private ObservableCollection<IAquariusBaseWorkflow> _workflowList =
            new ObservableCollection<IAquariusBaseWorkflow>();

        /// <summary>
        /// Initialisiert eine neue Instanz des <see cref="SingleModuleFunctionalTestsWorkflowCollection" />.
        /// </summary>
        /// <param name="defineModulesWorkflow"></param>
        /// <param name="preparationWorkflow">Eine Instanz des PreparationWorkflow.</param>
        /// <param name="functionalTestsWorkflow">Eine Instanz des FunctionalTestsWorkflow.</param>
        /// <param name="closingStepsWorkflow">Eine Instanz des ClosingStepsWorkflow.</param>
        public SingleModuleFunctionalTestsWorkflowCollection(IDefineModulesWorkflow defineModulesWorkflow,
            IPreparationWorkflow preparationWorkflow,
            IFunctionalTestsWorkflow functionalTestsWorkflow, IClosingStepsWorkflow closingStepsWorkflow)
        {
            // All four workflows are required; a missing one throws at once rather than leaving a
            // gap in the sequence.
            if (defineModulesWorkflow == null)
            {
                throw new ArgumentNullException(nameof(defineModulesWorkflow));
            }
            if (preparationWorkflow == null)
            {
                throw new ArgumentNullException(nameof(preparationWorkflow));
            }

            if (functionalTestsWorkflow == null)
            {
                throw new ArgumentNullException(nameof(functionalTestsWorkflow));
            }

            if (closingStepsWorkflow == null)
            {
                throw new ArgumentNullException(nameof(closingStepsWorkflow));
            }
            // The order added here is the run order: define modules, preparation, functional
            // tests, closing steps. Module definition has to come first because the functional
            // tests are chosen from the defined modules.
            _workflowList.Add(defineModulesWorkflow);
            _workflowList.Add(preparationWorkflow);
            _workflowList.Add(functionalTestsWorkflow);
            _workflowList.Add(closingStepsWorkflow);
            // The functional tests workflow is also exposed on its own so callers can reach it
            // directly, without searching the list.
            FunctionalTestsWorkflow = functionalTestsWorkflow;
        }

        /// <summary>
        /// Liefert die Liste mit den Workflows der Applikation.
        /// </summary>
        public override ObservableCollection<IAquariusBaseWorkflow> List
        {
            // The same collection instance is returned every time, so changes made through it
            // affect this workflow collection.
            get { return _workflowList; }
        }

        public IFunctionalTestsWorkflow FunctionalTestsWorkflow { get; }
    }
}
