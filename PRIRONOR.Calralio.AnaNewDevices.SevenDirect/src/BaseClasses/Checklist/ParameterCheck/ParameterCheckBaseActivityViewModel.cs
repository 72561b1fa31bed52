/*
 * Supplies the parameter check screen's instruction. Once the checklist activity reports
 * ListCompletedState it shows the parameter check instructions; every other state, including
 * AskForRestartState and NotAllChecked, uses the base checklist instruction.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.ParameterCheck
{
    using Activity.Checklist;
    using Properties;
    using Style.Controls;

    public abstract class ParameterCheckBaseActivityViewModel
        : ChecklistBaseActivityViewModel
    {
        #region Fields and Properties
        public override Instruction Instruction
        {
            get
            {
                // Activity must be a ChecklistActivity; otherwise the as cast gives null and
                // reading State throws NullReferenceException.
                var state = (Activity as ChecklistActivity).State;
                switch (state)
                {
                    case ChecklistActivityState.ListCompletedState:
                        return new Instruction(AnaSevenText.ParameterCheckInstruction, AnaSevenText.ParameterChecksInstruction);
                    default:
                        return base.Instruction;
                }
            }
        }
        #endregion

        public ParameterCheckBaseActivityViewModel(ParameterCheckBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
