/*
 * Presents an automatic sensor test activity to the view. Seven Prism commands forward to the
 * activity, and the state, progress value and result and error lists are read straight through.
 * Any PropertyChanged from the activity re-raises Instruction, the state and ActProgressValue, and
 * re-evaluates Proceed and all seven commands. The commands are enabled only in ReadyState or a
 * failed state. CanProceed works the other way round: it names the busy states and allows Proceed
 * in all the rest.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Sensors
{
    /// <summary>
    /// View model of the automatic sensor tests: a Start command arms a test (the technician
    /// prepares the beaker or sensor), Proceed runs it; the device's vial prompts of the PX unit
    /// are shown as instructions and confirmed with Proceed.
    /// </summary>
    public class AutoSensorsTestActivityViewModel : ChecklistActivityViewModel
    {
        private readonly AutoSensorsTestActivity _activity;

        public AutoSensorsTestActivityViewModel(AutoSensorsTestActivity activity) : base(activity)
        {
            _activity = activity;
            // The rack detection command calls its activity method directly; the other test
            // commands call Start methods.
            RackDetectionTestAsyncCommand = new DelegateCommand(async () => await _activity.RackDetectionTestAsync(), CanDo);
            StartBeakerDetectionATestAsyncCommand = new DelegateCommand(async () => await _activity.StartBeakerDetectionATestAsync(), CanDo);
            StartBeakerDetectionBTestAsyncCommand = new DelegateCommand(async () => await _activity.StartBeakerDetectionBTestAsync(), CanDo);
            StartSmartSensorsDetectionATestAsyncCommand = new DelegateCommand(async () => await _activity.StartSmartSensorsDetectionATestAsync(), CanDo);
            StartSmartSensorsDetectionBTestAsyncCommand = new DelegateCommand(async () => await _activity.StartSmartSensorsDetectionBTestAsync(), CanDo);
            StartSafetyCoverDetectionTestCommand = new DelegateCommand(async () => await _activity.StartSafetyCoverDetectionTest(), CanDo);
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanDo);
            // Prism's DelegateCommand does not re-query CanDo by itself. The handler refreshes
            // every binding and enablement on any activity change, ignoring which property
            // changed.
            _activity.PropertyChanged += (sender, e) =>
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ActAutoSensorsTestState));
                RaisePropertyChanged(nameof(ActProgressValue));
                ProceedCommand.RaiseCanExecuteChanged();
                foreach (var command in new[] { RackDetectionTestAsyncCommand, StartBeakerDetectionATestAsyncCommand, StartBeakerDetectionBTestAsyncCommand,
                    StartSmartSensorsDetectionATestAsyncCommand, StartSmartSensorsDetectionBTestAsyncCommand, StartSafetyCoverDetectionTestCommand, ResetMechanicsAsyncCommand })
                {
                    command.RaiseCanExecuteChanged();
                }
            };
        }

        public DelegateCommand RackDetectionTestAsyncCommand { get; }
        public DelegateCommand StartBeakerDetectionATestAsyncCommand { get; }
        public DelegateCommand StartBeakerDetectionBTestAsyncCommand { get; }
        public DelegateCommand StartSmartSensorsDetectionATestAsyncCommand { get; }
        public DelegateCommand StartSmartSensorsDetectionBTestAsyncCommand { get; }
        public DelegateCommand StartSafetyCoverDetectionTestCommand { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        public AutoSensorsTestState ActAutoSensorsTestState => _activity.ActAutoSensorsTestState;
        public int ActProgressValue => _activity.ActProgressValue;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;
        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        public override Instruction Instruction
        {
            get
            {
                // The default arm covers the running states and any state not listed, showing the
                // please-wait prompt.
                switch (ActAutoSensorsTestState)
                {
                    case AutoSensorsTestState.ReadyState:
                        return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                    case AutoSensorsTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    // MountRackState is not in IsFailed, so the commands stay disabled there and
                    // Proceed, which CanProceed allows, is the way on.
                    case AutoSensorsTestState.MountRackState:
                        return new Instruction(DrabeBexText.PleaseMountTheRack, DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Warning);
                    // Tests A and B show the same prompt.
                    case AutoSensorsTestState.BeakerDetectionTestAStartedState:
                    case AutoSensorsTestState.BeakerDetectionTestBStartedState:
                        return new Instruction(DrabeBexText.PlaceTheBeakerAtThePosition, DrabeBexText.ClickNextToStartTheTest);
                    case AutoSensorsTestState.SmartSensorDetectionTestAStartedState:
                        return new Instruction(DrabeBexText.CklickNextAndTriggerA, DrabeBexText.ClickNextToStartTheTest);
                    case AutoSensorsTestState.SmartSensorDetectionTestBStartedState:
                        return new Instruction(DrabeBexText.CklickNextAndTriggerB, DrabeBexText.ClickNextToStartTheTest);
                    case AutoSensorsTestState.SafetyCoverDetectionTestStartedState:
                        return new Instruction(DrabeBexText.RemoveTheSafetyCover, DrabeBexText.ClickNextToStartTheTest);
                    // Neither vial state is busy in CanProceed, so Next is enabled while these
                    // prompts show.
                    case AutoSensorsTestState.PxBeakerDetectionChangeVialState:
                        return new Instruction(DrabeBexText.PlaceAVialWithACap, DrabeBexText.ClickNextToContinue);
                    case AutoSensorsTestState.PxBeakerDetectionRemoveVialState:
                        return new Instruction(DrabeBexText.RemoveTheVial, DrabeBexText.ClickNextToContinue);
                    case AutoSensorsTestState.RackDetectionFailedState:
                    case AutoSensorsTestState.BeakerDetectionFailedState:
                    case AutoSensorsTestState.SmartSensorDetectionFailedState:
                    case AutoSensorsTestState.SafetyCoverDetectionTestFailedState:
                        // All four failures share one error prompt, with the device message quoted
                        // after a carriage return.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + _activity.DeviceMessage + "\"", DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Error);
                    default:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                }
            }
        }

        private bool CanDo()
        {
            // Only ReadyState and the four failed states enable the commands; the armed, prompt
            // and mount states leave only Proceed.
            return ActAutoSensorsTestState == AutoSensorsTestState.ReadyState || IsFailed;
        }

        /// <summary>
        /// Must list the same failed states as the error arm of Instruction; a failure left out
        /// here would show its error prompt with all commands disabled.
        /// </summary>
        private bool IsFailed => ActAutoSensorsTestState == AutoSensorsTestState.RackDetectionFailedState
                                 || ActAutoSensorsTestState == AutoSensorsTestState.BeakerDetectionFailedState
                                 || ActAutoSensorsTestState == AutoSensorsTestState.SmartSensorDetectionFailedState
                                 || ActAutoSensorsTestState == AutoSensorsTestState.SafetyCoverDetectionTestFailedState;

        /// <summary>
        /// async void because the base member returns void, so the caller cannot await the
        /// activity's Proceed.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Proceed runs an armed test, confirms a vial prompt or finishes; it waits while a test or
        /// the mechanics reset runs.
        /// </summary>
        public override bool CanProceed()
        {
            // A busy state added to the activity but not to this list would enable Proceed during
            // that test. MountRackState, the Started states, the vial prompts, ReadyState and the
            // failed states all return true.
            switch (ActAutoSensorsTestState)
            {
                case AutoSensorsTestState.ResetMechanicsState:
                case AutoSensorsTestState.RackDetectionTestRunningState:
                case AutoSensorsTestState.BeakerDetectionTestARunningState:
                case AutoSensorsTestState.BeakerDetectionTestBRunningState:
                case AutoSensorsTestState.SmartSensorDetectionTestARunningState:
                case AutoSensorsTestState.SmartSensorDetectionTestBRunningState:
                case AutoSensorsTestState.SafetyCoverDetectionTestRunningState:
                    return false;
                default:
                    return true;
            }
        }
    }
}
