/*
 * Runs a manual checklist activity in which the user starts and stops the fill, rinse and dry
 * pumps on a connected instrument, marks each pump Pass, Fail or N/A, and writes the outcome to a
 * record. Each start or stop method sets ActPumpsTestState first. RunPumpTestAsync then reads that
 * state to choose the device method and speed, and DoTestAsync runs the method through
 * ExecuteMethod and sets the state to ready or failed. Nonzero device errors collect in ErrorList,
 * which CreateRecord prints after the checklist table. Initialization reads the instrument info
 * that the report needs, and both Proceed and cancel reset the mechanics first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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


namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManPumpTest
{
    public class PumpsTestManualActivity : DrabeBexChecklistBaseActivity
    {
        #region Constant & Fields & Properties & Indexers

        private readonly ICore _core;
        /// <summary>
        /// Holds the most recent error built by AddToErrorList; each one is also added to
        /// ErrorList, which is what the report reads.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        /// <summary>
        /// Filled by OnReset, and Checklist returns null until then, so DeleteResult depends on
        /// OnReset having run.
        /// </summary>
        private ChecklistItem[] _items;

        private readonly IRecordService _recordService;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        /// <summary>
        /// Set in OnInitializeAsync; CreateRecord reads its softwareVersion, so a record made
        /// before initialization has no instrument info to read.
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;
        private string _deviceMessage;
        /// <summary>
        /// Backing values for the three speed properties; OnInitializeAsync sets each one to 100
        /// through its validating setter.
        /// </summary>
        private uint? fillPumpSpeed;
        private uint? rinsePumpSpeed;
        private uint? dryPumpSpeed;

        /// <summary>
        /// Gets the Result Options e.g. Pass, Fail, NA  
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            // CreateOptions builds a new array on every get, so options checked through this
            // property are not the objects held by the checklist items.
            get { return CreateOptions(); }
        }

        public override string Name
        {
            get { return DrabeBexText.PumpTestTitleManual; }
        }

        /// <summary>
        /// Gets the checklist items.
        /// </summary>
        /// <value>
        /// The checklist items.
        /// </value>
        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        /// <summary>
        /// Every call returns new option objects with N/A preselected; OnReset calls it once per
        /// item so that no two items share IsChecked state.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass},
                new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail},
                new ChecklistItemOption {Name = Text.NA, RelatedResult = ExecutorResult.NotDefined, IsChecked = true}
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

        public PumpsTestState ActPumpsTestState
        {
            get { return _actPumpsTestState; }
            private set
            {
                _actPumpsTestState = value;
                RaisePropertyChanged(nameof(ActPumpsTestState));
            }
        }

        public async Task Proceed()
        {
            // ResetMechanicsAsync swallows its own exceptions, so Finish still runs after a failed
            // reset.
            State = ChecklistActivityState.ReadyToFinish;
            await ResetMechanicsAsync();
            await Finish();
        }

        public uint? FillPumpSpeed
        {
            get { return fillPumpSpeed; }
            set
            {
                // Validation runs before the store, so a rejected value throws and leaves the
                // previous speed and bindings unchanged.
                TestPumpSpeed(value);
                fillPumpSpeed = value;
                RaisePropertyChanged(nameof(FillPumpSpeed));
            }
        }

        public uint? RinsePumpSpeed
        {
            get { return rinsePumpSpeed; }
            set
            {
                TestPumpSpeed(value);
                rinsePumpSpeed = value;
                RaisePropertyChanged(nameof(RinsePumpSpeed));
            }
        }

        public uint? DryPumpSpeed
        {
            get { return dryPumpSpeed; }

            set
            {
                TestPumpSpeed(value);
                dryPumpSpeed = value;
                RaisePropertyChanged(nameof(DryPumpSpeed));
            }
        }

        /// <summary>
        /// Accepts 0 to 100 inclusive; uint? cannot be negative, so only null and values above 100
        /// throw, e.g. 101 gives MaxValueIs100 and 100 passes.
        /// </summary>
        private void TestPumpSpeed(uint? value)
        {
            if (!value.HasValue)
            {
                throw new ArgumentException(DrabeBexText.CannotBeEmptyOrHaveADecimalPlace);
            }
            if (value > 100)
            {
                throw new ArgumentException(DrabeBexText.MaxValueIs100);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds all three items with new options, so every result goes back to N/A before the
        /// base reset. "FillPumpTest", "RinsePumpTest" and "DryPumpTest" are the identifiers
        /// RunPumpTestAsync passes to DeleteResult.
        /// </summary>
        protected override void OnReset()
        {
            var checklistItems = new List<ChecklistItem>();

            checklistItems.Add(new ChecklistItem("0", "FillPumpTest", "DrabeBex:FillPumpCheck", CreateOptions()));
            checklistItems.Add(new ChecklistItem("1", "RinsePumpTest", "DrabeBex:RinsePumpCheck", CreateOptions()));
            checklistItems.Add(new ChecklistItem("2", "DryPumpTest", "DrabeBex:DryPumpCheck", CreateOptions()));

            _items = checklistItems.ToArray();

            base.OnReset();
        }

        #region NewStuff
           /// <summary>
           /// Starts at ReadyState, one of the two states that IsGridEnabledConverter in the view
           /// maps to "true".
           /// </summary>
           private PumpsTestState _actPumpsTestState = PumpsTestState.ReadyState;
            public readonly ObservableCollection<IDrabeBexTestStepResult> ResultsList =
                new ObservableCollection<IDrabeBexTestStepResult>();
            /// <summary>
            /// Receives only nonzero device errors, through AddToErrorList; CreateRecord writes an
            /// error section only when this list is not empty.
            /// </summary>
            public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

            /// <summary>
            /// The activity starts in Started state, and the same record service goes to the base
            /// and is kept for CreateRecord.
            /// </summary>
            public PumpsTestManualActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
                : base(ChecklistActivityState.Started, recordService)
            {
                _core = core;
                _recordService = recordService;
                _drabeBexCommunication = drabeBexCommunication;
            }

            /// <summary>
            /// The mechanics reset comes before the base cancel, and the reset swallows its errors,
            /// so cancellation goes on even when the device call fails.
            /// </summary>
            protected override async Task OnCancelAsync()
            {
                await ResetMechanicsAsync();
                await base.OnCancelAsync();
            }

            /// <summary>
            /// Waits one cancellable second, then sets every speed to 100, reads the instrument
            /// info used by the report, and moves tower A to the drain position, all before the
            /// base initialization.
            /// </summary>
            protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
            {
                await Task.Delay(1000, cancellationToken);
                FillPumpSpeed = 100;
                RinsePumpSpeed = 100;
                DryPumpSpeed = 100;
                _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
                    await _drabeBexCommunication.MoveTowerToPosition(EDrabeBexTowerPositionLARS.towerPos_PXDrain, EDrabeBexTower.eDrabeBexTower_TowerA, cancellationToken);
                await base.OnInitializeAsync(cancellationToken);
            }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
            {
                await base.OnActivatedAsync(cancellationToken);
            }

            /// <summary>
            /// Activation throws ConnectionRequiredException unless the core is Connected, because
            /// every device call is built from _core.
            /// </summary>
            protected override async Task OnActivateAsync(CancellationToken cancellationToken)
            {
                if (_core.CoreState != CoreState.Connected)
                    throw new ConnectionRequiredException();
                await base.OnActivateAsync(cancellationToken);
            }

            /// <summary>
            /// Sets the running state, waits 300 ms on the activity's token, runs the method and
            /// logs any nonzero error. On errorCode 0 it returns to ReadyState; otherwise it shows
            /// the device message and detail and sets errorState. A cancelled delay throws to the
            /// caller before any state change beyond running.
            /// </summary>
            private async Task DoTestAsync(PumpsTestState state, string errorText, DrabeBexMethods method, PumpsTestState errorState, uint? speed = 0)
            {
                ActPumpsTestState = state;
                await Task.Delay(300,this.CancellationTokenSource.Token);
                    var error = (DrabeBexError)await ExecuteMethod(method, speed);
                    AddToErrorList(errorText, error);
                    if (error.errorCode == 0) { ActPumpsTestState = PumpsTestState.ReadyState; }
                    else
                    {
                        DeviceMessage = error.errorMessage + " " + error.errorDetail;
                        ActPumpsTestState = errorState;
                    }
            }

            public async Task StartFillPumpTestAsync()
            {
                // The state must be set before the call, because RunPumpTestAsync picks the device
                // method from it.
                ActPumpsTestState = PumpsTestState.FillPumpTestStartedState;
                await RunPumpTestAsync(FillPumpSpeed);
            }

            public async Task StartRinsePumpTestAsync()
            {
                ActPumpsTestState = PumpsTestState.RinsePumpTestStartedState;
                await RunPumpTestAsync(RinsePumpSpeed);
            }

            public async Task StartDryPumpTestAsync()
            {
                ActPumpsTestState = PumpsTestState.DryPumpTestStartedState;
                await RunPumpTestAsync(DryPumpSpeed);
            }

            public async Task StopFillPumpTestAsync()
            {
                ActPumpsTestState = PumpsTestState.FillPumpStopState;
                // The stop branches in RunPumpTestAsync keep this 0, while the start branches
                // replace the argument with the stored speed.
                await RunPumpTestAsync(speed: 0);
            }

            public async Task StopRinsePumpTestAsync()
            {
                ActPumpsTestState = PumpsTestState.RinsePumpStopState;
                await RunPumpTestAsync(speed: 0);
            }

            public async Task StopDryPumpTestAsync()
            {
                ActPumpsTestState = PumpsTestState.DryPumpStopState;
                await RunPumpTestAsync(speed: 0);
            }

            /// <summary>
            /// Maps the current state to a device method. Start states reset that item's result to
            /// N/A and take the stored speed, overriding the argument; stop states keep the
            /// argument; any other state sends Idle. Example: RinsePumpTestStartedState with
            /// RinsePumpSpeed 60 sends StartRinsePump at 60.
            /// </summary>
            private async Task RunPumpTestAsync(uint? speed = 0)
            {
                string str;
                DrabeBexMethods method = DrabeBexMethods.Idle;
                switch (ActPumpsTestState)
                {
                    case PumpsTestState.FillPumpTestStartedState:
                        str = "FillPumpTest";
                        DeleteResult(str);
                        method = DrabeBexMethods.StartFillPump;
                        speed = FillPumpSpeed;
                        break;
                    case PumpsTestState.RinsePumpTestStartedState:
                        str = "RinsePumpTest";
                        DeleteResult(str);
                        method = DrabeBexMethods.StartRinsePump;
                        speed = RinsePumpSpeed;
                        break;
                    case PumpsTestState.DryPumpTestStartedState:
                        str = "DryPumpTest";
                        DeleteResult(str);
                        method = DrabeBexMethods.StartDryPump;
                        speed = DryPumpSpeed;
                        break;

                    case PumpsTestState.FillPumpStopState:
                        method = DrabeBexMethods.StopFillPump;
                        break;
                    case PumpsTestState.RinsePumpStopState:
                        method = DrabeBexMethods.StopRinsePump;
                        break;
                    case PumpsTestState.DryPumpStopState:
                        method = DrabeBexMethods.StopDryPump;
                        break;
                }
                await DoTestAsync(PumpsTestState.PumpTestRunningState, DrabeBexText.MessageFromDevice, method, PumpsTestState.PumpTestFailedState, speed);
            }

            /// <summary>
            /// Any exception from the device call or the cast is caught and dropped, so callers
            /// such as Proceed and OnCancelAsync always carry on.
            /// </summary>
            public async Task ResetMechanicsAsync()
            {
                try
                {
                    ActPumpsTestState = PumpsTestState.ResetMechanicsState;
                    var str = DrabeBexText.ResetMechanics;
                    var error = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                    AddToErrorList(str, error);
                    ActPumpsTestState = PumpsTestState.ReadyState;
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Runs the executor on a thread-pool thread, so the caller does not block while the
            /// device works. Each call builds its own DrabeBexCommunication from _core. Callers
            /// cast the result to DrabeBexError, and any other result type throws
            /// InvalidCastException.
            /// </summary>
            private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod, uint? speed = 0)
            {
                // Task.Run and the executor both get the activity's cancellation source; if it is
                // already cancelled, Task.Run does not start the delegate and the returned task
                // ends cancelled.
                return await Task.Run(async () =>
                {
                    return
                        await
                            new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, this.CancellationTokenSource)
                            { UintValue = speed }
                            .Execute();
                }, this.CancellationTokenSource.Token);
            }

            /// <summary>
            /// For each item whose Identifier matches, checks only the option named Text.NA and
            /// unchecks the rest, so a new run clears an earlier Pass or Fail.
            /// </summary>
            private void DeleteResult(string testIdentifier)
            {
                foreach (var check in Checklist)
                {
                    if (check.Identifier != testIdentifier) continue;

                    foreach (var option in check.Options)
                    {
                        option.IsChecked = option.Name == Text.NA;
                    }
                }
            }

            /// <summary>
            /// Error code 0 means success and adds nothing to the list.
            /// </summary>
            private void AddToErrorList(string test, DrabeBexError error)
            {
                if (error.errorCode == 0) return;

                ErrorData = new DrabeBexTestError();

                ErrorData.ItemText1 = test;
                ErrorData.ItemText2 = error.errorCode.ToString();
                ErrorData.ItemText2 = error.errorCode.ToString();
                // An empty message, source or detail becomes "-" so that every report column still
                // gets a value.
                ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
                ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
                ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
                ErrorList.Add(ErrorData);
            }
        #endregion

            #region Report-Record

            /// <summary>
            /// Builds one record part: a software version row, then the results title with the
            /// checklist table and remarks, then the device errors when there are any.
            /// </summary>
            protected override void CreateRecord()
            {
                _recordService.StartRecord(GetType().FullName);

                var returnValue = new FormattedResult();
                returnValue.AppendTableRow(new TableRow
                {
                    Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion }
                });

                returnValue.AppendTitle(new Title { Key = "Base:Results"});
                AppendChecklistTable(returnValue);
                AppendRemarks(returnValue);

                if (ErrorList.Count > 0)
                {
                    returnValue.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });

                    // Any exception while writing error rows is swallowed, so the part is still
                    // appended and the record is finished.
                    try
                    {
                        foreach (IDrabeBexTestError eList in ErrorList)
                        {
                            returnValue.AppendTableRow(new TableRow

                            {
                                Values = new[] { eList.ItemText1,
                                            DrabeBexText.Code+ ": "+eList.ItemText2, 
                                            DrabeBexText.Message + ": "+eList.ItemText3,
                                            DrabeBexText.Source + ": "+eList.ItemText4,
                                            DrabeBexText.Detail + ": "+eList.ItemText5
                                        }
                            });
                        }
                    }

                catch (Exception)
                {
                }
                }

                _recordService.AppendPart(returnValue);
                _recordService.FinishRecord();

                // The customer report entry is created only after the record is finished.
                CreateCustomerReportEntry();
            }
           
            #endregion
    }
}
