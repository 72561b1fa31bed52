/*
 * View model for the DSens cleaning activity, built on the shared module checklist view model and
 * only choosing its texts. As in the DDrive and DPump view models, these are the module cleaning
 * instruction, the "MaintenancePreparationInstruction" manual key and the PM work instruction.
 * Both constructor arguments go straight to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using static PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DSens
{
    public class DSensWorkflowCleaningActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        #region PROPERTIES

        protected override string InstructionText => ModulesCleaningInstruction;
        protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";
        public override string ServiceManualText => PmWorkInstruction;

        #endregion

        public DSensWorkflowCleaningActivityViewModel(DSensWorkflowCleaningActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
