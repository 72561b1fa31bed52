/*
 * Runs four cover-up checks on a connected instrument as a checklist activity. A Start method
 * resets the chosen check's checklist item to its NA option and sets a matching "started" state.
 * Proceed then runs the instrument method for that state, ticks Pass or Fail on the item, beeps,
 * and fills CoverUpTestResults with four voltage rows checked against tolerances read from the
 * instrument. Nonzero device errors are collected in ErrorList. ActCoverUpsTestState and
 * DeviceMessage raise property changes for the view, and the state also decides whether Proceed
 * runs a test or finishes. CreateRecord writes the software version read in OnActivateAsync, then
 * the checklist, remarks, errors and raw measurements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using jalraRio;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.CoverUps
{
    public class CoverUpsTestActivity : DrabeBexChecklistBaseActivity
    {
        private readonly ICore _core;
        /// <summary>
        /// Scratch reference to the last error built by AddToErrorList; every error built there is
        /// also added to ErrorList, which is what CreateRecord reads.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        /// <summary>
        /// Assigned only in OnReset and exposed through Checklist, which SetResult and DeleteResult
        /// search by identifier.
        /// </summary>
        private ChecklistItem[] _items;

        private readonly SubDeviceDetection _subDeviceDetection;
        private IRecordService _recordService;
        public readonly ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();
        /// <summary>
        /// Holds the rows of the most recent test only, because DoTestAsync clears it before each
        /// run, so the raw data in the record covers just the last check performed.
        /// </summary>
        public ObservableCollection<CoverUpTestResult> CoverUpTestResults = new ObservableCollection<CoverUpTestResult>();
        private DrabeBexInstrumentInfo _instrumentInfo;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        /// <summary>
        /// Drives both Proceed's branch and the view's converters; ReadyState means no test is
        /// pending.
        /// </summary>
        private CoverUpsTestState _actCoverUpsTestState = CoverUpsTestState.ReadyState;
        /// <summary>
        /// Filled from the sub-device detection when the activity has been activated.
        /// </summary>
        public uint FunctionBoardsCounter = 0;
        private string _deviceMessage;


        /// <summary>
        /// Each read builds fresh option objects, so callers never share option instances with the
        /// checklist items.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        public override string Name => DrabeBexText.CoverUpTestTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Three options: Pass, Fail and NA, with NA pre-checked so that an item that was never
        /// tested reports not applicable.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption()
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Pass
                },
                new ChecklistItemOption()
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Fail
                },
                new ChecklistItemOption()
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.NotApplicable,
                    IsChecked = true,
                },
            };
        }

        public string DeviceMessage
        {
            get { return _deviceMessage; }
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }


        public CoverUpsTestState ActCoverUpsTestState
        {
            get { return _actCoverUpsTestState; }
            set
            {
                _actCoverUpsTestState = value;
                RaisePropertyChanged(nameof(ActCoverUpsTestState));
            }
        }

        /// <summary>
        /// Only the four started states, set by the Start methods, run a test; any other state,
        /// including ReadyState and CoverUpTestFailedState, moves the activity to ReadyToFinish and
        /// finishes it.
        /// </summary>
        public async Task Proceed()
        {
            if (ActCoverUpsTestState == CoverUpsTestState.CoverUp1TestStartedState
                || ActCoverUpsTestState == CoverUpsTestState.CoverUp2TestStartedState
                || ActCoverUpsTestState == CoverUpsTestState.CoverUp3TestStartedState
                || ActCoverUpsTestState == CoverUpsTestState.CoverUp4TestStartedState)
            {
                await RunCoverUpTestAsync();
            }
            else
            {
                State = ChecklistActivityState.ReadyToFinish;
                await Finish();
            }
        }


        protected override void OnReset()
        {
            // The identifiers here must match the strings used by the Start methods and
            // RunCoverUpTestAsync, because SetResult and DeleteResult find items by comparing
            // Identifier. Each item gets its own options array, so ticking one item leaves the
            // others unchanged.
            _items = new[]
            {
                new ChecklistItem("A", "CoverUp1Test", "DrabeBex:CoverUp1TestResultReturnedFromInstrument", CreateOptions()),
                new ChecklistItem("B", "CoverUp2Test", "DrabeBex:CoverUp2TestResultReturnedFromInstrument", CreateOptions()),
                new ChecklistItem("C", "CoverUp3Test", "DrabeBex:CoverUp3TestResultReturnedFromInstrument", CreateOptions()),
                new ChecklistItem("D", "CoverUp4Test", "DrabeBex:CoverUp4TestResultReturnedFromInstrument", CreateOptions()),
            };
            // Called after _items is rebuilt, so the base reset sees the new checklist.
            base.OnReset();
        }

        public CoverUpsTestActivity(IRecordService recordService, ICore core,
                                    SubDeviceDetection subDeviceDetection, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.MechanicalTest, recordService)
        {
            _subDeviceDetection = subDeviceDetection;
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        protected override async Task OnCancelAsync()
        {
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Uses the activity's own CancellationTokenSource, not the token passed in.
            FunctionBoardsCounter = await _subDeviceDetection.GetOptionBoardCounter(CancellationTokenSource);
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Stops activation before any instrument call when the core is not connected.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            // CreateRecord dereferences this value for the software-version row, and this is the
            // only place it is assigned.
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }
        /// <summary>
        /// Sets the running state, clears old rows, runs the instrument method and records any
        /// error. It marks the item Pass when the error code is 0 and Fail otherwise, then beeps
        /// and reads tolerances to build four measurement rows. It ends in ReadyState on success,
        /// or in errorState with DeviceMessage filled.
        /// </summary>
        private async Task DoTestAsync(CoverUpsTestState state, string test, string errorText, DrabeBexMethods method, CoverUpsTestState errorState)
        {
            ActCoverUpsTestState = state;
            CoverUpTestResults.Clear();
            // The boxed executor result is cast directly, so the method must return
            // DrabeBexCoverUpResults or an InvalidCastException is thrown here.
            var result = (DrabeBexCoverUpResults)await ExecuteMethod(method);
            AddToErrorList(errorText, result.error);
            SetResult(result.error.errorCode == 0u ? ExecutorResult.Pass : ExecutorResult.Fail, test);

            // The beep's result is discarded.
            await ExecuteMethod(DrabeBexMethods.Beep);
            // Tolerances are read after the test, once per run.
            var tolerances = await _drabeBexCommunication.GetTolerances(CancellationTokenSource.Token);
            // Raw values are scaled by 0.001 and shown with one decimal: a value of 4870 gives
            // "4.9" followed by the volt unit. Both "off" rows use the coverUpOff min/max pair,
            // while the "on" rows use the Hm and Em pairs.
            CoverUpTestResults.Add(new CoverUpTestResult { ParameterDescription = DrabeBexText.LiftMagnetOff, ValueString = $"{result.voltageHMoff * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, ToleranceCriterionString = $"{tolerances.coverUpOff_min * 0.001:0.0}" + " ... " + $"{tolerances.coverUpOff_max * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, PastFailedStatus = result.voltageHMoff_success });
            CoverUpTestResults.Add(new CoverUpTestResult { ParameterDescription = DrabeBexText.LiftMagnetOn, ValueString = $"{result.voltageHMon * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, ToleranceCriterionString = $"{tolerances.coverUpHm_min * 0.001:0.0}" + " ... " + $"{tolerances.coverUpHm_max * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, PastFailedStatus = result.voltageHMon_success });
            CoverUpTestResults.Add(new CoverUpTestResult { ParameterDescription = DrabeBexText.ElectroMagnetOff, ValueString = $"{result.voltageEMoff * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, ToleranceCriterionString = $"{tolerances.coverUpOff_min * 0.001:0.0}" + " ... " + $"{tolerances.coverUpOff_max * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, PastFailedStatus = result.voltageEMoff_success });
            CoverUpTestResults.Add(new CoverUpTestResult { ParameterDescription = DrabeBexText.ElectroMagnetOn, ValueString = $"{result.voltageEMon * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, ToleranceCriterionString = $"{tolerances.coverUpEm_min * 0.001:0.0}" + " ... " + $"{tolerances.coverUpEm_max * 0.001:0.0}" + " " + DrabeBexText.VoltUnit, PastFailedStatus = result.voltageEMon_success });
            // Uses the same zero-code rule as the Pass/Fail decision above, so the checklist tick
            // and the final state always agree.
            if (result.error.errorCode == 0u)
            {
                ActCoverUpsTestState = CoverUpsTestState.ReadyState;
            }
            else
            {
                // Message and detail joined by one space; an empty detail leaves a trailing space.
                DeviceMessage = result.error.errorMessage + " " + result.error.errorDetail;
                ActCoverUpsTestState = errorState;
            }
        }

        /// <summary>
        /// Makes no instrument call. It only clears the item to NA and arms the state, and the test
        /// itself runs when Proceed is called. The Start methods for the other three cover-ups
        /// follow the same pattern.
        /// </summary>
        public async Task StartCoverUp1TestAsync()
        {
            DeleteResult("CoverUp1Test");
            ActCoverUpsTestState = CoverUpsTestState.CoverUp1TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartCoverUp2TestAsync()
        {
            DeleteResult("CoverUp2Test");
            ActCoverUpsTestState = CoverUpsTestState.CoverUp2TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartCoverUp3TestAsync()
        {
            DeleteResult("CoverUp3Test");
            ActCoverUpsTestState = CoverUpsTestState.CoverUp3TestStartedState;
            await Task.FromResult(0);
        }

        public async Task StartCoverUp4TestAsync()
        {
            DeleteResult("CoverUp4Test");
            ActCoverUpsTestState = CoverUpsTestState.CoverUp4TestStartedState;
            await Task.FromResult(0);
        }

        /// <summary>
        /// Maps the armed state to the checklist identifier, the localized description and the
        /// instrument method. Any other state leaves the empty strings and Idle, but Proceed only
        /// calls this in the four started states.
        /// </summary>
        private async Task RunCoverUpTestAsync()
        {
            var test = "";
            var testDescription = "";
            var method = DrabeBexMethods.Idle;

            switch (ActCoverUpsTestState)
            {
                case CoverUpsTestState.CoverUp1TestStartedState:
                    test = "CoverUp1Test";
                    // This description is passed as DoTestAsync's errorText, so it becomes the
                    // label of the error row in the record.
                    testDescription = DrabeBexText.CoverUp1Test;
                    method = DrabeBexMethods.RunCoverUp1Test;
                    break;
                case CoverUpsTestState.CoverUp2TestStartedState:
                    test = "CoverUp2Test";
                    testDescription = DrabeBexText.CoverUp2Test;
                    method = DrabeBexMethods.RunCoverUp2Test;
                    break;
                case CoverUpsTestState.CoverUp3TestStartedState:
                    test = "CoverUp3Test";
                    testDescription = DrabeBexText.CoverUp3Test;
                    method = DrabeBexMethods.RunCoverUp3Test;
                    break;
                case CoverUpsTestState.CoverUp4TestStartedState:
                    test = "CoverUp4Test";
                    testDescription = DrabeBexText.CoverUp4Test;
                    method = DrabeBexMethods.RunCoverUp4Test;
                    break;
            }

            // The test runs under CoverUpTestRunningState and falls back to CoverUpTestFailedState
            // on a device error.
            await DoTestAsync(CoverUpsTestState.CoverUpTestRunningState, test, testDescription, method, CoverUpsTestState.CoverUpTestFailedState);
        }


        /// <summary>
        /// Sets ResetMechanicsState, which makes IsGridVisibleConverter collapse the grid while the
        /// reset runs. The boxed result is cast to DrabeBexError and logged when nonzero, and the
        /// state then returns to ReadyState. Any exception in these steps is caught and discarded.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActCoverUpsTestState = CoverUpsTestState.ResetMechanicsState;
                string test = DrabeBexText.ResetMechanics;
                var result = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                AddToErrorList(test, result);
                ActCoverUpsTestState = CoverUpsTestState.ReadyState;
            }
            catch (Exception)
            {
                // ignored
            }
        }


        /// <summary>
        /// Runs on the thread pool with a new DrabeBexCommunication over _core for each call. The
        /// activity's token cancels it. Callers cast the boxed result to the type that the method
        /// returns.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            return await Task.Run(async () =>
            {
                // A new DrabeBexCommunication wraps _core for every call, and the same token
                // source cancels both the Task.Run and the executor.
                return await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, CancellationTokenSource).Execute();
            }, CancellationTokenSource.Token);
        }

        /// <summary>
        /// Within the item whose Identifier matches, checks only the option whose RelatedResult
        /// equals result and unchecks the rest; an unknown identifier changes nothing.
        /// </summary>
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
        /// Restores the untested look by checking only the option whose Name equals Text.NA, the
        /// same option that CreateOptions pre-checks.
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
        /// A zero code adds nothing. Otherwise the code and text fields are copied, and an empty
        /// message, source or detail is shown as "-".
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            if (error.errorCode == 0u)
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

        /// <summary>
        /// Order of the record: start, software version, checklist table, remarks, an error section
        /// only when ErrorList is not empty, then the raw data. The part is appended before the
        /// record is finished and the customer report entry is made.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var tableSummary = new FormattedResult();
            tableSummary.AppendTableRow(new TableRow() { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });
            tableSummary.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(tableSummary);
            AppendRemarks(tableSummary);

            if (ErrorList.Count > 0)
            {
                tableSummary.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                try
                {
                    foreach (var errorItem in ErrorList)
                    {
                        tableSummary.AppendTableRow(new TableRow()
                        {
                            Values = new[]
                               {
                                    errorItem.ItemText1,
                                    DrabeBexText.Code + ": " + errorItem.ItemText2,
                                    DrabeBexText.Message + ": " + errorItem.ItemText3,
                                    DrabeBexText.Source + ": " + errorItem.ItemText4,
                                    DrabeBexText.Detail + ": " + errorItem.ItemText5,
                               }
                        });
                    }
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // The raw-data title is appended even when CoverUpTestResults is empty.
                tableSummary.AppendTitle(new Title { Key = "DrabeBex:RawData" });
                foreach (var item in CoverUpTestResults)
                {
                    tableSummary.AppendTableRow(new TableRow()
                    {
                        Values = new[]
                        {
                            DrabeBexText.Parameter + ": " + item.ParameterDescription,
                            DrabeBexText.MeasuredValue + ": " + item.ValueString,
                            DrabeBexText.CriterionTolerance + ": " + item.ToleranceCriterionString,
                            DrabeBexText.Passed + ": " + item.PastFailedStatus,
                        }
                    });
                }
            }
            catch (Exception)
            {
            }

            // The table is appended only after all sections have been built, and FinishRecord
            // closes the record.
            _recordService.AppendPart(tableSummary);
            _recordService.FinishRecord();
            CreateCustomerReportEntry();
        }
    }
}
