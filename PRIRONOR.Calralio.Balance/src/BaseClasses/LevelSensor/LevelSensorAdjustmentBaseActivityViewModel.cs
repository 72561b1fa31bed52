/*
 * Presents a LevelSensorAdjustmentBaseActivity to a view by turning the activity's State into
 * command availability, instruction text, button labels and visibility flags. Every
 * state-dependent getter reads the activity live, and the activity's PropertyChanged events are
 * forwarded as change notifications for the derived properties. The commands pass user actions on
 * to the activity asynchronously: a ConnectorException becomes a ConnectionRequiredEvent, and any
 * other exception is logged. Reset asks for confirmation first when the activity has unsaved data.
 * When the state reaches InstrumentInclinationAdjusted, post-adjustment starts without any user
 * action.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor
{
    public class LevelSensorAdjustmentBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Stored values

        /// <summary>
        /// The activity is the only holder of adjustment state; this view model copies none of it,
        /// so every getter reflects the activity at the moment it is read.
        /// </summary>
        private readonly LevelSensorAdjustmentBaseActivity _activity;
        /// <summary>
        /// Used only to publish ConnectionRequiredEvent when a call to the activity throws
        /// ConnectorException.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        #endregion

        #region Delegates

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand TurnOnLightCommand { get; }
        public DelegateCommand TurnOffLightCommand { get; }

        /// <summary>
        /// Waiting states and InstrumentBusy always allow proceeding. Leveled and inclined results
        /// need unsaved data and no validation errors. Every other state, such as the reading or
        /// pre-adjusting phases, blocks it. For example, InstrumentLeveled with HasUnsavedData true
        /// and HasErrors true gives false.
        /// </summary>
        public bool CanProceed()
        {
            switch (_activity.State)
            {
                case LevelSensorAdjustmentState.AwaitingStart:
                case LevelSensorAdjustmentState.AwaitingInclineInstrument:
                case LevelSensorAdjustmentState.AwaitingLevelInstrument:
                case LevelSensorAdjustmentState.InstrumentBusy:
                {
                    return true;
                }

                case LevelSensorAdjustmentState.InstrumentLeveled:
                case LevelSensorAdjustmentState.InstrumentInclined:
                {
                    // HasErrors comes from the validation base, and ErrorsChanged triggers a
                    // refresh of ProceedCommand so this result is re-evaluated.
                    return _activity.HasUnsavedData && !HasErrors;
                }

                default:
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reset is blocked while the activity is initializing, switching mode, awaiting start or
        /// taking readings. All remaining states allow it, including InstrumentBusy and the
        /// adjusted, leveled and inclined results.
        /// </summary>
        public bool CanReset()
        {
            switch (_activity.State)
            {
                case LevelSensorAdjustmentState.Initializing:
                case LevelSensorAdjustmentState.AwaitingModeSwitch:
                case LevelSensorAdjustmentState.SwitchingMode:
                case LevelSensorAdjustmentState.AwaitingStart:
                case LevelSensorAdjustmentState.PreAdjusting:
                case LevelSensorAdjustmentState.ReadingInclinedInstrument:
                case LevelSensorAdjustmentState.ReadingLeveledInstrument:
                {
                    return false;
                }

                default:
                {
                    return true;
                }
            }
        }

        #endregion

        #region Bindables

        public string Name => _activity.Name;

        #region Interaction requests

        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        #endregion

        public LevelSensorAdjustmentState State => _activity.State;

        /// <summary>
        /// True only in the three result states, which are the same states that get the adjusted
        /// instruction text.
        /// </summary>
        public bool UserFeedbackVisible
        {
            get
            {
                return _activity.State == LevelSensorAdjustmentState.InstrumentInclinationAdjusted ||
                    _activity.State == LevelSensorAdjustmentState.InstrumentLeveled ||
                    _activity.State == LevelSensorAdjustmentState.InstrumentInclined;
            }
        }

        /// <summary>
        /// The light commands have no can-execute predicate, so this flag is exposed separately for
        /// the three states in which toggling is offered.
        /// </summary>
        public bool CanTurnLevelLightsOnOrOff
        {
            get
            {
                switch (_activity.State)
                {
                    case LevelSensorAdjustmentState.AwaitingStart:
                    case LevelSensorAdjustmentState.InstrumentLeveled:
                    case LevelSensorAdjustmentState.InstrumentInclined:
                    {
                        return true;
                    }

                    default:
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// A new Instruction is built on every read. States not listed, such as Initializing, get
        /// an instruction with empty text.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case LevelSensorAdjustmentState.AwaitingModeSwitch:
                    {
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    }

                    case LevelSensorAdjustmentState.SwitchingMode:
                    {
                        return new Instruction(Text.SwitchingToServiceModeInstruction);
                    }

                    case LevelSensorAdjustmentState.AwaitingStart:
                    {
                        return new Instruction(Text.LevelSensorAdjustmentLevelInstrumentInstruction, Text.StartAdjustmentInstruction);
                    }

                    case LevelSensorAdjustmentState.PreAdjusting:
                    case LevelSensorAdjustmentState.ReadingInclinedInstrument:
                    case LevelSensorAdjustmentState.ReadingLeveledInstrument:
                    {
                        return new Instruction(Text.PleaseWait);
                    }

                    case LevelSensorAdjustmentState.AwaitingInclineInstrument:
                    {
                        return new Instruction(Text.LevelSensorAdjustmentInclineInstrumentInstruction, Text.ConfirmWithNextInstruction);
                    }

                    case LevelSensorAdjustmentState.AwaitingLevelInstrument:
                    {
                        return new Instruction(Text.LevelSensorAdjustmentLevelInstrumentInstruction, Text.ConfirmWithNextInstruction);
                    }

                    case LevelSensorAdjustmentState.InstrumentInclinationAdjusted:
                    case LevelSensorAdjustmentState.InstrumentLeveled:
                    case LevelSensorAdjustmentState.InstrumentInclined:
                    {
                        return new Instruction(Text.LevelSensorAdjustmentInstrumentAdjustedInstruction);
                    }

                    case LevelSensorAdjustmentState.InstrumentBusy:
                    {
                        // InstrumentBusy is the only state given the Warning character, along with
                        // an error text and a follow-up instruction.
                        return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                    }

                    default:
                    {
                        return new Instruction(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Setup states show Start, even Initializing where CanProceed is false. Result states and
        /// InstrumentBusy show Finish. Any other state, for example AwaitingInclineInstrument,
        /// shows Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case LevelSensorAdjustmentState.Initializing:
                    case LevelSensorAdjustmentState.AwaitingModeSwitch:
                    case LevelSensorAdjustmentState.SwitchingMode:
                    case LevelSensorAdjustmentState.AwaitingStart:
                    {
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    }

                    case LevelSensorAdjustmentState.InstrumentInclinationAdjusted:
                    case LevelSensorAdjustmentState.InstrumentLeveled:
                    case LevelSensorAdjustmentState.InstrumentInclined:
                    case LevelSensorAdjustmentState.InstrumentBusy:
                    {
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    }

                    default:
                    {
                        return PRIRONOR.Calralio.Properties.Text.Next;
                    }
                }
            }
        }

        public string Remark
        {
            // The value is held through the base class's GetProperty and SetProperty rather than
            // in a field of this class.
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public System.Collections.Generic.IEnumerable<IChecklistItem> Checklist => _activity.Checklist;

        public System.Collections.Generic.IEnumerable<IChecklistItemOption> ChecklistOptions => _activity.ChecklistOptions;

        #endregion

        #region Constructors

        public LevelSensorAdjustmentBaseActivityViewModel(LevelSensorAdjustmentBaseActivity activity, IEventNotifier eventNotifier)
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
            _activity.PropertyChanged += _activity_PropertyChanged;

            _eventNotifier = eventNotifier;

            // Passing CanProceed and CanReset ties the enabled state of these two commands to the
            // activity state. It is refreshed only when RaiseCanExecuteChanged is called.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            TurnOnLightCommand = new DelegateCommand(TurnOnLevelLight);
            TurnOffLightCommand = new DelegateCommand(TurnOffLevelLight);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Validation changes affect CanProceed, so they must refresh ProceedCommand as well.
            ErrorsChanged += ActivityViewModel_ErrorsChanged;

            // Remark is registered with the activity last, after the commands and event handlers
            // exist.
            RegisterProperty<string>(_activity, nameof(Remark));
        }

        #endregion

        #region Event Handling

        private static readonly ILogger Logger = new Logger();

        private void ActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs as async void, so the handler returns to the event source at its first await.
        /// </summary>
        private async void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_activity.State):
                {
                    // Both commands and all state-derived properties are refreshed before
                    // post-adjustment is awaited, so the view already shows the adjusted state
                    // while post-adjustment runs.
                    ProceedCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(CanTurnLevelLightsOnOrOff));
                    RaisePropertyChanged(nameof(UserFeedbackVisible));

                    // CanProceed is false in InstrumentInclinationAdjusted (default branch), so
                    // this automatic call is the only thing that moves the activity on from that
                    // state.
                    if (_activity.State == LevelSensorAdjustmentState.InstrumentInclinationAdjusted)
                    {
                        await _activity.StartPostAdjustmentAsync();
                    }

                    break;
                }

                case nameof(_activity.Checklist):
                {
                    // A checklist change re-queries CanProceed, so the Proceed button follows any
                    // change the activity makes alongside it.
                    ProceedCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Checklist));
                    
                    break;
                }

                // Remark changes raised by the activity are echoed so that a binding to Remark on
                // this view model updates.
                case nameof(_activity.Remark):
                {
                    RaisePropertyChanged(nameof(Remark));
                    break;
                }
            }
        }

        /// <summary>
        /// Async void: exceptions must be caught here because no caller can observe them.
        /// </summary>
        private async void TurnOnLevelLight()
        {
            try
            {
                await _activity.TurnOnLevelLight();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception exception)
            {
                // Non-connector failures are only logged; the command ends without any message to
                // the user.
                Logger.Error(exception);
            }
        }

        private async void TurnOffLevelLight()
        {
            try
            {
                await _activity.TurnOffLevelLight();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Proceed is async void, so exceptions from the activity's Proceed are handled here the
        /// same way as for the light commands.
        /// </summary>
        public async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Without unsaved data, the reset runs at once. With unsaved data, it runs only in the
        /// confirmation callback when the user confirms. Both paths call _activity.Reset before
        /// ResetToModelValues, in that order.
        /// </summary>
        private void Reset()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    // On Cancel the callback does nothing, so the activity and the view model keep
                    // their current values.
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                    {
                        Title = PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
                        Content = PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
                    },
                        r => { if (r.Confirmed) { _activity.Reset(); ResetToModelValues(); } });
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception exception)
            {
                // Covers the immediate path and the raising of the request; the callback passed to
                // Raise may run later.
                Logger.Error(exception);
            }
        }

        #endregion

        /// <summary>
        /// Always false for this view model, whatever the activity state.
        /// </summary>
        public bool HasMultipleItems => false;
    }
}
