/*
 * Presents an internal weight test activity to the user interface by turning the activity's mode,
 * test state and checklist state into an instruction, visibility flags and commands. The
 * constructor wraps the activity's weight and adjustment methods in commands and subscribes to the
 * activity's PropertyChanged event. Changes to State, Mode, InternalWeightTestState and
 * NumberOfWeights are then re-raised as the view-model properties and command availability that
 * depend on them. In built-in weights mode the action bar is shown, and in internal adjustment
 * fallback mode the user starts an adjustment and may proceed only once it is done. Command
 * handlers catch failures and publish a connection event or log them instead of rethrowing.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest
{
    public class InternalWeightBaseTestActivityViewModel : ChecklistActivityViewModel
    {
        private readonly InternalWeightBaseTestActivity _activity;
        private readonly IEventNotifier _eventNotifier;

        private static ILogger Logger = new Logger();

        public override Instruction Instruction
        {
            get
            {
                // Fallback mode takes priority over the checklist state. Any test state other than
                // the three handled values throws, so a new InternalWeightTestState value needs a
                // case here.
                if (UsesInternalAdjustmentFallback)
                {
                    switch (_activity.InternalWeightTestState)
                    {
                        case InternalWeightTestState.AwaitingFallbackStart:
                            return new Instruction(Text.InternalWeightTestAwaitFallbackStart);
                        case InternalWeightTestState.AdjustmentRunning:
                            return new Instruction(Text.InternalAdjustmentRunning);
                        case InternalWeightTestState.AdjustmentDone:
                            // The activity's Result is copied from the adjustment in the finally
                            // block of StartInternalAdjustment, so any result other than Pass
                            // shows the error instruction.
                            return _activity.Result == ExecutorResult.Pass ?
                                new Instruction(Text.AdjustmentResultPassed, InstructionCharacter.End) :
                                new Instruction(Text.AdjustmentResultFailed, InstructionCharacter.Error);
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // In built-in weights mode the instruction follows the checklist state. None gives
                // no instruction at all, while Finishing and Finished give an empty one.
                switch (_activity.State)
                {
                    case ChecklistActivityState.None:
                        return null;
                    case ChecklistActivityState.ReadyToFinish:
                    case ChecklistActivityState.Starting:
                    case ChecklistActivityState.AwaitingStart:
                    case ChecklistActivityState.Started:
                        return new Instruction(Text.InternalWeightTestInstruction);
                    case ChecklistActivityState.Finishing:
                    case ChecklistActivityState.Finished:
                        return new Instruction("");
                    case ChecklistActivityState.SwitchingMode:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Gets the apply weight up command.
        /// </summary>
        /// <value>
        /// The weight up command.
        /// </value>
        public DelegateCommand WeightUpCommand { get; private set; }
        /// <summary>
        /// Gets the apply weight down command.
        /// </summary>
        /// <value>
        /// The weight down command.
        /// </value>
        public DelegateCommand WeightDownCommand { get; private set; }
        /// <summary>
        /// Gets the apply one weight down command.
        /// </summary>
        /// <value>
        /// The one weight down command.
        /// </value>
        public DelegateCommand WeightOneDownCommand { get; private set; }
        /// <summary>
        /// Gets the apply two weight down command.
        /// </summary>
        /// <value>
        /// The weight two down command.
        /// </value>
        public DelegateCommand WeightTwoDownCommand { get; private set; }
        /// <summary>
        /// Gets the start internal adjustment command.
        /// </summary>
        /// <value>
        /// The start internal adjustment command.
        /// </value>
        public DelegateCommand StartInternalAdjustmentCommand { get; private set; }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        public Mode Mode
        {
            get { return _activity.Mode; }
        }

        public InternalWeightTestState InternalWeightTestState
        {
            get { return _activity.InternalWeightTestState; }
        }

        public bool UsesInternalAdjustmentFallback
        {
            // This is true only when initialization found an adjustment object, an approved model
            // and a balance already in weighing mode.
            get { return _activity.Mode == Mode.InternalAdjustmentFallback; }
        }

        /// <summary>
        /// Gets whether the instrument has one built-in weight
        /// </summary>
        public bool HasOneWeight
        {
            // NumberOfWeights stays zero until activation in built-in weights mode reads it from
            // the balance, so both flags are false before that and in fallback mode.
            get { return _activity.NumberOfWeights == 1; }
        }

        /// <summary>
        /// Gets whether the instrument has two built-in weights
        /// </summary>
        public bool HasTwoWeights
        {
            get { return _activity.NumberOfWeights == 2; }
        }

        /// <summary>
        /// Gets a value indicating whether the action bar is visible to the operator.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the action bar is visible; otherwise, <c>false</c>.
        /// </value>
        public bool ActionBarVisible
        {
            get
            {
                // The action bar is hidden while the balance switches to service mode and while
                // the activity has no state yet, so weights cannot be moved during the mode
                // switch.
                return Mode == Mode.BuiltInWeights
                       && _activity.State != ChecklistActivityState.SwitchingMode
                       && _activity.State != ChecklistActivityState.None;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalWeightBaseTestActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        public InternalWeightBaseTestActivityViewModel(InternalWeightBaseTestActivity activity, IEventNotifier eventNotifier) : base(activity)
        {
            if (activity == null) throw new ArgumentNullException("activity");
            if (eventNotifier == null) throw new ArgumentNullException("eventNotifier");

            _activity = activity;
            _eventNotifier = eventNotifier;
            
            WeightUpCommand = new DelegateCommand(WeightUp);
            WeightDownCommand = new DelegateCommand(WeightDown);
            WeightOneDownCommand = new DelegateCommand(WeightOneDown);
            WeightTwoDownCommand = new DelegateCommand(WeightTwoDown);
            // Only the adjustment command has a CanExecute check; the four weight commands have
            // none.
            StartInternalAdjustmentCommand = new DelegateCommand(this.StartInternalAdjustment, this.CanStartInternalAdjustment);

            // The activity's change notifications are relayed to the dependent view-model members
            // in _activity_PropertyChanged.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        public override bool CanProceed()
        {
            // In fallback mode, proceeding is allowed only after the adjustment has finished and
            // while the activity is not already finishing. Other modes use the checklist rules of
            // the base class.
            if (Mode == Mode.InternalAdjustmentFallback)
            {
                if (InternalWeightTestState == InternalWeightTestState.AdjustmentDone &&
                    _activity.State != ChecklistActivityState.Finishing)
                {
                    return true;
                }
                else return false;
            }
            return base.CanProceed();
        }

        /// <summary>
        /// Any failure, cancellation included, is reported as a connection problem, because an
        /// exception leaving an async void method cannot be caught by whoever ran the command.
        /// WeightUp applies BuiltInWeight.None, which lifts all weights.
        /// </summary>
        private async void WeightUp()
        {
            try
            {
                await _activity.WeightUpAsync();
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
        }

        /// <summary>
        /// Applies BuiltInWeight.All; failures are handled as in WeightUp.
        /// </summary>
        private async void WeightDown()
        {
            try
            {
                await _activity.WeightDownAsync();
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
        }

        /// <summary>
        /// Applies only BuiltInWeight.First; failures are handled as in WeightUp.
        /// </summary>
        private async void WeightOneDown()
        {
            try
            {
                await _activity.WeightOneDownAsync();
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
        }

        /// <summary>
        /// Applies BuiltInWeight.Second; this is meant for balances where HasTwoWeights is true.
        /// </summary>
        private async void WeightTwoDown()
        {
            try
            {
                await _activity.WeightTwoDownAsync();
            }
            catch (Exception)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
        }
        /// <summary>
        /// Before any exception arrives here, the activity has already ticked the Fail option,
        /// copied the adjustment result and set the test state to AdjustmentDone. Cancellation is
        /// ignored, connector failures are reported as a connection problem, and all other failures
        /// are only logged.
        /// </summary>
        private async void StartInternalAdjustment()
        {
            try
            {
                await _activity.StartInternalAdjustment();
            }
            catch (OperationCanceledException)
            {
                // ignore.
            }
            catch (Connector.ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private bool CanStartInternalAdjustment()
        {
            // A first start and a repeat after a finished run are both allowed. While the state is
            // AdjustmentRunning the command is disabled, which blocks a second concurrent start.
            return this.Mode == Mode.InternalAdjustmentFallback && (this.InternalWeightTestState == InternalWeightTestState.AwaitingFallbackStart || this.InternalWeightTestState == InternalWeightTestState.AdjustmentDone);
        }

        /// <summary>
        /// The names compared here are the strings the activity passes to RaisePropertyChanged, so
        /// renaming one there silently breaks the update of the matching members.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ActionBarVisible");
            }
            if (e.PropertyName == "InternalWeightTestState")
            {
                RaisePropertyChanged("Instruction");
                // CanProceed reads the test state, so the proceed command must be re-evaluated
                // whenever it changes.
                this.ProceedCommand.RaiseCanExecuteChanged();
                this.StartInternalAdjustmentCommand.RaiseCanExecuteChanged();
            }
            if (e.PropertyName == "Mode")
            {
                RaisePropertyChanged("Instruction");
                this.ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("ActionBarVisible");
                // Mode switches to fallback during initialization, so the fallback flag, action
                // bar and both commands must all refresh.
                RaisePropertyChanged("UsesInternalAdjustmentFallback");
                this.StartInternalAdjustmentCommand.RaiseCanExecuteChanged();
            }
            if (e.PropertyName == "NumberOfWeights")
            {
                // The activity raises this once it has read the weight count during activation.
                RaisePropertyChanged("HasOneWeight");
                RaisePropertyChanged("HasTwoWeights");
            }
        }
    }
}
