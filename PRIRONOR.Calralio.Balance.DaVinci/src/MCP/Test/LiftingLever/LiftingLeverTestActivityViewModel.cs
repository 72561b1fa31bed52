/*
 * Extends the checklist view model with controls for a lifting lever test activity. Three move
 * commands and a back command call into the activity. The move commands are blocked while the
 * lever state is Running, and Back is enabled only at the weighing position step. The instruction,
 * the Proceed label and whether Proceed is enabled all derive from the activity's lever state, its
 * stored lever state and its checklist state. These are re-raised whenever one of those three
 * activity properties changes.
 */
using System;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.Test.LiftingLever
{
	public class LiftingLeverTestActivityViewModel : Activity.Checklist.ChecklistActivityViewModel
	{
		
		#region Fields
		
		private readonly LiftingLeverTestActivity _activity;
		
		#endregion
		
		#region Properties
		
		public DelegateCommand MoveToPosZeroCommand { get; }
		public DelegateCommand MoveToPosTwelveCommand { get; }
		public DelegateCommand MoveToNextPosCommand { get; }
		public DelegateCommand BackCommand { get; }

		public LiftingLeverState ActLiftingLeverState => _activity.LiftingLeverState;
		/// <summary>
		/// The instruction reads this stored state to choose between two wait texts while the lever
		/// state is Running.
		/// </summary>
		public LiftingLeverState StoredLiftingLeverState => _activity.StoredLiftingLeverState;

		public Activity.Checklist.ChecklistActivityState ActActivityState => _activity.State;

		/// <summary>
		/// When this text is non-empty, it overrides every other instruction.
		/// </summary>
		private string DeviceMessage => _activity.DeviceMessage;

		public override Instruction Instruction
		{
			get
			{
				// Every activity state produces an instruction, also the active states in which
				// the lever test is performed.
				switch (_activity.State)
				{
					case Activity.Checklist.ChecklistActivityState.Finished:
					case Activity.Checklist.ChecklistActivityState.Aborted:
					case Activity.Checklist.ChecklistActivityState.Error:
					default:
						// A non-empty device message wins in every activity state and is shown in
						// quotes, with a warning and the finish hint.
						if (DeviceMessage?.Length > 0)
						{
							return new Instruction("\"" + DeviceMessage + "\"", Balance.Properties.Text.ClickFinishToCloseTheActivity, InstructionCharacter.Warning);
						}
						if (_activity.LiftingLeverState == LiftingLeverState.Running)
						{
							// While Running, a stored pipetting step gives the wait text padded
							// with three line breaks; any other stored state gives the plain wait
							// text with an empty second part.
							if (_activity.StoredLiftingLeverState == LiftingLeverState.TestLiftingLeverPipettingPos)
							{
								return new Instruction(Balance.Properties.Text.PleaseWait + "\n\n\n");
							}
							return new Instruction(Balance.Properties.Text.PleaseWait, "");
						}
						if (_activity.LiftingLeverState == LiftingLeverState.RemoveCover)
						{
							return new Instruction(DaVinciText.RemoveCoverAndContainers,
								Balance.Properties.Text.ClickNextInstruction);
						}
						if(_activity.LiftingLeverState == LiftingLeverState.TestLiftingLeverPipettingPos)
						{
							return new Instruction(DaVinciText.CheckMcpPipettingPosition, "");
						}
						if(_activity.LiftingLeverState == LiftingLeverState.TestLiftingLeverWeighingPos)
						{
							return new Instruction(DaVinciText.CheckMcpWeighingPosition, "");
						}
						if (_activity.LiftingLeverState == LiftingLeverState.MountCover)
						{
							return new Instruction(DaVinciText.MountContainersAndTheCover, "");
						}
						if(_activity.LiftingLeverState == LiftingLeverState.ReadyToFinish)
						{
							return new Instruction(DaVinciText.SelectTheTestResult, Balance.Properties.Text.ClickFinishToCloseTheActivity);
						}
						// Any lever state not matched above, in any activity state, falls back to
						// the general usage instruction.
						return new Instruction(DaVinciText.UseTheControlsToTestTheFunctionOfTheDosingLift,
							DaVinciText.ConfirmResultAndClickFinishToEndTheTask);
				}
			}
		}

		#endregion

		public LiftingLeverTestActivityViewModel(LiftingLeverTestActivity activity)
			: base(activity)
		{
			_activity = activity;

			// All four commands observe the same properties, so Prism re-queries CanMove or
			// CanBack whenever any of them raises a change.
			MoveToPosZeroCommand = new DelegateCommand(async () => await _activity.MoveToPosZero(), CanMove)
				.ObservesProperty(() => _activity.LiftingLeverState)
				.ObservesProperty(() => Instruction)
				.ObservesProperty(() => _activity.State)
				.ObservesProperty(() => StoredLiftingLeverState);
			MoveToPosTwelveCommand = new DelegateCommand(async () => await _activity.MoveToPosTwelve(), CanMove)
				.ObservesProperty(() => _activity.LiftingLeverState)
				.ObservesProperty(() => Instruction)
				.ObservesProperty(() => _activity.State)
				.ObservesProperty(() => StoredLiftingLeverState);
			MoveToNextPosCommand = new DelegateCommand(async () => await _activity.MoveToNextPos(), CanMove)
				.ObservesProperty(() => _activity.LiftingLeverState)
				.ObservesProperty(() => Instruction)
				.ObservesProperty(() => _activity.State)
				.ObservesProperty(() => StoredLiftingLeverState);
			BackCommand = new DelegateCommand(async () => await _activity.ProceedBack(), CanBack)
				.ObservesProperty(() => _activity.LiftingLeverState)
				.ObservesProperty(() => Instruction)
				.ObservesProperty(() => _activity.State)
				.ObservesProperty(() => StoredLiftingLeverState);
			_activity.PropertyChanged += _activity_PropertyChanged;
		}
		
		#region Methods
		
		private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only these three property names trigger a refresh; ProceedCommand is inherited from
			// the checklist base.
			if (Equals(e.PropertyName, nameof(Activity.Checklist.ChecklistActivity.State))
				|| Equals(e.PropertyName, nameof(LiftingLeverTestActivity.LiftingLeverState))
				|| Equals(e.PropertyName, nameof(LiftingLeverTestActivity.StoredLiftingLeverState)))
			{
				RaisePropertyChanged(nameof(Instruction));
				RaisePropertyChanged(nameof(ActLiftingLeverState));
				RaisePropertyChanged(nameof(ActActivityState));
				RaisePropertyChanged(nameof(ProceedLabel));
				RaisePropertyChanged(nameof(StoredLiftingLeverState));
				ProceedCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Replaces the base behaviour and forwards straight to the activity's Proceed.
		/// </summary>
		public async override void Proceed()
		{
			await _activity.Proceed();
		}

		private bool CanMove()
		{
			// Only Running blocks movement; Error and every other state still allow moves.
			return ActLiftingLeverState != LiftingLeverState.Running;
		}

		public override bool CanProceed()
		{
			// Running blocks Proceed before any other rule. Cover removal, both test positions and
			// Error always enable it, while MountCover or ReadyToFinish defer to base.CanProceed.
			if(_activity.LiftingLeverState == LiftingLeverState.Running)
			{
				return false;
			}
			if(_activity.LiftingLeverState == LiftingLeverState.RemoveCover
				|| _activity.LiftingLeverState == LiftingLeverState.TestLiftingLeverWeighingPos
				|| _activity.LiftingLeverState == LiftingLeverState.TestLiftingLeverPipettingPos
				|| _activity.LiftingLeverState == LiftingLeverState.Error)
			{
				return true;
			}
			
			return base.CanProceed();
		}

		private bool CanBack()
		{
			// Back is offered only from the weighing position step and runs the activity's
			// ProceedBack.
			if(_activity.LiftingLeverState == LiftingLeverState.TestLiftingLeverWeighingPos)
			{
				return true;
			}

			return false;
		}

		public override string ProceedLabel
		{
			get
			{
				// Once the checklist is Finished, the label always comes from the base. Before
				// that, the cover removal, test and running steps show Next, and Error or
				// MountCover show Finish. For example, ReadyToFinish before finishing falls
				// through to base.ProceedLabel.
				if (_activity.State != Activity.Checklist.ChecklistActivityState.Finished)
				{
					if (_activity.LiftingLeverState == LiftingLeverState.RemoveCover
						|| _activity.LiftingLeverState == LiftingLeverState.TestLiftingLeverPipettingPos
						|| _activity.LiftingLeverState == LiftingLeverState.Running
						|| _activity.LiftingLeverState == LiftingLeverState.TestLiftingLeverWeighingPos)
					{
						return Calralio.Properties.Text.Next;
					}
					if (_activity.LiftingLeverState == LiftingLeverState.Error
						|| _activity.LiftingLeverState == LiftingLeverState.MountCover)
					{
						return Calralio.Properties.Text.Finish;
					}
				}

				// Reading the base label also raises PropertyChanged for ActLiftingLeverState each
				// time this path is taken.
				RaisePropertyChanged(nameof(ActLiftingLeverState));
				return base.ProceedLabel;
			}
		}
		
		#endregion
	}
}
