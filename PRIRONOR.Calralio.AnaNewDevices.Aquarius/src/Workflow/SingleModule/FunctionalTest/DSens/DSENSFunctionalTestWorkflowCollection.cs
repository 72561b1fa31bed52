/*
 * Wraps one dSens functional test workflow in an observable list that is returned through the base
 * collection's List property. The list is filled once, in the constructor, so it starts out
 * holding only that workflow.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using System;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens
{
    public class DSensFunctionalTestWorkflowCollection : AquariusBaseWorkflowCollection, IDSensFunctionalTestWorkflowCollection
    {
        #region private fields
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();
        #endregion
        #region public properties

        public override ObservableCollection<IAquariusBaseWorkflow> List => _workflowList;
        #endregion

        #region constructor(s)
        public DSensFunctionalTestWorkflowCollection(IDSensFunctionalTestWorkflow workflow)
        {
            // A null workflow is rejected here, so the list never starts with a null entry.
            if (workflow == null)
            {
                throw new ArgumentNullException(nameof(workflow));
            }

            _workflowList.Add(workflow);
        }
        #endregion
    }
}
