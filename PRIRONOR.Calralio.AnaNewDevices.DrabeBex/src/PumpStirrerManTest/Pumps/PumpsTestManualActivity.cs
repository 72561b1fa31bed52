/*
 * Drives a manual checklist for exercising up to six pumps on a device reached through ICore and
 * IDrabeBexCommunication. Initialization asks the device which pump positions are present and
 * which report SPR200, then sets default pump types and speeds, and OnReset turns the present
 * pumps into checklist items. Each start or stop command first stores a state in
 * ActPumpsTestState. RunPumpTestAsync maps that state to a device method, which DoTestAsync runs
 * through ExecuteMethod, collecting failures in ErrorList. Proceed and cancellation both reset the
 * mechanics first, and CreateRecord writes the software version, the checklist verdicts with pump
 * type and speed, the remarks and the collected device errors.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps
{
    public class PumpsTestManualActivity : ChecklistActivity
    {
        #region Fields

        /// <summary>
        /// Its CoreState gates activation, and ExecuteMethod builds a new device communication
        /// object on it for every command.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Holds the most recent error entry built by AddToErrorList; ErrorList keeps all of them.
        /// </summary>
        private IDrabeBexTestError ErrorData;

        /// <summary>
        /// Built by OnReset from the HasPumpN flags and exposed as Checklist; it stays null until
        /// OnReset has run.
        /// </summary>
        private ChecklistItem[] _items;

        /// <summary>
        /// Used only for the presence, SPR200 and instrument-info queries during initialization;
        /// device commands go through ExecuteMethod instead.
        /// </summary>
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        /// <summary>
        /// The same service that is handed to the base class; CreateRecord writes the report
        /// through it.
        /// </summary>
        private IRecordService _recordService;
        /// <summary>
        /// Filled in OnInitializeAsync; CreateRecord reads its softwareVersion for the first report
        /// row.
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;

        /// <summary>
        /// Starts in ReadyState and is moved by the commands: each Start or Stop method sets a
        /// started state, DoTestAsync moves it to PumpTestRunningState, then to ReadyState on
        /// success or to PumpTestFailedState on failure.
        /// </summary>
        private PumpsTestState _actPumpsTestState = PumpsTestState.ReadyState;

        /// <summary>
        /// Presence flags for pump positions 1 to 6, filled by OnInitializeAsync; OnReset creates a
        /// checklist item only for positions whose flag is true.
        /// </summary>
        private bool _hasPump1;
        private bool _hasPump2;
        private bool _hasPump3;
        private bool _hasPump4;
        private bool _hasPump5;
        private bool _hasPump6;

        /// <summary>
        /// These stay false unless the pump is present and the device reports SPR200 for it. While
        /// a flag is false, the matching PumpNSpeed setter accepts only 0, 50 or 100.
        /// </summary>
        private bool _hasSpr200Pump1;
        private bool _hasSpr200Pump2;
        private bool _hasSpr200Pump3;
        private bool _hasSpr200Pump4;
        private bool _hasSpr200Pump5;
        private bool _hasSpr200Pump6;

        /// <summary>
        /// Pump type per position, reset to TypeNotDefined on initialization and set to SPR200
        /// where it is detected; GetKeyString reads these values for the report.
        /// </summary>
        private PumpTypes _selectedPumpType1;
        private PumpTypes _selectedPumpType2;
        private PumpTypes _selectedPumpType3;
        private PumpTypes _selectedPumpType4;
        private PumpTypes _selectedPumpType5;
        private PumpTypes _selectedPumpType6;

        /// <summary>
        /// Backing field for DeviceMessage, which DoTestAsync sets from the device error text when
        /// a command fails.
        /// </summary>
        private string _deviceMessage;
        #endregion

        #region Method
        /// <summary>
        /// Each read calls CreateOptions, so every caller gets new option objects rather than a
        /// shared set.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Three verdicts per checklist item, with NA checked from the start. CreateRecord and
        /// AppendChecklistTable take the first checked option as the verdict, and DeleteResult
        /// returns an item to this NA state.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption()
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Success
                },
                new ChecklistItemOption()
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption()
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.NotDefined,
                    IsChecked = true
                }
            };
        }

        #endregion

        #region Properties

        public readonly ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// Filled by AddToErrorList with one entry per failed command; CreateRecord prints the
        /// entries under the device error title.
        /// </summary>
        public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();
        /// <summary>
        /// Offers every PumpTypes value, TypeNotDefined included, as the choices for the
        /// SelectedPumpTypeN properties.
        /// </summary>
        public readonly ObservableCollection<PumpTypes> PumpTypeCollection = new ObservableCollection<PumpTypes>(Enum.GetValues(typeof(PumpTypes)).Cast<PumpTypes>().ToList());

        public override string Name => DrabeBexText.PumpTestTitleManual;

        /// <summary>
        /// Returns the array built by OnReset, so its items follow the HasPumpN flags as they were
        /// at the last reset.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the text is
        /// unchanged.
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
        /// The setter is private, so only the commands in this class move the state;
        /// RunPumpTestAsync reads it to choose the device method.
        /// </summary>
        public PumpsTestState ActPumpsTestState
        {
            get { return _actPumpsTestState; }
            private set
            {
                _actPumpsTestState = value;
                RaisePropertyChanged(nameof(ActPumpsTestState));
            }
        }

        /// <summary>
        /// The setter is public so the pump type can be chosen from PumpTypeCollection. The value
        /// feeds only the report through GetKeyString and does not affect the device commands.
        /// </summary>
        public PumpTypes SelectedPumpType1
        {
            get { return _selectedPumpType1; }
            set
            {
                _selectedPumpType1 = value;
                RaisePropertyChanged(nameof(SelectedPumpType1));
            }
        }

        public PumpTypes SelectedPumpType2
        {
            get { return _selectedPumpType2; }
            set
            {
                _selectedPumpType2 = value;
                RaisePropertyChanged(nameof(SelectedPumpType2));
            }
        }

        public PumpTypes SelectedPumpType3
        {
            get { return _selectedPumpType3; }
            set
            {
                _selectedPumpType3 = value;
                RaisePropertyChanged(nameof(SelectedPumpType3));
            }
        }

        public PumpTypes SelectedPumpType4
        {
            get { return _selectedPumpType4; }
            set
            {
                _selectedPumpType4 = value;
                RaisePropertyChanged(nameof(SelectedPumpType4));
            }
        }

        public PumpTypes SelectedPumpType5
        {
            get { return _selectedPumpType5; }
            set
            {
                _selectedPumpType5 = value;
                RaisePropertyChanged(nameof(SelectedPumpType5));
            }
        }

        public PumpTypes SelectedPumpType6
        {
            get { return _selectedPumpType6; }
            set
            {
                _selectedPumpType6 = value;
                RaisePropertyChanged(nameof(SelectedPumpType6));
            }
        }

        /// <summary>
        /// Private setters, as in HasPump1 below: only OnInitializeAsync writes the presence flags,
        /// and each write raises a change notification.
        /// </summary>
        public bool HasPump2
        {
            get { return _hasPump2; }
            private set
            {
                _hasPump2 = value; 
                RaisePropertyChanged(nameof(HasPump2));
            }
        }

        public bool HasPump3
        {
            get { return _hasPump3; }
            private set
            {
                _hasPump3 = value; 
                RaisePropertyChanged(nameof(HasPump3));
            }
        }

        public bool HasPump4
        {
            get { return _hasPump4; }
            private set
            {
                _hasPump4 = value; 
                RaisePropertyChanged(nameof(HasPump4));
            }
        }

        public bool HasPump5
        {
            get { return _hasPump5; }
            private set
            {
                _hasPump5 = value; 
                RaisePropertyChanged(nameof(HasPump5));
            }
        }

        public bool HasPump6
        {
            get { return _hasPump6; }
            private set
            {
                _hasPump6 = value; 
                RaisePropertyChanged(nameof(HasPump6));
            }
        }

        /// <summary>
        /// Set only for present pumps in OnInitializeAsync; the PumpNSpeed setters read these flags
        /// to decide which speeds are allowed.
        /// </summary>
        public bool HasSpr200Pump1
        {
            get { return _hasSpr200Pump1; }
            private set
            {
                _hasSpr200Pump1 = value; 
                RaisePropertyChanged(nameof(HasSpr200Pump1));
            }
        }

        public bool HasSpr200Pump2
        {
            get { return _hasSpr200Pump2; }
            private set
            {
                _hasSpr200Pump2 = value; 
                RaisePropertyChanged(nameof(HasSpr200Pump2));
            }
        }

        public bool HasSpr200Pump3
        {
            get { return _hasSpr200Pump3; }
            private set
            {
                _hasSpr200Pump3 = value; 
                RaisePropertyChanged(nameof(HasSpr200Pump3));
            }
        }

        public bool HasSpr200Pump4
        {
            get { return _hasSpr200Pump4; }
            private set
            {
                _hasSpr200Pump4 = value; 
                RaisePropertyChanged(nameof(HasSpr200Pump4));
            }
        }

        public bool HasSpr200Pump5
        {
            get { return _hasSpr200Pump5; }
            private set
            {
                _hasSpr200Pump5 = value; 
                RaisePropertyChanged(nameof(HasSpr200Pump5));
            }
        }

        public bool HasSpr200Pump6
        {
            get { return _hasSpr200Pump6; }
            private set
            {
                _hasSpr200Pump6 = value; 
                RaisePropertyChanged(nameof(HasSpr200Pump6));
            }
        }

        public bool HasPump1
        {
            get { return _hasPump1; }
            private set
            {
                _hasPump1 = value; 
                RaisePropertyChanged(nameof(HasPump1));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starts the activity in NotStarted. The record service is kept both by the base class and
        /// here, for CreateRecord.
        /// </summary>
        public PumpsTestManualActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication) :
            base(ChecklistActivityState.NotStarted, recordService)
        {
            _core = core;

            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The state is moved to ReadyToFinish before the mechanics reset. ResetMechanicsAsync
        /// swallows its own exceptions, so Finish is reached even when the reset fails.
        /// </summary>
        public async Task Proceed()
        {
            State = ChecklistActivityState.ReadyToFinish;

            await ResetMechanicsAsync();
            await Finish();
        }

        /// <summary>
        /// The reset is awaited before the base cancellation runs. A reset failure is swallowed
        /// inside ResetMechanicsAsync, so it does not stop the cancellation.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Order matters here: presence first, then SPR200 detection only for present pumps, then
        /// the speeds, whose setters depend on the SPR200 flags, and the base initialization last.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Waits one second before querying the device; cancelling the passed token ends
            // initialization here with a TaskCanceledException.
            await Task.Delay(1000, cancellationToken);

            // The presence and SPR200 queries use the activity's CancellationTokenSource token,
            // while the delay and the instrument-info query use the token passed in.
            HasPump1 = await _drabeBexCommunication.IsNormalPumpPresentAsync(CancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump1);
            HasPump2 = await _drabeBexCommunication.IsNormalPumpPresentAsync(CancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump2);
            HasPump3 = await _drabeBexCommunication.IsNormalPumpPresentAsync(CancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump3);
            HasPump4 = await _drabeBexCommunication.IsNormalPumpPresentAsync(CancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump4);
            HasPump5 = await _drabeBexCommunication.IsNormalPumpPresentAsync(CancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump5);
            HasPump6 = await _drabeBexCommunication.IsNormalPumpPresentAsync(CancellationTokenSource.Token, EDrabeBexPump.eDrabeBexPump_Pump6);

            // CreateRecord needs this result, reading its softwareVersion for the report's header
            // row.
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);

            // The types are reset before detection, so a position that is no longer SPR200 on a
            // later initialization falls back to TypeNotDefined.
            SelectedPumpType1 = PumpTypes.TypeNotDefined;
            SelectedPumpType2 = PumpTypes.TypeNotDefined;
            SelectedPumpType3 = PumpTypes.TypeNotDefined;
            SelectedPumpType4 = PumpTypes.TypeNotDefined;
            SelectedPumpType5 = PumpTypes.TypeNotDefined;
            SelectedPumpType6 = PumpTypes.TypeNotDefined;

            if (HasPump1)
            {
                // This query takes a zero-based pump index, so Pump1 is 0 and Pump6 is 5, while
                // the presence query above uses the EDrabeBexPump value. It runs only for pumps
                // found present, so an absent pump keeps HasSpr200PumpN false.
                HasSpr200Pump1 = await _drabeBexCommunication.IsSpr200PumpAvailable(CancellationTokenSource.Token, 0);
                if (HasSpr200Pump1)
                {
                    SelectedPumpType1 = PumpTypes.SPR200;
                }
            }

            if (HasPump2)
            {
                HasSpr200Pump2 = await _drabeBexCommunication.IsSpr200PumpAvailable(CancellationTokenSource.Token, 1);
                if (HasSpr200Pump2)
                {
                    SelectedPumpType2 = PumpTypes.SPR200;
                }
            }

            if (HasPump3)
            {
                HasSpr200Pump3 = await _drabeBexCommunication.IsSpr200PumpAvailable(CancellationTokenSource.Token, 2);
                if (HasSpr200Pump3)
                {
                    SelectedPumpType3 = PumpTypes.SPR200;
                }
            }

            if (HasPump4)
            {
                HasSpr200Pump4 = await _drabeBexCommunication.IsSpr200PumpAvailable(CancellationTokenSource.Token, 3);
                if (HasSpr200Pump4)
                {
                    SelectedPumpType4 = PumpTypes.SPR200;
                }
            }

            if (HasPump5)
            {
                HasSpr200Pump5 = await _drabeBexCommunication.IsSpr200PumpAvailable(CancellationTokenSource.Token, 4);
                if (HasSpr200Pump5)
                {
                    SelectedPumpType5 = PumpTypes.SPR200;
                }
            }

            if (HasPump6)
            {
                HasSpr200Pump6 = await _drabeBexCommunication.IsSpr200PumpAvailable(CancellationTokenSource.Token, 5);
                if (HasSpr200Pump6)
                {
                    SelectedPumpType6 = PumpTypes.SPR200;
                }
            }

            // The default speed of 50 passes every setter, including the three-value rule for
            // pumps that are not SPR200. These lines run after the SPR200 flags are known, because
            // each setter checks its flag at the moment of assignment.
            Pump1Speed = 50;
            Pump2Speed = 50;
            Pump3Speed = 50;
            Pump4Speed = 50;
            Pump5Speed = 50;
            Pump6Speed = 50;

            // The base initialization runs only after all flags, types and speeds are in place.
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// Activation is refused with ConnectionRequiredException unless the core is Connected, and
        /// in that case base activation is skipped.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Runs one device method and records its outcome. The state becomes the running state, and
        /// the method runs after a cancellable 300 ms pause. Code 0 leads back to ReadyState, while
        /// any other code sets DeviceMessage and errorState. Example: RunPump3Cw returning false
        /// gives code 1, one new ErrorList entry and PumpTestFailedState.
        /// </summary>
        private async Task DoTestAsync(PumpsTestState state, string errorText, DrabeBexMethods method, PumpsTestState errorState, uint? speed = 0)
        {
            ActPumpsTestState = state;

            await Task.Delay(300, CancellationTokenSource.Token);
            var error = new DrabeBexError();

            if (method == DrabeBexMethods.RunPump1Cw || method == DrabeBexMethods.RunPump2Cw || method == DrabeBexMethods.RunPump3Cw || method == DrabeBexMethods.RunPump4Cw || method == DrabeBexMethods.RunPump5Cw || method == DrabeBexMethods.RunPump6Cw ||
                method == DrabeBexMethods.RunPump1Ccw || method == DrabeBexMethods.RunPump2Ccw || method == DrabeBexMethods.RunPump3Ccw || method == DrabeBexMethods.RunPump4Ccw || method == DrabeBexMethods.RunPump5Ccw || method == DrabeBexMethods.RunPump6Ccw ||
                method == DrabeBexMethods.StopPump1 || method == DrabeBexMethods.StopPump2 || method == DrabeBexMethods.StopPump3 || method == DrabeBexMethods.StopPump4 || method == DrabeBexMethods.StopPump5 || method == DrabeBexMethods.StopPump6)
            {
                // Run and stop commands return a bool, which is turned into code 0 on success and
                // 1 on failure, with no message text. Any other method is expected to return
                // DrabeBexPumpResults. Adding a run or stop method without listing it here would
                // make the cast below throw.
                error.errorCode = (bool)await ExecuteMethod(method, speed) ? 0u : 1u;
            }
            else
            {
                // This cast is valid only for methods that return DrabeBexPumpResults. Any other
                // return type throws an InvalidCastException.
                error = ((DrabeBexPumpResults)await ExecuteMethod(method, speed)).error;
            }
            // Called for every outcome; AddToErrorList itself drops code 0, so only failures reach
            // ErrorList.
            AddToErrorList(errorText, error);

            if (error.errorCode == 0)
            {
                ActPumpsTestState = PumpsTestState.ReadyState;
            }

            else
            {
                // For run and stop failures only errorCode was set, so the message and detail come
                // from the newly built DrabeBexError.
                DeviceMessage = error.errorMessage + " " + error.errorDetail;
                ActPumpsTestState = errorState;
            }
        }

        /// <summary>
        /// The state must be set before RunPumpTestAsync, which reads ActPumpsTestState to pick the
        /// device method. The speed passed is Pump1Speed as it is at the moment of the call.
        /// </summary>
        public async Task StartPump1CwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump1CwTestStartedState;
            await RunPumpTestAsync(Pump1Speed);
        }

        public async Task StartPump2CwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump2CwTestStartedState;
            await RunPumpTestAsync(Pump2Speed);
        }

        public async Task StartPump3CwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump3CwTestStartedState;
            await RunPumpTestAsync(Pump3Speed);
        }

        public async Task StartPump4CwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump4CwTestStartedState;
            await RunPumpTestAsync(Pump4Speed);
        }

        public async Task StartPump5CwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump5CwTestStartedState;
            await RunPumpTestAsync(Pump5Speed);
        }

        public async Task StartPump6CwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump6CwTestStartedState;
            await RunPumpTestAsync(Pump6Speed);
        }

        /// <summary>
        /// Works like the run commands above. The Ccw states map to the same PumpNTest checklist
        /// item as the Cw ones, so a run in either direction clears that item's verdict.
        /// </summary>
        public async Task StartPump1CcwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump1CcwTestStartedState;
            await RunPumpTestAsync(Pump1Speed);
        }

        public async Task StartPump2CcwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump2CcwTestStartedState;
            await RunPumpTestAsync(Pump2Speed);
        }

        public async Task StartPump3CcwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump3CcwTestStartedState;
            await RunPumpTestAsync(Pump3Speed);
        }

        public async Task StartPump4CcwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump4CcwTestStartedState;
            await RunPumpTestAsync(Pump4Speed);
        }

        public async Task StartPump5CcwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump5CcwTestStartedState;
            await RunPumpTestAsync(Pump5Speed);
        }

        public async Task StartPump6CcwTestAsync()
        {
            ActPumpsTestState = PumpsTestState.Pump6CcwTestStartedState;
            await RunPumpTestAsync(Pump6Speed);
        }

        /// <summary>
        /// Stop commands pass a speed of 0 and, unlike the run commands, leave the checklist
        /// verdict untouched.
        /// </summary>
        public async Task StopPump1Async()
        {
            ActPumpsTestState = PumpsTestState.StopPump1StartedState;
            await RunPumpTestAsync(0);
        }

        public async Task StopPump2Async()
        {
            ActPumpsTestState = PumpsTestState.StopPump2StartedState;
            await RunPumpTestAsync(0);
        }

        public async Task StopPump3Async()
        {
            ActPumpsTestState = PumpsTestState.StopPump3StartedState;
            await RunPumpTestAsync(0);
        }

        public async Task StopPump4Async()
        {
            ActPumpsTestState = PumpsTestState.StopPump4StartedState;
            await RunPumpTestAsync(0);
        }

        public async Task StopPump5Async()
        {
            ActPumpsTestState = PumpsTestState.StopPump5StartedState;
            await RunPumpTestAsync(0);
        }

        public async Task StopPump6Async()
        {
            ActPumpsTestState = PumpsTestState.StopPump6StartedState;
            await RunPumpTestAsync(0);
        }

        /// <summary>
        /// Maps ActPumpsTestState to a device method and, for run states, first clears that pump's
        /// checklist verdict. If the state matches no case, method stays Idle and is passed to
        /// DoTestAsync, which handles it through its non-run branch. Every path ends in the same
        /// DoTestAsync call.
        /// </summary>
        private async Task RunPumpTestAsync(uint? speed = 0)
        {
            string index;
            DrabeBexMethods method = DrabeBexMethods.Idle;
            switch (ActPumpsTestState)
            {
                //Run Pump
                case PumpsTestState.Pump1CwTestStartedState:
                    // The identifier must match the one given to the item in OnReset. DeleteResult
                    // returns that item to NA, so an earlier verdict does not survive a new run.
                    index = "Pump1Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump1Cw;
                    break;
                case PumpsTestState.Pump2CwTestStartedState:
                    index = "Pump2Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump2Cw;
                    break;
                case PumpsTestState.Pump3CwTestStartedState:
                    index = "Pump3Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump3Cw;
                    break;
                case PumpsTestState.Pump4CwTestStartedState:
                    index = "Pump4Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump4Cw;
                    break;
                case PumpsTestState.Pump5CwTestStartedState:
                    index = "Pump5Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump5Cw;
                    break;
                case PumpsTestState.Pump6CwTestStartedState:
                    index = "Pump6Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump6Cw;
                    break;
                //CCW Pump
                case PumpsTestState.Pump1CcwTestStartedState:
                    index = "Pump1Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump1Ccw;
                    break;
                case PumpsTestState.Pump2CcwTestStartedState:
                    index = "Pump2Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump2Ccw;
                    break;
                case PumpsTestState.Pump3CcwTestStartedState:
                    index = "Pump3Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump3Ccw;
                    break;
                case PumpsTestState.Pump4CcwTestStartedState:
                    index = "Pump4Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump4Ccw;
                    break;
                case PumpsTestState.Pump5CcwTestStartedState:
                    index = "Pump5Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump5Ccw;
                    break;
                case PumpsTestState.Pump6CcwTestStartedState:
                    index = "Pump6Test";
                    DeleteResult(index);
                    method = DrabeBexMethods.RunPump6Ccw;
                    break;
                //Stop pump
                case PumpsTestState.StopPump1StartedState:
                    method = DrabeBexMethods.StopPump1;
                    break;
                case PumpsTestState.StopPump2StartedState:
                    method = DrabeBexMethods.StopPump2;
                    break;
                case PumpsTestState.StopPump3StartedState:
                    method = DrabeBexMethods.StopPump3;
                    break;
                case PumpsTestState.StopPump4StartedState:
                    method = DrabeBexMethods.StopPump4;
                    break;
                case PumpsTestState.StopPump5StartedState:
                    method = DrabeBexMethods.StopPump5;
                    break;
                case PumpsTestState.StopPump6StartedState:
                    method = DrabeBexMethods.StopPump6;
                    break;
            }
            // PumpTestRunningState is shown while the command runs, DrabeBexText.MessageFromDevice
            // labels any ErrorList entry, and PumpTestFailedState is the state left on failure.
            await DoTestAsync(PumpsTestState.PumpTestRunningState, DrabeBexText.MessageFromDevice, method, PumpsTestState.PumpTestFailedState, speed);
        }

        /// <summary>
        /// Sends ResetMechanics and logs a failing result in ErrorList. Any exception, including
        /// cancellation, is swallowed; in that case ActPumpsTestState stays at ResetMechanicsState
        /// instead of returning to ReadyState.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActPumpsTestState = PumpsTestState.ResetMechanicsState;
                string test = DrabeBexText.ResetMechanics;
                // ResetMechanics is expected to return an DrabeBexError directly, unlike the pump
                // methods in DoTestAsync.
                var error = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                // A failing reset is labelled with the ResetMechanics text, both in ErrorList and
                // in the report.
                AddToErrorList(test, error);
                ActPumpsTestState = PumpsTestState.ReadyState;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes the activity's CancellationTokenSource to the executor and its token to Task.Run.
        /// The result comes back as object, and each caller casts it to the type that its method
        /// yields.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod, uint? speed = 0)
        {
            // Task.Run moves the synchronous executor off the calling thread. A new
            // DrabeBexCommunication is built on _core for every call, rather than reusing
            // _drabeBexCommunication.
            return await Task.Run(async () => await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, CancellationTokenSource).Execute(speed), CancellationTokenSource.Token);
        }

        /// <summary>
        /// Checks only the NA option of each item with the given identifier and unchecks the
        /// others. Example: with Pass checked on Pump2Test, a new Pump2 run leaves NA checked and
        /// both Pass and Fail cleared.
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (var item in Checklist)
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
        /// Code 0 adds nothing. For any other code, an empty message, source or detail is shown as
        /// "-", so every report cell has content; for example, code 3 with an empty source gives
        /// ItemText4 "-".
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            if (error.errorCode == 0)
                return;

            ErrorData = new DrabeBexTestError
            {
                ItemText1 = test,
                ItemText2 = error.errorCode.ToString(),
                ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-",
                ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-",
                ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-"
            };

            ErrorList.Add(ErrorData);
        }

        /// <summary>
        /// Builds the report in order: a software version row, a results table with one row per
        /// checklist item that has options, the remarks, and then a device error table when
        /// ErrorList is not empty. It ends with FinishRecord(null).
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var formattedResult = new FormattedResult();
            formattedResult.AppendTableRow(new TableRow()
            {
                Values = new string[]
                {
                    DrabeBexText.SwVersion, _instrumentInfo.softwareVersion
                }
            });

            formattedResult.AppendTitle(new Title(){Key = "Base:Results"});

            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidth
            {
                Keys = new[]
                {
                    "DrabeBex:Test",
                    "DrabeBex:PumpModel",
                    "DrabeBex:SpeedPercent",
                    "DrabeBex:PassedFailed"
                }
            });

            foreach (var checklistItem in Checklist)
            {
                // Each row takes the first checked option as its verdict. Items built by OnReset
                // start with NA checked, and DeleteResult leaves NA checked.
                if (checklistItem.Options.Any())
                {
                    // Index holds the zero-based pump position set in OnReset, so item "2" reads
                    // SelectedPumpType3 and Pump3Speed.
                    formattedResult.AppendTableRow(new TableRowFixedEqualWidth
                    {
                        Values = new[]
                        {
                            checklistItem.TextKey, 
                            GetKeyString(int.Parse(checklistItem.Index)),
                            GetSpeedString(checklistItem.Index),
                            checklistItem.Options.First(option => option.IsChecked).NameKey
                        }
                    });
                }
            }

            // The remarks sit between the results table and the error table.
            AppendRemarks(formattedResult);

            if (ErrorList.Count > 0)
            {
                formattedResult.AppendTitle(new Title() { Key = "DrabeBex:DeviceErrorStatus" });

                // An exception while writing error rows is caught and ignored. Rows already
                // written stay in the report, and the remaining rows are skipped.
                try
                {
                    foreach (IDrabeBexTestError item in ErrorList)
                    {
                        formattedResult.AppendTableRow(new TableRow()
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
                catch (Exception) { }
            }

            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);
        }

        /// <summary>
        /// Picks the pump type for a zero-based position from a list built on each call. Index 0 is
        /// SelectedPumpType1 and 5 is SelectedPumpType6, and an index outside 0 to 5 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string GetKeyString(int index)
        {
            return EnumToTranslatableKey.GetKey(new List<PumpTypes>(){SelectedPumpType1, SelectedPumpType2, SelectedPumpType3, SelectedPumpType4, SelectedPumpType5, SelectedPumpType6}[index]);
        }

        /// <summary>
        /// Returns the speed for a zero-based position as text; for example, index "0" with
        /// Pump1Speed 50 gives "50". A non-numeric or out-of-range index yields an empty string
        /// instead of throwing, and so does a null speed.
        /// </summary>
        private string GetSpeedString(string index)
        {
            try
            {
                uint? speed = new List<uint?>() {Pump1Speed, Pump2Speed, Pump3Speed, Pump4Speed, Pump5Speed, Pump6Speed}[int.Parse(index)];
                return speed.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Writes one parameter per checklist item with options. KeyAdditional joins the type key
        /// and the speed text with no separator, so a pump at speed 75 gives its type key directly
        /// followed by "75".
        /// </summary>
        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (IChecklistItem item in Checklist)
            {
                if (item.Options.Any())
                {
                    formattedResult.AppendParameter(new ChecklistWithAdditionalTextParameter()
                    {
                        Key = item.TextKey,
                        KeyAdditional = GetKeyString(int.Parse(item.Index)) + GetSpeedString(item.Index),
                        Value = item.Options.First(option => option.IsChecked).NameKey
                    });
                }
            }
        }

        #endregion

        #region Pump Settings

        /// <summary>
        /// Checks the value with TestPumpSpeed and then, unless HasSpr200Pump1 is true, allows only
        /// 0, 50 or 100. The field is written only after both checks pass, so a rejected value
        /// leaves the old speed in place. Example: 75 is stored for an SPR200 pump but throws
        /// otherwise, and 120 throws in both cases.
        /// </summary>
        public uint? Pump1Speed
        {
            get { return pump1Speed; }

            set
            {
                TestPumpSpeed(value);
                if (HasSpr200Pump1 == false)
                {
                    if (value != 0 && value != 50 && value != 100)
                        throw new ArgumentException(DrabeBexText.ThisPumpSuportsOnlyThreeValues);
                }

                pump1Speed = value;

                RaisePropertyChanged(nameof(Pump1Speed));
            }
        }

        /// <summary>
        /// Backing fields for the speeds, null until OnInitializeAsync sets them to 50;
        /// GetSpeedString turns a null speed into an empty string.
        /// </summary>
        private uint? pump1Speed;
        private uint? pump2Speed;
        private uint? pump3Speed;
        private uint? pump4Speed;
        private uint? pump5Speed;
        private uint? pump6Speed;

        /// <summary>
        /// Follows the same rules as Pump1Speed, checked against HasSpr200Pump2. The flag is read
        /// at set time, so a stored speed is not checked again if the flag changes later.
        /// </summary>
        public uint? Pump2Speed
        {
            get { return pump2Speed; }

            set
            {
                TestPumpSpeed(value);
                if (HasSpr200Pump2 == false)
                {
                    if (value != 0 && value != 50 && value != 100)
                        throw new ArgumentException(DrabeBexText.ThisPumpSuportsOnlyThreeValues);
                }

                pump2Speed = value;

                RaisePropertyChanged(nameof(Pump2Speed));
            }
        }

        public uint? Pump3Speed
        {
            get { return pump3Speed; }

            set
            {
                TestPumpSpeed(value);
                if (HasSpr200Pump3 == false)
                {
                    if (value != 0 && value != 50 && value != 100)
                        throw new ArgumentException(DrabeBexText.ThisPumpSuportsOnlyThreeValues);
                }

                pump3Speed = value;

                RaisePropertyChanged(nameof(Pump3Speed));
            }
        }

        public uint? Pump4Speed
        {
            get { return pump4Speed; }

            set
            {
                TestPumpSpeed(value);
                if (HasSpr200Pump4 == false)
                {
                    if (value != 0 && value != 50 && value != 100)
                        throw new ArgumentException(DrabeBexText.ThisPumpSuportsOnlyThreeValues);
                }

                pump4Speed = value;

                RaisePropertyChanged(nameof(Pump4Speed));
            }
        }

        public uint? Pump5Speed
        {
            get { return pump5Speed; }

            set
            {
                TestPumpSpeed(value);
                if (HasSpr200Pump5 == false)
                {
                    if (value != 0 && value != 50 && value != 100)
                        throw new ArgumentException(DrabeBexText.ThisPumpSuportsOnlyThreeValues);
                }

                pump5Speed = value;

                RaisePropertyChanged(nameof(Pump5Speed));
            }
        }

        public uint? Pump6Speed
        {
            get { return pump6Speed; }

            set
            {
                TestPumpSpeed(value);
                if (HasSpr200Pump6 == false)
                {
                    if (value != 0 && value != 50 && value != 100)
                        throw new ArgumentException(DrabeBexText.ThisPumpSuportsOnlyThreeValues);
                }

                pump6Speed = value;

                RaisePropertyChanged(nameof(Pump6Speed));
            }
        }

        /// <summary>
        /// The first check shared by all six speed setters: null and values above 100 are rejected
        /// with ArgumentException. Any value from 0 to 100 passes, since uint? holds no negatives.
        /// </summary>
        private void TestPumpSpeed(uint? value)
        {
            if (value == null)
            {
                throw new ArgumentException(DrabeBexText.CannotBeEmptyOrHaveADecimalPlace);
            }

            if (value > 100)
            {
                throw new ArgumentException(DrabeBexText.MaxValueIs100);
            }
        }

        /// <summary>
        /// Builds one checklist item per present pump, in position order, each with its own options
        /// from CreateOptions. The first argument is the zero-based Index used by GetKeyString and
        /// GetSpeedString, and the second is the identifier that RunPumpTestAsync clears. With only
        /// pumps 1 and 4 present, the array holds items "0" and "3".
        /// </summary>
        protected override void OnReset()
        {
            var checklistItems = new List<ChecklistItem>();
            if (HasPump1)
            {
                checklistItems.Add(new ChecklistItem("0", "Pump1Test", "DrabeBex:Pump1CheckIfYouCanNotifyThePumpActivity", CreateOptions(), true));
            }

            if (HasPump2)
            {
                checklistItems.Add(new ChecklistItem("1", "Pump2Test", "DrabeBex:Pump2CheckIfYouCanNotifyThePumpActivity", CreateOptions(), true));
            }
            if (HasPump3)
            {
                checklistItems.Add(new ChecklistItem("2", "Pump3Test", "DrabeBex:Pump3CheckIfYouCanNotifyThePumpActivity", CreateOptions(), true));
            }
            if (HasPump4)
            {
                checklistItems.Add(new ChecklistItem("3", "Pump4Test", "DrabeBex:Pump4CheckIfYouCanNotifyThePumpActivity", CreateOptions(), true));
            }
            if (HasPump5)
            {
                checklistItems.Add(new ChecklistItem("4", "Pump5Test", "DrabeBex:Pump5CheckIfYouCanNotifyThePumpActivity", CreateOptions(), true));
            }
            if (HasPump6)
            {
                checklistItems.Add(new ChecklistItem("5", "Pump6Test", "DrabeBex:Pump6CheckIfYouCanNotifyThePumpActivity", CreateOptions(), true));
            }

            // _items is replaced before base.OnReset runs, so the base reset already sees the new
            // checklist.
            _items = checklistItems.ToArray();
            base.OnReset();
        }

        #endregion
    }
}
