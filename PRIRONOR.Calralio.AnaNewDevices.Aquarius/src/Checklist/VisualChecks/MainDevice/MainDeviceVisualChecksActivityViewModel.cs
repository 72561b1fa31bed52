/*
 * View model for main device visual checks. It uses the module visual-checks instruction with the
 * same manual key and manual text as the cleaning view model. It passes the activity and media
 * manager to MultipleChecklistBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.MainDevice
{
    public class MainDeviceVisualChecksActivityViewModel : MultipleChecklistBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.ModulesVisualChecksInstruction;
        protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";
        public override string ServiceManualText => AquariusText.PmWorkInstruction;

        public MainDeviceVisualChecksActivityViewModel(MainDeviceVisualChecksActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
