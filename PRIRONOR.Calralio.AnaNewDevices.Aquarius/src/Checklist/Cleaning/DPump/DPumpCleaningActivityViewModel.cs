/*
 * View model for the dPump cleaning activity that supplies the shared modules cleaning instruction
 * text and the "CleaningSopLink" manual key, and passes the activity and media manager to the
 * base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.DPump
{
    public class DPumpCleaningActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        protected override string InstructionText
        {
            get { return Aquarius.Properties.AquariusText.ModulesCleaningInstruction; }
        }

        protected override string ChecklistServiceManualNumber => "CleaningSopLink";

        public DPumpCleaningActivityViewModel(DPumpCleaningActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {

        }
    }
}
