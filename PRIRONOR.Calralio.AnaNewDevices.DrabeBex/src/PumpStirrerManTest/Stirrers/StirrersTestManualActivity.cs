/*
 * Runs a manual checklist test for up to six stirrers on a connected instrument and records the
 * results. Initialization asks the device which stirrers are present, reads instrument info and
 * sets default speeds and types. A reset then builds one checklist item for each present stirrer.
 * The public Start and Stop methods write a request state into ActStirrersTestState, and
 * RunStirrerTestAsync reads that state to choose a device method, which DoTestAsync runs and turns
 * into an error entry and a new state. CreateRecord writes the software version, the checklist
 * with each stirrer's selected type, the remarks and any collected device errors.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Stirrers
{
    public class StirrersTestManualActivity : ChecklistActivity
    {
        #region Definitions

        /// <summary>
        /// Current step of the test. Start and Stop methods overwrite it to pass their request to
        /// RunStirrerTestAsync, and DoTestAsync sets it to Ready or to the failure state when the
        /// call ends.
        /// </summary>
        private StirrersTestState _actStirrersTestState = StirrersTestState.ReadyState;
        /// <summary>
        /// Used for the connection check on activation and to build a fresh DrabeBexCommunication
        /// for each executed method.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Holds the most recently built error entry; the same object is also added to ErrorList.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        public readonly ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();

        /// <summary>
        /// Device errors collected by AddToErrorList during the session; only nonzero error codes
        /// are added, and CreateRecord prints one table row per entry.
        /// </summary>
        public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        /// <summary>
        /// Every StirrerTypes value in enum declaration order, built once when the activity is
        /// created, for use as the choices for the six SelectedStirrerType properties.
        /// </summary>
        public readonly ObservableCollection<StirrerTypes> StirrerTypeCollection =
            new ObservableCollection<StirrerTypes>(Enum.GetValues(typeof(StirrerTypes)).Cast<StirrerTypes>().ToList());

        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            // CreateOptions builds a new array on each read, so callers never share option objects
            // through this property.
            get { return CreateOptions(); }
        }

        public override string Name
        {
            get { return DrabeBexText.StirrerTestTitleManual; }
        }

        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        /// <summary>
        /// Null until OnReset first runs; afterwards it holds only items for stirrers that were
        /// detected.
        /// </summary>
        private ChecklistItem[] _items;

        /// <summary>
        /// Each call returns new option objects with N/A checked. Every checklist item therefore
        /// gets its own independent check state and starts as undetermined.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.Undetermined,
                    IsChecked = true
                },
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Used only during initialization, to query stirrer presence and instrument info.
        /// </summary>
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private IRecordService _recordService;
        /// <summary>
        /// Filled by OnInitializeAsync; CreateRecord reads its software version.
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;

        /// <summary>
        /// Set by DoTestAsync on failure to the device's error message and detail, joined by a
        /// space.
        /// </summary>
        public string DeviceMessage
        {
            get { return _deviceMessage; }
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        /// <summary>
        /// The setter is private, so only this class moves the test between states, and each change
        /// raises PropertyChanged for bound views.
        /// </summary>
        public StirrersTestState ActStirrersTestState
        {
            get { return _actStirrersTestState; }
            private set
            {
                _actStirrersTestState = value;
                RaisePropertyChanged(nameof(ActStirrersTestState));
            }
        }

        /// <summary>
        /// Presence flags stay false until OnInitializeAsync sets them from the device.
        /// </summary>
        private bool _hasStirrer1;

        public bool HasStirrer1
        {
            get { return _hasStirrer1; }
            private set
            {
                _hasStirrer1 = value;
                RaisePropertyChanged(nameof(HasStirrer1));
            }
        }

        private bool _hasStirrer2;

        public bool HasStirrer2
        {
            get { return _hasStirrer2; }
            private set
            {
                _hasStirrer2 = value;
                RaisePropertyChanged(nameof(HasStirrer2));
            }
        }

        private bool _hasStirrer3;

        public bool HasStirrer3
        {
            get { return _hasStirrer3; }
            private set
            {
                _hasStirrer3 = value;
                RaisePropertyChanged(nameof(HasStirrer3));
            }
        }

        private bool _hasStirrer4;

        public bool HasStirrer4
        {
            get { return _hasStirrer4; }
            private set
            {
                _hasStirrer4 = value;
                RaisePropertyChanged(nameof(HasStirrer4));
            }
        }

        private bool _hasStirrer5;

        public bool HasStirrer5
        {
            get { return _hasStirrer5; }
            private set
            {
                _hasStirrer5 = value;
                RaisePropertyChanged(nameof(HasStirrer5));
            }
        }

        private bool _hasStirrer6;

        public bool HasStirrer6
        {
            get { return _hasStirrer6; }
            private set
            {
                _hasStirrer6 = value;
                RaisePropertyChanged(nameof(HasStirrer6));
            }
        }

        /// <summary>
        /// Selected stirrer types start at the enum default. OnInitializeAsync sets them to
        /// TypeNotDefined, and GetKeyString reads them when the record is written.
        /// </summary>
        private StirrerTypes _selectedStirrerType1;

        public StirrerTypes SelectedStirrerType1
        {
            get { return _selectedStirrerType1; }
            set
            {
                _selectedStirrerType1 = value;
                RaisePropertyChanged(nameof(SelectedStirrerType1));
            }
        }

        private StirrerTypes _selectedStirrerType2;

        public StirrerTypes SelectedStirrerType2
        {
            get { return _selectedStirrerType2; }
            set
            {
                _selectedStirrerType2 = value;
                RaisePropertyChanged(nameof(SelectedStirrerType2));
            }
        }

        private StirrerTypes _selectedStirrerType3;

        public StirrerTypes SelectedStirrerType3
        {
            get { return _selectedStirrerType3; }
            set
            {
                _selectedStirrerType3 = value;
                RaisePropertyChanged(nameof(SelectedStirrerType3));
            }
        }

        private StirrerTypes _selectedStirrerType4;

        public StirrerTypes SelectedStirrerType4
        {
            get { return _selectedStirrerType4; }
            set
            {
                _selectedStirrerType4 = value;
                RaisePropertyChanged(nameof(SelectedStirrerType4));
            }
        }

        private StirrerTypes _selectedStirrerType5;

        public StirrerTypes SelectedStirrerType5
        {
            get { return _selectedStirrerType5; }
            set
            {
                _selectedStirrerType5 = value;
                RaisePropertyChanged(nameof(SelectedStirrerType5));
            }
        }

        private StirrerTypes _selectedStirrerType6;

        public StirrerTypes SelectedStirrerType6
        {
            get { return _selectedStirrerType6; }
            set
            {
                _selectedStirrerType6 = value;
                RaisePropertyChanged(nameof(SelectedStirrerType6));
            }
        }

        
        /// <summary>
        /// Ends the activity: enters Processing, returns the stirrer mechanics to their reset
        /// position, then finishes. Errors inside the reset are swallowed, so Finish still runs.
        /// </summary>
        public async Task Proceed()
        {
            State = ChecklistActivityState.Processing;
            await ResetMechanicsAsync();
            await Finish();
        }

        /// <summary>
        /// Speed to send when stirrer 1 is started; Stop requests send 0 instead.
        /// </summary>
        private uint? stirrer1Speed;

        public uint? Stirrer1Speed
        {
            get { return stirrer1Speed; }
            set
            {
                // Validation runs before the field is stored. A rejected value throws, leaves the
                // previous speed in place and raises no PropertyChanged.
                TestStirrerSpeed(value);
                stirrer1Speed = value;
                RaisePropertyChanged(nameof(Stirrer1Speed));
            }
        }

        private uint? stirrer2Speed;

        public uint? Stirrer2Speed
        {
            get { return stirrer2Speed; }
            set
            {
                TestStirrerSpeed(value);
                stirrer2Speed = value;
                RaisePropertyChanged(nameof(Stirrer2Speed));
            }
        }

        private uint? stirrer3Speed;

        public uint? Stirrer3Speed
        {
            get { return stirrer3Speed; }
            set
            {
                TestStirrerSpeed(value);
                stirrer3Speed = value;
                RaisePropertyChanged(nameof(Stirrer3Speed));
            }
        }

        private uint? stirrer4Speed;

        public uint? Stirrer4Speed
        {
            get { return stirrer4Speed; }
            set
            {
                TestStirrerSpeed(value);
                stirrer4Speed = value;
                RaisePropertyChanged(nameof(Stirrer4Speed));
            }
        }

        private uint? stirrer5Speed;

        public uint? Stirrer5Speed
        {
            get { return stirrer5Speed; }
            set
            {
                TestStirrerSpeed(value);
                stirrer5Speed = value;
                RaisePropertyChanged(nameof(Stirrer5Speed));
            }
        }

        private uint? stirrer6Speed;

        public uint? Stirrer6Speed
        {
            get { return stirrer6Speed; }
            set
            {
                TestStirrerSpeed(value);
                stirrer6Speed = value;
                RaisePropertyChanged(nameof(Stirrer6Speed));
            }
        }

        /// <summary>
        /// Accepts 0 through 100. Being unsigned, the value cannot be negative. Null throws the
        /// empty-or-decimal message and 150 throws the max-100 message, while 100 passes because
        /// the check is strictly greater than 100.
        /// </summary>
        private void TestStirrerSpeed(uint? value)
        {
            if (value == null)
                throw new ArgumentException(DrabeBexText.CannotBeEmptyOrHaveADecimalPlace);

            if (value > 100)
                throw new ArgumentException(DrabeBexText.MaxValueIs100);
        }

        /// <summary>
        /// Rebuilds the checklist from the presence flags. If it runs before OnInitializeAsync has
        /// set them, every flag is false and the checklist is empty.
        /// </summary>
        protected override void OnReset()
        {
            var itemList = new List<ChecklistItem>();
            if (HasStirrer1)
            {
                // The index string is the stirrer number minus one and stays fixed even when
                // earlier stirrers are absent. GetKeyString parses it to pick the matching
                // SelectedStirrerType, so an item with index "2" always maps to
                // SelectedStirrerType3.
                itemList.Add(new ChecklistItem("0", "Stirrer1Test", "DrabeBex:Stirrer1CheckIfYouCanNotifyThePumpActivity",
                                               CreateOptions()));
            }

            if (HasStirrer2)
            {
                itemList.Add(new ChecklistItem("1", "Stirrer2Test", "DrabeBex:Stirrer2CheckIfYouCanNotifyThePumpActivity",
                                               CreateOptions()));
            }

            if (HasStirrer3)
            {
                itemList.Add(new ChecklistItem("2", "Stirrer3Test", "DrabeBex:Stirrer3CheckIfYouCanNotifyThePumpActivity",
                                               CreateOptions()));
            }

            if (HasStirrer4)
            {
                itemList.Add(new ChecklistItem("3", "Stirrer4Test", "DrabeBex:Stirrer4CheckIfYouCanNotifyThePumpActivity",
                                               CreateOptions()));
            }

            if (HasStirrer5)
            {
                itemList.Add(new ChecklistItem("4", "Stirrer5Test", "DrabeBex:Stirrer5CheckIfYouCanNotifyThePumpActivity",
                                               CreateOptions()));
            }

            if (HasStirrer6)
            {
                itemList.Add(new ChecklistItem("5", "Stirrer6Test", "DrabeBex:Stirrer6CheckIfYouCanNotifyThePumpActivity",
                                               CreateOptions()));
            }

            // The base reset runs after _items is replaced, so it sees the new checklist.
            _items = itemList.ToArray();
            base.OnReset();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// recordService is passed to the base class and also kept for CreateRecord.
        /// </summary>
        public StirrersTestManualActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.Pending, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Moves the mechanics back to their reset position before the base cancellation runs.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// After a one-second cancellable delay, queries each stirrer's presence in turn, fetches
        /// instrument info, then sets the speeds to 50, which passes validation, and sets all types
        /// to TypeNotDefined. The base initialization runs only after all of this.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await Task.Delay(1000, cancellationToken);
            // Presence queries use the activity's CancellationTokenSource token, while the delay
            // and the instrument info call use the cancellationToken parameter.
            HasStirrer1 = await _drabeBexCommunication.IsStirrerPresentAsync(CancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1);
            HasStirrer2 = await _drabeBexCommunication.IsStirrerPresentAsync(CancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2);
            HasStirrer3 = await _drabeBexCommunication.IsStirrerPresentAsync(CancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer3);
            HasStirrer4 = await _drabeBexCommunication.IsStirrerPresentAsync(CancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer4);
            HasStirrer5 = await _drabeBexCommunication.IsStirrerPresentAsync(CancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer5);
            HasStirrer6 = await _drabeBexCommunication.IsStirrerPresentAsync(CancellationTokenSource.Token, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer6);
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            Stirrer1Speed = 50;
            Stirrer2Speed = 50;
            Stirrer3Speed = 50;
            Stirrer4Speed = 50;
            Stirrer5Speed = 50;
            Stirrer6Speed = 50;
            SelectedStirrerType1 = StirrerTypes.TypeNotDefined;
            SelectedStirrerType2 = StirrerTypes.TypeNotDefined;
            SelectedStirrerType3 = StirrerTypes.TypeNotDefined;
            SelectedStirrerType4 = StirrerTypes.TypeNotDefined;
            SelectedStirrerType5 = StirrerTypes.TypeNotDefined;
            SelectedStirrerType6 = StirrerTypes.TypeNotDefined;
            await base.OnInitializeAsync(cancellationToken);
        }
       
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// Activation requires a connected core; in any other state it throws
        /// ConnectionRequiredException before the base activation runs.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Shared body for every device step: shows the running state, waits 300 ms, executes the
        /// method, converts the outcome into a DrabeBexError, records nonzero errors and then sets
        /// Ready or errorState.
        /// </summary>
        private async Task DoTestAsync(StirrersTestState state, string errorText, DrabeBexMethods method,
                                       StirrersTestState errorState, uint? speed = 0)
        {
            ActStirrersTestState = state;
            // This delay uses the activity's token, so a cancellation here throws before anything
            // is sent to the device.
            await Task.Delay(300, CancellationTokenSource.Token);
            
            var error = new DrabeBexError();
            // Run and stop methods return a bool from the executor. The code maps true to error
            // code 0 and false to code 1, and the other error fields stay at their defaults.
            if (method == DrabeBexMethods.RunStirrer1 ||
                method == DrabeBexMethods.RunStirrer2 ||
                method == DrabeBexMethods.RunStirrer3 ||
                method == DrabeBexMethods.RunStirrer4 ||
                method == DrabeBexMethods.RunStirrer5 ||
                method == DrabeBexMethods.RunStirrer6 ||
                method == DrabeBexMethods.StopStirrer1 ||
                method == DrabeBexMethods.StopStirrer2 ||
                method == DrabeBexMethods.StopStirrer3 ||
                method == DrabeBexMethods.StopStirrer4 ||
                method == DrabeBexMethods.StopStirrer5 ||
                method == DrabeBexMethods.StopStirrer6)
            {
                var outcome = await ExecuteMethod(method, speed);
                if ((bool) outcome)
                    error.errorCode = 0;
                else
                    error.errorCode = 1;
            }
            else
            {
                var outcome = await ExecuteMethod(method, speed);
                // Any other method is expected to return DrabeBexPumpResults, and its error is
                // taken as reported by the device.
                error = ((DrabeBexPumpResults) outcome).error;
            }

            // Called for every outcome; AddToErrorList itself drops code 0, so only failures reach
            // ErrorList.
            AddToErrorList(errorText, error);
            

            if (error.errorCode == 0)
            {
                ActStirrersTestState = StirrersTestState.ReadyState;
            }
            else
            {
                // On failure the device's message and detail are shown together, and the state
                // moves to the caller's error state, which is StirrerTestFailedState for stirrer
                // steps.
                DeviceMessage = error.errorMessage + " " + error.errorDetail;
                ActStirrersTestState = errorState;
            }
        }

        /// <summary>
        /// Order matters: the state set here is the only input RunStirrerTestAsync uses to choose
        /// RunStirrer1, and the stored Stirrer1Speed is passed along as the speed.
        /// </summary>
        public async Task StartStirrer1TestAsync()
        {
            ActStirrersTestState = StirrersTestState.Stirrer1TestStartedState;
            await RunStirrerTestAsync(Stirrer1Speed);
        }
        public async Task StartStirrer2TestAsync()
        {
            ActStirrersTestState = StirrersTestState.Stirrer2TestStartedState;
            await RunStirrerTestAsync(Stirrer2Speed);
        }
        public async Task StartStirrer3TestAsync()
        {
            ActStirrersTestState = StirrersTestState.Stirrer3TestStartedState;
            await RunStirrerTestAsync(Stirrer3Speed);
        }
        public async Task StartStirrer4TestAsync()
        {
            ActStirrersTestState = StirrersTestState.Stirrer4TestStartedState;
            await RunStirrerTestAsync(Stirrer4Speed);
        }
        public async Task StartStirrer5TestAsync()
        {
            ActStirrersTestState = StirrersTestState.Stirrer5TestStartedState;
            await RunStirrerTestAsync(Stirrer5Speed);
        }

        public async Task StartStirrer6TestAsync()
        {
            ActStirrersTestState = StirrersTestState.Stirrer6TestStartedState;
            await RunStirrerTestAsync(Stirrer6Speed);
        }

        /// <summary>
        /// Sets the stop request state, then sends speed 0. Unlike the start methods, stopping does
        /// not reset the item's checklist answer.
        /// </summary>
        public async Task StopStirrer1Async()
        {
            ActStirrersTestState = StirrersTestState.StopStirrer1StartedState;
            await RunStirrerTestAsync(0);
        }
        public async Task StopStirrer2Async()
        {
            ActStirrersTestState = StirrersTestState.StopStirrer2StartedState;
            await RunStirrerTestAsync(0);
        }
        public async Task StopStirrer3Async()
        {
            ActStirrersTestState = StirrersTestState.StopStirrer3StartedState;
            await RunStirrerTestAsync(0);
        }
        public async Task StopStirrer4Async()
        {
            ActStirrersTestState = StirrersTestState.StopStirrer4StartedState;
            await RunStirrerTestAsync(0);
        }
        public async Task StopStirrer5Async()
        {
            ActStirrersTestState = StirrersTestState.StopStirrer5StartedState;
            await RunStirrerTestAsync(0);
        }
        public async Task StopStirrer6Async()
        {
            ActStirrersTestState = StirrersTestState.StopStirrer6StartedState;
            await RunStirrerTestAsync(0);
        }

        /// <summary>
        /// Reads ActStirrersTestState to choose the device method. Start states also clear the
        /// matching checklist item, so a rerun must be judged again. If the state matches no case,
        /// the method stays Idle and DoTestAsync takes its non-stirrer branch.
        /// </summary>
        private async Task RunStirrerTestAsync(uint? speed = 0)
        {
            string testIdentifier;
            var method = DrabeBexMethods.Idle;
            switch (ActStirrersTestState)
            {
                case StirrersTestState.Stirrer1TestStartedState:
                    testIdentifier =  "Stirrer1Test";
                    // Puts the item back to N/A before a new run, so an answer given for an
                    // earlier run is not kept.
                    DeleteResult(testIdentifier);
                    method = DrabeBexMethods.RunStirrer1;
                    break;
                case StirrersTestState.Stirrer2TestStartedState:
                    testIdentifier = "Stirrer2Test";
                    DeleteResult(testIdentifier);
                    method = DrabeBexMethods.RunStirrer2;
                    break;
                case StirrersTestState.Stirrer3TestStartedState:
                    testIdentifier = "Stirrer3Test";
                    DeleteResult(testIdentifier);
                    method = DrabeBexMethods.RunStirrer3;
                    break;
                case StirrersTestState.Stirrer4TestStartedState:
                    testIdentifier = "Stirrer4Test";
                    DeleteResult(testIdentifier);
                    method = DrabeBexMethods.RunStirrer4;
                    break;
                case StirrersTestState.Stirrer5TestStartedState:
                    testIdentifier = "Stirrer5Test";
                    DeleteResult(testIdentifier);
                    method = DrabeBexMethods.RunStirrer5;
                    break;
                case StirrersTestState.Stirrer6TestStartedState:
                    testIdentifier = "Stirrer6Test";
                    DeleteResult(testIdentifier);
                    method = DrabeBexMethods.RunStirrer6;
                    break;
                case StirrersTestState.StopStirrer1StartedState:
                    method = DrabeBexMethods.StopStirrer1;
                    break;
                case StirrersTestState.StopStirrer2StartedState:
                    method = DrabeBexMethods.StopStirrer2;
                    break;
                case StirrersTestState.StopStirrer3StartedState:
                    method = DrabeBexMethods.StopStirrer3;
                    break;
                case StirrersTestState.StopStirrer4StartedState:
                    method = DrabeBexMethods.StopStirrer4;
                    break;
                case StirrersTestState.StopStirrer5StartedState:
                    method = DrabeBexMethods.StopStirrer5;
                    break;
                case StirrersTestState.StopStirrer6StartedState:
                    method = DrabeBexMethods.StopStirrer6;
                    break;
            }
                
            // Every stirrer step reports errors under the device-message label and fails into
            // StirrerTestFailedState.
            await DoTestAsync(StirrersTestState.StirrerTestRunningState, DrabeBexText.MessageFromDevice, method,
                              StirrersTestState.StirrerTestFailedState, speed);
        }

        /// <summary>
        /// Sends ResetMechanics with speed 0 and logs any nonzero error. Every exception, including
        /// cancellation and a failed cast, is swallowed. In that case the state stays
        /// ResetMechanicsState, because the Ready assignment is skipped.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActStirrersTestState = StirrersTestState.ResetMechanicsState;
                var errorText = DrabeBexText.ResetMechanics;
                var outcome = await ExecuteMethod(DrabeBexMethods.ResetMechanics, 0);
                // The reset call is expected to return an DrabeBexError directly. A different type
                // throws here and lands in the catch.
                var error = (DrabeBexError)outcome;
                // Error code 0 is ignored inside AddToErrorList, so a successful reset adds
                // nothing to the record.
                AddToErrorList(errorText, error);
                ActStirrersTestState = StirrersTestState.ReadyState;
            }

            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Each call builds a new SynchronousExecutor over a new DrabeBexCommunication on the
        /// shared core and runs it on the thread pool. It returns the raw outcome, and callers cast
        /// it to bool, DrabeBexPumpResults or DrabeBexError depending on the method.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod, uint? speed = 0)
        {
            return await Task.Run(async () =>
                                        {
                                            return
                                                await new SynchronousExecutor(new DrabeBexCommunication(_core),
                                                                              drabeBexMethod, this.CancellationTokenSource).Execute(speed);
                                        }, CancellationTokenSource.Token);
        }
        
        /// <summary>
        /// For each checklist item whose identifier matches, checks only the option named N/A and
        /// clears the rest. This keeps the rule that exactly one option is checked, which
        /// AppendChecklistTable depends on.
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (var item in this.Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        option.IsChecked = option.Name == Text.NA;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a five-column error entry: the test label, the code, then message, source and
        /// detail. Empty text is replaced by "-" so no record cell is blank.
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            if (error.errorCode == 0)
                return;
           
            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
            ErrorList.Add(ErrorData);
        }

        private string _deviceMessage;

        /// <summary>
        /// Starts a record named after this type's full name, then writes the software version row,
        /// a results title, the checklist table and remarks. Errors come last, and the record is
        /// always appended and finished.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(this.GetType().FullName);

            var formattedResult = new FormattedResult();
            // Relies on _instrumentInfo having been set during initialization.
            formattedResult.AppendTableRow(new TableRow{Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion }});

            formattedResult.AppendTitle(new Title {Key = "Base:Results"});

            AppendChecklistTable(formattedResult);
            AppendRemarks(formattedResult);

            // The error section and its title appear only when at least one failure was collected.
            if (ErrorList.Count > 0)
            {
                formattedResult.AppendTitle(new Title{Key = "DrabeBex:DeviceErrorStatus"});
                try
                {
                    foreach (var item in ErrorList)
                    {
                        // Each stored entry becomes one row, with its labels prefixed to the code,
                        // message, source and detail texts.
                        formattedResult.AppendTableRow(new TableRow
                                                       {
                                                           Values = new[]
                                                                    {
                                                                        item.ItemText1,

                                                                        DrabeBexText.Code + ": " + item.ItemText2,
                                                                        DrabeBexText.Message + ": " + item.ItemText3,
                                                                        DrabeBexText.Source + ": " + item.ItemText4,
                                                                        DrabeBexText.Detail + ": " + item.ItemText5
                                                                    }
                                                       });
                    }
                }
                catch (Exception)
                {
                    // An exception while writing error rows stops the remaining rows, but the
                    // record is still appended and finished below.
                    ;
                }
            }


            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord();
        }


        /// <summary>
        /// Index 0 to 5 selects SelectedStirrerType1 to 6. An index outside that range throws
        /// ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        private string GetKeyString(int index)
        {
            List<StirrerTypes> listOfItems = new List<StirrerTypes>
            {
                SelectedStirrerType1, SelectedStirrerType2, SelectedStirrerType3, SelectedStirrerType4,
                SelectedStirrerType5, SelectedStirrerType6
            };
            return EnumToTranslatableKey.GetKey(listOfItems[index]);
        }
        /// <summary>
        /// For each item with options, writes the item's text, the translatable key of the matching
        /// stirrer's selected type, and the name key of the checked option. First throws if no
        /// option is checked, so items rely on N/A being checked by default.
        /// </summary>
        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
                foreach (var checklistItem in this.Checklist)
                {
                    if (checklistItem.Options.Any())
                    {

                        formattedResult.AppendParameter(new ChecklistWithAdditionalTextParameter
                        {
                            Key = checklistItem.TextKey,
                            KeyAdditional = GetKeyString(int.Parse(checklistItem.Index)),
                            Value = checklistItem.Options.First(option => option.IsChecked).NameKey
                        });
                    }
                   
                }
        }
        #endregion
    }    
}
