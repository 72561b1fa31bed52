/*
 * Runs the pump self-tests of an instrument as a checklist activity: it builds one checklist item
 * per pump the connected hardware supports, runs a chosen pump's test on the device, marks the
 * matching item pass or fail, and writes all of it into a record. A StartPumpN method arms a test
 * by clearing that item and setting ActPumpsTestState; Proceed then runs the armed test, or
 * finishes the activity when nothing is armed. Each run goes through ExecuteMethod to the device,
 * collects errors into ErrorList and measured voltages into PumpTestResults, and CreateRecord
 * later turns both, plus the checklist, into the report.
 */
using jalraRio;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps
{
    public class PumpsTestActivity : DrabeBexChecklistBaseActivity
    {
        #region Properties

        /// <summary>
        /// Current step of the pump test. Proceed reads it to choose between running a test and
        /// finishing, and the Start, Do and reset methods move it between armed, running, failed,
        /// resetting and ready.
        /// </summary>
        private PumpsTestState _actPumpsTestState = PumpsTestState.ReadyState;
        public PumpsTestState ActPumpsTestState
        {
            get => _actPumpsTestState;
            private set
            {
                _actPumpsTestState = value;
                RaisePropertyChanged(nameof(ActPumpsTestState));
            }
        }

        private readonly ICore _core;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// Device errors from every test and reset run in this instance. This class only appends to
        /// it, and CreateRecord prints a section for it when it is not empty.
        /// </summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();
        /// <summary>
        /// Voltage rows of the most recent test run only, because DoTestAsync clears it before each
        /// run; CreateRecord prints it as raw data.
        /// </summary>
        public ObservableCollection<PumpTestResult> PumpTestResults = new ObservableCollection<PumpTestResult>();
        private IDrabeBexTestError ErrorData;
        private IRecordService _recordService;
        private DrabeBexInstrumentInfo _instrumentInfo;

        /// <summary>
        /// Filled by OnReset from the function board flags; until then Checklist returns null.
        /// </summary>
        private ChecklistItem[] _items;
        /// <inheritdoc />
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            // Options are rebuilt on every read, so each caller gets new objects with only N/A
            // checked.
            get { return CreateOptions(); }
        }
        /// <inheritdoc />
        public override string Name { get { return DrabeBexText.PumpTestTitle; } }
        /// <inheritdoc />
        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return this._items; }
        }

        /// <summary>
        /// Creates the options out of the pool available options.
        /// </summary>
        /// <returns></returns>
        private static IChecklistItemOption[] CreateOptions()
        {
            // Each call builds new option objects, so every checklist item owns its own set and
            // SetResult or DeleteResult can check one item's options without touching another's.
            // N/A starts checked, so a pump not yet tested reports as not applicable.
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption()
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Succeeded
                },
                new ChecklistItemOption()
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption()
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.NotApplicable,
                    IsChecked = true
                }
            };
        }

        private readonly IDrabeBexCommunication _drabeBexCommunication;

        private string _deviceMessage;
        public string DeviceMessage
        {
            get => _deviceMessage;
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        private bool _hasFunctionBoard1;
        public bool HasFunctionBoard1
        {
            get => _hasFunctionBoard1;
            private set
            {
                _hasFunctionBoard1 = value;
                RaisePropertyChanged(nameof(HasFunctionBoard1));
            }
        }
        private bool _hasFunctionBoard2;
        public bool HasFunctionBoard2
        {
            get => _hasFunctionBoard2;
            private set
            {
                _hasFunctionBoard2 = value;
                RaisePropertyChanged(nameof(HasFunctionBoard2));
            }
        }

        private uint _functionOptionCounter;
        public uint FunctionOptionCounter
        {
            get => _functionOptionCounter;
            private set
            {
                _functionOptionCounter = value;
                RaisePropertyChanged(nameof(FunctionOptionCounter));
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// The record service goes to the base constructor and is also kept in _recordService,
        /// which CreateRecord calls directly.
        /// </summary>
        public PumpsTestActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication) : base(Activity.Checklist.ChecklistActivityState.Ready, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        #endregion
        #region Methods

        public async Task Proceed()
        {
            // The "Started" states run the armed pump's test; every other state, including
            // ready, running, failed and resetting, ends the activity.
            switch (this.ActPumpsTestState)
            {
                case PumpsTestState.Pump1TestStartedState:
                case PumpsTestState.Pump2TestStartedState:
                case PumpsTestState.Pump3TestStartedState:
                case PumpsTestState.Pump4TestStartedState:
                case PumpsTestState.Pump5TestStartedState:
                case PumpsTestState.Pump6TestStartedState:
                    await this.RunPumpTestAsync();
                    break;
                default:
                    this.State = ChecklistActivityState.Finishing;
                    await this.Finish();
                    break;
            }
        }

        /// <inheritdoc />
        protected override async Task OnCancelAsync()
        {
            // The mechanics reset runs before the base cancel, and since it swallows its own
            // exceptions the base cancel still runs.
            await this.ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        /// <inheritdoc />
        protected override void OnReset()
        {
            // Pumps 1 and 2 are always listed; each function board adds two more, numbered after
            // those already present. With only board 2 the list is Pump1 to Pump4, with both
            // boards Pump1 to Pump6, and with neither just Pump1 and Pump2.
            var items = new List<ChecklistItem>()
            {
                new ChecklistItem("", "Pump1Test", "DrabeBex:Pump1TestResultReturnedFromInstrument", CreateOptions()),
                new ChecklistItem("", "Pump2Test", "DrabeBex:Pump2TestResultReturnedFromInstrument", CreateOptions())
            };
            // The flags come from OnInitializeAsync, so the checklist matches the hardware only if
            // initialization has run before this reset; otherwise both are false and only two
            // items exist.
            if (HasFunctionBoard1)
            {
                items.Add(new ChecklistItem("", "Pump3Test", "DrabeBex:Pump3TestResultReturnedFromInstrument", CreateOptions()));
                items.Add(new ChecklistItem("", "Pump4Test", "DrabeBex:Pump4TestResultReturnedFromInstrument", CreateOptions()));
            }
            if (HasFunctionBoard2)
            {
                // Board 2's pumps take numbers 5 and 6 only when board 1 already holds 3 and 4.
                if (HasFunctionBoard1)
                {
                    items.Add(new ChecklistItem("", "Pump5Test", "DrabeBex:Pump5TestResultReturnedFromInstrument", CreateOptions()));
                    items.Add(new ChecklistItem("", "Pump6Test", "DrabeBex:Pump6TestResultReturnedFromInstrument", CreateOptions()));
                }
                else
                {
                    items.Add(new ChecklistItem("", "Pump3Test", "DrabeBex:Pump3TestResultReturnedFromInstrument", CreateOptions()));
                    items.Add(new ChecklistItem("", "Pump4Test", "DrabeBex:Pump4TestResultReturnedFromInstrument", CreateOptions()));
                }
            }
            this._items = items.ToArray();
            // The items are assigned before base.OnReset runs, so anything the base reset does
            // with Checklist sees the new list.
            base.OnReset();
        }


        /// <inheritdoc />
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // These board queries use the activity's own CancellationTokenSource token, while the
            // instrument info query uses the token passed in.
            HasFunctionBoard1 = await _drabeBexCommunication.HasFunctionBoard1Async(CancellationTokenSource.Token);
            HasFunctionBoard2 = await _drabeBexCommunication.HasFunctionBoard2Async(CancellationTokenSource.Token);
            FunctionOptionCounter = await _drabeBexCommunication.GetFunctionBoardCounterAsync(CancellationTokenSource.Token);
            // CreateRecord reads the software version from this, so a record needs initialization
            // to have run first.
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }
        /// <inheritdoc />
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <inheritdoc />
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation is refused with ConnectionRequiredException unless the core reports Idle,
            // so no test can start while the core is in any other state.
            if (this._core.CoreState != CoreState.Idle)
                throw new ConnectionRequiredException();

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Runs one device test and turns its answer into checklist, error and raw data entries.
        /// The steps keep this order: the state shows running during the device call, a beep
        /// follows the test, the pass or fail mark comes from the error code, and only then are
        /// tolerances fetched to build the eight voltage rows. On a nonzero error code the state
        /// ends at errorState with the device's message and detail in DeviceMessage; otherwise it
        /// returns to ready.
        /// </summary>
        private async Task DoTestAsync(PumpsTestState state, string test, string errorText, DrabeBexMethods method, PumpsTestState errorState)
        {
            ActPumpsTestState = state;

            PumpTestResults.Clear();

            // ExecuteMethod returns object, so this cast relies on the pump test methods answering
            // with DrabeBexPumpResults.
            var result = (DrabeBexPumpResults)(await ExecuteMethod(method));

            await ExecuteMethod(DrabeBexMethods.Beep);

            AddToErrorList(errorText, result.error);
            // A zero error code is the only success. Any other code marks the item failed; for
            // example, code 5 checks Fail and unchecks Pass and N/A.
            SetResult(result.error.errorCode == 0 ? ExecutorResult.Succeeded : ExecutorResult.Failed, test);


            // Tolerances are read from the device again on each run rather than kept between runs.
            DrabeBexTolerances tol = await _drabeBexCommunication.GetTolerances(CancellationTokenSource.Token);

            // One variable is reused for all eight rows, each property being overwritten before
            // the next Add. The rows cover pump A at 0, 50 and 100, pump B at 0 and 100, and the
            // reversible channel at 0, 50 and 100.
            PumpTestResult pumpTestResult = default(PumpTestResult);
            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.PumpA, DrabeBexText.Zero);
            // Raw values are scaled by 0.001 and printed with one decimal, so a raw 12345 becomes
            // "12.3" followed by the volt unit text. The tolerance range is formatted the same
            // way, as "min ... max".
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageA0 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpa0_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpa0_max * 0.001) + " " + DrabeBexText.VoltUnit;
            // PastFailedStatus holds the device's success flag for this channel, which
            // CreateRecord prints after the Passed label.
            pumpTestResult.PastFailedStatus = result.voltageA0_success;
            PumpTestResults.Add(pumpTestResult);

            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.PumpA, DrabeBexText.Fifty);
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageA50 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpa50_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpa50_max * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.PastFailedStatus = result.voltageA50_success;
            PumpTestResults.Add(pumpTestResult);

            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.PumpA, DrabeBexText.Hundred);
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageA100 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpa100_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpa100_max * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.PastFailedStatus = result.voltageA100_success;
            PumpTestResults.Add(pumpTestResult);

            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.PumpB, DrabeBexText.Zero);
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageB0 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpb0_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpb0_max * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.PastFailedStatus = result.voltageB0_success;
            PumpTestResults.Add(pumpTestResult);

            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.PumpB, DrabeBexText.Hundred);
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageB100 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpb100_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpb100_max * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.PastFailedStatus = result.voltageB100_success;
            PumpTestResults.Add(pumpTestResult);


            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.Reversible, DrabeBexText.Zero);
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageSPR0 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpspr0_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpspr0_max * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.PastFailedStatus = result.voltageSPR0_success;
            PumpTestResults.Add(pumpTestResult);

            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.Reversible, DrabeBexText.Fifty);
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageSPR50 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpspr50_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpspr50_max * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.PastFailedStatus = result.voltageSPR50_success;
            PumpTestResults.Add(pumpTestResult);

            pumpTestResult.ParameterDescription = string.Format(DrabeBexText.VoltageAtChannel, DrabeBexText.Reversible, DrabeBexText.Hundred);
            pumpTestResult.ValueString = String.Format("{0:0.0}", result.voltageSPR100 * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.ToleranceCriterionString = String.Format("{0:0.0}", tol.pumpspr100_min * 0.001) + " ... " + String.Format("{0:0.0}", tol.pumpspr100_max * 0.001) + " " + DrabeBexText.VoltUnit;
            pumpTestResult.PastFailedStatus = result.voltageSPR100_success;
            PumpTestResults.Add(pumpTestResult);


            if (result.error.errorCode == 0)
            {                
                ActPumpsTestState = PumpsTestState.ReadyState;
            }
            else
            {
                // Message and detail are joined with a space for display; the full error,
                // including code and source, is already in ErrorList.
                DeviceMessage = result.error.errorMessage + " " + result.error.errorDetail;
                ActPumpsTestState = errorState;
            }
        }

        /// <summary>
        /// Only arms the test: the item goes back to N/A and the state marks pump 1 as started, and
        /// the device is not contacted until Proceed is called. The other five Start methods do the
        /// same for their own pump.
        /// </summary>
        public async Task StartPump1TestAsync()
        {
            this.DeleteResult("Pump1Test");
            ActPumpsTestState = PumpsTestState.Pump1TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartPump2TestAsync()
        {
            this.DeleteResult("Pump2Test");
            ActPumpsTestState = PumpsTestState.Pump2TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartPump3TestAsync()
        {
            this.DeleteResult("Pump3Test");
            ActPumpsTestState = PumpsTestState.Pump3TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartPump4TestAsync()
        {
            this.DeleteResult("Pump4Test");
            ActPumpsTestState = PumpsTestState.Pump4TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartPump5TestAsync()
        {
            this.DeleteResult("Pump5Test");
            ActPumpsTestState = PumpsTestState.Pump5TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartPump6TestAsync()
        {
            this.DeleteResult("Pump6Test");
            ActPumpsTestState = PumpsTestState.Pump6TestStartedState;
            await Task.FromResult(0);
        }

        private async Task RunPumpTestAsync()
        {
            // These defaults would apply if no pump were armed, but Proceed calls this method only
            // in a started state, so the switch always picks one pump.
            string pumpTest = "";
            string pumpTestText = "";
            DrabeBexMethods drabeBexMethods = DrabeBexMethods.Idle;

            switch (ActPumpsTestState)
            {
                case PumpsTestState.Pump1TestStartedState:
                    pumpTest = "Pump1Test";
                    pumpTestText = DrabeBexText.Pump1Test;
                    drabeBexMethods = DrabeBexMethods.RunPump1Test;
                    break;
                case PumpsTestState.Pump2TestStartedState:
                    pumpTest = "Pump2Test";
                    pumpTestText = DrabeBexText.Pump2Test;
                    drabeBexMethods = DrabeBexMethods.RunPump2Test;
                    break;
                case PumpsTestState.Pump3TestStartedState:
                    pumpTest = "Pump3Test";
                    pumpTestText = DrabeBexText.Pump3Test;
                    drabeBexMethods = DrabeBexMethods.RunPump3Test;
                    break;
                case PumpsTestState.Pump4TestStartedState:
                    pumpTest = "Pump4Test";
                    pumpTestText = DrabeBexText.Pump4Test;
                    drabeBexMethods = DrabeBexMethods.RunPump4Test;
                    break;
                case PumpsTestState.Pump5TestStartedState:
                    pumpTest = "Pump5Test";
                    pumpTestText = DrabeBexText.Pump5Test;
                    drabeBexMethods = DrabeBexMethods.RunPump5Test;
                    break;
                case PumpsTestState.Pump6TestStartedState:
                    pumpTest = "Pump6Test";
                    pumpTestText = DrabeBexText.Pump6Test;
                    drabeBexMethods = DrabeBexMethods.RunPump6Test;
                    break;
                default:
                    break;
            }
            // Every pump test shares the same running and failed states, so after a failure the
            // state does not say which pump failed; the checklist item and ErrorList do.
            await DoTestAsync(PumpsTestState.PumpTestRunningState, pumpTest, pumpTestText, drabeBexMethods, PumpsTestState.PumpTestFailedState);
        }

        /// <summary>
        /// Runs the device's ResetMechanics method and records any error it reports. Every
        /// exception is caught and dropped so that callers such as OnCancelAsync continue; if the
        /// device call throws, the state stays at ResetMechanicsState instead of returning to
        /// ready.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActPumpsTestState = PumpsTestState.ResetMechanicsState;
                var itemText = DrabeBexText.ResetMechanics;
                var resultError = (DrabeBexError)(await ExecuteMethod(DrabeBexMethods.ResetMechanics));
                AddToErrorList(itemText, resultError);
                ActPumpsTestState = PumpsTestState.ReadyState;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each call builds a new SynchronousExecutor over a new DrabeBexCommunication for the
        /// shared core and runs it on the thread pool, cancelled through the activity's
        /// CancellationTokenSource. The caller casts the returned object to the type the chosen
        /// method answers with.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            return await Task.Run(async () => await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, this.CancellationTokenSource).Execute(0), this.CancellationTokenSource.Token);
        }

        /// <summary>
        /// On the item whose Identifier matches, checks exactly the options whose RelatedResult
        /// equals result and unchecks the rest; an unknown identifier changes nothing.
        /// </summary>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            foreach (var items in this.Checklist)
            {
                if (items.Identifier == testIdentifier)
                {
                    foreach (var itemOption in items.Options)
                    {
                        itemOption.IsChecked = itemOption.RelatedResult == result;
                    }
                }
            }

        }

        /// <summary>
        /// Restores the item to its initial look, with only the option named N/A checked. Matching
        /// goes by the option's name, not by its related result.
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (var items in this.Checklist)
            {
                if (items.Identifier == testIdentifier)
                {
                    foreach (var itemOption in items.Options)
                    {
                        itemOption.IsChecked = itemOption.Name == Text.NA;
                    }
                }
            }

        }
        /// <summary>
        /// Turns a device error into one row for the report; a zero code means no error and adds
        /// nothing.
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            if (error.errorCode == 0)
            {
                return;
            }
            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            // Empty message, source or detail strings become "-" so each report column shows a
            // value.
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
            ErrorList.Add(ErrorData);
        }
        #endregion
        /// <inheritdoc />
        protected override void CreateRecord()
        {
            // The record is keyed by this class's full type name, and StartRecord, AppendPart and
            // FinishRecord are called in that order, with all content built in between.
            _recordService.StartRecord(this.GetType().FullName);

            // General Section
            FormattedResult formattedResult = new FormattedResult();

            // Software version
            formattedResult
                .AppendTableRow(new TableRow()
                {
                    Values = new string[]
                    {
                        DrabeBexText.SwVersion,
                        _instrumentInfo.softwareVersion
                    }
                });
            formattedResult.AppendTitle(new Title()
            {
                Key = "Base:Results"
            });

            // The checklist table reflects the options set by SetResult and DeleteResult, so each
            // pump shows pass, fail or N/A.
            this.AppendChecklistTable(formattedResult);
            this.AppendRemarks(formattedResult);

            // The device error section appears only when at least one test or reset reported a
            // nonzero error code.
            if (ErrorList.Count > 0)
            {
                formattedResult.AppendTitle(new Title()
                {
                    Key = "DrabeBex:DeviceErrorStatus"
                });

                try
                {
                    foreach (var err in ErrorList)
                    {
                        formattedResult.AppendTableRow(new TableRow()
                        {
                            Values = new string[]
                            {
                            err.ItemText1, DrabeBexText.Code + ": " + err.ItemText2, DrabeBexText.Message + ": " + err.ItemText3, DrabeBexText.Source + ": " + err.ItemText4, DrabeBexText.Detail + ": " + err.ItemText5
                            }
                        });
                    }
                }
                catch (Exception)
                {
                }
            }
            // The raw data title is written even when no test has run, in which case the section
            // has no rows; when tests have run, it holds only the last run's rows.
            try
            {
                formattedResult.AppendTitle(new Title()
                {
                    Key = "DrabeBex:RawData"
                });
                foreach (var elem in PumpTestResults)
                {
                    formattedResult.AppendTableRow(new TableRow()
                    {
                        Values = new string[]
                        {
                            DrabeBexText.Parameter + ": " + elem.ParameterDescription, DrabeBexText.MeasuredValue + ": " + elem.ValueString, DrabeBexText.CriterionTolerance + ": " + elem.ToleranceCriterionString, DrabeBexText.Passed + ": " + elem.PastFailedStatus
                        }
                    });
                }
            }
            catch (Exception)
            {
            }

            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);
            // The customer report entry is created only after the record has been finished.
            this.CreateCustomerReportEntry();
        }
    }
}
