/*
 * View model for the burette cleaning activity that supplies the shared modules cleaning
 * instruction text and the "CleaningSopLink" manual key, and passes the activity and media manager
 * to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.Burette
{
    public class BuretteCleaningActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        protected override string InstructionText
        {
            get { return Aquarius.Properties.AquariusText.ModulesCleaningInstruction; }
        }

        protected override string ChecklistServiceManualNumber => "CleaningSopLink";

        public BuretteCleaningActivityViewModel(BuretteCleaningActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {

        }
    }
}
