/*
 * View model for the main device cleaning step. It sets the cleaning instruction text, the service
 * manual key and the shown manual text. It passes the activity and media manager on to
 * MultipleChecklistBaseActivityViewModel unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice
{
    public class MainDeviceCleaningActivityViewModel : MultipleChecklistBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.ModulesCleaningInstruction;
        protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";
        public override string ServiceManualText => AquariusText.PmWorkInstruction;

        public MainDeviceCleaningActivityViewModel(MainDeviceCleaningActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
