/*
 * Workflow collection holding exactly one entry, the burette functional test workflow given to the
 * constructor; List exposes the private collection filled once at construction.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette
{
    public class BuretteFunctionalTestWorkflowCollection : AquariusBaseWorkflowCollection, IBuretteFunctionalTestWorkflowCollection
    {
        public override ObservableCollection<IAquariusBaseWorkflow> List => _workflowList;

        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

        public BuretteFunctionalTestWorkflowCollection(IBuretteFunctionalTestWorkflow workflow)
        {
            if (workflow == null)
            {
                // A null workflow is refused, so the list never holds a null entry.
                throw new ArgumentNullException(nameof(workflow));
            }
            _workflowList.Add(workflow);
        }
    }
}
