/*
 * Exposes TerminalTestActivity to the view: its name, items, a state-driven instruction, and
 * commands to finish, reset, repeat and start a test. Each activity PropertyChanged re-raises
 * Instruction and re-queries all four commands, so the buttons follow the state. Every command is
 * enabled only in ReadyToFinish or TestNotSupported, matching the activity's own checks.
 */
using System;
using Prism.Commands;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{
    public class TerminalTestActivityViewModel : ObservableObject, IViewModel
    {
        private readonly TerminalTestActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public string Name { get { return _activity.Name; } }
        public System.Collections.Generic.IEnumerable<TestItem> Items { get { return _activity.Items; } }
        public DelegateCommand ProceedCommand { get; } 
        public DelegateCommand ResetCommand { get; } 
        public DelegateCommand RepeatCommand { get; } 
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

        /// <summary>
        /// Handles any property name, since e is not inspected.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Instruction");
            ProceedCommand.RaiseCanExecuteChanged();
            StartTestCommand.RaiseCanExecuteChanged();
	        ResetCommand.RaiseCanExecuteChanged();
	        RepeatCommand.RaiseCanExecuteChanged();
		}

		public Instruction Instruction
		{
			// Built on each read; reading it in any state but these three throws
			// ArgumentOutOfRangeException.
			get
			{
				switch (_activity.State)
				{
					case ActivityState.ReadyToFinish:
						return new Instruction(DaVinciText.TerminalTestInstruction);
					case ActivityState.RunningTest:
						return new Instruction(DaVinciText.TerminalTestRunningInstruction);
                    case ActivityState.TestNotSupported:
						return new Instruction(DaVinciText.TestNotSupported, InstructionCharacter.Warning);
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

        /// <summary>
        /// Shared by Proceed, Reset and Repeat, whose activity methods throw in any other state.
        /// </summary>
        private bool CanProceed()
        {
            return _activity.State == ActivityState.ReadyToFinish || _activity.State == ActivityState.TestNotSupported;
        }

        /// <summary>
        /// The item is not consulted; any item may start whenever no test is running.
        /// </summary>
        private bool CanStartTest(TestItem item)
        {
            return _activity.State == ActivityState.ReadyToFinish || _activity.State == ActivityState.TestNotSupported;
        }

        /// <summary>
        /// async void because it is a command handler; every exception is caught so none reaches
        /// the dispatcher.
        /// </summary>
        private async void StartTest(TestItem item)
        {
            try
            {
                await _activity.RunTest(item);
            }
            catch (ConnectorException)
            {
                // Connection loss goes to the event notifier; other errors are swallowed, RunTest
                // having set the item's status for those raised during the test.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception)
            {
                // Ignore.
            }
        }
    }
}
