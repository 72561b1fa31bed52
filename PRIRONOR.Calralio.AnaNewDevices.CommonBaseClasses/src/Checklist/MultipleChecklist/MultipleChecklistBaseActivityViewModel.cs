/*
 * Abstract view model for multiple-checklist activities that adds no members to the workflow base
 * view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.WorkflowBase.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist
{
    /// <summary>
    /// ViewModel of MultipleChecklistBaseActivity
    /// </summary>
    public abstract class MultipleChecklistBaseActivityViewModel : WorkflowMultipleChecklistBaseActivityViewModel
    {
        /// <summary>
        /// Requires a MultipleChecklistBaseActivity and passes it with the media manager to the
        /// base.
        /// </summary>
        public MultipleChecklistBaseActivityViewModel(MultipleChecklistBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
