/*
 * Abstract view-model base for workflow multiple-checklist activities; it adds nothing and passes
 * the activity and media manager straight to the base constructor.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.WorkflowBase.MultipleChecklist
{
    public abstract class WorkflowMultipleChecklistBaseActivityViewModel : MultipleChecklistBaseActivityViewModel
    {
        public WorkflowMultipleChecklistBaseActivityViewModel(MultipleChecklistBaseActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
