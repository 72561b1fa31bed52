/*
 * View model for the dSens cleaning activity that supplies the shared modules cleaning instruction
 * text and the "CleaningSopLink" manual key, and passes the activity and media manager to the
 * base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DSens
{
    public class DSensCleaningActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        protected override string InstructionText
        {
            get { return Aquarius.Properties.AquariusText.ModulesCleaningInstruction; }
        }

        protected override string ChecklistServiceManualNumber => "CleaningSopLink";

        public DSensCleaningActivityViewModel(DSensCleaningActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {

        }
    }
}
