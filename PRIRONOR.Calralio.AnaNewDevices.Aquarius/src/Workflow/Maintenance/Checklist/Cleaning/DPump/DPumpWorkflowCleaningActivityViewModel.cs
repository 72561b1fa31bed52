/*
 * View model for the DPump cleaning activity, built on the shared module checklist view model and
 * only choosing its texts. These are the same as for the other module cleaning view models: the
 * module cleaning instruction, the "MaintenancePreparationInstruction" manual key and the PM work
 * instruction. Both constructor arguments go straight to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using static PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DPump
{
    public class DPumpWorkflowCleaningActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        #region PROPERTIES

        protected override string InstructionText => ModulesCleaningInstruction;
        protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";
        public override string ServiceManualText => PmWorkInstruction;

        #endregion

        public DPumpWorkflowCleaningActivityViewModel(DPumpWorkflowCleaningActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
