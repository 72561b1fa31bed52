/*
 * Wraps the one dPump functional test workflow in the observable list that its base collection
 * type exposes.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DPumpFunctionalTest.Data
{
    using System;
    using System.Collections.ObjectModel;
    using BaseClasses.Workflow;

    /// <summary>
    /// Holds collection of IDPumpFunctionalTestWorkflow.
    /// </summary>
    public class DPumpFunctionalTestWorkflowCollection : AquariusBaseWorkflowCollection, IDPumpFunctionalTestWorkflowCollection
    {
        #region Fields

        /// <summary>
        /// Readonly and created with the instance, so List always returns this same object and
        /// observers stay attached to it.
        /// </summary>
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

        #endregion

        #region Constructor 

        public DPumpFunctionalTestWorkflowCollection(IDPumpFunctionalTestWorkflow workflow)
        {
            // A null workflow throws at once instead of becoming a list entry; after construction
            // the list contains just the given workflow.
            if (workflow == null)
            {
                throw new ArgumentNullException(nameof(workflow));
            }

            _workflowList.Add(workflow);
        }

        #endregion

        #region Public Properties

        public override ObservableCollection<IAquariusBaseWorkflow> List => _workflowList;

        #endregion
    }
}
