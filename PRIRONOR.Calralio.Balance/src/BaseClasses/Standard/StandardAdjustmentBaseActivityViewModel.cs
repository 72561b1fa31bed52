/*
 * Presents a standard balance adjustment activity to a WPF view. Visibility flags, the button
 * label, the instruction text and command availability are computed on demand from the activity's
 * current State, Result and ErrorState rather than stored. The constructor links the reference
 * weight, conventional weight and weight class strings to the activity's settings, builds the
 * Proceed, Reset and Repeat commands, and subscribes to the activity's PropertyChanged event. When
 * the activity reports a change, the handler raises change notifications for the dependent
 * properties and re-queries the commands, so the view reads the derived values again. User actions
 * flow back through the commands into Start, StartAsync, Finish, Reset and Repeat on the activity,
 * and Proceed and Reset log their failures instead of rethrowing them.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using PRIRONOR.Calralio.Balance.Adjustment;
using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Standard
{
    /// <summary>
    /// Derived view models can override MeasurementVisible, CanProceed, CanChangeReferenceWeight,
    /// Instruction and Proceed, and they reach the activity through the protected _activity field.
    /// </summary>
    public class StandardAdjustmentBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Fields

        /// <summary>
        /// Being static, this single logger is shared by every instance of the view model.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        #endregion

        #region Linked properties

        public IEnumerable<ServiceSensitivityMeasurement> StepLogs => _activity.StepLogs;

        public string Name => _activity.Name;

        /// <summary>
        /// Decides which of the two internal weight flags stays visible once the activity reaches
        /// ReadyToFinish.
        /// </summary>
        public int NumberOfInternalWeights => _activity.Settings.NumberOfInternalWeights;

        #endregion

        #region Properties

        //Settings visible
        public bool SettingsVisible => _activity.State == StandardAdjustmentState.NotActivated ||
                                       _activity.State == StandardAdjustmentState.AwaitingSettingsConfirmation;

        //Measurement visibility
        public virtual bool MeasurementVisible => _activity.State == StandardAdjustmentState.SwitchingMode ||
                                                  _activity.State == StandardAdjustmentState.TakingMeasurement ||
                                                  _activity.State == StandardAdjustmentState.UnloadingInternalWeight ||
                                                  _activity.State == StandardAdjustmentState.LoadingInternalWeight ||
                                                  _activity.State == StandardAdjustmentState.TakingMeasurementExt ||
                                                  _activity.State == StandardAdjustmentState.LoadExternalWeight ||
                                                  _activity.State == StandardAdjustmentState.UnloadExternalWeight ||
                                                  _activity.State == StandardAdjustmentState.TakingMeasurementExtUnload ||
                                                  _activity.State == StandardAdjustmentState.ReadyToFinish;


        //Internal weight visibility
        public bool InternalWeightVisible => _activity.State == StandardAdjustmentState.TakingMeasurement ||
                                             _activity.State == StandardAdjustmentState.UnloadingInternalWeight ||
                                             _activity.State == StandardAdjustmentState.LoadingInternalWeight ||
                                             (_activity.State == StandardAdjustmentState.ReadyToFinish &&
                                              NumberOfInternalWeights == 1);

        /// <summary>
        /// The two internal weight flags differ only in ReadyToFinish. With NumberOfInternalWeights
        /// equal to 2, this flag is true and InternalWeightVisible is false; with 1 the result is
        /// reversed. Any other count hides both in that state.
        /// </summary>
        public bool InternalWeightVisible2 => _activity.State == StandardAdjustmentState.TakingMeasurement ||
                                              _activity.State == StandardAdjustmentState.UnloadingInternalWeight ||
                                              _activity.State == StandardAdjustmentState.LoadingInternalWeight ||
                                              (_activity.State == StandardAdjustmentState.ReadyToFinish &&
                                               NumberOfInternalWeights == 2);

        //External weight visibility
        public bool ExternalWeightVisible => _activity.State == StandardAdjustmentState.TakingMeasurementExt ||
                                             _activity.State == StandardAdjustmentState.TakingMeasurementExtUnload ||
                                             _activity.State == StandardAdjustmentState.LoadExternalWeight ||
                                             _activity.State == StandardAdjustmentState.UnloadExternalWeight;

        //Reference weight load/unload arrow visibilities
        public bool ExternalWeightLoadArrow => _activity.State == StandardAdjustmentState.LoadExternalWeight;

        /// <summary>
        /// Each arrow is true in exactly one state, and ExternalWeightVisible covers both of those
        /// states, so an arrow never shows without the external weight panel.
        /// </summary>
        public bool ExternalWeightUnloadArrow => _activity.State == StandardAdjustmentState.UnloadExternalWeight;

        //Commands
        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand RepeatCommand { get; }

        //Interaction requests
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        //Proceed command helper methods
        public virtual bool CanProceed()
        {
            // All three conditions must hold. For example, ReadyToFinish with no validation errors
            // and ErrorState InstrumentBusy gives true, but the same state with NoValidWeight
            // gives false.
            return (_activity.State == StandardAdjustmentState.NotActivated ||
                    _activity.State == StandardAdjustmentState.AwaitingSettingsConfirmation ||
                    _activity.State == StandardAdjustmentState.ReadyToFinish) && !HasErrors &&
                   (ErrorState == ErrorState.NoError || ErrorState == ErrorState.InstrumentBusy);
        }

        //Reset command helper methods
        public bool CanReset()
        {
            // Reset is disabled before activation and while a mode switch is pending or running.
            // It is allowed in every other state, including Finished and ReadyToFinish.
            return _activity.State != StandardAdjustmentState.NotActivated &&
                   _activity.State != StandardAdjustmentState.SwitchingMode &&
                   _activity.State != StandardAdjustmentState.AwaitingApprovedModeSwitch;
        }

        public bool CanRepeat()
        {
            // Repeat is offered only in the state where the proceed button reads Finish.
            return _activity.State == StandardAdjustmentState.ReadyToFinish;
        }

        //ProceedButton label
        public string ProceedLabel
        {
            get
            {
                // Activated and AwaitingSettingsConfirmation read Start, and ReadyToFinish reads
                // Finish. Every other state, NotActivated included, falls to the default Next
                // label.
                switch (_activity.State)
                {
                    case StandardAdjustmentState.Activated:
                        return Text.Start;
                    case StandardAdjustmentState.AwaitingSettingsConfirmation:
                        return Text.Start;
                    case StandardAdjustmentState.ReadyToFinish:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }


        //Weighing unit
        public Unit DisplayUnit => _activity.Settings.MeasurementUnit;

        //Activity Result
        public bool ResultAvailable => _activity.Result != ExecutorResult.NotCompleted;
        /// <summary>
        /// ResultAvailable turns true as soon as the activity's result leaves NotCompleted,
        /// whatever the outcome.
        /// </summary>
        public ExecutorResult Result => _activity.Result;

        //Settings properties
        public string ReferenceWeight
        {
            // Held as text for the input box. The constructor registers this name against the
            // activity settings only when the display unit is supported.
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string WeightClassString
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string ConventionalWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                // The Proceed command is re-queried on every edit, so CanProceed sees the current
                // HasErrors after the new text is set. ReferenceWeight gets the same effect
                // through ObservesProperty in the constructor.
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        //Setting control properties
        public virtual bool CanChangeReferenceWeight => false;

        //Error properties
        public ErrorState ErrorState => _activity.ErrorState;

        /// <summary>
        /// The four error states are checked before the activity state, so an error message
        /// replaces the step instruction. For example, InstrumentBusy during TakingMeasurement
        /// shows the busy text, even though CanProceed still allows proceeding in that error state.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                if (ErrorState == ErrorState.NoValidWeight)
                {
                    return new Instruction(BalanceText.NoValidWeightError, BalanceText.NoValidWeightInstruction,
                        InstructionCharacter.High);
                }

                if (ErrorState == ErrorState.WrongBalanceUnit)
                {
                    return new Instruction(BalanceText.InvalidBalanceUnitSettingError, BalanceText.InvalidBalanceUnitSettingInstruction,
                        InstructionCharacter.High);
                }

                if (ErrorState == ErrorState.WrongDsmUnit)
                {
                    return new Instruction(BalanceText.UnsupportedDsmUnitError, BalanceText.UnsupportedDsmUnitInstruction,
                        InstructionCharacter.High);
                }

                if (ErrorState == ErrorState.InstrumentBusy)
                {
                    return new Instruction(BalanceText.InstrumentBusyError, BalanceText.InstrumentBusyInstruction,
                        InstructionCharacter.High);
                }

                // Without an error, the message follows the step. States that are not listed get
                // an empty instruction.
                switch (_activity.State)
                {
                    case StandardAdjustmentState.Activated:
                        return new Instruction(BalanceText.StartAdjustmentInstruction);
                    case StandardAdjustmentState.AwaitingSettingsConfirmation:
                        return new Instruction(BalanceText.ConfirmAdjustmentSettingsInstruction, BalanceText.ClickStartInstruction);
                    case StandardAdjustmentState.SwitchingMode:
                        return new Instruction(BalanceText.SwitchingToServiceModeInstruction);
                    case StandardAdjustmentState.AwaitingApprovedModeSwitch:
                        return new Instruction(BalanceText.AwaitingModeSwitchInstruction);

                    case StandardAdjustmentState.UnloadingInternalWeight:
                        return new Instruction(BalanceText.UnloadingInternalWeightInstruction);
                    case StandardAdjustmentState.LoadingInternalWeight:
                        return new Instruction(BalanceText.LoadingInternalWeightInstruction);
                    case StandardAdjustmentState.LoadExternalWeight:
                        {
                            // The unit abbreviation is appended directly, with no separator. A
                            // conventional weight text of "200" becomes "200" followed immediately
                            // by the abbreviation, and that combined string is inserted into the
                            // load prompt.
                            string loadWeight = ConventionalWeight + DisplayUnit.LocaleInvariantAbbreviation();
                            return new Instruction(
                                String.Format(BalanceText.PleaseLoadReferenceWeightInstruction, loadWeight));
                        }
                    case StandardAdjustmentState.UnloadExternalWeight:
                        return new Instruction(BalanceText.EmptyWeighingPanInstruction);
                    case StandardAdjustmentState.TakingMeasurement:
                        return new Instruction(BalanceText.TakingMeasurementInstruction);
                    case StandardAdjustmentState.TakingMeasurementExt:
                        return new Instruction(BalanceText.TakingExternalMeasurementInstruction);
                    case StandardAdjustmentState.TakingMeasurementExtUnload:
                        return new Instruction(BalanceText.TakingMeasurementInstruction);
                    case StandardAdjustmentState.Finished:
                    // Finished and ReadyToFinish share the result message; any result value not
                    // listed, such as the balance's refusal, is shown as a failed adjustment.
                    case StandardAdjustmentState.ReadyToFinish:
                        switch (Result)
                        {
                            case ExecutorResult.Passed:
                                return new Instruction(BalanceText.AdjustmentResultPassed, BalanceText.FinishAdjustmentInstruction,
                                    InstructionCharacter.Success);
                            case ExecutorResult.Cancelled:
                                return new Instruction(BalanceText.AdjustmentResultCancel,
                                    BalanceText.ClickFinishToCloseTheAdjustment,
                                    InstructionCharacter.High);
                            case ExecutorResult.Failed:
                            default:
                                return new Instruction(BalanceText.AdjustmentResultFailed, BalanceText.FinishAdjustmentInstruction,
                                    InstructionCharacter.High);
                            case ExecutorResult.Timeout:
                                return new Instruction(BalanceText.AdjustmentResultTimeout, BalanceText.FinishAdjustmentInstruction,
                                    InstructionCharacter.High);
                            case ExecutorResult.NotCompleted:
                                // An unfinished result yields an empty instruction, not a result
                                // message.
                                return new Instruction("");
                        }
                    default:
                        return new Instruction("");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Both arguments are checked before any field is assigned, so a null argument throws
        /// ArgumentNullException and leaves no partly built instance.
        /// </summary>
        public StandardAdjustmentBaseActivityViewModel(StandardAdjustmentBaseActivity activity,
            IEventNotifier eventNotifier)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            _activity = activity;
            _eventNotifier = eventNotifier;

            // With an unsupported display unit, the three settings properties stay unregistered,
            // and their getters return whatever the base class store holds for them.
            if (DisplayUnit.IsSupported())
            {
                // The converters parse the user's text into a Weight in the display unit and
                // format a Weight back with ToString(DisplayUnit, true). A null weight formats to
                // a null string through the null-conditional call.
                RegisterProperty<Weight, string>(_activity.Settings, nameof(ReferenceWeight),
                    str => Weight.FromString(str, DisplayUnit), weight => weight?.ToString(DisplayUnit, true));
                RegisterProperty<Weight, string>(_activity.Settings, nameof(ConventionalWeight),
                    str => Weight.FromString(str, DisplayUnit), weight => weight?.ToString(DisplayUnit, true));
                RegisterProperty<string>(_activity.Settings, nameof(WeightClassString));
            }

            // ObservesProperty makes Prism re-query CanProceed whenever ReferenceWeight raises a
            // change notification.
            ProceedCommand =
                new DelegateCommand(Proceed,
                        CanProceed)
                    .ObservesProperty(() => ReferenceWeight);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();

            // The subscription and the DisplayReady flag come after the commands exist. The
            // handler can reach the ConventionalWeight setter, which calls ProceedCommand, so any
            // notification arriving during this call finds the command already built.
            _activity.PropertyChanged += _activity_PropertyChanged;
            _activity.Settings.DisplayReady = true;
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Because the method is async void, no caller can observe its exceptions. The try block
        /// also encloses the awaited StartAsync, so failures after the await land in the same catch
        /// clauses.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                if (_activity.State == StandardAdjustmentState.NotActivated)
                {
                    _activity.Start();
                }
                else if (_activity.State == StandardAdjustmentState.AwaitingSettingsConfirmation)
                {
                    // When the settings have modifications, ResetToModelValues runs before the
                    // adjustment starts asynchronously.
                    if (_activity.Settings.HasModifications)
                    {
                        ResetToModelValues();
                    }
                    await _activity.StartAsync();
                }
                else if (_activity.State == StandardAdjustmentState.ReadyToFinish)
                {
                    _activity.Finish();
                }
            }
            catch (ConnectorException ex)
            {
                // A connector failure additionally publishes ConnectionRequiredEvent, which the
                // general catch below does not do. Its catch must come first, because C# rejects a
                // specific catch placed after a general one.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void Reset()
        {
            try
            {
                // With unsaved data, the reset waits for a No/Yes confirmation. Otherwise the
                // activity and the view values are reset at once.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.NoYes)
                    {
                        Title = Text.CancelConfirmationTitle,
                        Content = Text.CancelConfirmationMessage
                    }, r =>
                    {
                        // If the user declines, nothing changes and the activity stays in its
                        // current state.
                        if (r.Confirmed)
                        {
                            _activity.Reset();
                            ResetToModelValues();
                        }
                    });
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void Repeat()
        {
            // The command's CanRepeat check limits this call to ReadyToFinish, and any exception
            // from the activity propagates to the caller.
            _activity.Repeat();
        }

        #endregion

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A state change can alter every derived value. All three commands are re-queried,
                // and every state-based property raises a change notification.
                case nameof(StandardAdjustmentBaseActivity.State):
                    ProceedCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Result));
                    RaisePropertyChanged(nameof(SettingsVisible));
                    RaisePropertyChanged(nameof(MeasurementVisible));
                    RaisePropertyChanged(nameof(InternalWeightVisible));
                    RaisePropertyChanged(nameof(InternalWeightVisible2));
                    RaisePropertyChanged(nameof(ExternalWeightVisible));
                    RaisePropertyChanged(nameof(ExternalWeightLoadArrow));
                    RaisePropertyChanged(nameof(ExternalWeightUnloadArrow));
                    RaisePropertyChanged(nameof(ResultAvailable));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(CanChangeReferenceWeight));
                    break;

                // A result change affects only the result itself and the result message in the
                // instruction.
                case nameof(StandardAdjustmentBaseActivity.Result):
                    RaisePropertyChanged(nameof(Result));
                    RaisePropertyChanged(nameof(Instruction));
                    break;

                case nameof(ConventionalWeight):
                case "DisplayReady":
                    // The view's text is cleared only while the settings hold no conventional
                    // weight. The assignment goes through the setter, which also re-queries the
                    // Proceed command.
                    if (_activity.Settings.ConventionalWeight == null)
                    {
                        ConventionalWeight = String.Empty; //If radionbutton is selected the text box must be updated.
                        RaisePropertyChanged(nameof(ConventionalWeight));
                    }
                    break;
                // An error change can enable or disable Proceed and replaces the instruction text,
                // so both are refreshed.
                case nameof(ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Instruction));
                    break;
            }
        }

        /// <summary>
        /// Holds the state and settings that every derived property reads, and it is protected so
        /// subclasses can drive the same activity.
        /// </summary>
        protected readonly StandardAdjustmentBaseActivity _activity;

        /// <summary>
        /// Used only by Proceed, to publish ConnectionRequiredEvent after a connector failure.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
    }
}
