using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.Data
{
    /// <summary>
    /// The collection of workflows for the adjustment of a D-Drive instrument.
    /// </summary>
    public class PistonHomePositionAdjustmentWorkflowCollection : AquariusBaseWorkflowCollection, IPistonHomePositionAdjustmentWorkflowCollection
    {
        /// <summary>
        /// Gets the List of all Workflows of this Core.
        /// </summary>
        /// <returns>The list of workflows.</returns>
        public override ObservableCollection<IAquariusBaseWorkflow> List
        {
            // The same collection instance is always returned, so anyone observing it sees later
            // changes instead of a copy.
            get { return _workflowList; }
        }

        /// <summary>
        /// Readonly, so the list reference never changes after construction, but its items still
        /// can.
        /// </summary>
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PistonHomePositionAdjustmentWorkflowCollection"/> class using the specified workflow.
        /// </summary>
        /// <param name="workflow">The workflow.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when workflow is null.
        /// </exception>
        public PistonHomePositionAdjustmentWorkflowCollection(IPistonHomePositionAdjustmentWorkflow workflow)
        {
            // A null workflow is rejected here so that the list never holds a null entry.
            if (workflow == null)
            {
                throw new ArgumentNullException("workflow");
            }
            // After construction the list holds exactly this one workflow.
            _workflowList.Add(workflow);
        }
    }
}
