using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.KfManTests
{
    public class KfManTestsActivity : DrabeBexChecklistBaseActivity
    {
        /// <summary>
        /// store the ErrorDescription object
        /// </summary>
        IDrabeBexTestError ErrorData;
        
        /// <summary>
        /// checklist item
        /// </summary>
        ChecklistItem[] _items;

        /// <summary>
        /// the current state of the KfManTest
        /// </summary>
        private KfManTestsState _actKfManTestsState = KfManTestsState.ReadyState;

        private readonly IDrabeBexCommunication _drabeBexCommunication;

        /// <summary>
        /// store error information
        /// </summary>
        private DrabeBexError actErrorState = new DrabeBexError();

        /// <summary>
        /// store the drabeBexTestError object in a list
        /// </summary>
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();

        /// <summary>
        /// Store error information for record printing
        /// </summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions(ExecutorResult.NotApplicable);

        /// <summary>
        /// Store command service.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// reference to the record service
        /// </summary>
        private Record.IRecordService _recordService;

        /// <summary>
        /// hold the instrument information
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;

        /// <summary>
        /// checks if the selected instrumenttype has StopValves available.
        /// </summary>
        private bool _hasStopValve;

        /// <summary>
        /// checks if the selected instrumenttype has HeatingTubes available.
        /// </summary>
        private bool _hasHeatingTube;

        /// <summary>
        /// checks if the seleceted instrumenttype has airpump available.
        /// </summary>
        private bool _hasAirPump;

        /// <summary>
        /// checks if the selected instrumenttype has gasFlowTest available.
        /// </summary>
        private bool _hasGasFlowTest;

        private string _deviceMessage;

        private float actOvenTemperature;

        private float actGasFlowRate;

        private float? targetOvenTemperature;

        private float? targetFlowRate;

        public override string Name => DrabeBexText.KfSpecificTestsManualTitle;
        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Creates pass/na/fail options.
        /// </summary>
        /// <param name="actResult">The result.</param>
        /// <returns>An array of checklist item options.</returns>
        private static IChecklistItemOption[] CreateOptions(ExecutorResult actResult)
        {
            var passSelected = false;
            var failSelected = false;
            var naSelected = false;

            switch (actResult)
            {
                case ExecutorResult.Ok:
                    passSelected = true;
                    break;

                case ExecutorResult.Nok:
                    failSelected = true;
                    break;

                case ExecutorResult.NotApplicable:
                    naSelected = true;
                    break;
            }

            return new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Ok,
                    IsChecked = passSelected,
                },
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Nok,
                    IsChecked = failSelected,
                },
                new ChecklistItemOption
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.NotApplicable,
                    IsChecked = naSelected,
                },
            };
        }

        public string DeviceMessage
        {
            get { return _deviceMessage; }
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged("DeviceMessage");
            }
        }

        /// <summary>
        /// states if the selected instrumenttype has StopValves available.
        /// </summary>
        public bool HasStopValve
        {
            get { return _hasStopValve; }
            private set
            {
                _hasStopValve = value;
                RaisePropertyChanged("HasStopValve");
            }
        }

        /// <summary>
        /// states weather the selected intrumenttype has HeatingTubes available.
        /// </summary>
        public bool HasHeatingTube
        {
            get { return _hasHeatingTube; }
            private set
            {
                _hasHeatingTube = value;
                RaisePropertyChanged("HasHeatingTube");
            }
        }

        /// <summary>
        /// this value will get filled with the actual oven temperature value coming from the instrument.
        /// </summary>
        public float ActOvenTemperature
        {
            get { return actOvenTemperature; }
            set
            {
                actOvenTemperature = value;
                RaisePropertyChanged("ActOvenTemperature");
            }
        }

        /// <summary>
        /// this value will get filled with the actual gas flow rate from the instrument.
        /// </summary>
        public float ActGasFlowRate
        {
            get { return actGasFlowRate; }
            set
            {
                actGasFlowRate = value;
                RaisePropertyChanged("ActGasFlowRate");
            }
        }

        /// <summary>
        /// this value will get filled with the targeted oven temperatur for the oven temperature check.
        /// </summary>
        public float? TargetOvenTemperature
        {
            get { return targetOvenTemperature; }
            set
            {
                // The value is validated before it is stored, so an empty, out-of-range or
                // too-precise entry leaves the last valid target in place. The throw is what the
                // binding shows to the user as the field error.
                if (value == null)
                {
                    throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
                }

                // Byte 2 of decimal.GetBits(...)[3] is the decimal's scale, the number of digits
                // after the point, so more than one decimal place is rejected. Example: 50.5
                // becomes scale 1 and passes, while 50.25 becomes scale 2 and throws. The float is
                // converted to decimal first, so the scale is that of the converted value.
                if (BitConverter.GetBytes(decimal.GetBits((decimal)value)[3])[2] > 1)
                {
                    throw new ArgumentException(string.Format(Text.MaxDecimalPlacesAllowed, 1));
                }

                // Accepted oven range is 40 to 280 inclusive. The limits passed to the message are
                // the same numbers as in the check, so change both together.
                if ((value < 40) || (value > 280))
                {
                    throw new ArgumentException(string.Format(DrabeBexText.OvenTemperatureMustBeBetween, 40d, 280d));
                }

                targetOvenTemperature = value;
                RaisePropertyChanged("TargetOvenTemperature");
            }
        }

        /// <summary>
        /// this value will get filled with the targeted gas flow rate for the gas flow test.
        /// </summary>
        public float? TargetFlowRate
        {
            get { return targetFlowRate; }
            set
            {
                // As with the oven temperature, the value is validated before it is stored, so the
                // thrown ArgumentException reports the error back through the binding and the last
                // valid rate stays.
                if (value == null)
                {
                    throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
                }

                // Scale check on the decimal form of the value: at most one digit after the point.
                // Example: 80.5 passes and 80.55 throws.
                if (BitConverter.GetBytes(decimal.GetBits((decimal)value)[3])[2] > 1)
                {
                    throw new ArgumentException(string.Format(Text.MaxDecimalPlacesAllowed, 1));
                }

                // Accepted gas flow range is 20 to 200 inclusive. The bounds in the message must
                // match the bounds in the check.
                if ((value < 20) || (value > 200))
                {
                    throw new ArgumentException(string.Format(DrabeBexText.GasFlowMustBeBetween, 20d, 200d));
                }

                targetFlowRate = value;
                RaisePropertyChanged("TargetFlowRate");
            }
        }

        /// <summary>
        /// states weather the selected intrumenttype has AirPump available.
        /// </summary>
        public bool HasAirPump
        {
            get { return _hasAirPump; }
            private set
            {
                _hasAirPump = value;
                RaisePropertyChanged("HasAirPump");
            }
        }

        /// <summary>
        /// states weather the selected intrumenttype has GasFlowTest available.
        /// </summary>
        public bool HasGasFlowTest
        {
            get { return _hasGasFlowTest; }
            private set
            {
                _hasGasFlowTest = value;
                RaisePropertyChanged("HasGasFlowTest");
            }
        }

        // status of the instruments mechanical parts 
        public KfManTestsState ActKfManTestsState
        {
            get { return _actKfManTestsState; }
            private set
            {
                _actKfManTestsState = value;
                RaisePropertyChanged("ActKfManTestsState");
            }
        }

        /// <summary>
        /// Proceed is the second step of the two-step air pump and stop valve tests. From the
        /// matching Started state it sends the start command to the hardware. In any other state it
        /// resets the mechanics, marks the activity final and finishes it.
        /// </summary>
        public async Task Proceed()
        {
            if (ActKfManTestsState == KfManTestsState.AirPumpStartedState)
            {
                await RunAirPumpAsync();
            }
            else if (ActKfManTestsState == KfManTestsState.StopValveStartedState)
            {
                await RunKfStopValveAsync();
            }
            else
            {
                await ResetMechanicsAsync();
                State = ChecklistActivityState.ReadyToFinish;
                await Finish();
            }
        }

        /// <summary>
        /// function is getting executed when the record is created.
        /// </summary>
        protected override void OnReset()
        {
            var items = new List<ChecklistItem>();

            items.Add(new ChecklistItem(string.Empty, "OvenFanTest", DrabeBexText.CheckWhetherIsFanIsActivated,
                CreateOptions(ExecutorResult.NotApplicable), true));

            if (HasStopValve)
            {
                items.Add(new ChecklistItem(string.Empty, "StopValveTest", DrabeBexText.CheckIfYouCanNotifyTheValveActivationSound,
                    CreateOptions(ExecutorResult.NotApplicable), true));
            }

            if (HasHeatingTube)
            {
                items.Add(new ChecklistItem(string.Empty, "HeatingTubeTest", DrabeBexText.CheckIfYouCanNotifyTheTubeHeatingUpShort,
                    CreateOptions(ExecutorResult.NotApplicable), true));
            }

            if (HasAirPump)
            {
                items.Add(new ChecklistItem(string.Empty, "AirPumpTest", DrabeBexText.CheckIfYouCanNotifyThePumpActivity,
                    CreateOptions(ExecutorResult.NotApplicable), true));
            }

            items.Add(new ChecklistItem(string.Empty, "OvenHeatingTest", DrabeBexText.IsTheActualOvenTemperatureInTolerance,
                CreateOptions(ExecutorResult.NotApplicable), true));

            // The gas flow item exists whenever the instrument has an air pump or a stop valve,
            // not under a flag of its own. HasGasFlowTest is only ever set to true here and in
            // NewList, never back to false.
            if (HasAirPump || HasStopValve)
            {
                items.Add(new ChecklistItem(string.Empty, "GasFlowTestTest", DrabeBexText.IsTheActualGasFlowInTolerance,
                    CreateOptions(ExecutorResult.NotApplicable), true));
                HasGasFlowTest = true;
            }

            _items = items.ToArray();
        }

        /// <summary>
        /// create a new checklist with updated results
        /// </summary>
        private void NewList(string actTest)
        {
            // Tears down the current checklist before rebuilding it. The new items take their
            // checked option from GetResult, which reads the old _items, so _items must not be
            // replaced before GetResult has run for every item.
            if (Checklist?.Count() > 0)
            {
                OnDeactivate();
            }

            List<ChecklistItem> items = new List<ChecklistItem>();

            // build a new checklist dynamically
            if (actTest == "OvenFanTest")
            {
                items.Add(new ChecklistItem(string.Empty, "OvenFanTest", DrabeBexText.CheckWhetherIsFanIsActivated,
                    CreateOptions(GetResult("OvenFanTest")), true));
            }
            else
            {
                items.Add(new ChecklistItem(string.Empty, "OvenFanTest", DrabeBexText.CheckWhetherIsFanIsActivated,
                    CreateOptions(GetResult("OvenFanTest"))));
            }

            if (HasStopValve)
            {
                if (actTest == "StopValveTest")
                {
                    items.Add(new ChecklistItem(string.Empty, "StopValveTest", DrabeBexText.CheckIfYouCanNotifyTheValveActivationSound,
                        CreateOptions(GetResult("StopValveTest")), true));
                }
                else
                {
                    items.Add(new ChecklistItem(string.Empty, "StopValveTest", DrabeBexText.CheckIfYouCanNotifyTheValveActivationSound,
                        CreateOptions(GetResult("StopValveTest"))));
                }
            }

            if (HasHeatingTube)
            {
                if (actTest == "HeatingTubeTest")
                {
                    items.Add(new ChecklistItem(string.Empty, "HeatingTubeTest", DrabeBexText.CheckIfYouCanNotifyTheTubeHeatingUpShort,
                        CreateOptions(GetResult("HeatingTubeTest")), true));
                }
                else
                {
                    items.Add(new ChecklistItem(string.Empty, "HeatingTubeTest", DrabeBexText.CheckIfYouCanNotifyTheTubeHeatingUpShort,
                        CreateOptions(GetResult("HeatingTubeTest"))));
                }
            }

            if (HasAirPump)
            {
                if (actTest == "AirPumpTest")
                {
                    items.Add(new ChecklistItem(string.Empty, "AirPumpTest", DrabeBexText.CheckIfYouCanNotifyThePumpActivity,
                        CreateOptions(GetResult("AirPumpTest")), true));
                }
                else
                {
                    items.Add(new ChecklistItem(string.Empty, "AirPumpTest", DrabeBexText.CheckIfYouCanNotifyThePumpActivity,
                        CreateOptions(GetResult("AirPumpTest"))));
                }
            }

            if (actTest == "OvenHeatingTest")
            {
                items.Add(new ChecklistItem(string.Empty, "OvenHeatingTest", DrabeBexText.IsTheActualOvenTemperatureInTolerance,
                    CreateOptions(GetResult("OvenHeatingTest")), true));
            }
            else
            {
                items.Add(new ChecklistItem(string.Empty, "OvenHeatingTest", DrabeBexText.IsTheActualOvenTemperatureInTolerance,
                 CreateOptions(GetResult("OvenHeatingTest"))));
            }

            // Must match the condition used in OnReset, so the same set of identifiers exists
            // after a rebuild. Otherwise GetResult, SetResult and DeleteResult would miss items.
            if (HasAirPump || HasStopValve)
            {
                if (actTest == "GasFlowTestTest")
                {
                    items.Add(new ChecklistItem(string.Empty, "GasFlowTestTest", DrabeBexText.IsTheActualGasFlowInTolerance,
                    CreateOptions(GetResult("GasFlowTestTest")), true));
                }
                else
                {
                    items.Add(new ChecklistItem(string.Empty, "GasFlowTestTest", DrabeBexText.IsTheActualGasFlowInTolerance,
                    CreateOptions(GetResult("GasFlowTestTest"))));
                }
                HasGasFlowTest = true;
            }

            _items = items.ToArray();

            // Update Checklist.
            _ = Task.Run(async () => await base.OnActivateAsync(CancellationTokenSource.Token));
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="recordService">Service for printing.</param>
        /// <param name="core">Core action.</param>
        /// <param name="drabeBexCommunication">Communication with the instrument.</param>
        public KfManTestsActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.CheckItems, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        /// <summary>
        /// Called when activity is canceled (back button).Reset mechs and finish activity.
        /// </summary>
        /// <returns>Task.</returns>
        protected override async Task OnCancelAsync()
        {
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Called when activity was activated.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // start the backgroundworker
            BackgroundWorker(500, cancellationToken);

            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// Called when activity is activated.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task.</returns>
        /// <exception cref="ConnectionRequiredException">Core is not connected.</exception>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            // Default qt state: do nothing.
            await ResetMechanicsAsync();

            // Update checklist.
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Called by Init.
        /// Get necessary instrument information.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task.</returns>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The availability flags must be known before OnReset builds the checklist, because
            // the stop valve, heating tube, air pump and gas flow items are added only when these
            // flags are true.
            HasHeatingTube = await _drabeBexCommunication.IsHeatingTubeKfAvailable(CancellationTokenSource.Token);

            HasStopValve = await _drabeBexCommunication.IsStopValveKfAvailable(CancellationTokenSource.Token);

            HasAirPump = await _drabeBexCommunication.IsAirPumpKfAvailable(CancellationTokenSource.Token);

            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);

            // set the dafault values for the user entries.
            targetOvenTemperature = 50;
            targetFlowRate = 80;

            await base.OnInitializeAsync(cancellationToken);

        }

        /// <summary>
        /// click event wrapper
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to a checklist item after a test has reached its Done state returns the
            // sequence to ReadyState. Running, started and failed states are left unchanged.
            if ((ActKfManTestsState == KfManTestsState.AirPumpDoneState)
                || (ActKfManTestsState == KfManTestsState.HeatingTubeDoneState)
                || (ActKfManTestsState == KfManTestsState.OvenFanDoneState)
                || (ActKfManTestsState == KfManTestsState.StopValveDoneState)
                || (ActKfManTestsState == KfManTestsState.OvenTempTestDoneState)
                || (ActKfManTestsState == KfManTestsState.GasFlowTestDoneState))
            {
                ActKfManTestsState = KfManTestsState.ReadyState;
            }

            base.Item_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Wrapper for a block of code
        /// </summary>
        /// <param name="state"></param>
        /// <param name="test"></param>
        /// <param name="errorText"></param>
        /// <param name="method"></param>
        /// <param name="errorState"></param>
        /// <param name="endState"></param>
        private async Task DoFunctionAsync(KfManTestsState state, string test, string errorText, DrabeBexMethods method, KfManTestsState errorState, KfManTestsState endState)
        {
            // Order matters. The old answer is cleared first, the busy state is set before the
            // device call, and the error is logged before the state is changed. A non-zero error
            // code forces Fail on the item and shows the device message. A zero code only moves to
            // endState and leaves the answer to the technician.
            DeleteResult(test);
            ActKfManTestsState = state;
            var result = (DrabeBexError)await ExecuteMethod(method);

            AddToErrorList(errorText, result);
            if (result.errorCode != 0)
            {
                DeviceMessage = result.errorMessage + " " + result.errorDetail;
                SetResult(ExecutorResult.Nok, test);
                ActKfManTestsState = errorState;
            }
            else
            {
                ActKfManTestsState = endState;
            }
        }

        /// <summary>
        /// function starts the AirPump (prepare run)
        /// </summary>
        public async Task StartAirPumpAsync()
        {
            // The result is reset to N/A before NewList so that the rebuilt air pump item starts
            // as N/A, not with an earlier pass or fail.
            DeleteResult("AirPumpTest");
            NewList("AirPumpTest"); // warning because we delete the selected result first then build the new checklist then readd the previously deleted result.
            // Only arms the test. The pump is actually started by Proceed, which calls
            // RunAirPumpAsync while this state is set.
            ActKfManTestsState = KfManTestsState.AirPumpStartedState;

            await Task.FromResult(0);
        }

        /// <summary>
        /// Run the air pump.
        /// </summary>
        /// <returns></returns>
        private async Task RunAirPumpAsync()
        {
            // The running state is used both while the command runs and as the end state. On
            // success the test stays AirPumpRunningState, the state the background poller watches
            // for device errors.
            await DoFunctionAsync(KfManTestsState.AirPumpRunningState, "AirPumpTest", "AirPumpTest",
                DrabeBexMethods.StartKfAirPump, KfManTestsState.AirPumpFailedState,
                KfManTestsState.AirPumpRunningState);
        }

        /// <summary>
        /// function stops the AirPump
        /// </summary>
        public async Task StopAirPumpAsync()
        {
            await DoFunctionAsync(KfManTestsState.AirPumpStoppedState, "AirPumpTest", "AirPumpTest",
                DrabeBexMethods.StopKfAirPump, KfManTestsState.AirPumpFailedState,
                KfManTestsState.AirPumpDoneState);

        }

        /// <summary>
        /// function starts the oven Fan
        /// </summary>
        public async Task StartKfOvenFanAsync()
        {
            DeleteResult("OvenFanTest");
            NewList("OvenFanTest");
            await DoFunctionAsync(KfManTestsState.OvenFanStartedState, "OvenFanTest", "OvenFanTest",
                DrabeBexMethods.StartKfOvenFan, KfManTestsState.OvenFanFailedState,
                KfManTestsState.OvenFanRunningState);
        }

        /// <summary>
        /// function stops the oven fan
        /// </summary>
        public async Task StopKfOvenFanAsync()
        {
            await DoFunctionAsync(KfManTestsState.OvenFanStoppedState, "OvenFanTest", "OvenFanTest",
                DrabeBexMethods.StopKfOvenFan, KfManTestsState.OvenFanFailedState,
                KfManTestsState.OvenFanDoneState);
        }

        /// <summary>
        /// Function starts the heating tube 
        /// </summary>
        public async Task StartKfHeatingTubeAsync()
        {
            DeleteResult("HeatingTubeTest");
            NewList("HeatingTubeTest");
            await DoFunctionAsync(KfManTestsState.HeatingTubeStartedState, "HeatingTubeTest", "HeatingTubeTest",
                DrabeBexMethods.StartKfHeatingTube, KfManTestsState.HeatingTubeFailedState,
                KfManTestsState.HeatingTubeRunningState);
        }

        /// <summary>
        /// Function stops the heating tube
        /// </summary>
        public async Task StopKfHeatingTubeAsync()
        {
            await DoFunctionAsync(KfManTestsState.HeatingTubeStoppedState, "HeatingTubeTest", "HeatingTubeTest",
                DrabeBexMethods.StopKfHeatingTube, KfManTestsState.HeatingTubeFailedState,
                KfManTestsState.HeatingTubeDoneState);
        }

        /// <summary>
        /// Function starts the stop valve
        /// </summary>
        public async Task StartKfStopValveAsync()
        {
            DeleteResult("StopValveTest");
            NewList("StopValveTest");
            ActKfManTestsState = KfManTestsState.StopValveStartedState;

            await Task.FromResult(0);
        }

        /// <summary>
        /// Run the stop valve.
        /// </summary>
        private async Task RunKfStopValveAsync()
        {
            await DoFunctionAsync(KfManTestsState.StopValveStartedState, "StopValveTest", "StopValveTest",
                DrabeBexMethods.StartKfStopValve, KfManTestsState.StopValveFailedState,
                KfManTestsState.StopValveRunningState);
        }

        /// <summary>
        /// Function stops the Stop Valve
        /// </summary>
        public async Task StopKfStopValveAsync()
        {
            // A successful valve stop goes straight to ReadyState, not to a Done state. This
            // differs from the other stop methods.
            await DoFunctionAsync(KfManTestsState.StopValveStoppedState, "StopValveTest", "StopValveTest",
                DrabeBexMethods.StopKfStopValve, KfManTestsState.StopValveFailedState,
                KfManTestsState.ReadyState);
        }

        /// <summary>
        /// Function Starts the oven temperature check
        /// </summary>
        public async Task RunOvenTemperatureTestAsync()
        {
            DeleteResult("OvenHeatingTest");
            NewList("OvenHeatingTest");
            await DoFunctionAsync(KfManTestsState.OvenTempTestStartedState, "OvenHeatingTest", "OvenHeatingTest",
                DrabeBexMethods.RunOvenTemperatureTest, KfManTestsState.OvenTempTestFailedState,
                KfManTestsState.OvenTempTestRunningState);
        }

        /// <summary>
        /// Function Starts the gas flow check
        /// </summary>
        public async Task RunGasFlowTestAsync()
        {
            DeleteResult("GasFlowTestTest");
            NewList("GasFlowTestTest");
            // Gas flow is the only run whose start state and success state are both
            // GasFlowTestRunningState. This keeps it inside the states the background poller
            // checks for device errors.
            await DoFunctionAsync(KfManTestsState.GasFlowTestRunningState, "GasFlowTestTest", "GasFlowTestTest",
                DrabeBexMethods.RunGasFlowTest, KfManTestsState.GasFlowTestFailedState,
                KfManTestsState.GasFlowTestRunningState);
        }

        /// <summary>
        /// Function Stops the oven
        /// </summary>
        public async Task StopOvenAsync()
        {
            // An empty test identifier matches no checklist item, so a failed oven stop is still
            // logged to ErrorList and shown in DeviceMessage but changes no pass/fail answer.
            await DoFunctionAsync(KfManTestsState.OvenTempTestStoppedState, string.Empty, "StopOven",
                DrabeBexMethods.StopOven, KfManTestsState.OvenTempTestFailedState,
                KfManTestsState.OvenTempTestDoneState);
        }

        /// <summary>
        /// Function Stops the gas flow
        /// </summary>
        public async Task StopGasFlowTestAsync()
        {
            // Uses the same "StopOven" label as StopOvenAsync, so gas flow stop errors are printed
            // under that label in the record.
            await DoFunctionAsync(KfManTestsState.GasFlowTestStoppedState, string.Empty, "StopOven",
                DrabeBexMethods.StopGasFlow, KfManTestsState.GasFlowTestFailedState,
                KfManTestsState.GasFlowTestDoneState);
        }

        /// <summary>
        /// resets the mechanics
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                // Every exception is swallowed so that cancel, activation and Proceed can always
                // go on. If the reset throws, the state stays ResetMechanicsState because
                // ReadyState is set only after a successful call.
                ActKfManTestsState = KfManTestsState.ResetMechanicsState;

                var test = DrabeBexText.ResetMechanics;
                var result = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);

                AddToErrorList(test, result);

                ActKfManTestsState = KfManTestsState.ReadyState;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// wrapper to execute the DrabeBexMethods with a given command.
        /// </summary>
        /// <param name="drabeBexMethod"></param>
        /// <returns></returns>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            // Only the oven temperature and gas flow tests carry a parameter, the current target
            // value. These two executors use the injected _drabeBexCommunication.
            if (drabeBexMethod == DrabeBexMethods.RunOvenTemperatureTest)
            {
                return await Task.Run(async () =>
                {
                    var commandResult = await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource)
                    {
                        FloatValue = this.TargetOvenTemperature
                    }.Execute();

                    return commandResult;
                }, CancellationTokenSource.Token);
            }

            if (drabeBexMethod == DrabeBexMethods.RunGasFlowTest)
            {
                return await Task.Run(async () =>
                {
                    var commandResult = await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource)
                    {
                        FloatValue = this.TargetFlowRate
                    }.Execute();

                    return commandResult;
                }, CancellationTokenSource.Token);
            }

            return await Task.Run(async () =>
            {
                // Parameterless commands run on a new DrabeBexCommunication built from _core, not
                // on the injected instance used above.
                var commandResult = await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, CancellationTokenSource).Execute();

                return commandResult;
            }, CancellationTokenSource.Token);
        }

        /// <summary>
        /// helper to set a test result
        /// </summary>
        /// <param name="result"></param>
        /// <param name="testIdentifier"></param>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            foreach (var item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        option.IsChecked = option.RelatedResult == result;
                    }
                }
            }
        }

        /// <summary>
        /// Function returns the selected test result
        /// </summary>
        /// <param name="testIdentifier"></param>
        private ExecutorResult GetResult(string testIdentifier)
        {
            foreach (var item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        if (option.IsChecked)
                        {
                            return option.RelatedResult;
                        }
                    }
                }
            }

            // N/A is returned both when the identifier is missing and when no option is checked,
            // so new or hidden items start as N/A.
            return ExecutorResult.NotApplicable;
        }

        /// <summary>
        /// Function resets the result to NotApplicable
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (var item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        // The N/A option is found by its display name, not by RelatedResult, so
                        // this depends on CreateOptions naming it with Text.NA.
                        option.IsChecked = option.Name == Text.NA;
                    }
                }
            }
        }

        /// <summary>
        /// Backgroundworker reads the data
        /// </summary>
        private void BackgroundWorker(int milliseconds, CancellationToken token)
        {
            // capture the UI thread synchonisation context for execution sending
            var uiContext = SynchronizationContext.Current;

            // Runs until the activation token is cancelled. Each pass checks device errors only
            // while a polled running state is active, then reads the oven temperature and gas
            // flow. Any exception just skips to the next pass after the given delay, 500 ms from
            // OnActivatedAsync.
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        if ((ActKfManTestsState == KfManTestsState.AirPumpRunningState)
                            || (ActKfManTestsState == KfManTestsState.StopValveRunningState)
                            || (ActKfManTestsState == KfManTestsState.GasFlowTestRunningState))
                        {
                            actErrorState = await _drabeBexCommunication.GetLastError(CancellationTokenSource.Token);

                            if (actErrorState.errorCode != 0)
                            {
                                // These three checks are independent ifs. Each changes the state
                                // to a Failed state, so no later branch also matches the same
                                // error.
                                if (ActKfManTestsState == KfManTestsState.AirPumpRunningState)
                                {
                                    // AddToErrorList changes the ObservableCollection ErrorList,
                                    // so the call is sent synchronously to the captured UI
                                    // context. The other updates in this block run on the worker
                                    // thread.
                                    uiContext.Send(
                                        x => { AddToErrorList("AirPumpTest", actErrorState); }, null);

                                    SetResult(ExecutorResult.Nok, "AirPumpTest");

                                    DeviceMessage = actErrorState.errorMessage + " " + actErrorState.errorDetail;

                                    ActKfManTestsState = KfManTestsState.AirPumpFailedState;
                                }

                                if (ActKfManTestsState == KfManTestsState.GasFlowTestRunningState)
                                {
                                    uiContext.Send(
                                        x => { AddToErrorList("GasFlowTestTest", actErrorState); }, null);

                                    SetResult(ExecutorResult.Nok, "GasFlowTestTest");

                                    DeviceMessage = actErrorState.errorMessage + " " + actErrorState.errorDetail;

                                    ActKfManTestsState = KfManTestsState.GasFlowTestFailedState;
                                }

                                if (ActKfManTestsState == KfManTestsState.StopValveRunningState)
                                {
                                    uiContext.Send(
                                        x => { AddToErrorList("StopValveTest", actErrorState); }, null);

                                    SetResult(ExecutorResult.Nok, "StopValveTest");

                                    DeviceMessage = actErrorState.errorMessage + " " + actErrorState.errorDetail;

                                    ActKfManTestsState = KfManTestsState.StopValveFailedState;
                                }
                            }
                        }

                        // send command to the device to receive the fresh
                        // actual oven temperature value.
                        var resultOvenTemp = await _drabeBexCommunication.GetActOvenTemperature(token);

                        // store the temperature value for further usage.
                        ActOvenTemperature = resultOvenTemp.Item2;

                        // send command to the device to receive the fresh
                        // actual gas flow value.
                        var resultGasFlow = await _drabeBexCommunication.GetActGasFlowRate(token);

                        // store the gas flow value for further usage.
                        ActGasFlowRate = resultGasFlow.Item2;
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    // wait the given time before the command is getting send again.
                    await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), token);
                }
            }, token);
        }

        /// <summary>
        /// helper to add the error descritpion to a list and store it
        /// </summary>
        /// <param name="test"></param>
        /// <param name="error"></param>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            // A zero error code means success, so only real device errors reach the record.
            if (error.errorCode == 0)
            {
                // no error occured so just return;
                return;
            }
            ErrorData = new DrabeBexTestError();

            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            // Empty message, source or detail is printed as "-" so that record columns are never
            // blank.
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";

            ErrorList.Add(ErrorData);
        }

        /// <summary>
        /// creates a line in the record 
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var formattedResult = new FormattedResult();
            formattedResult.AppendTableRow(new TableRow { Values = new string[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });
            formattedResult.AppendTitle(new Title() { Key = "Base:Results" });
            AppendChecklistTable(formattedResult);
            AppendRemarks(formattedResult);

            // The device error section is printed only when at least one error was logged, and it
            // always comes after the checklist and remarks.
            if (ErrorList.Count > 0)
            {
                formattedResult.AppendTitle(new Title() { Key = "DrabeBex:DeviceErrorStatus" });

                try
                {
                    foreach (var error in ErrorList)
                    {
                        formattedResult.AppendTableRow(new TableRow
                        {
                            Values = new[]
                            {
                                error.ItemText1,
                                $"{DrabeBexText.Code}: {error.ItemText2}",
                                $"{DrabeBexText.Message}: {error.ItemText3}",
                                $"{DrabeBexText.Source}: {error.ItemText4}",
                                $"{DrabeBexText.Detail}: {error.ItemText5}"
                            }
                        });
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            _recordService.AppendPart(formattedResult);

            _recordService.FinishRecord();

            CreateCustomerReportEntry();
        }
    }
}
