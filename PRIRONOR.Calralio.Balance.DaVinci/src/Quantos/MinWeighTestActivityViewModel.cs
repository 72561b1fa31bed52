/*
 * Presents a minimum-weighing test activity to the view: it turns the activity's state into an
 * instruction, a button label and enabled or disabled commands, and it exposes the test settings
 * as editable, validated properties. Most read-only values are passed straight through from the
 * activity. Commands forward to the activity's async operations and log any failure instead of
 * letting it escape. Activity PropertyChanged events are re-raised under this model's names, and
 * both activity changes and validation-error changes make commands re-check whether they can run.
 * Settings are linked to activity properties in the constructor through RegisterProperty, with
 * converters between the activity's values and the strings shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Text = PRIRONOR.Calralio.Properties.Text;
using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
    public class MinWeighTestActivityViewModel : ValidatableObservableObject, IViewModel

    {
        /// <summary>
        /// One logger is shared by all instances; every command wrapper and the reset confirmation
        /// callback write caught exceptions to it.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// The activity this model wraps and forwards to; it is set once in the constructor and its
        /// PropertyChanged event drives this model's own notifications.
        /// </summary>
        private readonly MinWeighTestActivity _activity;
        private IMediaManager _mediaManager;

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand UnlockHeadCommand { get; }
        public DelegateCommand LockHeadCommand { get; }
        public DelegateCommand MoveLiftUpCommand { get; }
        public DelegateCommand MoveToSafePositionCommand { get; }
        public DelegateCommand RepeatCommand { get; }
        public DelegateCommand ResetCommand { get; }

        public DelegateCommand OpenQuantosServiceManualCommand { get; }

        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// The collections and option lists below are read from the activity on every access, so
        /// they stay in sync with it without being copied.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<IMinWeighMeasurement> MinWeighMeasurements => _activity.MinWeighMeasurements;
        public IList<TypeOfMwWeight> TypeOfMwWeightList => _activity.TypeOfMwWeightList;
        public IList<TypeOfAutoStart> TypeOfAutoStartList => _activity.TypeOfAutoStartList;
        public IList<KFactor> KFactorItems => _activity.KFactorItems;

        /// <summary>
        /// The unit abbreviation shown next to weights; the same DsmUnit is used to parse and
        /// format SmallestNetWeight in the constructor.
        /// </summary>
        public string DsmUnitText => _activity.DsmUnit.LocaleInvariantAbbreviation();

        public Unit DsmUnit => _activity.DsmUnit;

        public IList<Numbers> NumberOfMeasurementsItems => _activity.NumberOfMeasurementsItems;
        public IList<NumberOfTareWeights> TareWeightsItems => _activity.TareWeightsItems;

        /// <summary>
        /// Private, because it is only used to build the instruction text for the Started,
        /// EnterMinWeighData and error states.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        /// <summary>
        /// Change notification for this and the result strings below comes only from
        /// _activity_PropertyChanged, which re-raises them under these names.
        /// </summary>
        public MinWeighTestState MinWeighTestState => _activity.State;

        public string AverageString => _activity.AverageString;
        public string StandardDeviationString => _activity.StandardDeviationString;
        public string MinValueString => _activity.MinValueString;
        public string MinimumWeightString => _activity.MinimumWeightString;
        public string SmallestNetWeightString => _activity.SmallestNetWeightString;
        public bool IsTestPassed => _activity.IsTestPassed;
        public string MaxValueString => _activity.MaxValueString;

        /// <summary>
        /// Maps each test state to the headline, hint and icon shown to the user. A state not
        /// listed in the switch falls through to the ArgumentOutOfRangeException, so a new state
        /// needs a case here.
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case MinWeighTestState.Started:
                        // With a null message the ?. gives null, and null > 0 is false, so both
                        // null and empty messages fall through to the normal instruction.
                        if (DeviceMessage?.Length > 0)
                        {
                            return new Instruction($"{DaVinciText.MessageFromDevice}: \"{DeviceMessage}\"", DaVinciText.ConfirmResultAndClickFinishToEndTheTask, InstructionCharacter.Warning);
                        }

                        return new Instruction(DaVinciText.PerformTheMinWeighTest, BalanceText.PleaseWait);

                    case MinWeighTestState.ReadyToFinish:
                    case MinWeighTestState.Finished:
                        return new Instruction(DaVinciText.MinWeighTestWasSuccessful, BalanceText.ClickFinishToCloseTheActivity, InstructionCharacter.CheckMark);

                    case MinWeighTestState.ReadyToFinishWithError:
                        return new Instruction(DaVinciText.MinWeighTestFailed, BalanceText.ClickFinishToCloseTheActivity, InstructionCharacter.Cross);

                    case MinWeighTestState.IdleState:
                        return new Instruction("");

                    case MinWeighTestState.PutSupportOnPanState:
                        return new Instruction(DaVinciText.AttachTheMinWeighHead, DaVinciText.ClickNextInstruction);

                    case MinWeighTestState.InPreparationState:
                        return new Instruction(DaVinciText.AttachTheMinWeighHead, DaVinciText.ClickNextInstruction);

                    case MinWeighTestState.InWrongHeadTypeState:
                        return new Instruction(DaVinciText.NoTestHeadDetected, DaVinciText.ClickNextInstruction, InstructionCharacter.Cross);

                    case MinWeighTestState.TestRunning:
                        return new Instruction(DaVinciText.PerformTheMinWeighTest, BalanceText.PleaseWait);

                    case MinWeighTestState.CountDownStabTimeState:
                        // The countdown is appended only while it is positive: with a counter of 5
                        // the text ends in "(5)", and at 0 it has no suffix.
                        return new Instruction(BalanceText.WaitingForStabilityInstruction
                                               + (_activity.StabilizationTimeCounter > 0
                                                   ? "(" + _activity.StabilizationTimeCounter + ")"
                                                   : string.Empty), BalanceText.PleaseWait);

                    case MinWeighTestState.EnterMinWeighData:

                        if (DeviceMessage?.Length > 0)
                        {
                            return new Instruction($"{DaVinciText.MessageFromDevice}: \"{DeviceMessage}\"", DaVinciText.ConfirmResultAndClickFinishToEndTheTask, InstructionCharacter.Warning);
                        }

                        return new Instruction(DaVinciText.SpecifyYourMinWeighTestSettings, DaVinciText.ClickNextInstruction);

                    case MinWeighTestState.MotorMoving:
                    case MinWeighTestState.RfIdDataReading:
                    case MinWeighTestState.TestHeadDataAndMoveState:
                        return new Instruction(BalanceText.PleaseWait);

                    case MinWeighTestState.WrongUnitState:
                        return new Instruction(BalanceText.InvalidBalanceUnitSettingError, BalanceText.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Cross);

                    case MinWeighTestState.NoVialFoundState:
                        return new Instruction(DaVinciText.NoCarrierFound, DaVinciText.ClickNextInstruction, InstructionCharacter.Cross);

                    case MinWeighTestState.ErrorState:
                        // Both error states always quote the device message, even when it is
                        // empty, and differ only in the hint: Repeat or Close versus Close only.
                        return new Instruction($"{DaVinciText.MessageFromDevice}: \"{DeviceMessage}\"", DaVinciText.ClickRepeatOrClose, InstructionCharacter.Cross);

                    case MinWeighTestState.FatalErrorState:
                        return new Instruction($"{DaVinciText.MessageFromDevice}: \"{DeviceMessage}\"", DaVinciText.ClickClose, InstructionCharacter.Cross);

                    case MinWeighTestState.AdjustMwCarrierState:
                        return new Instruction(DaVinciText.AdjustMwCarrierInstruction, DaVinciText.ClickNextInstruction);

                    case MinWeighTestState.SetZeroErrorState:
                        return new Instruction(DaVinciText.NotPossibleToTareTheDevice, DaVinciText.ClickNextInstruction, InstructionCharacter.Cross);

                    case MinWeighTestState.NoStableWeightFoundState:
                        return new Instruction("");

                    case MinWeighTestState.InZeroingState:
                        return new Instruction(BalanceText.ZeroOrTareUnit, BalanceText.PleaseWait);

                    case MinWeighTestState.SwitchingMode:
                        return new Instruction(BalanceText.SwitchingToUserModeInstruction);
                }

                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The label follows the same states that CanProceed and RepeatCanProceed use: Close in the
        /// two error states, Finish once the test has ended, and Next for every other state.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case MinWeighTestState.ErrorState:
                    case MinWeighTestState.FatalErrorState:
                        return Text.Close;

                    case MinWeighTestState.ReadyToFinish:
                    case MinWeighTestState.ReadyToFinishWithError:
                    case MinWeighTestState.Finished:
                        return Text.Finish;

                    default:
                        return Text.Next;
                }
            }
        }

        /// <summary>
        /// Exceptions from the activity are logged and swallowed here, so a failed step never
        /// reaches the command.
        /// </summary>
        private async Task Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Validation errors block Proceed only while the settings are being entered; in other
        /// states only the busy states listed below disable it.
        /// </summary>
        private bool CanProceed()
        {
            if (_activity.State == MinWeighTestState.EnterMinWeighData
                && HasErrors)
            {
                return false;
            }

            return _activity.State != MinWeighTestState.TestRunning
                   && _activity.State != MinWeighTestState.MotorMoving
                   && _activity.State != MinWeighTestState.InZeroingState
                   && _activity.State != MinWeighTestState.WrongUnitState
                   && _activity.State != MinWeighTestState.CountDownStabTimeState
                   && _activity.State != MinWeighTestState.SwitchingMode;
        }

        /// <summary>
        /// Always true, so the head and lift commands are enabled in every state; their
        /// RaiseCanExecuteChanged calls have no visible effect.
        /// </summary>
        private bool MotorCanProceed()
        {
            return true;
        }

        /// <summary>
        /// Repeat is offered only after a completed run, whether it passed or failed.
        /// </summary>
        private bool RepeatCanProceed()
        {
            return _activity.State == MinWeighTestState.ReadyToFinish
                   || _activity.State == MinWeighTestState.ReadyToFinishWithError;
        }

        /// <summary>
        /// Reset needs unsaved data, and it is kept off while the device is busy or in an error or
        /// preparation state, so the activity is not reset in the middle of an operation.
        /// </summary>
        private bool ResetCanProceed()
        {
            return _activity.HasUnsavedData
                   && _activity.State != MinWeighTestState.TestRunning
                   && _activity.State != MinWeighTestState.MotorMoving
                   && _activity.State != MinWeighTestState.WrongUnitState
                   && _activity.State != MinWeighTestState.ErrorState
                   && _activity.State != MinWeighTestState.FatalErrorState
                   && _activity.State != MinWeighTestState.InPreparationState
                   && _activity.State != MinWeighTestState.CountDownStabTimeState
                   && _activity.State != MinWeighTestState.InZeroingState;
        }

        /// <summary>
        /// Result-string changes re-raise the statistic strings together, and a state change
        /// refreshes the instruction, label, state and settings that depend on it. Reset and
        /// Proceed are re-checked after every activity property change, because their checks read
        /// State and HasUnsavedData.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MinWeighTestActivity.AverageString)
                || e.PropertyName == nameof(MinWeighTestActivity.MaxValueString)
                || e.PropertyName == nameof(MinWeighTestActivity.MinValueString)
                || e.PropertyName == nameof(MinWeighTestActivity.StandardDeviationString)
                || e.PropertyName == nameof(MinWeighTestActivity.MinimumWeightString)
                || e.PropertyName == nameof(MinWeighTestActivity.SmallestNetWeightString))
            {
                RaisePropertyChanged(nameof(AverageString));
                RaisePropertyChanged(nameof(MaxValueString));
                RaisePropertyChanged(nameof(MinValueString));
                RaisePropertyChanged(nameof(StandardDeviationString));
                RaisePropertyChanged(nameof(MinimumWeightString));
            }

            if (e.PropertyName == nameof(MinWeighTestActivity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(MinWeighTestState));
                RaisePropertyChanged(nameof(OverallTareWeight));
                RaisePropertyChanged(nameof(SmallestNetWeight));
                RaisePropertyChanged(nameof(IsTestPassed));
                RaisePropertyChanged(nameof(SmallestNetWeightString));
            }

            ResetCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Commands are created before the PropertyChanged and ErrorsChanged handlers are attached,
        /// because both handlers call RaiseCanExecuteChanged on them and would fail on a null
        /// command. ObservesProperty makes Prism re-evaluate each can-execute check when the
        /// observed property changes.
        /// </summary>
        public MinWeighTestActivityViewModel(MinWeighTestActivity activity, IMediaManager mediaManager)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            ProceedCommand = new DelegateCommand(async () => await Proceed(),
                                                 CanProceed).ObservesProperty(() => Instruction)
                                                            .ObservesProperty(() => _activity.State);
            UnlockHeadCommand = new DelegateCommand(async () => await UnlockHead(), MotorCanProceed)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.State);
            LockHeadCommand = new DelegateCommand(async () => await LockHead(), MotorCanProceed)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.State);
            MoveLiftUpCommand = new DelegateCommand(async () => await MoveLiftToHomePosition(), MotorCanProceed)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.State);
            MoveToSafePositionCommand = new DelegateCommand(async () => await MoveLiftToSafePosition(), MotorCanProceed)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.State);
            RepeatCommand = new DelegateCommand(async () => await RepeatActivity(), RepeatCanProceed)
                          .ObservesProperty(() => Instruction)
                          .ObservesProperty(() => _activity.State)
                          .ObservesProperty(() => _activity.HasUnsavedData);
            ResetCommand = new DelegateCommand(async () => await ResetActivity(), ResetCanProceed)
                         .ObservesProperty(() => Instruction)
                         .ObservesProperty(() => _activity.State)
                         .ObservesProperty(() => _activity.HasUnsavedData);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            OpenQuantosServiceManualCommand = new DelegateCommand(OpenQuantosServiceManual);

            // Each registration links a property of this model with the same name to the activity
            // property; typed values are stored as they are.
            RegisterProperty<TypeOfMwWeight>(_activity, nameof(_activity.SelectedTypeOfMwWeight));
            RegisterProperty<TypeOfAutoStart>(_activity, nameof(_activity.SelectedTypeOfAutoStart));
            RegisterProperty<NumberOfTareWeights>(_activity, nameof(_activity.SelectedNumberOfTareWeights));
            RegisterProperty<Numbers>(_activity, nameof(_activity.SelectedNumberOfMeasurements));
            RegisterProperty<KFactor>(_activity, nameof(_activity.SelectedKFactor));
            // The weight text is parsed and formatted in the DSM unit without a space before the
            // unit; a null Weight formats to a null string.
            RegisterProperty<Weight, string>(_activity, nameof(_activity.SmallestNetWeight),
                             str => Weight.FromString(str, DsmUnit),
                             weight => weight?.ToString(DsmUnit, addSpace: false));
            // The overall tare weight is always parsed and shown in grams, whatever the DSM unit.
            RegisterProperty<Weight, string>(_activity, nameof(_activity.OverallTareWeight),
                             str => Weight.FromString(str, Unit.Gram),
                             weight => weight?.ToString(Unit.Gram, addSpace: false));

            // ProcessTolerance goes through FromString for culture-aware parsing, and
            // StabilizationTime through int.Parse, which throws on empty or non-numeric text.
            RegisterProperty<decimal, string>(_activity, nameof(_activity.ProcessTolerance), str => FromString(str),
                smallestNetWeight => smallestNetWeight.ToString(CultureInfo.CurrentCulture));
            RegisterProperty<int, string>(_activity, nameof(_activity.StabilizationTime), str => int.Parse(str),
                i => i.ToString());

            _activity.PropertyChanged += _activity_PropertyChanged;

       
            ErrorsChanged += MinWeighTestActivityViewModel_ErrorsChanged;

            // Starts the smallest net weight field empty; this runs after its registration so the
            // value goes through the registered property.
            SmallestNetWeight = "";
        }

        /// <summary>
        /// With unsaved data, the user must confirm first: Raise shows the dialog and this method
        /// returns at once, and the reset runs later in the callback only when the user confirms.
        /// Without unsaved data the same reset steps run directly.
        /// </summary>
        private async Task ResetActivity()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.OkCancel)
                    {
                        Title = Text.CancelConfirmationTitle,
                        Content = Text.CancelConfirmationMessage,
                    }, async r =>
                    {
                        // The callback has its own try/catch because it runs after the outer try
                        // has exited, so the outer catch cannot see its exceptions.
                        try
                        {
                            if (r.Confirmed)
                            {
                                // The field is cleared before the activity resets, then the three
                                // text fields are re-validated against the reset values, and the
                                // activity is marked unchanged. ResetCommand is re-checked last
                                // because its check depends on HasUnsavedData.
                                SmallestNetWeight = "";
                                await _activity.ResetActivity();
                                Validate(nameof(_activity.StabilizationTime), true);
                                Validate(nameof(_activity.ProcessTolerance), true);
                                Validate(nameof(_activity.OverallTareWeight), true);
                                _activity.SetAsUnchanged();
                                ResetCommand.RaiseCanExecuteChanged();
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    }
                    );
                    return;
                }

                // Same sequence as the confirmed branch above, run without asking because there is
                // nothing unsaved to lose.
                SmallestNetWeight = "";
                await _activity.ResetActivity();
                Validate(nameof(_activity.StabilizationTime), true);
                Validate(nameof(_activity.ProcessTolerance), true);
                Validate(nameof(_activity.OverallTareWeight), true);
                _activity.SetAsUnchanged();
                ResetCommand.RaiseCanExecuteChanged();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// The head, lift and repeat wrappers log exceptions, like Proceed and Reset.
        /// </summary>
        private async Task RepeatActivity()
        {
            try
            {
                await _activity.RepeatActivity();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Each of these four wrappers forwards one head or lift operation to the activity; their
        /// commands use MotorCanProceed, so they are always enabled.
        /// </summary>
        private async Task MoveLiftToHomePosition()
        {
            try
            {
                await _activity.MoveLiftToHomePosition();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private async Task MoveLiftToSafePosition()
        {
            try
            {
                await _activity.MoveLiftToSafePosition();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private async Task LockHead()
        {
            try
            {
                await _activity.LockHead();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private async Task UnlockHead()
        {
            try
            {
                await _activity.UnlockHead();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        public TypeOfMwWeight SelectedTypeOfMwWeight
        {
            get => GetProperty<TypeOfMwWeight>();
            set => SetProperty(value);
        }

        /// <summary>
        /// In Manual auto-start any StabilizationTime error is cleared, so it cannot block Proceed
        /// during data entry; every other mode re-validates the field. This happens before the new
        /// mode is stored.
        /// </summary>
        public TypeOfAutoStart SelectedTypeOfAutoStart
        {
            get => GetProperty<TypeOfAutoStart>();
            set
            {
                if (value == TypeOfAutoStart.Manual)
                {
                    ClearError(nameof(StabilizationTime));
                }
                else
                {
                    Validate(nameof(StabilizationTime), true);
                }
                SetProperty(value);
            }
        }

        public string StabilizationTime
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string SmallestNetWeight
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Any old tare error is cleared before the new value is stored. The current
        /// SmallestNetWeight text is then written back through SetProperty under its activity name,
        /// so it goes through that path again after each tare change.
        /// </summary>
        public string OverallTareWeight
        {
            get => GetProperty<string>();
            set
            {
                ClearError(nameof(OverallTareWeight));
                SetProperty(value);
                SetProperty(SmallestNetWeight, nameof(_activity.SmallestNetWeight));
            }
        }

        public Numbers SelectedNumberOfMeasurements
        {
            get => GetProperty<Numbers>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Changing the number of tare weights clears the tare error and re-submits the smallest
        /// net weight, as the OverallTareWeight setter does.
        /// </summary>
        public NumberOfTareWeights SelectedNumberOfTareWeights
        {
            get => GetProperty<NumberOfTareWeights>();
            set
            {
                ClearError(nameof(OverallTareWeight));
                SetProperty(value);
                SetProperty(SmallestNetWeight, nameof(_activity.SmallestNetWeight));
            }
        }

        public KFactor SelectedKFactor
        {
            get => GetProperty<KFactor>();
            set => SetProperty(value);
        }

        public string ProcessTolerance
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Parses a decimal in the current culture and throws ArgumentException for null,
        /// unparsable or wrongly separated input. Empty text skips the separator check and fails in
        /// TryParse.
        /// </summary>
        private decimal FromString(string stringValue)
        {
            if (stringValue == null)
            {
                throw new ArgumentException(BalanceText.ValueCannotBeZeroOrNegative);
            }

            // When the text has a comma or a dot, it must also contain the culture's decimal
            // separator. Otherwise, in a culture with comma as decimal separator, "1.5" would pass
            // NumberStyles.Any with the dot read as a group separator and give 15; here it is
            // rejected. In a culture with a dot separator, "2.5" passes and gives 2.5.
            if ((stringValue.Length > 0) &&
                (stringValue.Contains(",") || stringValue.Contains(".")))
            {
                if (!stringValue.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
                {
                    throw new ArgumentException();
                }
            }

            if (!decimal.TryParse(stringValue, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal returnValue))
            {
                throw new ArgumentException();
            }

            return returnValue;
        }

        /// <summary>
        /// The manual is opened with the same document key that HasOpenQuantosServiceManual checks
        /// for availability.
        /// </summary>
        private void OpenQuantosServiceManual()
        {
            _mediaManager.OpenDocument("QuantosServiceManualDocumentNumber");
        }

        public bool HasOpenQuantosServiceManual => _mediaManager.IsDocumentAvailable("QuantosServiceManualDocumentNumber");

        public string Name => _activity.Name;

        /// <summary>
        /// Every command is re-checked whenever validation errors change, although among the checks
        /// shown only CanProceed reads HasErrors.
        /// </summary>
        private void MinWeighTestActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
            UnlockHeadCommand.RaiseCanExecuteChanged();
            LockHeadCommand.RaiseCanExecuteChanged();
            MoveToSafePositionCommand.RaiseCanExecuteChanged();
            MoveLiftUpCommand.RaiseCanExecuteChanged();
            RepeatCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
        }
    }
}
