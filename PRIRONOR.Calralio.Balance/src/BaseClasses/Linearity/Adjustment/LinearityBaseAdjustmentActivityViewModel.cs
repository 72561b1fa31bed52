/*
 * Presents a linearity adjustment activity to the view and lets the user drive it. Every read-only
 * property is computed from the wrapped activity on each read, so nothing is cached here except
 * the selected method. The activity's PropertyChanged events are forwarded as change notifications
 * for these derived properties and as re-queries of the three commands. Proceed starts the run in
 * AwaitingStart and finishes it in ReadyToFinish. Reset asks for confirmation first when data is
 * unsaved. Repeat is offered only once the run is ready to finish. The Instruction property turns
 * each state into the text shown to the user.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
    /// <summary>
    /// Base view-model of a Weighing Linearity Adjustment.
    /// </summary>
    public class LinearityBaseAdjustmentActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Holds the state, steps, result and test-weight settings behind every getter in this
        /// class; it is set once in the constructor and never replaced.
        /// </summary>
        private readonly LinearityBaseAdjustmentActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        /// <summary>
        /// Local copy of the method, seeded from the activity in the constructor. The setter and
        /// the property-changed handler keep it matched to the activity.
        /// </summary>
        private LinearityMethod _selectedMethod;

        public string Name
        {
            get { return _activity.Name; }
        }

        /// <summary>
        /// These three flags read the activity's method, not the local copy. They can only change
        /// when the activity reports a SelectedMethod change, which is when the handler re-raises
        /// them.
        /// </summary>
        public bool IsThreePointExternal
        {
            get { return _activity.SelectedMethod == LinearityMethod.ThreePointExternal; }
        }

        public bool IsThreePointInternal
        {
            get { return _activity.SelectedMethod == LinearityMethod.ThreePointInternal; }
        }

        public bool IsFivePointExternal
        {
            get { return _activity.SelectedMethod == LinearityMethod.FivePointExternal; }
        }

        /// <summary>
        /// True only before the run starts, so the method settings can be edited only in
        /// AwaitingStart.
        /// </summary>
        public bool SettingsVisible
        {
            get { return State == LinearityState.AwaitingStart; }
        }

        /// <summary>
        /// Example: in Zeroing or PutWeightOne this returns true; in None, AwaitingStart or
        /// AwaitingApprovedModeSwitch it returns false. SwitchingMode still shows the steps.
        /// </summary>
        public bool StepsVisible
        {
            get
            {
                return State != LinearityState.AwaitingStart &&
                       State != LinearityState.AwaitingApprovedModeSwitch &&
                       State != LinearityState.None;
            }
        }

        public LinearityState State
        {
            get { return _activity.State; }
        }

        /// <summary>
        /// Each command's availability comes from the matching Can method, and it is re-queried on
        /// every State change reported by the activity.
        /// </summary>
        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand RepeatCommand { get; }

        /// <summary>
        /// Raised by Reset only when the activity has unsaved data; the callback given there
        /// decides whether the reset goes ahead.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        protected LinearityBaseAdjustmentActivity Activity
        {
            get { return _activity; }
        }

        public LinearityMethod SelectedMethod
        {
            get { return _selectedMethod; }
            set
            {
                // The activity is updated before the notification is raised, so bindings that
                // react to SelectedMethod already see the new method on the activity.
                _selectedMethod = value;
                _activity.SelectedMethod = SelectedMethod;
                RaisePropertyChanged(nameof(SelectedMethod));
            }
        }

        /// <summary>
        /// Returns the activity's own collection rather than a copy, so a view bound to it sees
        /// items the activity adds or removes.
        /// </summary>
        public ObservableCollection<LinearityStep> Steps
        {
            get { return _activity.Steps; }
        }

        /// <summary>
        /// Both arguments are required. The commands are created before the activity subscription,
        /// so they already exist when the handler calls RaiseCanExecuteChanged.
        /// </summary>
        public LinearityBaseAdjustmentActivityViewModel(
            LinearityBaseAdjustmentActivity activity,
            IEventNotifier eventNotifier)
        {
            if (activity == null)
                throw new ArgumentNullException("activity");

            if (eventNotifier == null)
                throw new ArgumentNullException("eventNotifier");

            _activity = activity;
            _eventNotifier = eventNotifier;
            // Starts the local copy from the activity so that the view shows the activity's
            // current method before any change event arrives.
            _selectedMethod = activity.SelectedMethod;

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Virtual so derived view models can change when Next/Start/Finish is enabled. It is true
        /// exactly in the two states where Proceed does something.
        /// </summary>
        public virtual bool CanProceed()
        {
            return _activity.State == LinearityState.AwaitingStart ||
                   _activity.State == LinearityState.ReadyToFinish;
        }

        /// <summary>
        /// Example: in Zeroing or PutWeightTwo this returns true. In ReadyToFinish it returns
        /// false, and Repeat is offered instead. Reset is also blocked before the start and during
        /// a mode switch.
        /// </summary>
        public bool CanReset()
        {
            return _activity.State != LinearityState.AwaitingStart &&
                   _activity.State != LinearityState.SwitchingMode &&
                   _activity.State != LinearityState.AwaitingApprovedModeSwitch &&
                   _activity.State != LinearityState.ReadyToFinish;
        }

        public bool CanRepeat()
        {
            return _activity.State == LinearityState.ReadyToFinish;
        }

        /// <summary>
        /// The label follows the state. AwaitingStart gives Start, ReadyToFinish gives Finish, and
        /// any other state, such as MeasurementOne, gives Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case LinearityState.AwaitingStart:
                        return Text.Start;

                    case LinearityState.ReadyToFinish:
                        return Text.Finish;

                    default:
                        return Text.Next;
                }
            }
        }

        /// <summary>
        /// Any result other than None counts as available, including Failed, Timeout and Canceled.
        /// </summary>
        public bool ResultAvailable
        {
            get { return _activity.Result != ExecutorResult.None; }
        }

        public ExecutorResult Result
        {
            get { return _activity.Result; }
        }

        /// <summary>
        /// Builds a new Instruction on each read from the current state. None yields null, and
        /// SettingsConfirmed yields an empty text. Any state without a case throws
        /// ArgumentOutOfRangeException, so every new LinearityState member needs a case here.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case LinearityState.None:
                        return null;

                    case LinearityState.SettingsConfirmed:
                        return new Instruction("");

                    case LinearityState.AwaitingStart:
                        {
                            return new Instruction(Properties.Text.StartAdjustmentInstruction);
                        }

                    case LinearityState.SwitchingMode:
                        {
                            return new Instruction(Properties.Text.SwitchingToServiceModeInstruction);
                        }

                    case LinearityState.AwaitingApprovedModeSwitch:
                        {
                            return new Instruction(Properties.Text.AwaitingModeSwitchInstruction);
                        }

                    case LinearityState.Zeroing:
                        {
                            return new Instruction(Properties.Text.ZeroingInstruction);
                        }

                    case LinearityState.StartingAdjustment:
                        {
                            return new Instruction(Properties.Text.StartingAdjustmentInstruction);
                        }

                    case LinearityState.PerformingAdjustmentInternally:
                        {
                            return new Instruction(Properties.Text.PerformingAdjustmentInstruction);
                        }

                    case LinearityState.EmptyPan:
                        {
                            return new Instruction(Properties.Text.EmptyWeighingPanInstruction);
                        }

                    case LinearityState.EmptyPanMeasurement:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    case LinearityState.PushPan:
                        {
                            return new Instruction(Properties.Text.PutNominalLoadOnPanInstruction);
                        }

                    // PlaceWeight gets three arguments in order: the test weight formatted in its
                    // unit, the unit's locale-invariant abbreviation, and the weight number. The
                    // same TestWeight is shown for weights 1 to 4, and only the number changes.
                    case LinearityState.PutWeightOne:
                        {
                            return new Instruction(string.Format(Properties.Text.PlaceWeight,
                                                                 _activity.TestWeight.ToString(_activity.TestWeightUnit, true),
                                                                 UnitMethods.LocaleInvariantAbbreviation(_activity.TestWeightUnit),
                                                                 1));
                        }

                    case LinearityState.MeasurementOne:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    case LinearityState.PutWeightTwo:
                        {
                            return new Instruction(string.Format(Properties.Text.PlaceWeight,
                                                                 _activity.TestWeight.ToString(_activity.TestWeightUnit, true),
                                                                 UnitMethods.LocaleInvariantAbbreviation(_activity.TestWeightUnit),
                                                                 2));
                        }

                    case LinearityState.MeasurementTwo:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    case LinearityState.PutWeightThree:
                        {
                            return new Instruction(string.Format(Properties.Text.PlaceWeight,
                                                                 _activity.TestWeight.ToString(_activity.TestWeightUnit, true),
                                                                 UnitMethods.LocaleInvariantAbbreviation(_activity.TestWeightUnit),
                                                                 3));
                        }

                    case LinearityState.MeasurementThree:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    case LinearityState.PutWeightFour:
                        {
                            return new Instruction(string.Format(Properties.Text.PlaceWeight,
                                                                 _activity.TestWeight.ToString(_activity.TestWeightUnit, true),
                                                                 UnitMethods.LocaleInvariantAbbreviation(_activity.TestWeightUnit),
                                                                 4));
                        }

                    case LinearityState.MeasurementFour:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    // After MeasurementFour the weights are removed in the order 1, 4, 3, 2. Each
                    // removal is followed by its own measurement, Five to Eight, which shows the
                    // same measuring text.
                    case LinearityState.RemoveWeightOne:
                        {
                            return new Instruction(string.Format(Properties.Text.RemoveWeight,
                                                                 1));
                        }

                    case LinearityState.MeasurementFive:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    case LinearityState.RemoveWeightFour:
                        {
                            return new Instruction(string.Format(Properties.Text.RemoveWeight,
                                                                 4));
                        }

                    case LinearityState.MeasurementSix:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    case LinearityState.RemoveWeightThree:
                        {
                            return new Instruction(string.Format(Properties.Text.RemoveWeight,
                                                                 3));
                        }

                    case LinearityState.MeasurementSeven:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    case LinearityState.RemoveWeightTwo:
                        {
                            return new Instruction(string.Format(Properties.Text.RemoveWeight,
                                                                 2));
                        }

                    case LinearityState.MeasurementEight:
                        {
                            return new Instruction(Properties.Text.TakingMeasurementInstruction);
                        }

                    // ReadyToFinish and Finished share one text, chosen by the result. If the
                    // result is still None here, the inner default throws.
                    case LinearityState.ReadyToFinish:
                    case LinearityState.Finished:
                        {
                            switch (_activity.Result)
                            {
                                case ExecutorResult.Passed:
                                    return
                                        new Instruction(Properties.Text.AdjustmentResultPassed,
                                                        Properties.Text.FinishAdjustmentInstruction,
                                                        InstructionCharacter.Success);
                                case ExecutorResult.Failed:
                                    return
                                        new Instruction(Properties.Text.AdjustmentResultFailed,
                                                        Properties.Text.FinishAdjustmentInstruction,
                                                        InstructionCharacter.Error);
                                // A timeout is split on ZeroFailed. A zeroing failure tells the
                                // user to remove the cause and restart, instead of showing the
                                // generic timeout text.
                                case ExecutorResult.Timeout:
                                    if (!Activity.ZeroFailed)
                                    {
                                        return
                                            new Instruction(
                                                Properties.Text.AdjustmentResultTimeout,
                                                Properties.Text.FinishAdjustmentInstruction,
                                                InstructionCharacter.Error);
                                    }
                                    else
                                    {
                                        return
                                            new Instruction(
                                                Properties.Text.ZeroingFailed,
                                                Properties.Text.RemoveCauseAndRestartAdjustment,
                                                InstructionCharacter.Error);
                                    }
                                // Cancellation is reported with error styling, and the second line
                                // points to Finish for closing the adjustment.
                                case ExecutorResult.Canceled:
                                    return
                                        new Instruction(Properties.Text.AdjustmentResultCancel,
                                                        Properties.Text.ClickFinishToCloseTheAdjustment,
                                                        InstructionCharacter.Error);
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Only two activity property names are handled, and any other change is ignored. The
        /// derived getters have no notifications of their own, so one State change re-raises all of
        /// them.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_activity.State))
            {
                RaisePropertyChanged(nameof(State));
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(ResultAvailable));
                RaisePropertyChanged(nameof(Result));
                RaisePropertyChanged(nameof(SettingsVisible));
                RaisePropertyChanged(nameof(StepsVisible));
                // Without these calls, the buttons would keep the enabled state computed for the
                // previous activity state.
                ProceedCommand.RaiseCanExecuteChanged();
                RepeatCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
            }

            if(e.PropertyName == nameof(_activity.SelectedMethod))
            {
                // Copies the activity's method back through the setter, which writes the same
                // value to the activity again and raises SelectedMethod. The three method flags
                // are then refreshed.
                SelectedMethod = _activity.SelectedMethod;
                RaisePropertyChanged(nameof(SelectedMethod));
                RaisePropertyChanged(nameof(IsFivePointExternal));
                RaisePropertyChanged(nameof(IsThreePointExternal));
                RaisePropertyChanged(nameof(IsThreePointInternal));

            }
        }

        /// <summary>
        /// An async void method has no caller that awaits it, so its exceptions are handled here.
        /// AwaitingStart awaits StartAsync, and ReadyToFinish calls Finish synchronously. Any other
        /// state does nothing.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                if (_activity.State == LinearityState.AwaitingStart)
                {
                    await _activity.StartAsync();
                }
                else if (_activity.State == LinearityState.ReadyToFinish)
                {
                    _activity.Finish();
                }
            }
            catch (OperationCanceledException)
            {
                // Something wants to cancel itself here...
            }
            catch (ConnectorException exception)
            {
                // A connector failure publishes a ConnectionRequiredEvent so that subscribers can
                // react to the lost connection, and it is then logged like other errors.
                _eventNotifier.Publish<ConnectionRequiredEvent>(new ConnectionRequiredEvent());
                Logger.Error(exception);
            }
            catch (Exception exception)
            {
                // Any other failure is only logged; the activity is left in whatever state it
                // reached.
                Logger.Error(exception);
            }
        }

        private void Reset()
        {
            try
            {
                // Without unsaved data the reset runs at once. With unsaved data the reset runs
                // only inside the confirmation callback.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.YesNo)
                        {
                            Title = Text.CancelConfirmationTitle,
                            Content = Text.CancelConfirmationMessage
                        },
                        r =>
                        {
                            // A No answer leaves the activity and the view model unchanged.
                            if (r.Confirmed)
                            {
                                // The activity is reset first, and then the view model's own
                                // values are reset from the model.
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
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Has no exception handling of its own. It can run only in ReadyToFinish, where CanRepeat
        /// is true.
        /// </summary>
        private void Repeat()
        {
            _activity.Repeat();
        }

        /// <summary>
        /// One logger is shared by every instance and is used by the Proceed and Reset error paths.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
    }
}
