/*
 * Wraps a SensitivityAdjustmentActivityBase for the view. Most properties read straight through to
 * the activity, and the constructor subscribes to the activity's PropertyChanged so that State and
 * ErrorState changes re-raise the derived properties and re-query the three commands' can-execute.
 * Proceed starts the activity while it is Activated and finishes it at ReadyToFinish. Reset asks
 * for confirmation through CancelConfirmationRequest only when the activity has unsaved data, and
 * Repeat passes the call on to the activity. Proceed and Reset log exceptions instead of
 * rethrowing them. Derived view models may override the labels, the visibility, the instruction,
 * CanProceed, CanReset and the change handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{
    /// <summary>
    /// Base view model for all sensitivity adjustment activities.
    /// </summary>
    public abstract class SensitivityAdjustmentActivityViewModelBase : ValidatableObservableObject, IViewModel
    {
        #region Fields

        /// <summary>
        /// Default logger for this class.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Activity underlying the view model.
        /// </summary>
        private readonly SensitivityAdjustmentActivityBase _activity;

        /// <summary>
        /// Shared event notifier.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a list of all step logs that belong to all measurements steps of an adjustment activity.
        /// </summary>
        public IEnumerable<SensitivityMeasurement> StepLogs => _activity.StepLogs;

        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string Name => _activity.Name;

        /// <summary>
        /// Gets the visibility of the Measurement view.
        /// </summary>
        public bool MeasurementVisible => (_activity.State == SensitivityAdjustmentState.AdjustmentProceeding ||
                                           _activity.State == SensitivityAdjustmentState.TakingMeasurement ||
                                           _activity.State == SensitivityAdjustmentState.UnloadingInternalWeight ||
                                           _activity.State == SensitivityAdjustmentState.LoadingInternalWeight ||
                                           _activity.State == SensitivityAdjustmentState.PushInternalWeight ||
                                           _activity.State == SensitivityAdjustmentState.ReadyToFinish ||
                                           _activity.State == SensitivityAdjustmentState.SwitchingMode ||
                                           _activity.State == SensitivityAdjustmentState.LoadExternalWeight ||
                                           _activity.State == SensitivityAdjustmentState.UnloadExternalWeight) &&
                                          _activity.ShowMeasurements;

        /// <summary>
        /// Gets the visiblity state fo the results view.
        /// </summary>
        public virtual bool ResultsVisible => _activity.State == SensitivityAdjustmentState.ReadyToFinish
                                              && _activity.Result == ExecutorResult.Passed && HasCorrectionValue;

        /// <summary>
        /// Gets whether the adjustment produced a correction value or not.
        /// </summary>
        public bool HasCorrectionValue => !string.IsNullOrEmpty(_activity.ResultString);

        /// <summary>
        /// Gets the command to execute when trying to proceed.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Gets the command to execute when trying to reset the adjustment.
        /// </summary>
        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// Gets the command to execute when trying to repeat the adjustment.
        /// </summary>
        public DelegateCommand RepeatCommand { get; }

        /// <summary>
        /// Gets the confirmation interaction request used to confirm a reset action that exits the function.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// Determines whether the activity can proceed.
        /// </summary>
        /// <returns>True if the acticity can proceed, false otherwise.</returns>
        public virtual bool CanProceed()
        {
            // Proceed is only offered to start (Activated) or to finish (ReadyToFinish).
            // InstrumentBusy does not block it; every other error state does. For example,
            // ReadyToFinish with ErrorState.NoValidWeight gives false.
            return (_activity.State == SensitivityAdjustmentState.Activated ||
                    _activity.State == SensitivityAdjustmentState.ReadyToFinish) && 
                   (ErrorState == ErrorState.NoError || ErrorState == ErrorState.InstrumentBusy);
        }

        /// <summary>
        /// Determines whether the activity allows resetting.
        /// </summary>
        /// <returns>True is the activity allows resetting, false otherwise.</returns>
        public virtual bool CanReset()
        {
            // Reset is offered only while an adjustment is actually running. It is refused before
            // start, during a mode switch or its approval, after settings are confirmed, at
            // ReadyToFinish, and under any error state. Unlike CanProceed, InstrumentBusy also
            // blocks it.
            return _activity.State != SensitivityAdjustmentState.Activated
                && _activity.State != SensitivityAdjustmentState.SwitchingMode
                && _activity.State != SensitivityAdjustmentState.AwaitingApprovedModeSwitch
                && _activity.State != SensitivityAdjustmentState.SettingsConfirmed
                && _activity.State != SensitivityAdjustmentState.ReadyToFinish
                && _activity.ErrorState == ErrorState.NoError;
        }

        /// <summary>
        /// Repeat depends only on ReadyToFinish and ignores ErrorState.
        /// </summary>
        public bool CanRepeat()
        {
            return _activity.State == SensitivityAdjustmentState.ReadyToFinish;
        }

        /// <summary>
        /// Gets the label of the proceed button.
        /// </summary>
        public virtual string ProceedLabel
        {
            get
            {
                // AwaitingSettingsConfirmation shares the Start label with Activated. Every state
                // not listed, such as TakingMeasurement, shows Next.
                switch (_activity.State)
                {
                    case SensitivityAdjustmentState.Activated:
                    case SensitivityAdjustmentState.AwaitingSettingsConfirmation:
                        return Calralio.Properties.Text.Start;
                    case SensitivityAdjustmentState.ReadyToFinish:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        /// <summary>
        /// Gets the shared event notifier
        /// </summary>
        protected IEventNotifier EventNotifier => _eventNotifier;

        /// <summary>
        /// Gets the underlying activity.
        /// </summary>
        protected SensitivityAdjustmentActivityBase Activity => _activity;

        /// <summary>
        /// Gets the final result correction value of the adjustment.
        /// </summary>
        public string DisplayResultString => _activity.ResultString;

        /// <summary>
        /// Gets the overall result (calibration) value of the adjustment.
        /// </summary>
        public ExecutorResult Result => _activity.Result;

        /// <summary>
        /// Gets the error state of the activity.
        /// </summary>
        public ErrorState ErrorState => _activity.ErrorState;

        /// <summary>
        /// Gets the id of the instruction to display in the Instruction view.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                // Error states are checked before the activity state, so NoValidWeight during
                // TakingMeasurement shows the error text rather than the measurement text. Any
                // other ErrorState falls through to the state-based instruction.
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(Balance.Properties.Text.NoValidWeightError,
                                               Balance.Properties.Text.NoValidWeightInstruction, InstructionCharacter.Error);

                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(Balance.Properties.Text.InvalidBalanceUnitSettingError,
                                               Balance.Properties.Text.InvalidBalanceUnitSettingInstruction,
                                               InstructionCharacter.Error);

                    case ErrorState.WrongDsmUnit:
                        return new Instruction(Balance.Properties.Text.UnsupportedDsmUnitError,
                                               Balance.Properties.Text.UnsupportedDsmUnitInstruction,
                                               InstructionCharacter.Error);

                    case ErrorState.InstrumentBusy:
                        return new Instruction(Balance.Properties.Text.InstrumentBusyError,
                                               Balance.Properties.Text.InstrumentBusyInstruction,
                                               InstructionCharacter.Error);
                }

                // Activated and Started show the same start instruction.
                switch (_activity.State)
                {
                    case SensitivityAdjustmentState.Activated:
                        return new Instruction(Balance.Properties.Text.StartAdjustmentInstruction);
                    case SensitivityAdjustmentState.Started:
                        return new Instruction(Balance.Properties.Text.StartAdjustmentInstruction);
                    case SensitivityAdjustmentState.AwaitingApprovedModeSwitch:
                        return new Instruction(Balance.Properties.Text.AwaitingModeSwitchInstruction);
                    case SensitivityAdjustmentState.TakingMeasurement:
                        return new Instruction(Balance.Properties.Text.TakingMeasurementInstruction);
                    case SensitivityAdjustmentState.UnloadingInternalWeight:
                        return new Instruction(Balance.Properties.Text.UnloadingInternalWeightInstruction);
                    case SensitivityAdjustmentState.LoadingInternalWeight:
                        return new Instruction(Balance.Properties.Text.LoadingInternalWeightInstruction);
                    case SensitivityAdjustmentState.PushInternalWeight:
                        return new Instruction(Balance.Properties.Text.PushInternalWeight);
                    case SensitivityAdjustmentState.UnloadExternalWeight:
                        return new Instruction(Balance.Properties.Text.EmptyWeighingPanInstruction);

                    // Finished and ReadyToFinish pick their text from Result. A Result such as
                    // InProgress reaches the default case and makes the getter throw.
                    case SensitivityAdjustmentState.Finished:
                    case SensitivityAdjustmentState.ReadyToFinish:
                        switch (Result)
                        {
                            case ExecutorResult.Passed:
                                return new Instruction(Balance.Properties.Text.AdjustmentResultPassed,
                                                       Balance.Properties.Text.FinishAdjustmentInstruction,
                                                   InstructionCharacter.Success);
                            case ExecutorResult.Cancel:
                                return new Instruction(Balance.Properties.Text.AdjustmentResultCancel,
                                                       Balance.Properties.Text.ClickFinishToCloseTheAdjustment,
                                                       InstructionCharacter.Error);
                            case ExecutorResult.NotPassed:
                                return new Instruction(Balance.Properties.Text.AdjustmentResultFailed,
                                                       Balance.Properties.Text.FinishAdjustmentInstruction,
                                                       InstructionCharacter.Error);
                            case ExecutorResult.TimeOut:
                                return new Instruction(Balance.Properties.Text.AdjustmentResultTimeout,
                                                       Balance.Properties.Text.FinishAdjustmentInstruction,
                                                       InstructionCharacter.Error);
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    // Any state not listed, for example SettingsConfirmed, SwitchingMode or
                    // LoadExternalWeight, gets an empty instruction.
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SensitivityAdjustmentActivityViewModelBase"/> class.
        /// </summary>
        /// <param name="activity">Activity to display.</param>
        /// <param name="eventNotifier">Event notifier.</param>
        public SensitivityAdjustmentActivityViewModelBase(SensitivityAdjustmentActivityBase activity, IEventNotifier eventNotifier)
        {
            // Both dependencies are required, because every property and command dereferences them
            // without a null check.
            if (activity == null)
            {
                throw new ArgumentNullException(nameof (activity));
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof (eventNotifier));
            }

            _activity = activity;
            _eventNotifier = eventNotifier;

            // Each command is tied to its can-execute method. The commands are re-queried only
            // when _activity_PropertyChanged calls RaiseCanExecuteChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            // This subscription is the only way the view model learns that the activity changed.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        #endregion

        #region ActivityChanged

        protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property derived from State is re-raised here. ResultsVisible,
            // HasCorrectionValue and DisplayResultString also read Result and ResultString, but
            // they are refreshed only on a State change, not when those values change alone.
            if (e.PropertyName == nameof(SensitivityAdjustmentActivityBase.State))
            {
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
                RepeatCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(nameof(MeasurementVisible));
                RaisePropertyChanged(nameof(ResultsVisible));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(DisplayResultString));
                RaisePropertyChanged(nameof(HasCorrectionValue));

                RaisePropertyChanged(nameof(ResetCommand));
            }

            // ErrorState feeds CanProceed, CanReset and Instruction, so only these are refreshed.
            // The visibility and label properties don't read ErrorState.
            if (e.PropertyName == nameof(SensitivityAdjustmentActivityBase.ErrorState))
            {
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
                RepeatCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(nameof(Instruction));

                RaisePropertyChanged(nameof(ResetCommand));
            }
        }

        #endregion

        #region Proceed

        /// <summary>
        /// Proceeds with the next step in the execution.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                // Proceed does nothing in any state other than Activated and ReadyToFinish.
                if (_activity.State == SensitivityAdjustmentState.Activated)
                {
                    // Proceed is async void, so this try/catch is the only place where errors from
                    // StartAsync are handled; the command that invoked it never sees them.
                    await _activity.StartAsync();
                }
                else if (_activity.State == SensitivityAdjustmentState.ReadyToFinish)
                {
                    _activity.Finish();
                }
            }
            catch (ConnectorException ce)
            {
                // A connection failure publishes ConnectionRequiredEvent on the shared notifier
                // before it is logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        #endregion

        #region Reset

        private void Reset()
        {
            try
            {
                // With unsaved data, the reset happens only inside the confirmation callback and
                // only if the user confirms. Declining leaves the activity untouched.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.YesNo)
                    {
                        Title = Calralio.Properties.Text.CancelConfirmationTitle,
                        Content = Calralio.Properties.Text.CancelConfirmationMessage
                    },
                                       r =>
                                       {
                                           if (r.Confirmed)
                                           {
                                               // The activity is reset before ResetToModelValues,
                                               // so the view model's values are restored after the
                                               // model has changed.
                                               _activity.Reset();
                                               ResetToModelValues();
                                           }
                                       });
                }
                else
                {
                    // Without unsaved data, the reset happens immediately with no prompt.
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        #endregion

        #region Repeat

        private void Repeat()
        {
            // Unlike Proceed and Reset, exceptions from Repeat are not caught here and reach the
            // command's caller.
            _activity.Repeat();
        }

        #endregion
    }
}
