/*
 * Presents the next battery change step to the view and hands the proceed action to the activity's
 * Finish. The command is enabled only while the activity is Editing and the base class reports no
 * validation errors. It is re-checked when State changes and when ErrorsChanged fires. Connector
 * failures rethrown by Finish become a ConnectionRequiredEvent.
 */
using System;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// View model of the next battery change step.
    /// </summary>
    public class NextBatteryChangeActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly NextBatteryChangeActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public NextBatteryChangeActivityViewModel(NextBatteryChangeActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            _eventNotifier = eventNotifier ?? throw new ArgumentNullException(nameof(eventNotifier));
            // After this registration, the NewBatteryChangeDate property below reads and writes
            // its value through GetProperty and SetProperty.
            RegisterProperty<DateTime>(_activity, nameof(NextBatteryChangeActivity.NewBatteryChangeDate));
            ProceedCommand = new DelegateCommand(Proceed, () => !HasErrors && _activity.State == NextBatteryChangeState.Editing);
            _activity.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(NextBatteryChangeActivity.State))
                {
                    // Instruction is refreshed only here, on State changes. It shows the busy
                    // error text while State is Error and the date text otherwise.
                    RaisePropertyChanged(nameof(Instruction));
                    ProceedCommand.RaiseCanExecuteChanged();
                }
                else if (e.PropertyName == nameof(NextBatteryChangeActivity.CurrentBatteryChangeDate))
                {
                    RaisePropertyChanged(nameof(CurrentBatteryChangeDate));
                }
            };
            // Validation errors appearing or clearing re-check the command, because its condition
            // includes HasErrors.
            ErrorsChanged += (s, e) => ProceedCommand.RaiseCanExecuteChanged();
        }

        public string Name => _activity.Name;

        public DelegateCommand ProceedCommand { get; }

        public DateTime? CurrentBatteryChangeDate => _activity.CurrentBatteryChangeDate;

        public DateTime NewBatteryChangeDate
        {
            get { return GetProperty<DateTime>(); }
            set { SetProperty(value); }
        }

        public Instruction Instruction => _activity.State == NextBatteryChangeState.Error
            ? new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.ErrorMessage)
            : new Instruction(string.Format(Text.NextBatteryChangeInstruction, NewBatteryChangeDate.ToShortDateString()));

        private async void Proceed()
        {
            try
            {
                // Finish logs non-connector exceptions itself and rethrows only
                // ConnectorException, so that is the one case this async void method must catch.
                await _activity.Finish();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
        }
    }
}
