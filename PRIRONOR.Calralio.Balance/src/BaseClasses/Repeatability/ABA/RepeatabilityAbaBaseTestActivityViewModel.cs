/*
 * View model for a repeatability test of the ABA method. It offers combo-box choices, and when the
 * display unit is supported it links five settings to string-bound properties. It turns the
 * activity's State, Result and ErrorState into enabled commands, visibility flags and an
 * instruction text. Proceed advances the activity one step, chosen by its current State. Change
 * events from the activity and its settings are relayed to the view.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
	public class RepeatabilityAbaBaseTestActivityViewModel : RepeatabilityBaseTestActivityViewModel
	{
		#region Fields

		/// <summary>
		/// Combo-box item lists are built once in the constructor and exposed read-only through the
		/// Cmb* properties.
		/// </summary>
		private ObservableCollection<string> _cmbNumberOfPreWeighingsItems;
		private ObservableCollection<string> _cmbNumberOfMeasurementsItems;
		private ObservableCollection<EMethod> _cmbMethodSelectionContent;
		private ObservableCollection<EAutoStart> _cmbAutoStartSelectionContent;

		#endregion

		#region Constructor

		public RepeatabilityAbaBaseTestActivityViewModel(RepeatabilityAbaBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
		    : base ( activity, eventNotifier, mediaManager )
		{
			// Pre-weighing counts 0 to 5 and measurement counts 2 to 10 are offered as strings,
			// not numbers.
			_cmbNumberOfPreWeighingsItems =
				new ObservableCollection<string>( new[] { "0", "1", "2", "3", "4", "5" });
			_cmbNumberOfMeasurementsItems =
				new ObservableCollection<string>( new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10" });
			// Aba is the only method offered, so the method combo box has a single entry.
			_cmbMethodSelectionContent = new ObservableCollection<EMethod>() { EMethod.Aba };
			_cmbAutoStartSelectionContent = new ObservableCollection<EAutoStart> { EAutoStart.Active, EAutoStart.Inactive };

			// When the display unit is not supported, none of the five settings below are
			// registered by this constructor.
			if ( UnitMethods.IsSupported( DisplayUnit ) )
			{
				// Input text is parsed in DisplayUnit by WeightInputValidation.FromString. A null
				// Weight formats to a null string through the ?. operator.
				RegisterProperty<Weight, string>( RepeatTestSettings, "TestWeight",
					str => WeightInputValidation.FromString( str, DisplayUnit ),
					weight => weight?.ToString( DisplayUnit ) );
				// Same parsing as TestWeight, but formatting passes an extra true argument to
				// ToString.
				RegisterProperty<Weight, string>( RepeatTestSettings, "ToleranceAba",
					str => WeightInputValidation.FromString( str, DisplayUnit ),
					weight => weight?.ToString(DisplayUnit, true));
				RegisterProperty<EMethod>( RepeatTestSettings, "MethodSelection" );
				RegisterProperty<EAutoStart>( RepeatTestSettings, "AutoStartSelection" );
				// StabilizationTime is stored as an int in the settings and parsed from the bound
				// string by GetIntFromString.
				RegisterProperty<int, string>( RepeatTestSettings, "StabilizationTime", i => RepeatTestSettings.GetIntFromString( i ), i => i.ToString() );
			}

			// CanUndo is re-evaluated after each Undo and on every State or ErrorState change in
			// _activity_PropertyChanged.
			UndoCommand = new DelegateCommand( Undo, CanUndo);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Direct cast, so an Activity of any other type throws InvalidCastException on access.
		/// </summary>
		protected RepeatabilityAbaBaseTestActivity RepeatTestActivity
		{
			get { return (RepeatabilityAbaBaseTestActivity)Activity; }
		}

		protected RepeatabilityAbaTestSettings RepeatTestSettings
		{
			get { return RepeatTestActivity.RepAbaTestSettings; }
		}

		public RepeatabilityAbaTestResult RepeatTestResult
		{
			get { return RepeatTestActivity.RepAbaTestResult; }
		}

		#endregion

		#region Commands

		public DelegateCommand UndoCommand { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Proceed is enabled only in the five listed states, and only with no errors on the view
		/// model or the activity and ErrorState None or InstrumentBusy. In TakingMeasurement, for
		/// example, it is disabled.
		/// </summary>
		public override bool CanProceed()
		{
			return
			   (Activity.State == RepeatabilityState.Created ||
				Activity.State == RepeatabilityState.AwaitingSettingsConfirmation ||
				Activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation ||
				Activity.State == RepeatabilityState.AwaitingTestWeightTakeoverRequest2 ||
				Activity.State == RepeatabilityState.ReadyToFinish)
				&& !HasErrors && !Activity.HasErrors && (ErrorState == ErrorState.None || ErrorState == ErrorState.InstrumentBusy);
		}

		/// <summary>
		/// Reset is blocked only before the test starts and while the mode is being switched or
		/// awaiting approval.
		/// </summary>
		public override bool CanReset()
		{
			return Activity.State != RepeatabilityState.Created &&
				Activity.State != RepeatabilityState.SwitchingMode &&
				Activity.State != RepeatabilityState.SwitchingModeToUser &&
				Activity.State != RepeatabilityState.AwaitingApprovedModeSwitch;
		}

		/// <summary>
		/// Undo is never allowed while settings await confirmation; in every other state the
		/// activity's own CanUndo decides.
		/// </summary>
		public virtual bool CanUndo()
		{
			return Activity.State != RepeatabilityState.AwaitingSettingsConfirmation && RepeatTestActivity.CanUndo();
		}

		/// <summary>
		/// Finished combined with InstrumentBusy hides the measurements. Because &amp;&amp; binds
		/// tighter than ||, any ErrorState other than None otherwise shows them, even in Created.
		/// </summary>
		public virtual bool MeasurementVisible
		{
			get
			{
				if ( ( Activity.State == RepeatabilityState.Finished ) && ( ErrorState == ErrorState.InstrumentBusy ) )
					return false;

				return
				   Activity.State != RepeatabilityState.Created &&
					Activity.State != RepeatabilityState.AwaitingApprovedModeSwitch &&
					Activity.State != RepeatabilityState.AwaitingSettingsConfirmation
					|| ErrorState != ErrorState.None;
			}
		}

		public override Instruction Instruction
		{
			get
			{
				// An error-state instruction, when present, overrides every state-specific
				// instruction.
				Instruction instruction = InstructionErrorState;
				if ( instruction != null ) return instruction;
				switch ( Activity.State )
				{
					case RepeatabilityState.SwitchingModeToUser:
						return new Instruction( Text.SwitchingToUserModeInstruction );
					case RepeatabilityState.ReadyToFinish:
						// A Failed executor result is reported as a zeroing failure before the
						// test result is looked at.
						if (Activity.Result == ExecutorResult.Failed)
							return new Instruction( Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.NegativeMark );
						switch ( RepeatTestResult.TestResult )
						{
							case TestResult.Passed:
								return new Instruction( Text.TestPassedInstruction, Text.FinishTestInstruction, InstructionCharacter.PositiveMark );
							case TestResult.Failed:
								return new Instruction( Text.TestFailedInstruction, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.NegativeMark );
							case TestResult.Undetermined:
								// With no pass or fail verdict, only a Canceled result shows the
								// cancel message; other results just ask to finish.
								switch ( Activity.Result )
								{
									case ExecutorResult.Canceled:
										return new Instruction( Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.NegativeMark );
									default:
										return new Instruction( Text.FinishTestInstruction );
								}
							default:
								return new Instruction( Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.NegativeMark );
						}
					case RepeatabilityState.AwaitingTestWeightLoad:
						// The test weight from the activity settings is formatted in DisplayUnit,
						// followed by the unit's locale-invariant abbreviation.
						return new Instruction(string.Format(Text.PlaceTestWeightCenterPan, Activity.RepeatTestSettings.TestWeight.ToString(DisplayUnit, true), UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)));
					case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
						// The remaining stabilization count is appended in parentheses only while
						// it is above zero, for example "(5)" for 5; at 0 nothing is added.
						return new Instruction( Text.WaitingForStabilityInstruction + (RepeatTestActivity.StabilizationTimeCounter > 0 ? "("+RepeatTestActivity.StabilizationTimeCounter +")" : ""));
					case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
						return new Instruction( Text.ClickNextToTakeWeightInstruction);
					case RepeatabilityState.AwaitingTestWeightUnload:
						return new Instruction( Text.RemoveTestWeightInstruction );
					case RepeatabilityState.TakingMeasurement:
						return new Instruction( Text.TakingMeasurementInstruction );
					default:
						return base.Instruction;
				}
                
			}
		}

		#endregion

		#region Bindable Properties

		public ObservableCollection<String> CmbNumberOfPreWeighingsItems
		{
			get { return _cmbNumberOfPreWeighingsItems; }
		}

		public ObservableCollection<string> CmbNumberOfMeasurementsItems
		{
			get { return _cmbNumberOfMeasurementsItems; }
		}

		public virtual ObservableCollection<EMethod> CmbMethodSelectionContent
		{
			get { return _cmbMethodSelectionContent; }
		}

		public ObservableCollection<EAutoStart> CmbAutoStartSelectionContent
		{
			get { return _cmbAutoStartSelectionContent; }
		}

		/// <summary>
		/// Each setter raises ProceedCommand.CanExecuteChanged because CanProceed depends on
		/// HasErrors, which can change with the entered value.
		/// </summary>
		public string TestWeight
		{
			get { return GetProperty<string>(); }
			set
			{
				SetProperty( value );
				ProceedCommand.RaiseCanExecuteChanged();
			}
		}

		public string ToleranceAba
		{
			get { return GetProperty<string>(); }
			set
			{
				SetProperty(value);
				ProceedCommand.RaiseCanExecuteChanged();
			}
		}

		public EMethod MethodSelection
		{
			get { return GetProperty<EMethod>(); }
			set
			{
				SetProperty( value );
				ProceedCommand.RaiseCanExecuteChanged();
			}
		}

		public EAutoStart AutoStartSelection
		{
			get { return GetProperty<EAutoStart>(); }
			set
			{
				SetProperty( value );
				ProceedCommand.RaiseCanExecuteChanged();
			}
		}

		public string StabilizationTime
		{
			get { return GetProperty<string>(); }
			set
			{
				SetProperty( value );
				ProceedCommand.RaiseCanExecuteChanged();
			}
		}
		#endregion

		#region Bindable Event Handlers

		/// <summary>
		/// A State or ErrorState change re-evaluates all four commands and every derived bound
		/// property. A State change to Finished with result Finished while the instrument is busy
		/// also publishes ConnectionRequiredEvent.
		/// </summary>
		protected override void _activity_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			switch ( e.PropertyName )
			{
				case "State":
				case "ErrorState":
					ProceedCommand.RaiseCanExecuteChanged();
					UndoCommand.RaiseCanExecuteChanged();
					ResetCommand.RaiseCanExecuteChanged();
					RepeatCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged( "Instruction" );
					RaisePropertyChanged( "State" );
					RaisePropertyChanged( "ProceedLabel" );
					RaisePropertyChanged( "SettingsVisible" );
					RaisePropertyChanged( "MeasurementVisible" );
					RaisePropertyChanged( "Result" );
					if ((e.PropertyName == "State") && (Activity.State == RepeatabilityState.Finished) && (Activity.Result == ExecutorResult.Finished) && (Activity.ErrorState == ErrorState.InstrumentBusy))
						EventNotifier.Publish( new ConnectionRequiredEvent() );
					break;
				case "Result":
					RaisePropertyChanged( "Result" );
					break;
			}
		}

		/// <summary>
		/// Only StabilizationTime is mirrored back into its bound string; other settings changes
		/// are ignored here.
		/// </summary>
		protected override void _settings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			switch ( e.PropertyName )
			{
				case "StabilizationTime":
					StabilizationTime = RepeatTestActivity.RepAbaTestSettings.StabilizationTime.ToString();
					break;
			}
		}

		/// <summary>
		/// Proceed is async void, so the outer handlers catch connector errors and log all others
		/// instead of letting them escape.
		/// </summary>
		protected override async void Proceed()
		{
			try
			{
				switch ( Activity.State )
				{
					case RepeatabilityState.Created:
						try
						{
							// Cancellation in the Created state is ignored; other start failures
							// are reported.
							await Activity.StartAsync();
						}
						catch ( OperationCanceledException ) {}
						catch ( ConnectorException )
						{
							EventNotifier.Publish( new ConnectionRequiredEvent() );
						}
						catch ( Exception ex ){ Logger.Error( ex ); }
                        break;
					case RepeatabilityState.AwaitingSettingsConfirmation:
						// When the settings hold modifications, ResetToModelValues runs before
						// ConfirmSettings. A cancelled restart is ignored, while other errors
						// reach the outer handlers.
						if ( Activity.RepeatTestSettings.HasModifications )
							ResetToModelValues();
						RepeatTestActivity.ConfirmSettings();
						try
						{
							await Activity.StartAsync();
						}
						catch ( OperationCanceledException ) {}
						break;
					case RepeatabilityState.AwaitingPanEmptyConfirmation:
						Activity.ConfirmPanEmpty();
						break;
					case RepeatabilityState.ReadyToFinish:
						Activity.Finish();
						break;
					// Both takeover states take the weight in the same way.
					case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
					case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
						Activity.TakeWeight();
						break;
				}
			}
			catch ( ConnectorException )
			{
				EventNotifier.Publish( new ConnectionRequiredEvent() );
			}
			catch ( Exception ex ) 
			{
				Logger.Error( ex );
			}
		}

		private void Undo()
		{
			RepeatTestActivity.Undo();
			// Re-evaluated right away because the activity's CanUndo may change after each undo
			// step.
			UndoCommand.RaiseCanExecuteChanged();
		}

		protected override void Reset()
		{
			try
			{
				// With unsaved data, the reset happens only if the user confirms the prompt;
				// otherwise it runs at once. Both paths reset the activity first, then the view
				// values.
				if ( Activity.HasUnsavedData )
				{
					CancelConfirmationRequest.Raise( new Confirmation( Confirmation.ConfirmationMode.NoCancel )
					{
						Title = global::PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
						Content = global::PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
					}, r =>
					{
						if ( r.Confirmed )
						{
							Activity.Reset();
							ResetToModelValues();
						}
					} );
				}
				else
				{
					Activity.Reset();
					ResetToModelValues();
				}
			}
			catch ( Exception ex )
			{
				Logger.Error( ex );
			}
		}

		public override bool SopTestProceduresLinkVisible
		{
			// The link is shown only when this document is available; OpenSop opens the same
			// document key.
			get { return MediaManager.IsDocumentAvailable("MassComparatorSopManufacturerToleranceNumber"); }
		}

		protected override void OpenSop()
		{
			MediaManager.OpenDocument("MassComparatorSopManufacturerToleranceNumber");
		}

		#endregion
	}
}
