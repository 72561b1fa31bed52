/*
 * Holds the single spindle compensation workflow passed to the collection. The constructor rejects
 * null with ArgumentNullException before adding anything; otherwise it adds the given workflow, so
 * List has exactly one entry after construction.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.Data
{
    public class SpindleCompensationAdjustmentWorkflowCollection : AquariusBaseWorkflowCollection, ISpindleCompensationAdjustmentWorkflowCollection, IAquariusBaseWorkflowCollection, IInitializable, IUniqueExtension
    {
        public override ObservableCollection<IAquariusBaseWorkflow> List => _workflowList;

        /// <summary>
        /// C# runs this field initializer before the base constructor, so List is never null, even
        /// during base construction.
        /// </summary>
        private readonly ObservableCollection<IAquariusBaseWorkflow> _workflowList = new ObservableCollection<IAquariusBaseWorkflow>();

        public SpindleCompensationAdjustmentWorkflowCollection(ISpindleCompensationAdjustmentWorkflow workflow)
        {
            if (workflow == null)
                throw new ArgumentNullException("workflow");
            _workflowList.Add(workflow);
        }
    }
}
