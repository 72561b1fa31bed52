/*
 * Presents the QL3 pump module test activity to the UI. It forwards the activity's state,
 * pressure, progress and step results as bindable properties, and exposes commands that call the
 * activity's test, stop, pressure-release and set-pressure operations. The activity's
 * PropertyChanged events become this view model's notifications. A test-state change also raises
 * Instruction, which the four test commands observe, so their availability is re-evaluated
 * whenever the state moves. The instruction text, the proceed label and the proceed behaviour all
 * depend on Ql3PumpModuleTestState: the preparation state is handled here and every other state is
 * passed to the checklist base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    public class Ql3PumpModuleTestActivityViewModel : ChecklistActivityViewModel
    {
        #region Private Fields

        private readonly Ql3PumpModuleTestActivity _activity;

        /// <summary>
        /// Used only to open the service manual document and to check whether it is available.
        /// </summary>
        private IMediaManager _mediaManager;

        #endregion Private Fields

        #region Public Properties
        public Ql3PumpModuleTestState Ql3PumpModuleTestState => _activity.Ql3PumpModuleTestState;

        public IList<FixPressures> PressureSelctionList => _activity.PressureSelectionList;

        public uint ActualSystemState => _activity.ActualSystemState;

        public int ActProgressValue => _activity.ActProgressValue;

        public int TimeToWait => _activity.TimeToWait;

        /// <summary>
        /// Formatted with the current culture, so the decimal separator follows the user's regional
        /// settings; it is re-raised when the activity reports ActualPressure.
        /// </summary>
        public string ActPressureValue => _activity.ActualPressure.ToString(CultureInfo.CurrentCulture);

        public bool IsUnderPressure => _activity.IsUnderPressure;

        public ReadOnlyObservableCollection<IQl3PumpTestStepResult> PumpTestStepResults => _activity.PumpTestStepResults;

        public DelegateCommand StartTestCommand { get; }

        public DelegateCommand StopTestCommand { get; }

        public DelegateCommand ReleasePressureCommand { get; }

        public DelegateCommand SetPressureCommand { get; }

        public DelegateCommand OpenQuantosServiceManualCommand { get; }

        #endregion Public Properties

        #region Constructors

        public Ql3PumpModuleTestActivityViewModel(Ql3PumpModuleTestActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;

            // Registers the activity's SelectedPressure with the base class; the SelectedPressure
            // property below reads and writes it through GetProperty and SetProperty.
            RegisterProperty<FixPressures>(_activity, nameof(_activity.SelectedPressure));
            // The handler maps activity property names onto this view model's properties so
            // bindings refresh when the activity changes.
            _activity.PropertyChanged += _activity_PropertyChanged;

            // ObservesProperty makes Prism re-query CanDo whenever State or Instruction is raised.
            // Instruction is raised on every test-state change, and that is what refreshes these
            // buttons, because CanDo reads Ql3PumpModuleTestState.
            StartTestCommand = new DelegateCommand(async () => await TestSequence(), CanDo).
                ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);

            ReleasePressureCommand = new DelegateCommand(async () => await ReleasePressure(), CanDo).
                ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);

            SetPressureCommand = new DelegateCommand(async () => await SetSelectedPressure(), CanDo).
                ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);

            // Uses CanDoStop, so Stop is enabled only during the countdown, which is the opposite
            // of the other three test commands.
            StopTestCommand = new DelegateCommand(async () => await StopTestSequence(), CanDoStop).
                ObservesProperty(() => _activity.State).ObservesProperty(() => Instruction);

            // Has no CanExecute predicate, so it can always execute; HasOpenQuantosServiceManual
            // is the separate availability check.
            OpenQuantosServiceManualCommand = new DelegateCommand(OpenQuantosServiceManual);
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Wraps the activity call for the command. Any exception from the activity is caught and
        /// not rethrown, so the awaiting command lambda completes normally.
        /// </summary>
        private async Task TestSequence()
        {
            try
            {
                await _activity.TestSequence();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same catch-all wrapper as TestSequence, used for the stop operation.
        /// </summary>
        private async Task StopTestSequence()
        {
            try
            {
                await _activity.StopTestSequence();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same catch-all wrapper as TestSequence, used for releasing pressure.
        /// </summary>
        private async Task ReleasePressure()
        {
            try
            {
                await _activity.ReleasePressure();
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Same catch-all wrapper as TestSequence, used for applying the selected pressure.
        /// </summary>
        private async Task SetSelectedPressure()
        {
            try
            {
                await _activity.SetSelectedPressure();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns true in the ready state and in each settled end or error state (error, leakage,
        /// over-pressure, failed, passed, cancelled). It returns false in the running,
        /// test-running, waiting, preparation, time-up and finish states, so start, release and
        /// set-pressure work only when no run is in progress.
        /// </summary>
        private bool CanDo()
        {
            return Ql3PumpModuleTestState == Ql3PumpModuleTestState.ReadyState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.ErrorState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.LeakageErrorState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.OverPressureState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.TestFailedState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.TestPassedState ||
                   Ql3PumpModuleTestState == Ql3PumpModuleTestState.CancelledState;

        }

        /// <summary>
        /// Only WaitTestTimeState allows stopping. For example, in TestInRunningState both this
        /// check and CanDo are false, so none of the four test commands is enabled.
        /// </summary>
        private bool CanDoStop()
        {
            return (Ql3PumpModuleTestState == Ql3PumpModuleTestState.WaitTestTimeState);
        }
        #endregion Private Methods

        #region Public Methods

        #region ViewModel Overrides

        /// <summary>
        /// Shows Next while preparing, because Proceed then advances the activity instead of
        /// finishing the checklist; every other state shows Finish.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                switch (_activity.Ql3PumpModuleTestState)
                {
                    case Ql3PumpModuleTestState.InPreparationState:
                        return Text.Next;
                    default:
                        return Text.Finish;
                }
            }
        }

        /// <summary>
        /// During preparation proceeding is always allowed and the base check is bypassed; in any
        /// other state the base class decides.
        /// </summary>
        public override bool CanProceed()
        {
            if (_activity.Ql3PumpModuleTestState == Ql3PumpModuleTestState.InPreparationState)
                return true;

            return base.CanProceed();
        }

        /// <summary>
        /// During preparation only the activity's own Proceed is called and the base Proceed is
        /// skipped, so the checklist does not finish. When the activity then reports a new state,
        /// the handler refreshes ProceedLabel and the proceed command.
        /// </summary>
        public override void Proceed()
        {
            if (_activity.Ql3PumpModuleTestState == Ql3PumpModuleTestState.InPreparationState)
            {
                _activity.Proceed();
                return;
            }
            base.Proceed();
        }

        /// <summary>
        /// Maps each test state to a title, a hint and an optional character: the error, leakage
        /// and failed states use Warning, passed uses OK and cancelled uses Information.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (_activity.Ql3PumpModuleTestState)
                {
                    case Ql3PumpModuleTestState.ReadyState:
                        return new Instruction(Properties.PeripheralsText.StartThePumpTest,
                            Properties.PeripheralsText.ConfirmResultAndClickFinishToEndTheTask, InstructionCharacter.None);

                    case Ql3PumpModuleTestState.ErrorState:
                        return new Instruction(Properties.PeripheralsText.DeviceInErrorState,
                            Properties.PeripheralsText.ClickAnyControlToContinue, InstructionCharacter.Warning);

                    case Ql3PumpModuleTestState.LeakageErrorState:
                        return new Instruction(Properties.PeripheralsText.SystemLeakage,
                            Properties.PeripheralsText.ConfirmResultAndClickFinishToEndTheTask, InstructionCharacter.Warning);

                    case Ql3PumpModuleTestState.TestInRunningState:
                        return new Instruction(Properties.PeripheralsText.QL3PumpTestStarted,
                            Properties.PeripheralsText.PleaseWait, InstructionCharacter.None);

                    case Ql3PumpModuleTestState.WaitTestTimeState:
                        return new Instruction(Properties.PeripheralsText.CountDown + " ...",
                            Properties.PeripheralsText.PleaseWait, InstructionCharacter.None);


                    case Ql3PumpModuleTestState.CancelledState:
                        return new Instruction(Properties.PeripheralsText.QL3PumpTestCancelled,
                            Properties.PeripheralsText.ClickAnyControlToContinue, InstructionCharacter.Information);

                    case Ql3PumpModuleTestState.InPreparationState:
                        return new Instruction(Properties.PeripheralsText.RemoveTubeAndAdapter,
                            Properties.PeripheralsText.ClickNextInstruction);

                    case Ql3PumpModuleTestState.FinishState:
                        // The finish state shows an instruction with empty text.
                        return new Instruction("");

                    case Ql3PumpModuleTestState.RunningState:
                        return new Instruction(Properties.PeripheralsText.SetNewPressureValue + "\r\n\r\n");

                    case Ql3PumpModuleTestState.OverPressureState:
                        return new Instruction(Properties.PeripheralsText.OverPressureDetected, Properties.PeripheralsText.ClickAnyControlToContinue);

                    case Ql3PumpModuleTestState.TimeIsUpState:
                        return new Instruction(Properties.PeripheralsText.PressureRelease, Properties.PeripheralsText.PleaseWait);

                    case Ql3PumpModuleTestState.TestFailedState:
                        return new Instruction(Properties.PeripheralsText.QL3PumpTestFailed,
                            Properties.PeripheralsText.ClickAnyControlToContinueOrFinish, InstructionCharacter.Warning);


                    case Ql3PumpModuleTestState.TestPassedState:
                        return new Instruction(Properties.PeripheralsText.QL3PumpTestPassed,
                            Properties.PeripheralsText.ClickAnyControlToContinueOrFinish, InstructionCharacter.OK);
                    default:
                        // Any state without a case here throws, so each new Ql3PumpModuleTestState
                        // value needs its own case.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Backed by the registration made in the constructor, so reads and writes reach the
        /// activity's SelectedPressure.
        /// </summary>
        public FixPressures SelectedPressure
        {
            get { return GetProperty<FixPressures>(); }
            set { SetProperty(value); }
        }

        private void OpenQuantosServiceManual()
        {
            // Opens the document by a fixed key; the availability property below checks the same
            // key.
            _mediaManager.OpenDocument("QuantosServiceManualDocumentNumber");
        }

        /// <summary>
        /// Asks the media manager on every read, using the same document key as the open command.
        /// </summary>
        public bool HasOpenQuantosServiceManual => _mediaManager.IsDocumentAvailable("QuantosServiceManualDocumentNumber");

        #endregion ViewModel Overrides

        #endregion Public Methods
        #region Private/Internal Methods

        /// <summary>
        /// Translates activity property names into this view model's notifications. A test-state
        /// change fans out to Instruction, the state itself, ProceedLabel, the proceed command and
        /// ActProgressValue, because the instruction, the label and the command are all computed
        /// from the state.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_activity.Ql3PumpModuleTestState))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(Ql3PumpModuleTestState));
                RaisePropertyChanged(nameof(ProceedLabel));
                // Re-queries CanProceed, which returns true unconditionally in the preparation
                // state.
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(ActProgressValue));
            }

            if (e.PropertyName == nameof(_activity.IsUnderPressure))
            {
                RaisePropertyChanged(nameof(IsUnderPressure));
            }

            if (e.PropertyName == nameof(_activity.ActualSystemState))
            {
                RaisePropertyChanged(nameof(ActualSystemState));
            }

            if (e.PropertyName == nameof(_activity.ActProgressValue))
            {
                // nameof here yields "ActProgressValue", the same name as this view model's
                // property, so bindings to it are refreshed.
                RaisePropertyChanged(nameof(_activity.ActProgressValue));
            }

            if (e.PropertyName == nameof(_activity.ActualPressure))
            {
                // A pressure change is raised under the name of the formatted string property that
                // the view binds to.
                RaisePropertyChanged(nameof(ActPressureValue));
            }

            if (e.PropertyName == nameof(_activity.TimeToWait))
            {
                RaisePropertyChanged(nameof(TimeToWait));
            }
        }
        #endregion Private/Internal Methods
    }
}
