/*
 * Exposes a FactoryZeroAdjustmentActivity to the UI as Proceed, Reset and Repeat commands plus a
 * button label and an instruction text, all derived from the activity's State, ErrorState and
 * Result. The constructor subscribes to the activity's PropertyChanged. When State or ErrorState
 * changes, the handler re-evaluates the commands and raises change notifications for the derived
 * properties. Proceed either starts or finishes the activity, depending on its state. Reset asks
 * the user for confirmation through CancelConfirmationRequest when there is unsaved data.
 * Exceptions are logged, and a ConnectorException also publishes a ConnectionRequiredEvent.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Adjustment.FactoryZero
{
    public class FactoryZeroAdjustmentActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Static, so a single logger is shared by every instance of this class and its subclasses.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();
        private readonly FactoryZeroAdjustmentActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        
        #region Properties

        /// <summary>
        /// Pass-through properties; of these, only Result is re-announced here, whenever State
        /// changes.
        /// </summary>
        public string Name => _activity.Name;

        public ExecutorResult Result => _activity.Result;

        public ErrorState ErrorState => _activity.ErrorState;

        /// <summary>
        /// Gives subclasses access to the notifier passed to the constructor.
        /// </summary>
        protected IEventNotifier EventNotifier => _eventNotifier;

        #region Commands

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand RepeatCommand { get; }

        /// <summary>
        /// Raised by Reset when the activity has unsaved data; the view shows the Yes/No dialog and
        /// hands the answer back to the callback.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }
        
        #endregion

        #endregion Properties

        /// <summary>
        /// Proceed is allowed only in the two states it handles: Initialized (start) and
        /// ReadyToFinish (finish). It also requires no error or only InstrumentBusy. For example,
        /// ReadyToFinish with NoValidWeight gives false.
        /// </summary>
        public virtual bool CanProceed() => (_activity.State == FactoryZeroAdjustmentState.Initialized ||
                                             _activity.State == FactoryZeroAdjustmentState.ReadyToFinish) &&
                                            (ErrorState == ErrorState.None ||
                                             ErrorState == ErrorState.InstrumentBusy);

        /// <summary>
        /// Reset is allowed in every state except these four, and ErrorState plays no part.
        /// </summary>
        public virtual bool CanReset() => _activity.State != FactoryZeroAdjustmentState.Initialized &&
                                          _activity.State != FactoryZeroAdjustmentState.SwitchingMode &&
                                          _activity.State != FactoryZeroAdjustmentState.AwaitingApprovedModeSwitch &&
                                          _activity.State != FactoryZeroAdjustmentState.ReadyToFinish;

        /// <summary>
        /// Repeat is only offered once the activity is ready to finish.
        /// </summary>
        public bool CanRepeat() => _activity.State == FactoryZeroAdjustmentState.ReadyToFinish;

        public virtual string ProceedLabel
        {
            get
            {
                // The SetZero text comes from this assembly's resources, while Start, Finish and
                // Next come from the shared Calralio resources.
                switch (_activity.State)
                {
                    case FactoryZeroAdjustmentState.Activated:
                        return Text.SetZero;
                    case FactoryZeroAdjustmentState.AwaitingSettingsConfirmation:
                        return Calralio.Properties.Text.Start;
                    case FactoryZeroAdjustmentState.ReadyToFinish:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        public virtual Instruction Instruction
        {
            get
            {
                // The four listed error states override the state-based text and show an error
                // mark. Any other ErrorState falls through to the text for the current activity
                // state.
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(Text.NoValidWeightError, Text.NoValidWeightInstruction, InstructionCharacter.ErrorMark);
                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(Text.InvalidBalanceUnitSettingError, Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.ErrorMark);
                    case ErrorState.WrongDsmUnit:
                        return new Instruction(Text.UnsupportedDsmUnitError, Text.UnsupportedDsmUnitInstruction, InstructionCharacter.ErrorMark);
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.ErrorMark);
                    default:
                        switch (_activity.State)
                        {
                            case FactoryZeroAdjustmentState.Activated:
                                return new Instruction(Text.FactoryZeroAdjustmentStartInstruction);
                            case FactoryZeroAdjustmentState.Started:
                                return new Instruction(Text.StartAdjustmentInstruction);
                            case FactoryZeroAdjustmentState.AdjustmentProceeding:
                                return new Instruction(Text.AdjustmentProceeding);
                            case FactoryZeroAdjustmentState.SwitchingMode:
                                return new Instruction(Text.SwitchingToServiceModeInstruction);
                            case FactoryZeroAdjustmentState.AwaitingApprovedModeSwitch:
                                return new Instruction(Text.AwaitingModeSwitchInstruction);
                            case FactoryZeroAdjustmentState.TakingMeasurement:
                                return new Instruction(Text.TakingMeasurementInstruction);
                            case FactoryZeroAdjustmentState.UnloadingInternalWeight:
                                return new Instruction(Text.UnloadingInternalWeightInstruction);
                            case FactoryZeroAdjustmentState.LoadingInternalWeight:
                                return new Instruction(Text.LoadingInternalWeightInstruction);
                            case FactoryZeroAdjustmentState.PushInternalWeight:
                                return new Instruction(Text.PushInternalWeight);
                            case FactoryZeroAdjustmentState.UnloadExternalWeight:
                                return new Instruction(Text.EmptyWeighingPanInstruction);
                            case FactoryZeroAdjustmentState.Finished:
                            case FactoryZeroAdjustmentState.ReadyToFinish:
                                // Success shows a check mark. Failed, UnknownFailure and Aborted
                                // insert the activity's GetErrorMessage into FactoryZeroFailed.
                                // Any other Result makes this getter throw
                                // ArgumentOutOfRangeException.
                                switch (Result)
                                {
                                    case ExecutorResult.Success:
                                        return new Instruction(Text.FactoryZeroSuccess, InstructionCharacter.CheckMark);
                                    case ExecutorResult.Failed:
                                    case ExecutorResult.UnknownFailure:
                                    case ExecutorResult.Aborted:
                                        return new Instruction(string.Format(Text.FactoryZeroFailed, _activity.GetErrorMessage()), InstructionCharacter.ErrorMark);
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                            default:
                                // States without a listed message, such as Initialized, show an
                                // empty instruction.
                                return new Instruction("");
                        }
                }
            }
        }
        
        #region Constructors

        public FactoryZeroAdjustmentActivityViewModel(FactoryZeroAdjustmentActivity activity, IEventNotifier eventNotifier)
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
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            // The subscription is made after the commands are created, because the handler calls
            // RaiseCanExecuteChanged on all three.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        #endregion

        #region EventHandler

        protected void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A State change refreshes all three commands as well as the label, instruction and
            // Result, since all of them depend on State. An ErrorState change refreshes only the
            // commands and the instruction. A null or empty PropertyName matches neither branch,
            // so nothing is refreshed.
            if (e.PropertyName == nameof(FactoryZeroAdjustmentActivity.State))
            {
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
                RepeatCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(Result));
            }
            if (e.PropertyName == nameof(FactoryZeroAdjustmentActivity.ErrorState))
            {
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
                RepeatCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        /// <summary>
        /// Because the method is async void, no caller can observe its exceptions, so every failure
        /// is caught and logged here. The two branches mirror CanProceed; any other state does
        /// nothing. A ConnectorException additionally publishes ConnectionRequiredEvent before
        /// logging. The specific catch must come before the general one.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                if (_activity.State == FactoryZeroAdjustmentState.Initialized)
                {
                    await _activity.StartAsync();
                }
                else if (_activity.State == FactoryZeroAdjustmentState.ReadyToFinish)
                {
                    _activity.Finish();
                }
            }
            catch (ConnectorException ce)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }
            catch(Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// With unsaved data, the reset runs only if the user confirms the dialog, inside its
        /// callback. Otherwise it runs immediately. In both paths the activity is reset first and
        /// ResetToModelValues follows.
        /// </summary>
        private void Reset()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.YesNo)
                    {
                        Title = Calralio.Properties.Text.CancelConfirmationTitle,
                        Content = Calralio.Properties.Text.CancelConfirmationMessage
                    }, (r) =>
                    {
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
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        private void Repeat()
        {
            // Delegates directly to the activity; CanRepeat limits this to ReadyToFinish.
            _activity.Repeat();
        }
        #endregion eventhandler
        
        
    }
}
