/*
 * View model for a checklist activity that runs device tests through BaseTestActivity: status LED
 * and buzzer, USB, power, barcode and a mechanics reset. Each test command forwards to the
 * matching activity method. All test commands and proceed are enabled or disabled from the
 * activity's ActBaseTestState. Any property change on the activity refreshes every bound property
 * and command, so the view tracks the test states the activity moves through. Instruction and
 * proceed label are chosen per test state; when no test-specific text applies, the instruction
 * falls back to the checklist state.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

// ReSharper disable once CheckNamespace
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity
{
    public class BaseTestActivityViewModel : Activity.Checklist.ChecklistActivityViewModel
    {
        #region Fields
        private readonly BaseTestActivity _activity;

        #endregion Fields

        #region Properties

        public BaseTestState ActBaseTestState
        {
            get { return _activity.ActBaseTestState; }
        }

        /// <summary>
        /// Text reported by the device, shown in quotes in the instruction for a failed USB or
        /// barcode test.
        /// </summary>
        private string DeviceMessage
        {
            get { return _activity.DeviceMessage; }
        }
        public DelegateCommand RunStatusTestAsyncCommand { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }
        public DelegateCommand RunUsbTestAsyncCommand { get; }
        public DelegateCommand RunPowerTestCommand { get; }
        public DelegateCommand RunBarcodeTestCommand { get; }

        public bool isPxProOrMax => _activity.isPxProOrMax;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;

        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        public ObservableCollection<PowerSupplyTestResult> PowerSupplyTestResults => _activity.PowerSupplyTestResults;

        /// <summary>
        /// Test states take priority over the checklist state. Example: UsbTestFailedState shows
        /// the device message with an information character, while ReadyState has no case here and
        /// is resolved by the checklist state.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (ActBaseTestState)
                {
                    case BaseTestState.LedBuzzerTestStartedState:
                        return new Instruction(DrabeBexText.StatusTestInstruction, DrabeBexText.ClickNextToStartTheTest);
                    case BaseTestState.BarcodeTestStartedState:
                        return new Instruction(DrabeBexText.BarcodeTestInstruction, DrabeBexText.ClickNextToStartTheTest);
                    case BaseTestState.BarcodeTestState:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                    case BaseTestState.LedBuzzerTestRunningState:
                        return new Instruction(DrabeBexText.StatusTestInstruction, DrabeBexText.TestIsRunning);
                    case BaseTestState.LedBuzzerTestSelectResultState:
                        return new Instruction(DrabeBexText.LedIndicatorAndBuzzerCriterion, DrabeBexText.SelectPassedOrFailed);
                    case BaseTestState.UsbTestFailedState:
                    case BaseTestState.BarcodeTestFailedState:
                        // The carriage return puts the quoted device message on its own line under
                        // the label text.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r" + "\"" + DeviceMessage + "\"", DrabeBexText.ClickAnyControlToContinue,
                            InstructionCharacter.Information);
                    case BaseTestState.UsbTestStartedState:
                        return new Instruction(DrabeBexText.ConnectBothUsbSticks, DrabeBexText.ClickNextInstruction);
                    case BaseTestState.RestMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    default:
                        // Unlisted test states reach this switch; a checklist state other than
                        // these three throws, so any new state needs a case in one of the two
                        // switches.
                        switch (_activity.State)
                        {
                            case Activity.Checklist.ChecklistActivityState.ChecklistState:
                            case Activity.Checklist.ChecklistActivityState.TestState:
                            case Activity.Checklist.ChecklistActivityState.TestStartedState:
                                return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        #endregion Properties

        #region Constructor
        public BaseTestActivityViewModel(BaseTestActivity activity)
            : base(activity)
        {
            _activity = activity;

            // All five test commands share CanDo. Their async lambdas return before the activity's
            // test finishes, and the activity's state changes then disable and re-enable them.
            RunStatusTestAsyncCommand = new DelegateCommand(async () => await StartStatusTestAsync(), CanDo);
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanDo);
            RunUsbTestAsyncCommand = new DelegateCommand(async () => await _activity.StartUsbTestAsync(), CanDo);
            RunPowerTestCommand = new DelegateCommand(async() => await _activity.RunPowerTestAsync(), CanDo);
            RunBarcodeTestCommand = new DelegateCommand(async () => await _activity.StartBarcodeTestAsync(), CanDo);

            // This handler re-queries all commands, so the buttons stay in step with the
            // activity's state.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised for any activity property change, whatever its name, using string names that
            // must match these properties exactly.
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("ActBaseTestState");
            RaisePropertyChanged("ResultsList");
            RaisePropertyChanged("ProceedLabel");
            RaisePropertyChanged("PowerSupplyTestResults");
            RaisePropertyChanged("isPxProOrMax");

            // ErrorList is announced only when it holds entries; an empty list is not
            // re-announced.
            if (ErrorList.Count > 0)
            {
                RaisePropertyChanged("ErrorList");
            }

            // Every command re-queries its can-execute, including the base ProceedCommand, which
            // uses the CanProceed override below.
            ProceedCommand.RaiseCanExecuteChanged();
            RunStatusTestAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            RunUsbTestAsyncCommand.RaiseCanExecuteChanged();
            RunPowerTestCommand.RaiseCanExecuteChanged();
            RunBarcodeTestCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Methods
        
        private async Task StartStatusTestAsync()
        {
            await _activity.StartStatusTestAsync();
        }

        /// <summary>
        /// Tests may start only from ReadyState or after a failed USB or barcode test. Running
        /// states such as BarcodeTestState or RestMechanicsState therefore disable every test
        /// button.
        /// </summary>
        private bool CanDo()
        {
            return
                (ActBaseTestState == BaseTestState.ReadyState) ||
                (ActBaseTestState == BaseTestState.UsbTestFailedState) ||
                (ActBaseTestState == BaseTestState.BarcodeTestFailedState);
        }

        /// <summary>
        /// The base signature is void, so this returns to the caller before the activity's Proceed
        /// completes.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Allows the CanDo states plus the three started states, where proceeding starts the
        /// prepared test, and requires no validation errors. Example: in LedBuzzerTestStartedState,
        /// CanDo is false but this is true, and the label reads Next.
        /// </summary>
        public override bool CanProceed()
        {
            return ((ActBaseTestState == BaseTestState.ReadyState) ||
                  (ActBaseTestState == BaseTestState.UsbTestFailedState) ||
                  (ActBaseTestState == BaseTestState.UsbTestStartedState) ||
                  (ActBaseTestState == BaseTestState.LedBuzzerTestStartedState) ||
                  (ActBaseTestState == BaseTestState.BarcodeTestFailedState) ||
                  (ActBaseTestState == BaseTestState.BarcodeTestStartedState)) &&
                   !HasErrors;
        }

        /// <summary>
        /// Shows Next only in the three started states; every other state uses the base checklist
        /// label.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                if (
                    (ActBaseTestState == BaseTestState.UsbTestStartedState) ||
                    (ActBaseTestState == BaseTestState.LedBuzzerTestStartedState) ||
                    (ActBaseTestState == BaseTestState.BarcodeTestStartedState))
                {
                    return Text.Next;
                }
                return base.ProceedLabel;
            }
        }
        #endregion Methods
    }
}
