/*
 * Abstract view model for module checklist activities that adds no members of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.ModuleChecklist
{
    /// <summary>
    /// ViewModel of ModuleChecklistBaseActivity
    /// </summary>
    public abstract class ModuleChecklistBaseActivityViewModel : MultipleChecklistBaseActivityViewModel
    {
        /// <summary>
        /// Requiring a ModuleChecklistBaseActivity narrows what the base accepts; both arguments
        /// are passed on unchanged.
        /// </summary>
        public ModuleChecklistBaseActivityViewModel(ModuleChecklistBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
