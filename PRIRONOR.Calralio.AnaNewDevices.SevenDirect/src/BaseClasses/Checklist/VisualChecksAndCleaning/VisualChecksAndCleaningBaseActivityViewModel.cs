/*
 * Supplies the visual checks and cleaning screen text. The additional instruction text is always
 * shown. The main instruction switches to the completion prompt with the finish hint once the
 * checklist reports ListCompletedState; other states use the base checklist instruction.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
    using Activity.Checklist;
    using Properties;
    using Style.Controls;

    public abstract class VisualChecksAndCleaningBaseActivityViewModel
        : ChecklistBaseActivityViewModel
    {
        #region Fields and Properties

        public override bool ShowAdditionalInstructionText
        {
            get
            {
                return true;
            }
        }

        public override string AdditionalInstructionText
        {
            get
            {
                return AnaSevenText.VisualChecksAndCleaningInstruction;
            }
        }

        public override Instruction Instruction
        {
            get
            {
                // Activity must be a ChecklistActivity; otherwise the as cast gives null and
                // reading State throws.
                var state = (Activity as ChecklistActivity).State;
                switch(state)
                {
                    case ChecklistActivityState.ListCompletedState:
                        return new Instruction(AnaSevenText.VisualChecksAndCleaningMainInstruction, AnaSevenText.AfterCompletionPressFinish);
                    default:
                        return base.Instruction;
                }
            }
        }
        #endregion

        public VisualChecksAndCleaningBaseActivityViewModel(VisualChecksAndCleaningBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
