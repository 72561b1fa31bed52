/*
 * Wraps the one dDrive functional test workflow in the observable list that its base collection
 * type exposes.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive
{
    using System;
    using System.Collections.ObjectModel;
    using BaseClasses.Workflow;

    /// <summary>
    /// Holds collection of IDDriveFunctionalTestWorkflowCollection.
    /// </summary>
    public class DDriveFunctionalTestWorkflowCollection : AquariusBaseWorkflowCollection, IDDriveFunctionalTestWorkflowCollection
    {
        #region Fields

        /// <summary>
        /// Created with the instance and never reassigned, so List returns this same object on
        /// every read and observers of it stay attached.
        /// </summary>
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

        #endregion

        #region Constructor

        public DDriveFunctionalTestWorkflowCollection(IDDriveFunctionalTestWorkflow workflow)
        {
            // A null workflow is rejected at once instead of being stored as a list entry; after
            // construction the list holds just the given workflow.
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
