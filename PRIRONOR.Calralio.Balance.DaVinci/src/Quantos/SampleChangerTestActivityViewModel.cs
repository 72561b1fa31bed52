/*
 * Exposes the sample changer activity to the view through mirrored properties, motor commands and
 * a computed Instruction. The constructor mirrors three activity properties and builds commands
 * that call the activity's async motor methods, with each command gated by CanMove. The activity's
 * PropertyChanged is the single path back: State and MovingState changes re-raise Instruction and
 * re-query Proceed, and a new sample changer position starts a vial fetch. Reading Instruction
 * also updates StandStill, so the two always reflect the same activity state.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    using Style.Controls;
    using Properties;
    using Activity.Checklist;
    using System;
    using System.ComponentModel;
    using Prism.Commands;

    /// <summary>
    /// Connects the sample changer activity to the view: the motion commands, the instruction text
    /// and the rules for when the user may proceed.
    /// </summary>
    public class SampleChangerTestActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Kept with its concrete type, besides the base's reference, to reach the motor methods,
        /// MovingState and DeviceMessage.
        /// </summary>
        private readonly SampleChangerTestActivity _activity;
        private IMediaManager _mediaManager;
        private bool _standStill;

        public DelegateCommand UnlockHeadCommand { get; }
        public DelegateCommand LockHeadCommand { get; }
        public DelegateCommand MoveLiftUpCommand { get; }
        public DelegateCommand MoveLiftDownCommand { get; }
        public DelegateCommand MotorTestCommand { get; }
        public DelegateCommand OpenQuantosServiceManualCommand { get; }


        private string DeviceMessage => _activity.DeviceMessage;

        public bool StandStill
        {
            get { return _standStill; }
            set
            {
                // Every assignment raises PropertyChanged, even an unchanged value, so each read
                // of Instruction sends at least one StandStill notification.
                _standStill = value;
                RaisePropertyChanged(nameof(StandStill));
            }
        }

        public bool MotorTestIsStarted
        {
            // Reads the value mirrored from the activity by the RegisterProperty calls in the
            // constructor.
            get { return GetProperty<bool>(nameof(MotorTestIsStarted)); }
            set { SetProperty(nameof(MotorTestIsStarted), value); }
        }

        public int ElapsedMovingTime
        {
            get { return GetProperty<int>(nameof(ElapsedMovingTime)); }
            set { SetProperty(nameof(ElapsedMovingTime), value); }
        }

        public int NewSampleChangerPos
        {
            get { return GetProperty<int>(nameof(NewSampleChangerPos)); }
            set
            {
                SetProperty(nameof(NewSampleChangerPos), value);
                RaisePropertyChanged(nameof(NewSampleChangerPos));
            }
        }

        public override Instruction Instruction
        {
            get
            {
                // The getter also sets StandStill, false only while something is moving, so each
                // read of Instruction updates it as a side effect.
                StandStill = true;
                // The checks below run in order and the first match wins, so a VialRequested state
                // is shown even when a device message is also set.
                switch (_activity.State)
                {
                    case ChecklistActivityState.WaitForStart:
                    case ChecklistActivityState.Finished:
                    case ChecklistActivityState.Running:
                        if (_activity.MovingState == MovingState.VialRequested)
                        {
                            return new Instruction(DaVinciText.NoVesselDetectedPlaceVesselAndTryAgain, DaVinciText.ClickAnyControlToContinue, InstructionCharacter.Attention);
                        }
                        if (_activity.MovingState == MovingState.TestRunning)
                        {
                            StandStill = false;
                            return new Instruction(DaVinciText.MotorTestInProgress, Balance.Properties.Text.PleaseWait);
                        }
                        if (_activity.MovingState == MovingState.Running)
                        {
                            StandStill = false;
                            return new Instruction(Balance.Properties.Text.PleaseWait, "\r\n");
                        }
                        if (_activity.MovingState == MovingState.TestOkay)
                        {
                            return new Instruction(DaVinciText.MotorTestPassed, DaVinciText.ContinueYourWork, InstructionCharacter.Good);
                        }
                        // An empty device message means the failure came from the time limit
                        // rather than from a device error.
                        if (_activity.MovingState == MovingState.TestError && DeviceMessage != "")
                        {
                            return new Instruction(DaVinciText.MotorTestDeviceProblem, DaVinciText.ContinueYourWork, InstructionCharacter.Error);
                        }
                        if (_activity.MovingState == MovingState.TestError && DeviceMessage == "")
                        {
                            return new Instruction(DaVinciText.MotorTestFailedTimeLimit, DaVinciText.ContinueYourWork, InstructionCharacter.Error);
                        }
                        // The null-conditional makes both null and empty count as no message; this
                        // is reached, for example, when MovingState is Error and the activity
                        // copied the controller's message, giving text like MessageFromDevice:
                        // "msg".
                        if (DeviceMessage?.Length > 0)
                        {
                            return new Instruction(DaVinciText.MessageFromDevice + ": \"" + DeviceMessage + "\"", DaVinciText.ConfirmResultAndClickFinishToEndTheTask, InstructionCharacter.Attention);
                        }
                        // Reached for Idle, Ready and an Error without a device message, which all
                        // show the default test prompt.
                        return new Instruction(DaVinciText.PerformTheSampleChangerTest, DaVinciText.ConfirmResultAndClickFinishToEndTheTask);


                    case ChecklistActivityState.Finishing:
                        StandStill = false;
                        return new Instruction(DaVinciText.Finishing, Balance.Properties.Text.PleaseWait);
                    // Every state not listed in the cases above throws when Instruction is read.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

        }

        public SampleChangerTestActivityViewModel(SampleChangerTestActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            _activity = activity;
            _mediaManager = mediaManager;

            // These properties are mirrored from the activity, so a change on either side reaches
            // the other.
            RegisterProperty<int>(_activity, nameof(NewSampleChangerPos));
            RegisterProperty<int>(_activity, nameof(ElapsedMovingTime));
            RegisterProperty<bool>(_activity, nameof(MotorTestIsStarted));

            // ObservesProperty makes Prism re-query CanMove whenever Instruction or the activity's
            // MovingState raises a change, so the buttons enable and disable as motion starts and
            // stops.
            LockHeadCommand = new DelegateCommand(async () =>
            {
                await _activity.LockHead();
            }, CanMove)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.MovingState);

            UnlockHeadCommand = new DelegateCommand(async () =>
            {
                await _activity.UnlockHead();
            }, CanMove)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.MovingState);

            MoveLiftUpCommand = new DelegateCommand(async () =>
            {
                await _activity.MoveLiftToHomePos();
            }, CanMove)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.MovingState);

            MoveLiftDownCommand = new DelegateCommand(async () =>
            {
                await _activity.MoveLiftToSafePos();
            }, CanMove)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.MovingState);

            // Uses the same CanMove gate as the other motion commands, so a test cannot be started
            // while a move is running, nor a move while the test runs.
            MotorTestCommand = new DelegateCommand(async () =>
            {
                await _activity.MotorTest();
            }, CanMove)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.MovingState);

            // Opening the manual has no CanExecute check; HasOpenQuantosServiceManual tells
            // whether the document exists.
            OpenQuantosServiceManualCommand = new DelegateCommand(OpenQuantosServiceManual);
            // This subscription is the only link shown from activity changes to the Instruction
            // refresh, the Proceed re-query and the vial fetch below.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void OpenQuantosServiceManual()
        {
            // The same key is used in HasOpenQuantosServiceManual, so the availability check and
            // the open call refer to one document.
            _mediaManager.OpenDocument("QuantosServiceManualDocumentNumber");
        }

        public bool HasOpenQuantosServiceManual
        {
            get
            {
                return _mediaManager.IsDocumentAvailable("QuantosServiceManualDocumentNumber");
            }
        }


        /// <summary>
        /// async void because this is an event handler; an exception thrown by FetchVial is not
        /// caught here.
        /// </summary>
        private async void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // State and MovingState are the two inputs of the Instruction switch, so only these
            // two property names re-raise it.
            if (e.PropertyName == nameof(_activity.State) || e.PropertyName == nameof(_activity.MovingState))
            {
                RaisePropertyChanged(nameof(Instruction));
                // Proceed depends on MovingState, so it must be re-queried whenever the state
                // changes.
                ProceedCommand.RaiseCanExecuteChanged();
            }
            // The activity raises this name only when it accepts a change, so while a test runs no
            // fetch is started from here.
            if (e.PropertyName == nameof(_activity.NewSampleChangerPos))
            {
                // Changing the position fetches the vial at once; the activity ignores position
                // changes while a test is running.
                await _activity.FetchVial(_activity.NewSampleChangerPos);
            }
        }

        /// <summary>
        /// Motor commands stay disabled while any movement or test is running, so moves cannot
        /// overlap.
        /// </summary>
        private bool CanMove()
        {
            // Every other MovingState allows a move, including VialRequested, which lets the user
            // click any control after placing a vessel, as the instruction text asks.
            return _activity.MovingState != MovingState.Running
                    && _activity.MovingState != MovingState.TestRunning;
        }

        public override bool CanProceed()
        {
            // Mirrors CanMove, so while something moves Proceed is refused without consulting the
            // base rules; in every other state the base decides.
            if (_activity.MovingState == MovingState.Running || _activity.MovingState == MovingState.TestRunning)
                return false;

            return base.CanProceed();
        }
    }
}
