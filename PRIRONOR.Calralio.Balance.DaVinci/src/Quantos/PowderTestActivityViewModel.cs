/*
 * Exposes a powder test activity to its view. Both commands forward to the activity, and the
 * instruction and proceed label are computed from the activity's state on each read, never stored.
 * The handler subscribed in the constructor therefore raises both again whenever the activity
 * changes, so bindings pick up the new state.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// View model of the powder dosing test: the instruction follows the test's state, Proceed and
    /// Repeat are the activity's own.
    /// </summary>
    public class PowderTestActivityViewModel : ObservableObject, IViewModel
    {
        private readonly PowderTestActivity _activity;

        public PowderTestActivityViewModel(PowderTestActivity activity)
        {
            _activity = activity;
            // DelegateCommand takes a plain action, so the async lambda starts Proceed and returns
            // without waiting for it to finish.
            ProceedCommand = new DelegateCommand(async () => await _activity.Proceed());
            RepeatCommand = new DelegateCommand(_activity.Repeat);
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        public string Name => _activity.Name;

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand RepeatCommand { get; }

        /// <summary>
        /// Only ReadyToFinish shows Finish. Every other state, including Finished, shows Next.
        /// </summary>
        public string ProceedLabel => _activity.State == PowderTestState.ReadyToFinish ? Calralio.Properties.Text.Finish : Calralio.Properties.Text.Next;

        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case PowderTestState.DosingState:
                        return new Instruction(DaVinciText.PowderTestInProgress);
                    case PowderTestState.ReadyToFinish:
                    case PowderTestState.Finished:
                        return new Instruction(DaVinciText.PowderTestFinished);
                    // Any state other than the three listed above gets the start prompt.
                    default:
                        return new Instruction(DaVinciText.ClickStartToBeginThePowderTest);
                }
            }
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both are raised for every activity change, whatever property changed, not only for
            // State.
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ProceedLabel));
        }
    }
}
