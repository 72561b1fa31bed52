/*
 * Binds the terminal test activity to the UI: it exposes the activity's name and items, an
 * instruction chosen by state, and four commands that forward to the activity. Every command is
 * enabled only when the activity state is ReadyToFinish or TestNotSupported, the same condition
 * the activity's own guards use. Starting a test is fire-and-forget, and connection failures
 * become a ConnectionRequiredEvent.
 */
using System;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest
{
    public class TerminalTestActivityViewModel : ObservableObject, IViewModel
    {
        private readonly TerminalTestActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public string Name => _activity.Name;

        public System.Collections.Generic.IEnumerable<TestItem> Items => _activity.Items;

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand RepeatCommand { get; }

        // ReSharper disable once MemberCanBePrivate.Global
        public DelegateCommand<TestItem> StartTestCommand { get; }

        public TerminalTestActivityViewModel(TerminalTestActivity activity, IEventNotifier eventNotifier)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            StartTestCommand = new DelegateCommand<TestItem>(StartTest, CanStartTest);
            ResetCommand = new DelegateCommand(Reset, CanProceed);
            RepeatCommand = new DelegateCommand(Repeat, CanProceed);
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name is not checked, so any change notification from the activity
            // refreshes the instruction and all four CanExecute results.
            RaisePropertyChanged(nameof(Instruction));
            ProceedCommand.RaiseCanExecuteChanged();
            StartTestCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
            RepeatCommand.RaiseCanExecuteChanged();
        }


        public Style.Controls.Instruction Instruction
        {

            get
            {
                // RunningTest shows the running text and TestNotSupported shows error-styled text;
                // any other state throws when the binding reads this property.
                switch (_activity.State)
                {
                    case ActivityState.ReadyToFinish:
                        return new Style.Controls.Instruction(MoistureAnalyzerText.TerminalTestInstruction);
                    case ActivityState.RunningTest:
                        return new Style.Controls.Instruction(MoistureAnalyzerText.TerminalTestRunningInstruction);
                    case ActivityState.TestNotSupported:
                        return new Style.Controls.Instruction(MoistureAnalyzerText.TestNotSupported, Style.Controls.InstructionCharacter.Error);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        private void Proceed()
        {
            _activity.Finish();
        }

        private void Reset()
        {
            _activity.Reset();
        }

        private void Repeat()
        {
            _activity.Repeat();
        }

        private bool CanProceed()
        {
            // Matching the activity's guard keeps disabled buttons from ever reaching its
            // InvalidOperationException.
            return (_activity.State == ActivityState.ReadyToFinish || _activity.State == ActivityState.TestNotSupported);
        }

        private bool CanStartTest(TestItem item)
        {
            // The item is not inspected, so every test button is enabled or disabled together.
            return (_activity.State == ActivityState.ReadyToFinish || _activity.State == ActivityState.TestNotSupported);
        }

        /// <summary>
        /// As an async void handler this must catch everything itself. Other exceptions are dropped
        /// because RunTest has already set the item status and state before rethrowing.
        /// </summary>
        private async void StartTest(TestItem item)
        {
            try
            {
                await _activity.RunTest(item);
            }
            catch (Connector.ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception)
            {
                //Don't expect any more exceptions
            }
        }
    }
}
