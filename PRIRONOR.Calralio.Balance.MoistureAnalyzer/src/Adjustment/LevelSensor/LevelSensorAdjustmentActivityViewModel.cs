/*
 * Adapts a LevelSensorAdjustmentActivity for display: its state is turned into a button label, an
 * instruction, visibility flags and four commands. Nothing is cached. Every property reads the
 * activity live, so the activity's PropertyChanged handler is how the view learns that values
 * changed. On a State change the handler re-queries both guarded commands, re-raises the derived
 * properties and, on entering InstrumentInclinationAdjusted, starts the post adjustment itself.
 * Remark goes through the validation base, and any change in its errors re-queries Proceed. A
 * connector failure while switching the level light becomes a ConnectionRequiredEvent instead of
 * an error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.LevelSensor
{
    /// <summary>
    /// View model of the moisture analyzer's level sensor adjustment: Proceed walks the activity through its steps,
    /// and once the inclination is adjusted the follow-up reading of the level starts on its own.
    /// </summary>
    public class LevelSensorAdjustmentActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Static, so one logger serves every instance; only SwitchLevelLight writes to it.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        private readonly LevelSensorAdjustmentActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        public LevelSensorAdjustmentActivityViewModel(LevelSensorAdjustmentActivity activity, IEventNotifier eventNotifier)
        {
            // Both checks run before the subscription below, so a rejected argument leaves no
            // handler attached to the activity.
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
            // The derived properties below hold no copies, so this handler is their only source of
            // change notices.
            _activity.PropertyChanged += _activity_PropertyChanged;

            // CanProceed and CanReset are only re-evaluated when RaiseCanExecuteChanged is called,
            // which happens in the State and Checklist branches of the handler and on
            // ErrorsChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            // The light commands have no can-execute predicate, so they always report executable;
            // CanTurnLevelLightsOnOrOff is the only state-based gate for them.
            TurnOnLightCommand = new DelegateCommand(() => SwitchLevelLight(_activity.TurnOnLevelLight));
            TurnOffLightCommand = new DelegateCommand(() => SwitchLevelLight(_activity.TurnOffLevelLight));

            // CanProceed reads HasErrors for the result states, so each change in validation
            // errors must re-query the command.
            ErrorsChanged += (sender, e) => ProceedCommand.RaiseCanExecuteChanged();
            // Remark keeps its value in the base class's property store and is registered here
            // against the activity, not held in a field of this class.
            RegisterProperty<string>(_activity, nameof(Remark));
        }

        public string Name => _activity.Name;

        public LevelSensorAdjustmentState State => _activity.State;

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand TurnOnLightCommand { get; }

        public DelegateCommand TurnOffLightCommand { get; }

        public string Remark
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public IEnumerable<IChecklistItem> Checklist => _activity.Checklist;

        public IEnumerable<IChecklistItemOption> ChecklistOptions => _activity.ChecklistOptions;

        /// <summary>
        /// The result is given once the level is read after the adjustment.
        /// </summary>
        public bool UserFeedbackVisible => _activity.State == LevelSensorAdjustmentState.InstrumentLeveled ||
                                           _activity.State == LevelSensorAdjustmentState.InstrumentInclined;

        /// <summary>
        /// For example, in AwaitingLevelInstrument this is false, while in AwaitingStart or on a
        /// leveled or inclined result it is true.
        /// </summary>
        public bool CanTurnLevelLightsOnOrOff => _activity.State == LevelSensorAdjustmentState.AwaitingStart || UserFeedbackVisible;

        /// <summary>
        /// A leveled or inclined result is finished only with the result chosen (the record needs it).
        /// </summary>
        public bool CanProceed()
        {
            // The waiting states and InstrumentBusy always allow Proceed. The reading states, mode
            // switching and InstrumentInclinationAdjusted fall to default and give false, so the
            // button stays disabled while the post adjustment started by the handler runs. For
            // example, InstrumentLeveled with unsaved data but an invalid Remark gives false.
            switch (_activity.State)
            {
                case LevelSensorAdjustmentState.AwaitingStart:
                case LevelSensorAdjustmentState.AwaitingInclineInstrument:
                case LevelSensorAdjustmentState.AwaitingLevelInstrument:
                case LevelSensorAdjustmentState.InstrumentBusy:
                    return true;
                case LevelSensorAdjustmentState.InstrumentLeveled:
                case LevelSensorAdjustmentState.InstrumentInclined:
                    return _activity.HasUnsavedData && !HasErrors;
                default:
                    return false;
            }
        }

        /// <summary>
        /// No reset while the analyzer switches mode or takes a reading.
        /// </summary>
        public bool CanReset()
        {
            // Every state not listed, including the awaiting steps, the results and
            // InstrumentBusy, allows a reset.
            switch (_activity.State)
            {
                case LevelSensorAdjustmentState.Initializing:
                case LevelSensorAdjustmentState.AwaitingModeSwitch:
                case LevelSensorAdjustmentState.SwitchingMode:
                case LevelSensorAdjustmentState.AwaitingStart:
                case LevelSensorAdjustmentState.PreAdjusting:
                case LevelSensorAdjustmentState.ReadingInclinedInstrument:
                case LevelSensorAdjustmentState.ReadingLeveledInstrument:
                    return false;
                default:
                    return true;
            }
        }

        public string ProceedLabel
        {
            get
            {
                // Start covers everything up to AwaitingStart, Finish covers the results and
                // InstrumentBusy, and Next covers the awaiting and reading steps. Its labels come
                // from Calralio.Properties.Text, while the instructions below use the aliased
                // Balance Text class.
                switch (_activity.State)
                {
                    case LevelSensorAdjustmentState.Initializing:
                    case LevelSensorAdjustmentState.AwaitingModeSwitch:
                    case LevelSensorAdjustmentState.SwitchingMode:
                    case LevelSensorAdjustmentState.AwaitingStart:
                        return Calralio.Properties.Text.Start;
                    case LevelSensorAdjustmentState.InstrumentInclinationAdjusted:
                    case LevelSensorAdjustmentState.InstrumentLeveled:
                    case LevelSensorAdjustmentState.InstrumentInclined:
                    case LevelSensorAdjustmentState.InstrumentBusy:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        public Instruction Instruction
        {
            get
            {
                // A new Instruction is built on each read. Initializing and any unlisted state
                // give an instruction with empty text.
                switch (_activity.State)
                {
                    case LevelSensorAdjustmentState.AwaitingModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case LevelSensorAdjustmentState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);
                    case LevelSensorAdjustmentState.AwaitingStart:
                        return new Instruction(Text.LevelSensorAdjustmentLevelInstrumentInstruction, Text.StartAdjustmentInstruction);
                    case LevelSensorAdjustmentState.PreAdjusting:
                    case LevelSensorAdjustmentState.ReadingInclinedInstrument:
                    case LevelSensorAdjustmentState.ReadingLeveledInstrument:
                        return new Instruction(Text.PleaseWait);
                    case LevelSensorAdjustmentState.AwaitingInclineInstrument:
                        return new Instruction(Text.LevelSensorAdjustmentInclineInstrumentInstruction, Text.ConfirmWithNextInstruction);
                    case LevelSensorAdjustmentState.AwaitingLevelInstrument:
                        return new Instruction(Text.LevelSensorAdjustmentLevelInstrumentInstruction, Text.ConfirmWithNextInstruction);
                    case LevelSensorAdjustmentState.InstrumentInclinationAdjusted:
                    case LevelSensorAdjustmentState.InstrumentLeveled:
                    case LevelSensorAdjustmentState.InstrumentInclined:
                        return new Instruction(Text.LevelSensorAdjustmentInstrumentAdjustedInstruction);
                    case LevelSensorAdjustmentState.InstrumentBusy:
                        // InstrumentBusy is the only state shown with the warning character.
                        return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        /// <summary>
        /// Reaching InstrumentInclinationAdjusted starts the activity's post adjustment (restart of the sensor and
        /// the continuous reading of the level) after the view was told of the new state.
        /// </summary>
        private async void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each branch raises only the notices its property feeds, so adding a property that
            // depends on State means adding it to the first list.
            switch (e.PropertyName)
            {
                case nameof(_activity.State):
                    ProceedCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(CanTurnLevelLightsOnOrOff));
                    RaisePropertyChanged(nameof(UserFeedbackVisible));
                    // The check runs after all notices are raised, so the view already shows the
                    // adjusted instruction while StartPostAdjustmentAsync runs; a State change the
                    // activity raises meanwhile re-enters this handler.
                    if (_activity.State == LevelSensorAdjustmentState.InstrumentInclinationAdjusted)
                    {
                        await _activity.StartPostAdjustmentAsync();
                    }

                    break;
                // Proceed is re-queried here even though CanProceed never reads the checklist
                // itself.
                case nameof(_activity.Checklist):
                    ProceedCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Checklist));
                    break;
                // Re-raised so the view rereads Remark after the activity changes it.
                case nameof(_activity.Remark):
                    RaisePropertyChanged(nameof(Remark));
                    break;
            }
        }

        /// <summary>
        /// DelegateCommand takes a plain action, so the activity's task is awaited inside an async
        /// void method; the button is only disabled during the run through State changes.
        /// </summary>
        private async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// ResetToModelValues runs second, after the activity itself has been reset.
        /// </summary>
        private void Reset()
        {
            _activity.Reset();
            ResetToModelValues();
        }

        /// <summary>
        /// The catch order matters: ConnectorException must come before Exception to be reported as
        /// a lost connection. A connector failure is published and not logged, any other failure is
        /// logged, and nothing is rethrown, so the command never faults.
        /// </summary>
        private async void SwitchLevelLight(Func<System.Threading.Tasks.Task> switchLight)
        {
            try
            {
                await switchLight();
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
    }
}
