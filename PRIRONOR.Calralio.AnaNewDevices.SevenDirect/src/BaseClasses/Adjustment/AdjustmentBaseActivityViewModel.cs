/*
 * Picks the instruction pair shown during an adjustment run from the activity's executor state.
 * The getter runs on each read and builds a fresh Instruction, so the text follows the activity as
 * it moves between selecting a config file, running and finishing. States not listed in the switch
 * fall back to the executor base view model.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Adjustment
{
    using Properties;
    using Style.Controls;

    public abstract class AdjustmentBaseActivityViewModel 
        : Executor.ExecutorBaseActivityViewModel
    {
        #region Fields and Properties
        /// <summary>
        /// Typed reference to the same activity that is handed to the base constructor, kept so the
        /// getter can read AnaSevenExecutorState and Name.
        /// </summary>
        private readonly Executor.ExecutorBaseActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.AnaSevenExecutorState)
                {
                    case Executor.AnaSevenExecutorState.RunningState:
                        return new Instruction(
                        AnaSevenText.AdjustmentIsRunning,
                        AnaSevenText.PleaseFollowTheInstructions);
                    case Executor.AnaSevenExecutorState.MethodFinishedState:
                        return new Instruction(
                        string.Format(
                        AnaSevenText.ResultFileForAdjustmentReceived,
                        _activity.Name),
                        AnaSevenText.ClickFinishToComplete,
                        InstructionCharacter.Checkbox);
                    case Executor.AnaSevenExecutorState.SelectConfigFileState:
                        // With at least one tool file the user is asked to pick one; with zero,
                        // PleaseConnectCstToTheMeter is shown instead. Both branches end with the
                        // same start prompt.
                        if(AmountOfToolFiles > 0)
                        {
                            return new Instruction(
                            AnaSevenText.PleaseSelectTheConfigurationtoolFile,
                            AnaSevenText.ClickStartToStartTheAdjustment);
                        }
                        else
                        {
                            return new Instruction(
                            AnaSevenText.PleaseConnectCstToTheMeter,
                            AnaSevenText.ClickStartToStartTheAdjustment);
                        }
                    default:
                        return base.Instruction;
                }
            }
        }
        #endregion

        public AdjustmentBaseActivityViewModel(Executor.ExecutorBaseActivity activity, ICore core)
            : base(activity, core)
        {
            _activity = activity;
        }
    }
}
