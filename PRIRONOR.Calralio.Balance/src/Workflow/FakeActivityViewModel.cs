/*
 * Exposes a simulated activity to its view, with one command per outcome and a fixed instruction
 * text.
 */
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Workflow
{
    public class FakeActivityViewModel : IViewModel
    {
        private readonly FakeActivity _activity;

        public DelegateCommand FinishPassedCommand { get; }

        public DelegateCommand FinishFailedCommand { get; }

        public FakeActivityViewModel(FakeActivity activity)
        {
            _activity = activity;
            // Each command calls straight into the activity, which records and raises completion
            // at once.
            FinishPassedCommand = new DelegateCommand(() => { _activity.Pass(); });
            FinishFailedCommand = new DelegateCommand(() => { _activity.Fail(); });
        }

        public string Name => _activity.Name;

        /// <summary>
        /// A new Instruction is built on every read, embedding the activity's current name.
        /// </summary>
        public Instruction Instruction => new Instruction($"{_activity.Name} simulation for workflow testing. Click 'Pass' or 'Fail' to simulate the respective outcome of the test/adjustment.");
    }
}
