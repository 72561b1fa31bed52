/*
 * Sets the text for the burette cleaning checklist view model on top of the shared module
 * checklist base: the modules cleaning instruction, the service manual number key and the work
 * instruction text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.Burette
{
    public class BuretteWorkflowCleaningActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        protected sealed override string InstructionText
        {
            get { return Properties.AquariusText.ModulesCleaningInstruction; }
        }

        protected sealed override string ChecklistServiceManualNumber
        {
            // This literal key is returned as is; it is not a resource lookup.
            get { return "MaintenancePreparationInstruction"; }
        }

        public sealed override string ServiceManualText
        {
            get { return Properties.AquariusText.PmWorkInstruction; }
        }

        /// <summary>
        /// The activity and media manager go to the base constructor, and this class keeps no state
        /// of its own.
        /// </summary>
        public BuretteWorkflowCleaningActivityViewModel(BuretteWorkflowCleaningActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {            
        }
    
    }
}
