using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.Repeatability
{
    /// <summary>
    /// View model of the repeatability test of the multi-channel pipetting module: the test runs on
    /// the activity's own steps, the checklist records its result.
    /// </summary>
    public class RepeatabilityTestActivityViewModel : ChecklistActivityViewModel
    {
        private readonly RepeatabilityTestActivity _activity;

        public RepeatabilityTestActivityViewModel(RepeatabilityTestActivity activity) : base(activity)
        {
            _activity = activity;
            StartTestCommand = new DelegateCommand(async () => await _activity.Proceed());
        }

        public DelegateCommand StartTestCommand { get; }

        public override Instruction Instruction => _activity.RepeatabilityState == RepeatabilityState.MountOwnContainers
            ? new Instruction(DaVinciText.ClickNextToStartTheRepeatabilityTestInstruction)
            : new Instruction(DaVinciText.PerformTheRepeatabilityTest);
    }
}
