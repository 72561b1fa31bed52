/*
 * Exposes a cover-up test activity to the view through commands, forwarded properties and an
 * instruction text. Any PropertyChanged from the activity re-raises the instruction, state,
 * results and proceed label and re-checks every command. The instruction is chosen from the
 * activity's cover-up test state. In ready, done or unlisted states it falls back to the
 * activity's checklist state. The test and reset commands are enabled only in ReadyState or
 * CoverUpTestFailedState, while Proceed is also allowed in the done and started states.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.CoverUps
{
	public class CoverUpsTestActivityViewModel : ChecklistActivityViewModel
	{
		readonly CoverUpsTestActivity _activity;

		//Commands
		public DelegateCommand ResetMechanicsAsyncCommand { get; }
		public DelegateCommand StartCoverUp1TestAsyncCommand { get; }
		public DelegateCommand StartCoverUp2TestAsyncCommand { get; }
		public DelegateCommand StartCoverUp3TestAsyncCommand { get; }
		public DelegateCommand StartCoverUp4TestAsyncCommand { get; }

		//Properties
		public CoverUpsTestState ActCoverUpsTestState => _activity.ActCoverUpsTestState;
		public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;
		public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;
		public ObservableCollection<CoverUpTestResult> CoverUpTestResults => _activity.CoverUpTestResults;

		/// <summary>
		/// Read only by Instruction, to quote the device's message in the failed state.
		/// </summary>
		string DeviceMessage => _activity.DeviceMessage;

		public override Instruction Instruction
		{
			get
			{
				// A single space unless two function boards are counted, in which case the
				// lower-slot text is placed between spaces. Example: with two boards the connect
				// prompt gets " LowerSlot " formatted into it.
				var slot = " ";
				if (_activity.FunctionBoardsCounter == 2)
					slot = " " + DrabeBexText.LowerSlot + " ";

				switch (ActCoverUpsTestState)
				{
					case CoverUpsTestState.ResetMechanicsState:
						return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);

					case CoverUpsTestState.CoverUpTestFailedState:
						// The "\r" puts the quoted device message on its own line below the
						// heading.
						return new Instruction(DrabeBexText.MessageFromDevice + "\r" + $"\"{DeviceMessage}\"", DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.ErrorColors);

					case CoverUpsTestState.CoverUpTestRunningState:
						return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
					
					case CoverUpsTestState.CoverUp1TestStartedState:
					case CoverUpsTestState.CoverUp2TestStartedState:
					case CoverUpsTestState.CoverUp3TestStartedState:
					case CoverUpsTestState.CoverUp4TestStartedState:
						return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToCoverUp, slot), DrabeBexText.ClickNextToStartTheTest);

					case CoverUpsTestState.ReadyState:
					case CoverUpsTestState.CoverUpTestDoneState:
					default:
						// Finished, SubActivated and any other unlisted activity state throw
						// ArgumentOutOfRangeException here.
						switch (_activity.State)
						{
							case ChecklistActivityState.OperatorConfirmed:
							case ChecklistActivityState.FinishWithoutWarning:
							case ChecklistActivityState.SubActivatedNoDialog:
								return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);

							case ChecklistActivityState.Finished:
							case ChecklistActivityState.SubActivated:
							default:
								throw new ArgumentOutOfRangeException();
						}
				}
			}
		}

		#region CTOR
		public CoverUpsTestActivityViewModel(CoverUpsTestActivity activity) : base(activity)
		{
			_activity = activity;
			// All five commands share CanDo, so none can start while a test or reset is running.
			ResetMechanicsAsyncCommand = new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); }, CanDo);
			StartCoverUp1TestAsyncCommand = new DelegateCommand(async () => { await _activity.StartCoverUp1TestAsync(); }, CanDo);
			StartCoverUp2TestAsyncCommand = new DelegateCommand(async () => { await _activity.StartCoverUp2TestAsync(); }, CanDo);
			StartCoverUp3TestAsyncCommand = new DelegateCommand(async () => { await _activity.StartCoverUp3TestAsync(); }, CanDo);
			StartCoverUp4TestAsyncCommand = new DelegateCommand(async () => { await _activity.StartCoverUp4TestAsync(); }, CanDo);
			// Without this subscription the instruction and the command availability would not
			// follow the activity's state.
			_activity.PropertyChanged += _activity_PropertyChanged;
		}

		/// <summary>
		/// Reacts the same way to every property name, so even a DeviceMessage change refreshes all
		/// bindings and commands.
		/// </summary>
		void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(Instruction));
			RaisePropertyChanged(nameof(ActCoverUpsTestState));
			RaisePropertyChanged(nameof(ResultsList));
			RaisePropertyChanged(nameof(ProceedLabel));
			ProceedCommand.RaiseCanExecuteChanged();
			ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
			StartCoverUp1TestAsyncCommand.RaiseCanExecuteChanged();
			StartCoverUp2TestAsyncCommand.RaiseCanExecuteChanged();
			StartCoverUp3TestAsyncCommand.RaiseCanExecuteChanged();
			StartCoverUp4TestAsyncCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Only ReadyState and CoverUpTestFailedState count as idle. Running, started, done and
		/// reset states disable the commands.
		/// </summary>
		bool CanDo()
		{
			return ActCoverUpsTestState == CoverUpsTestState.ReadyState || ActCoverUpsTestState == CoverUpsTestState.CoverUpTestFailedState;
		}
		#endregion

		#region Proceed
		/// <summary>
		/// Done and started states show Next, because Proceed continues the test sequence in those
		/// states. Other states use the base label.
		/// </summary>
		public override string ProceedLabel
		{
			get
			{
				if (ActCoverUpsTestState == CoverUpsTestState.CoverUpTestDoneState || 
					ActCoverUpsTestState == CoverUpsTestState.CoverUp1TestStartedState ||
					ActCoverUpsTestState == CoverUpsTestState.CoverUp2TestStartedState ||
					ActCoverUpsTestState == CoverUpsTestState.CoverUp3TestStartedState ||
					ActCoverUpsTestState == CoverUpsTestState.CoverUp4TestStartedState )
					return Text.Next;
				return base.ProceedLabel;
			}
		}

		public override async void Proceed()
		{
			await _activity.Proceed();
		}

		/// <summary>
		/// Allowed in the idle, failed, done and started states, and only while the base reports no
		/// errors. The running and reset states block it.
		/// </summary>
		public override bool CanProceed()
		{
			return (ActCoverUpsTestState == CoverUpsTestState.ReadyState || ActCoverUpsTestState == CoverUpsTestState.CoverUpTestFailedState || ActCoverUpsTestState == CoverUpsTestState.CoverUpTestDoneState ||
					ActCoverUpsTestState == CoverUpsTestState.CoverUp1TestStartedState ||
					ActCoverUpsTestState == CoverUpsTestState.CoverUp2TestStartedState ||
					ActCoverUpsTestState == CoverUpsTestState.CoverUp3TestStartedState ||
					ActCoverUpsTestState == CoverUpsTestState.CoverUp4TestStartedState)&& !HasErrors;
		}
		#endregion

	}
}
