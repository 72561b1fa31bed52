/*
 * View model for checklist-only tests that reuses the multiple-checklist view model and only
 * replaces the instruction text with the modules cleaning instruction.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using AquariusText = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.ChecklistOnly
{
    public abstract class ChecklistOnlyTestBaseActivityViewModel : MultipleChecklistBaseActivityViewModel
    {
        protected override string InstructionText
        {
            get { return AquariusText.ModulesCleaningInstruction; }
        }

        /// <summary>
        /// Passes the activity and media manager unchanged to the base.
        /// </summary>
        public ChecklistOnlyTestBaseActivityViewModel(ChecklistOnlyTestBaseActivity activity, IMediaManager mediaManager) 
            : base(activity, mediaManager)
        {
        }
    }
}
