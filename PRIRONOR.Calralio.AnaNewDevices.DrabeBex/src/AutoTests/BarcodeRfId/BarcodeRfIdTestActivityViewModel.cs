/*
 * Provides the view model for the barcode and RFID (smart sample) self-test, with inner and outer
 * variants of each test. Its state, progress, results and device message are read from a
 * BarcodeRfIdTestActivity. The four test commands and the mechanics reset are all gated by one
 * condition: the test is ready, or any test has failed. Proceeding is allowed when ready, when a
 * test is waiting to be started, or after a failure, and only while there are no validation
 * errors. Every activity property change refreshes the instruction, label, progress and command
 * availability together.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.BarcodeRfId
{
    public class BarcodeRfIdTestActivityViewModel : PRIRONOR.Calralio.Activity.Checklist.ChecklistActivityViewModel
    {
        private readonly BarcodeRfIdTestActivity _activity;

        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        public DelegateCommand RunSmartSampleTestOuterAsyncCommand { get; }

        public DelegateCommand RunSmartSampleTestInnerAsyncCommand { get; }

        public DelegateCommand RunBarcodeTestOuterAsyncCommand { get; }

        public DelegateCommand RunBarcodeTestInnerAsyncCommand { get; }

        /// <summary>
        /// Read-through properties: the activity owns the values, and this class only forwards them
        /// and re-announces changes.
        /// </summary>
        public BarcodeRfIdTestState ActBarcodeRfIdTestState => _activity.ActBarcodeRfIdTestState;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;

        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        public int ActProgressValue => _activity.ActProgressValue;

        /// <summary>
        /// Private because it is only used to build the failure instruction.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        public override Instruction Instruction
        {
            get
            {
                // Maps each test state to what the user should do next. A failed state of any test
                // shows the device's own message.
                switch (ActBarcodeRfIdTestState)
                {
                    case BarcodeRfIdTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case BarcodeRfIdTestState.BarcodeOuterTestFailedState:
                    case BarcodeRfIdTestState.BarcodeInnerTestFailedState:
                    case BarcodeRfIdTestState.SmartSampleOuterTestFailedState:
                    case BarcodeRfIdTestState.SmartSampleInnerTestFailedState:
                        // Example: a device message of "No tag" is shown as the MessageFromDevice
                        // text, then a carriage return, then "No tag" in quotes, with error
                        // styling.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + DeviceMessage + "\"",
                            DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Error);
                    case BarcodeRfIdTestState.BarcodeOuterTestRunningState:
                    case BarcodeRfIdTestState.BarcodeInnerTestRunningState:
                    case BarcodeRfIdTestState.SmartSampleOuterTestRunningState:
                    case BarcodeRfIdTestState.SmartSampleInnerTestRunningState:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                    case BarcodeRfIdTestState.BarcodeOuterTestStartedState:
                        return new Instruction(
                            string.Format(DrabeBexText.ConnectServiceBoxBarcode, DrabeBexText.OUTER) + ".",
                            DrabeBexText.ClickNextToStartTheTest);
                    case BarcodeRfIdTestState.BarcodeInnerTestStartedState:
                        return new Instruction(
                            string.Format(DrabeBexText.ConnectServiceBoxBarcode, DrabeBexText.INNER),
                            DrabeBexText.ClickNextToStartTheTest);
                    case BarcodeRfIdTestState.SmartSampleOuterTestStartedState:
                        return new Instruction(
                            string.Format(DrabeBexText.ConnectServiceBoxSmartSample, DrabeBexText.OUTER),
                            DrabeBexText.ClickNextToStartTheTest);
                    case BarcodeRfIdTestState.SmartSampleInnerTestStartedState:
                        return new Instruction(
                            string.Format(DrabeBexText.ConnectServiceBoxSmartSample, DrabeBexText.INNER),
                            DrabeBexText.ClickNextToStartTheTest);
                    // States without their own case, such as ReadyState, fall back to the
                    // checklist state. Completed or unknown checklist states make the getter
                    // throw.
                    default:
                        switch (_activity.State)
                        {
                            case Activity.Checklist.ChecklistActivityState.Start:
                            case Activity.Checklist.ChecklistActivityState.Completable:
                            case Activity.Checklist.ChecklistActivityState.Error:
                                return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                            case Activity.Checklist.ChecklistActivityState.Completed:
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        /// <summary>
        /// Binds each test variant to its start method on the activity. All five commands share
        /// CanDo, so they become enabled or disabled together.
        /// </summary>
        public BarcodeRfIdTestActivityViewModel(BarcodeRfIdTestActivity activity) : base(activity)
        {
            _activity = activity;

            ResetMechanicsAsyncCommand = new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); },
                CanDo);
            RunSmartSampleTestOuterAsyncCommand = new DelegateCommand(
                async () => { await _activity.StartSmartSampleOuterTestAsync(); }, CanDo);
            RunSmartSampleTestInnerAsyncCommand = new DelegateCommand(
                async () => { await _activity.StartSmartSampleInnerTestAsync(); }, CanDo);
            RunBarcodeTestOuterAsyncCommand =
                new DelegateCommand(async () => { await _activity.StartBarcodeOuterTestAsync(); }, CanDo);
            RunBarcodeTestInnerAsyncCommand =
                new DelegateCommand(async () => { await _activity.StartBarcodeInnerTestAsync(); }, CanDo);

            // This subscription is the only way the view learns about state or progress changes.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Any activity change re-announces the dependent properties, including progress, so a
        /// running test's progress bar updates.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActBarcodeRfIdTestState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(ActProgressValue));

            // Command availability is state-dependent, so every CanExecute must be re-queried
            // after each change.
            ProceedCommand.RaiseCanExecuteChanged();
            RunBarcodeTestOuterAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            RunBarcodeTestInnerAsyncCommand.RaiseCanExecuteChanged();
            RunSmartSampleTestOuterAsyncCommand.RaiseCanExecuteChanged();
            RunSmartSampleTestInnerAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Tests can be launched, or the mechanics reset, when ready or after any test failure, so
        /// a failed test can be retried or another one chosen.
        /// </summary>
        private bool CanDo()
        {
            return ActBarcodeRfIdTestState == BarcodeRfIdTestState.ReadyState ||
                   ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeOuterTestFailedState ||
                   ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeInnerTestFailedState ||
                   ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleOuterTestFailedState ||
                   ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleInnerTestFailedState;
        }

        /// <summary>
        /// Shows the generic Next text only in the four "started" states, where the user has been
        /// told to connect the service box. Every other state uses the base class label.
        /// </summary>
        public override string ProceedLabel => ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeOuterTestStartedState
                                               || ActBarcodeRfIdTestState ==
                                               BarcodeRfIdTestState.BarcodeInnerTestStartedState
                                               || ActBarcodeRfIdTestState ==
                                               BarcodeRfIdTestState.SmartSampleOuterTestStartedState
                                               || ActBarcodeRfIdTestState ==
                                               BarcodeRfIdTestState.SmartSampleInnerTestStartedState
            ? Calralio.Properties.Text.Next
            : base.ProceedLabel;

        /// <summary>
        /// Delegates to the activity. As async void, this call returns to the UI as soon as the
        /// activity awaits.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Proceeding is possible when ready, when any test is waiting to start, or after any
        /// failure, and never while a test runs or while there are validation errors.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActBarcodeRfIdTestState == BarcodeRfIdTestState.ReadyState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeOuterTestStartedState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeInnerTestStartedState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleOuterTestStartedState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleInnerTestStartedState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeOuterTestFailedState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.BarcodeInnerTestFailedState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleOuterTestFailedState
                    || ActBarcodeRfIdTestState == BarcodeRfIdTestState.SmartSampleInnerTestFailedState)
                   && !HasErrors;
        }
    }
}
