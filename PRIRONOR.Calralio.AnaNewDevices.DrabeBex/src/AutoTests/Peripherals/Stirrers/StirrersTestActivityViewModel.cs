/*
 * Presents a stirrer test to the checklist UI by turning the state of a StirrersTestActivity into
 * bindable properties and commands. Each command forwards to an asynchronous activity method.
 * Enablement comes from the current StirrersTestState together with the view model's validation
 * errors. Whenever the activity raises PropertyChanged, the view model re-raises its derived
 * properties and requeries every command. That is how the instruction text, the proceed label and
 * the button states follow the activity as it moves through reset, started, running and failed
 * states.
 */
using System;
using System.Runtime.CompilerServices;
using Prism.Commands;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps;


namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Stirrers
{
    public class StirrersTestActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// Every bound property reads through this activity instead of caching a copy, so each
        /// re-raised PropertyChanged makes the view fetch current values.
        /// </summary>
        readonly StirrersTestActivity _activity;

        /// <summary>
        /// Constructor
        /// </summary>
        public StirrersTestActivityViewModel(StirrersTestActivity activity) : base(activity)
        {
            _activity = activity;

            // The lambdas are async, so Execute returns before the activity call finishes. Buttons
            // change state only when the activity later reports a property change. All seven
            // commands share the CanDo predicate.
            ResetMechanicsAsyncCommand = new DelegateCommand( async () => await _activity.ResetMechanicsAsync(),
                                                              CanDo);

            StartStirrer1TestAsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer1TestAsync(),
                                                                CanDo);

            StartStirrer2TestAsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer2TestAsync(),
                                                                CanDo);

            StartStirrer3TestAsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer3TestAsync(),
                                                                CanDo);

            StartStirrer4TestAsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer4TestAsync(),
                                                                CanDo);

            StartStirrer5TestAsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer5TestAsync(),
                                                                CanDo);

            StartStirrer6TestAsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer6TestAsync(),
                                                                CanDo);

            // This subscription is the only path by which activity changes reach the view, because
            // the passthrough properties below raise no notifications of their own.
            _activity.PropertyChanged += _activity_PropertyChanged;
            // HasErrors feeds CanDo and CanProceed, so a change in validation errors must also
            // requery the commands.
            ErrorsChanged += ViewModelErrorsChanged;

        }
        #region Events from the activity

        /// <summary>
        /// The handler ignores e.PropertyName and refreshes on any activity change. Instruction,
        /// ActStirrersTestState, ResultsList and ProceedLabel are re-raised, and every command's
        /// CanExecute is requeried, since all of them derive from the activity state.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("ActStirrersTestState");
            RaisePropertyChanged("ResultsList");
            RaisePropertyChanged("ProceedLabel");

            ProceedCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer1TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer2TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer3TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer4TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer5TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer6TestAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// This re-raises the same set as the activity handler, so the proceed and test buttons
        /// turn off as soon as HasErrors becomes true and back on when it clears.
        /// </summary>
        private void ViewModelErrorsChanged(object sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("ActStirrersTestState");
            RaisePropertyChanged("ResultsList");
            RaisePropertyChanged("ProceedLabel");

            ProceedCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();

            StartStirrer1TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer2TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer3TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer4TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer5TestAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer6TestAsyncCommand.RaiseCanExecuteChanged();

        }

        #endregion

        #region GUI bindings


        public DelegateCommand ResetMechanicsAsyncCommand { private set; get; }

        public DelegateCommand StartStirrer1TestAsyncCommand { private set; get; }

        public DelegateCommand StartStirrer2TestAsyncCommand { private set; get; }

        public DelegateCommand StartStirrer3TestAsyncCommand { private set; get; }

        public DelegateCommand StartStirrer4TestAsyncCommand { private set; get; }

        public DelegateCommand StartStirrer5TestAsyncCommand { private set; get; }

        public DelegateCommand StartStirrer6TestAsyncCommand { private set; get; }


        /// <summary>
        /// This is a read-only passthrough; the view learns of changes only through
        /// _activity_PropertyChanged.
        /// </summary>
        public StirrersTestState ActStirrersTestState
        {
            get { return _activity.ActStirrersTestState; }
        }

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList
        {
            get { return _activity.ResultsList; }
        }
        
        public ObservableCollection<IDrabeBexTestError> ErrorList
        {
            get { return _activity.ErrorList; }
        }

        /// <summary>
        /// Instruction reads this value: only 2 switches the stirrer 3 to 6 prompts to include slot
        /// names.
        /// </summary>
        public uint FunctionOptionCounter
        {
            get { return _activity.FunctionOptionCounter; }
        }

        /// <summary>
        /// This is private and used only in the failed-state instruction to quote the device's
        /// message.
        /// </summary>
        private string DeviceMessage
        {
            get { return _activity.DeviceMessage; }
        }

        public ObservableCollection<StirrerTestResult> StirrerTestResults
        {
            get { return _activity.StirrerTestResults; }
        }

        /// <summary>
        /// Instruction
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // The default of a single space keeps the format argument from running words
                // together when no slot name applies.
                string startOn1Tile = " ";
                string startOn2Tile = " ";
                // With a counter of 2, stirrers 3 and 4 get the lower-slot text and stirrers 5 and
                // 6 get the upper-slot text. With any other value both stay a single space.
                if (FunctionOptionCounter == 2)
                {
                    startOn1Tile = " " + DrabeBexText.LowerSlot + " ";
                    startOn2Tile = " " + DrabeBexText.UpperSlot + " ";
                }

                // Each started state asks for the service test box to be connected. ReadyState has
                // no case of its own and falls through to the default branch.
                switch (ActStirrersTestState)
                {
                    case StirrersTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);

                    case StirrersTestState.StirrerTestFailedState:
                        // The carriage return puts the device message on its own line, wrapped in
                        // quotes.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + DeviceMessage + "\"",
                                               DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Warning);

                    case StirrersTestState.StirrerTestRunningState:
                        return new Instruction(DrabeBexText.TestIsRunning,
                                               DrabeBexText.PleaseWait);

                    case StirrersTestState.Stirrer1TestStartedState:
                        return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToStirrer, 1, " "),
                                               DrabeBexText.ClickNextToStartTheTest);

                    case StirrersTestState.Stirrer2TestStartedState:
                        return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToStirrer, 2, " "),
                                               DrabeBexText.ClickNextToStartTheTest);

                    case StirrersTestState.Stirrer3TestStartedState:
                        return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToStirrer, 3, startOn1Tile),
                                               DrabeBexText.ClickNextToStartTheTest);

                    case StirrersTestState.Stirrer4TestStartedState:
                        return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToStirrer, 4, startOn1Tile),
                                               DrabeBexText.ClickNextToStartTheTest);

                    case StirrersTestState.Stirrer5TestStartedState:
                        // Stirrers 5 and 6 reuse the numbers 3 and 4 and differ only by
                        // startOn2Tile. With a counter of 2, Stirrer5TestStartedState formats 3
                        // followed by " " + UpperSlot + " ".
                        return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToStirrer, 3, startOn2Tile),
                                               DrabeBexText.ClickNextToStartTheTest);

                    case StirrersTestState.Stirrer6TestStartedState:
                        return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToStirrer, 4, startOn2Tile),
                                               DrabeBexText.ClickNextToStartTheTest);

                    default:

                        // Any test state not listed above lands here, ReadyState for example. The
                        // text then depends on the checklist state, so in DataReady it asks the
                        // user to click the test button or finish.
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.DataReady:
                            case ChecklistActivityState.TestManual:
                            case ChecklistActivityState.TestAutomatic:
                                return new Instruction(DrabeBexText.ClickTheTestButton,
                                    DrabeBexText.ClickFinishToEndTheTask);

                            default:
                                // Any other checklist state makes the Instruction getter throw,
                                // and the exception surfaces wherever the binding reads it.
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        public override string ProceedLabel
        {
            get
            {
                // In the started states proceeding starts the test, so the label reads Next,
                // matching the ClickNextToStartTheTest hint. All other states keep the base label.
                if(ActStirrersTestState == StirrersTestState.Stirrer1TestStartedState
                    || ActStirrersTestState == StirrersTestState.Stirrer2TestStartedState
                    || ActStirrersTestState == StirrersTestState.Stirrer3TestStartedState
                    || ActStirrersTestState == StirrersTestState.Stirrer4TestStartedState
                    || ActStirrersTestState == StirrersTestState.Stirrer5TestStartedState
                    || ActStirrersTestState == StirrersTestState.Stirrer6TestStartedState)
                {
                    return Text.Next;
                }
                else
                {
                    return base.ProceedLabel;
                }
            }
        }

        /// <summary>
        /// Proceed to the next step.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                // This awaits the activity's Proceed; exceptions from that call are caught here
                // and go no further.
                await _activity.Proceed();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Proceed is allowed in ReadyState, in StirrerTestFailedState (where any control
        /// continues) and in the six started states. It is blocked during reset and while a test is
        /// running, and always blocked when HasErrors is true.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActStirrersTestState == StirrersTestState.ReadyState
                    || ActStirrersTestState == StirrersTestState.StirrerTestFailedState
                   || ActStirrersTestState == StirrersTestState.Stirrer1TestStartedState
                   || ActStirrersTestState == StirrersTestState.Stirrer2TestStartedState
                   || ActStirrersTestState == StirrersTestState.Stirrer3TestStartedState
                   || ActStirrersTestState == StirrersTestState.Stirrer4TestStartedState
                   || ActStirrersTestState == StirrersTestState.Stirrer5TestStartedState
                   || ActStirrersTestState == StirrersTestState.Stirrer6TestStartedState)
                   && !HasErrors;
        }

        #endregion

        /// <summary>
        /// CanDo is narrower than CanProceed: reset and start buttons are enabled only in
        /// ReadyState or StirrerTestFailedState with no errors. They therefore stay off while a
        /// stirrer waits to start, is running, or mechanics are resetting.
        /// </summary>
        private bool CanDo()
        {
            return (ActStirrersTestState == StirrersTestState.ReadyState || ActStirrersTestState == StirrersTestState.StirrerTestFailedState) && !HasErrors;
        }
    }
}
