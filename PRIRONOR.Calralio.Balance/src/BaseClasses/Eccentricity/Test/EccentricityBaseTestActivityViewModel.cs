/*
 * Turns the eccentricity test activity's state and result into the instruction the view shows, and
 * keeps the view's commands and bound properties up to date. The constructor subscribes to the
 * activity's PropertyChanged event. Whenever State or ErrorState changes, the handler re-queries
 * command availability and raises change notifications, so the view re-reads Instruction and the
 * other state-dependent properties. Instruction gives an error-state instruction first priority.
 * Otherwise it picks text by state, and for ReadyToFinish also by the executor result. The SOP
 * link's visibility and the open command both use the same document key with the media manager.
 */
using Prism.Commands;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test
{
	public class EccentricityBaseTestActivityViewModel : EccentricityBaseViewModel
	{
		#region Properties

		/// <summary>
		/// This is re-evaluated on every read, so visibility follows the media manager's current
		/// answer. It checks the same document key that OpenSop opens.
		/// </summary>
		public virtual bool SopTestProceduresLinkVisible => MediaManager.IsDocumentAvailable("TestProceduresSOPDocumentNumber");

		/// <summary>
		/// Created once in the constructor and bound to OpenSop, so a view binding sees a fixed
		/// instance.
		/// </summary>
		public DelegateCommand OpenSopCommand { get; }

		#endregion

		#region Instruction

		public override Instruction Instruction
		{
			get
			{
				// An instruction from the error state takes precedence over all the state-based
				// text below.
				Instruction instruction = InstructionErrorState;
				if (instruction != null) return instruction;

				switch (Activity.State)
				{
					case EccentricityState.AwaitingSettingsConfirmation: return new Instruction(Text.ConfirmTestSettingsInstruction, Text.ClickStartInstruction);

					// ReadyToFinish
					case EccentricityState.ReadyToFinish:
						// In ReadyToFinish the executor result picks the message: OK shows a check
						// mark, while the zeroing failure, other failure and cancel results show
						// an exclamation mark with different follow-up advice.
						switch (Activity.Result)
						{
							case ExecutorResult.OK: 
								return new Instruction(Text.TestPassedInstruction, Text.FinishTestInstruction, InstructionCharacter.Check);

							case ExecutorResult.FailedZeroed: 
								return new Instruction(Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.Exclamation);

							case ExecutorResult.FailedOther: 
								return new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrAdjust, InstructionCharacter.Exclamation);

							case ExecutorResult.Canceled: 
								return new Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.Exclamation);

							default:
								// Any other executor result falls back to ResultTest; when that is
								// neither Passed nor Failed, the instruction is empty.
								if (ResultTest == TestResult.Passed) return new Instruction(Text.TestPassedInstruction, InstructionCharacter.Check);
								if (ResultTest == TestResult.Failed) return new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Exclamation);
								else return new Instruction("");
						}

					// CheckResult
					case EccentricityState.Finished:
						// After finishing, only a Failed or OutOfTolerance result shows the
						// failure instruction; any other result returns an empty instruction with
						// no symbol.
						if (ResultTest == TestResult.Failed ||
						    ResultTest == TestResult.OutOfTolerance)
						{
							return new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Exclamation);
						}
						return new Instruction("", InstructionCharacter.None);

					// Puck
					case EccentricityState.AwaitingLoadCenterReferenceUndo:
					// Each group below names the pan position that takes the weight next. Waiting
					// to load or take over at a position, and waiting to unload the previous
					// position, all ask for the same placement. For example,
					// AwaitingUnloadRightFront asks for the centre, and AwaitingUnloadCenter asks
					// for the left front.
					case EccentricityState.AwaitingLoadCenterReference:
					case EccentricityState.AwaitingLoadCenter:
					case EccentricityState.AwaitingWeightTakeoverRequestCenterReference:
					case EccentricityState.AwaitingWeightTakeoverRequestCenter:
					case EccentricityState.AwaitingUnloadRightFront:
						// TestWeight and the locale-invariant abbreviation of the display unit
						// fill the placeholders of the localized text, in that order.
						return new Instruction(string.Format(Text.PlaceTestWeightCenterPan, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

					case EccentricityState.AwaitingLoadLeftFront:
					case EccentricityState.AwaitingWeightTakeoverRequestLeftFront:
					case EccentricityState.AwaitingUnloadCenterReference:
					case EccentricityState.AwaitingUnloadCenter:
						return new Instruction(string.Format(Text.PlaceTestWeightLeftFrontPan, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

					case EccentricityState.AwaitingLoadLeftRear:
					case EccentricityState.AwaitingWeightTakeoverRequestLeftRear:
					case EccentricityState.AwaitingUnloadLeftFront:
						return new Instruction(string.Format(Text.PlaceTestWeightLeftRearPan, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

					case EccentricityState.AwaitingLoadRightRear:
					case EccentricityState.AwaitingWeightTakeoverRequestRightRear:
					case EccentricityState.AwaitingUnloadLeftRear:
						return new Instruction(string.Format(Text.PlaceTestWeightRightRearPan, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

					case EccentricityState.AwaitingLoadRightFront:
					case EccentricityState.AwaitingWeightTakeoverRequestRightFront:
					case EccentricityState.AwaitingUnloadRightRear:
						return new Instruction(string.Format(Text.PlaceTestWeightRightFrontPan, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None);

					// Stability
					case EccentricityState.AwaitingLoadStabilityCenterReference:
					// While a load waits for a stable reading, the same stability message is shown
					// for every position.
					case EccentricityState.AwaitingLoadStabilityLeftFront:
					case EccentricityState.AwaitingLoadStabilityLeftRear:
					case EccentricityState.AwaitingLoadStabilityRightRear:
					case EccentricityState.AwaitingLoadStabilityRightFront:
					case EccentricityState.AwaitingLoadStabilityCenter:
						return new Instruction(Text.WaitingForStabilityInstruction);

					// States not handled here use the base view model's instruction.
					default: return base.Instruction;
				}
			}
		}

		#endregion

		#region Construction and finalization

		public EccentricityBaseTestActivityViewModel(EccentricityBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
			: base(activity, eventNotifier, mediaManager)
		{
			// This subscription is what lets activity state changes refresh commands and bindings
			// through _activity_PropertyChanged.
			Activity.PropertyChanged += _activity_PropertyChanged;

			OpenSopCommand = new DelegateCommand(OpenSop);

			((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(EccentricityActivityViewModel_CollectionChanged);
		}

		/// <summary>
		/// Only State and ErrorState trigger a refresh; changes to other activity properties are
		/// ignored here.
		/// </summary>
		private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "State":
				case "ErrorState":
					// Which commands can run depends on the state, so their CanExecute is
					// re-queried on each state or error change.
					ProceedCommand.RaiseCanExecuteChanged();
					UndoCommand.RaiseCanExecuteChanged();
					ResetCommand.RaiseCanExecuteChanged();
					RepeatCommand.RaiseCanExecuteChanged();

					// Instruction and the properties that follow are computed from the activity's
					// state, so without these notifications the view would keep showing stale
					// values.
					RaisePropertyChanged("Instruction");
					RaisePropertyChanged("State");
					RaisePropertyChanged("ProceedLabel");
					RaisePropertyChanged("CanChangeSettings");
					RaisePropertyChanged("SettingsVisible");
					RaisePropertyChanged("MeasurementsVisible");
					RaisePropertyChanged("ResultsVisible");
					RaisePropertyChanged("ResultDeviation");
					RaisePropertyChanged("ResultTest");

					break;
			}
		}

		#endregion

		#region Handlers

		private void OpenSop()
		{
			// Uses the same key that SopTestProceduresLinkVisible checks, so the link is only
			// shown when this document is available.
			MediaManager.OpenDocument("TestProceduresSOPDocumentNumber");
		}

		#endregion
	}
}
