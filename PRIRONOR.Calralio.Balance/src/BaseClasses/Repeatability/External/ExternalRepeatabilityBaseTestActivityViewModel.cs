/*
 * Drives the view of an external repeatability test by exposing the activity's settings,
 * state-dependent instructions and commands. Weight settings are registered as text converted to
 * and from Weight values in the display unit, but only when that unit is supported. Changes to the
 * activity's state, error state, pretest flag and result are relayed as property notifications and
 * command re-evaluations, so buttons, labels and instructions follow the activity. Proceed and
 * Repeat pick the matching activity call from the current state, and connector failures publish a
 * connection-required event after being logged.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External
{
    public class ExternalRepeatabilityBaseTestActivityViewModel : RepeatabilityBaseTestActivityViewModel
    {
        /// <summary>
        /// Pretest count choices, offered as text, run from zero to five, so pretests can be
        /// skipped entirely.
        /// </summary>
        private readonly ObservableCollection<string> _cmbNumberOfPreTestsRequested = new ObservableCollection<string> { "0", "1", "2", "3", "4", "5" };
        /// <summary>
        /// Test count choices run from two to ten; zero and one are not offered.
        /// </summary>
        private readonly ObservableCollection<string> _cmbNumberOfTestsRequested = new ObservableCollection<string> { "2", "3", "4", "5", "6", "7", "8", "9", "10" };

        /// <summary>
        /// The constructor hands an ExternalRepeatabilityBaseTestActivity to the base class, so
        /// this cast matches the activity given at construction.
        /// </summary>
        protected ExternalRepeatabilityBaseTestActivity RepeatTestActivity => (ExternalRepeatabilityBaseTestActivity)Activity;

        protected ExternalRepeatabilityBaseSettings RepeatTestSettings => RepeatTestActivity.ExternalRepeatTestSettings;

        public ExternalRepeatabilityBaseTestResult RepeatTestResult => RepeatTestActivity.ExternalRepeatTestResult;

        public DelegateCommand UndoCommand { get; }

        public ExternalRepeatabilityBaseTestActivityViewModel(ExternalRepeatabilityBaseTestActivity activity,
                                         IEventNotifier eventNotifier,
                                         IMediaManager mediaManager) : base(activity,
                                                                            eventNotifier,
                                                                            mediaManager)
        {
            // When the display unit is not supported, none of the settings below are registered
            // with this view model.
            if (UnitMethods.IsSupported(DisplayUnit))
            {
                // Text is parsed as a weight in the display unit, and a stored Weight is shown as
                // text in that same unit; a null weight yields null text.
                RegisterProperty(RepeatTestSettings,
                                 "TestWeight",
                                 (string str) => WeightInputValidation.FromString(str, DisplayUnit),
                                 (Weight weight) => weight?.ToString(DisplayUnit, true));
                RegisterProperty(RepeatTestSettings,
                                 "TareWeight",
                                 (string str) => WeightInputValidation.FromString(str, DisplayUnit),
                                 (Weight weight) => weight?.ToString(DisplayUnit, true));
                // TestWeight and TareWeight are registered as a dependent pair, with
                // BalanceCapacityException as the associated exception type.
                RegisterPropertyDependency("TestWeight", "TareWeight", typeof(BalanceCapacityException));
                RegisterProperty(RepeatTestSettings,
                                 "Tolerance",
                                 (string str) => WeightInputValidation.FromString(str, DisplayUnit),
                                 (Weight weight) => weight?.ToString(DisplayUnit, true));
                RegisterProperty<bool>(RepeatTestSettings, "IsUsingZeroReading");
                RegisterProperty<WeightClass>(RepeatTestSettings, "WeightClass");
                RegisterProperty<bool>(RepeatTestSettings, "IsTestAtLowLoad");
            }

            // Undo is enabled only while CanUndo returns true; the collection handlers below make
            // the button re-query it.
            UndoCommand = new DelegateCommand(Undo, CanUndo);

            ((System.Collections.Specialized.INotifyCollectionChanged)RepeatTestActivity.ExternalRepeatTestResult.ReadOnlyTestMeasurements).CollectionChanged += RepeatabilityMeasurements_CollectionChanged;

            ((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += ExternalRepeatabilityTestActivityViewModel_CollectionChanged;
        }

        /// <summary>
        /// A change to the activity's issue list can change whether Proceed is allowed, so the
        /// button state is re-evaluated.
        /// </summary>
        private void ExternalRepeatabilityTestActivityViewModel_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adding or removing a measurement changes what can be undone, so the Undo button state is
        /// re-evaluated.
        /// </summary>
        private void RepeatabilityMeasurements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UndoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Proceed is allowed in a waiting state only without errors in either the view model or
        /// the activity, and with no error state or only a busy instrument; ReadyToFinish allows it
        /// regardless. For example, AwaitingStart with an invalid test weight gives false, while
        /// ReadyToFinish with that same error gives true.
        /// </summary>
        public override bool CanProceed() => ((Activity.State == RepeatabilityState.AwaitingStart ||
                                               Activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation ||
                                               Activity.State == RepeatabilityState.AwaitingTareWeightTakeoverRequest ||
                                               Activity.State == RepeatabilityState.AwaitingWeightTakeoverRequest ||
                                               Activity.State == RepeatabilityState.AwaitingEmptyTakeoverRequest) &&
                                               !HasErrors &&
                                               !Activity.HasErrors &&
                                               (ErrorState == ErrorState.NoError || ErrorState == ErrorState.InstrumentBusy)) ||
                                               Activity.State == RepeatabilityState.ReadyToFinish;

        /// <summary>
        /// Reset is blocked while a record is being created, during a mode switch or its approval,
        /// and once the test has finished.
        /// </summary>
        public override bool CanReset() => Activity.State != RepeatabilityState.CreatingRecord &&
                                           Activity.State != RepeatabilityState.Finished &&
                                           Activity.State != RepeatabilityState.SwitchingMode &&
                                           Activity.State != RepeatabilityState.AwaitingApprovedModeSwitch &&
                                           Activity.State != RepeatabilityState.FinishedForRepeat;

        /// <summary>
        /// Undo needs a running test, not one waiting to start or already finished, and the
        /// activity must itself report something to undo.
        /// </summary>
        public bool CanUndo() => Activity.State != RepeatabilityState.AwaitingStart &&
                                 Activity.State != RepeatabilityState.Finished &&
                                 Activity.State != RepeatabilityState.FinishedForRepeat &&
                                 RepeatTestActivity.CanUndo();

        /// <summary>
        /// Settings are editable only before the test starts; this is re-announced on every state
        /// change.
        /// </summary>
        public bool CanChangeSettings => Activity.State == RepeatabilityState.AwaitingStart;

        /// <summary>
        /// State and error state affect every command and most visible properties, so a change to
        /// either refreshes them all together; other activity properties are ignored.
        /// </summary>
        protected override void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ExternalRepeatabilityBaseTestActivity.State):
                case nameof(ExternalRepeatabilityBaseTestActivity.ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(MeasurementsVisible));
                    RaisePropertyChanged(nameof(SettingsVisible));
                    RaisePropertyChanged(nameof(ResultVisible));
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(CanChangeSettings));
                    break;
                case nameof(ExternalRepeatabilityBaseTestActivity.IsPretesting):
                    RaisePropertyChanged(nameof(IsPretesting));
                    break;
                case nameof(ExternalRepeatabilityBaseTestActivity.Result):
                    // The name raised is the activity's Result property name, so bindings to a
                    // Result property on this view model are notified.
                    RaisePropertyChanged(nameof(ExternalRepeatabilityBaseTestActivity.Result));
                    break;
            }
        }

        /// <summary>
        /// The button reads Start before the test, Finish once results are ready, and Next in every
        /// other state.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                switch (Activity.State)
                {
                    case RepeatabilityState.AwaitingStart: return Calralio.Properties.Text.Start;
                    case RepeatabilityState.ReadyToFinish: return Calralio.Properties.Text.Finish;
                    default: return Calralio.Properties.Text.Next;
                }
            }
        }

        public override bool SettingsVisible => Activity.State == RepeatabilityState.AwaitingStart;

        /// <summary>
        /// Results stay hidden before the start and while pretests run, so pretest readings are not
        /// shown as results.
        /// </summary>
        public bool ResultVisible => Activity.State != RepeatabilityState.AwaitingStart && !RepeatTestActivity.IsPretesting;

        /// <summary>
        /// Read straight from the activity on each access; no change notification is raised for it
        /// here.
        /// </summary>
        public bool LowLoadVisible => RepeatTestActivity.IsLowLoadAvailable;

        /// <summary>
        /// Instruction text is chosen from the activity state and re-raised whenever the state,
        /// error state or test weight changes.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // An instruction derived from the error state overrides every state-based
                // instruction.
                Instruction instruction = InstructionErrorState;
                if (instruction != null)
                    return instruction;

                switch (Activity.State)
                {
                    case RepeatabilityState.AwaitingStart:
                        return new Instruction(Properties.Text.ConfirmTestSettingsInstruction,
                                               Properties.Text.ClickStartInstruction);

                    case RepeatabilityState.CreatingRecord:
                        return new Instruction(Properties.Text.ReadingBalanceStatus);

                    case RepeatabilityState.AwaitingTareWeight:
                    case RepeatabilityState.AwaitingTareWeightTakeoverRequest:
                        return new Instruction(Properties.Text.PlaceTareWeightInstruction,
                                               Properties.Text.ConfirmWithNextInstruction);

                    case RepeatabilityState.Taring:
                        return new Instruction(Properties.Text.TaringInstruction);

                    case RepeatabilityState.ReadyToFinish:
                    case RepeatabilityState.Finished:
                    case RepeatabilityState.FinishedForRepeat:
                        // The three end states share one instruction chosen by the outcome; any
                        // result other than successful, error or not successful is shown as a
                        // canceled test.
                        switch (Activity.Result)
                        {
                            case ExecutorResult.Successful:
                                return new Instruction(Properties.Text.TestPassedInstruction,
                                                       Properties.Text.FinishTestInstruction,
                                                       InstructionCharacter.OK);
                            // An Error result is reported as a failed zeroing, with a request to
                            // remove the cause and restart.
                            case ExecutorResult.Error:
                                return new Instruction(Properties.Text.ZeroingFailed,
                                       Properties.Text.RemoveCauseAndRestartTest,
                                       InstructionCharacter.Failed);
                            case ExecutorResult.NotSuccessful:
                                return new Instruction(Properties.Text.TestFailedInstruction,
                                                       Properties.Text.RepeatTestOrRepairBalanceInstruction,
                                                       InstructionCharacter.Failed);
                            default:
                                return new Instruction(Properties.Text.TestCanceledInstruction,
                                                       Properties.Text.FinishTestInstruction,
                                                       InstructionCharacter.Failed);
                        }

                    case RepeatabilityState.AwaitingWeightTakeoverRequest:
                    case RepeatabilityState.AwaitingLoad:
                        // Progress is counted against the pretest or the test settings depending
                        // on the current phase; for example, during pretesting with one pretest
                        // measured out of three requested, the text receives count 1 and
                        // repeatCount 3.
                        int count = IsPretesting ? RepeatTestResult.ActualNumberOfPretestMeasurements : RepeatTestResult.ActualNumberOfTestMeasurements;
                        int repeatCount = IsPretesting ? RepeatTestSettings.NumberOfPretestsRequested : RepeatTestSettings.NumberOfTestsRequested;
                        // The test weight text, the unit abbreviation, the count so far and the
                        // requested count fill the formatted instruction in that order.
                        return new Instruction(String.Format(Properties.Text.PlaceTestWeightInstruction, TestWeight, DisplayUnit.LocaleInvariantAbbreviation(), count, repeatCount));

                    case RepeatabilityState.AwaitingUnload:
                    case RepeatabilityState.AwaitingEmptyTakeoverRequest:
                        // With zero readings in use, the user must also click to take the empty
                        // reading, so a different text is shown.
                        if (IsUsingZeroReading)
                            return new Instruction(Properties.Text.RemoveTestWeightAndClickInstruction);
                        else
                            return new Instruction(Properties.Text.RemoveTestWeightInstruction);

                    case RepeatabilityState.AwaitingLoadStability:
                        return new Instruction(Properties.Text.WaitingForStabilityInstruction);

                    case RepeatabilityState.AwaitingEmptyStability:
                        return new Instruction(Properties.Text.WaitingForStabilityInstruction);

                    case RepeatabilityState.SwitchingMode:
                        return new Instruction(Properties.Text.SwitchingToUserModeInstruction);

                    default:
                        // States not listed fall back to the base class instruction.
                        return base.Instruction;
                }
            }
        }

        public ObservableCollection<string> CmbNumberOfPreTestsRequested => _cmbNumberOfPreTestsRequested;

        public ObservableCollection<string> CmbNumberOfTestsRequested => _cmbNumberOfTestsRequested;

        /// <summary>
        /// The instruction text embeds the test weight, so changing it refreshes the instruction as
        /// well as the Proceed button.
        /// </summary>
        public string TestWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        /// <summary>
        /// A changed tare weight can change validation errors, which gate Proceed.
        /// </summary>
        public string TareWeight
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A changed tolerance can change validation errors, which gate Proceed.
        /// </summary>
        public string Tolerance
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }
  
        public bool IsUsingZeroReading
        {
            get { return GetProperty<bool>(); }
            set { SetProperty(value); }
        }

        public WeightClass WeightClass
        {
            get { return GetProperty<WeightClass>(); }
            set { SetProperty(value); }
        }

        public bool IsTestAtLowLoad
        {
            get { return GetProperty<bool>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Read from the activity; its change is relayed through the activity property handler
        /// above.
        /// </summary>
        public bool IsPretesting => RepeatTestActivity.IsPretesting;

        /// <summary>
        /// Every call below runs inside this try, so no exception escapes this async void method;
        /// each state maps to a single activity call, and states not listed do nothing.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                if (Activity.State == RepeatabilityState.AwaitingStart)
                {
                    // Settings edits reach the model as they are made; the view is reloaded from
                    // the model values before the test starts.
                    ResetToModelValues();
                    try
                    {
                        // A canceled start is ignored, leaving the activity to report its own
                        // state.
                        await Activity.StartAsync();
                    }
                    catch (OperationCanceledException) { }
                }
                else if (Activity.State == RepeatabilityState.AwaitingPanEmptyConfirmation)
                {
                    // The pan-empty confirmation goes to the base activity API, while the tare
                    // confirmation below needs the external activity.
                    Activity.ConfirmPanEmpty();
                    return;
                }
                else if (Activity.State == RepeatabilityState.AwaitingTareWeightTakeoverRequest)
                {
                    RepeatTestActivity.ConfirmTareWeight();
                }
                else if (Activity.State == RepeatabilityState.ReadyToFinish)
                {
                    Activity.Finish();
                }
                else if (Activity.State == RepeatabilityState.AwaitingEmptyTakeoverRequest ||
                          Activity.State == RepeatabilityState.AwaitingWeightTakeoverRequest)
                {
                    // Both the loaded and the empty reading are taken by the same call; the
                    // activity's state determines which one is recorded.
                    Activity.TakeWeight();
                }
            }
            catch (ConnectorException ex)
            {
                // A connector failure tells the rest of the application that a connection is
                // needed, besides logging it.
                EventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                // Any other failure is only logged, so the view stays in its current state.
                Logger.Error(ex);
            }
        }

        private void Undo()
        {
            // The button state is refreshed directly because the undo may leave nothing further to
            // undo.
            RepeatTestActivity.Undo();
            UndoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// From Finished the test is started again from scratch; from any other state the
        /// activity's own repeat is requested, and failures are handled as in Proceed.
        /// </summary>
        protected override async void Repeat()
        {
            try
            {
                if (Activity.State == RepeatabilityState.Finished)
                {
                    try
                    {
                        // Cancellation of the restart is ignored, as in Proceed.
                        await Activity.StartAsync();
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
                else
                {
                    Activity.Repeat();
                }
            }
            catch (ConnectorException ex)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
