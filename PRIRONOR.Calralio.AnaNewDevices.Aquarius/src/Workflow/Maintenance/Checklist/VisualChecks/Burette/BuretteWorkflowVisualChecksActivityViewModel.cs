/*
 * View model for the burette visual checks activity, built on the shared module checklist view
 * model. It shows the module visual checks instruction in place of the cleaning instruction. The
 * "MaintenancePreparationInstruction" manual key and the PM work instruction text stay the same as
 * in the cleaning steps.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using static PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.Burette
{
    public class BuretteWorkflowVisualChecksActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        #region PROPERTIES

        protected override string InstructionText => ModulesVisualChecksInstruction;
        protected override string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";
        public override string ServiceManualText => PmWorkInstruction;

        #endregion

        public BuretteWorkflowVisualChecksActivityViewModel(BuretteWorkflowVisualChecksActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
