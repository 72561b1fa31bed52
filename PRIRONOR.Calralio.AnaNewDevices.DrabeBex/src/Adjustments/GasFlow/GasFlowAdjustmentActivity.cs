/*
 * Runs a two-point gas flow adjustment on the instrument as a checklist activity, driven by the
 * stage held in ActGasFlowAdjustmentState. Each call to Proceed advances one stage: start, set the
 * first target flow, start part two, set the second target flow, then save. Each adjustment step
 * passes through DoFunctionAsync and ExecuteMethod, which run a SynchronousExecutor off the
 * calling thread and map the returned error code onto the next stage. While the activity is
 * active, a background loop polls the device's last error and live flow rate during the two
 * stabilisation stages and can force the failed stage. Device errors collect in ErrorList, which
 * CreateRecord writes into the record when Finish runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.GasFlow
{
    public class GasFlowAdjustmentActivity : ChecklistActivity
    {
        private readonly ICore _core;
        /// <summary>
        /// Current stage of the adjustment. TargetFlowRate validation, ExecuteMethod,
        /// DoFunctionAsync and the background loop all read it, and both the caller and the
        /// background task write it.
        /// </summary>
        private GasFlowAdjustmentState _actGasFlowAdjustmentState;
        /// <summary>
        /// Holds only the most recently added error entry; ErrorList keeps all of them.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Set in OnInitializeAsync; CreateRecord reads its software version from here.
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;
        /// <summary>
        /// Rebuilt on every OnReset, so the checklist starts fresh after each reset.
        /// </summary>
        private ChecklistItem[] _items;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private string _deviceMessage;
        private float actGasFlowRate;
        /// <summary>
        /// Null until the user enters a value, and cleared again after the first set step, so the
        /// second point needs its own entry.
        /// </summary>
        private float? targetFlowRate;
        public readonly ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// Filled by AddToErrorList from the adjustment steps, the mechanics reset and the
        /// background loop; CreateRecord turns each entry into a table row.
        /// </summary>
        public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        /// <summary>
        /// CreateOptions builds a new array on each access, so a change to IsChecked on one set of
        /// options does not carry over to the next read.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        public override string Name => DrabeBexText.GasFlowAdjustmentTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Three options in all, with N/A preselected so an untouched item counts as having no
        /// result.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption() {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass},
                new ChecklistItemOption() {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail},
                new ChecklistItemOption() {Name = Text.NA, RelatedResult = ExecutorResult.NoResult, IsChecked = true}
            };
        }

        /// <summary>
        /// Set to the device's error message and detail, joined by a space, whenever a step or the
        /// background loop sees a nonzero error code.
        /// </summary>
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
        /// The background loop writes this about every 550 ms during stabilisation, so the change
        /// notification is raised from a pool thread.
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
        /// Accepts only a non-null value with at most one decimal place; the allowed range depends
        /// on the current stage, and in any other stage only the first two checks apply.
        /// </summary>
        public float? TargetFlowRate
        {
            get { return targetFlowRate; }
            set
            {
                // The field is stored and the change is raised only after the checks below, so a
                // rejected value is not held in targetFlowRate when the exception is thrown.
                if (value == null) throw new ArgumentException(DrabeBexText.InputMustBeANumber);
                // Element 3 of decimal.GetBits holds the scale in bits 16 to 23, which is byte 2
                // after BitConverter on a little-endian machine. A value that converts to 45.5 has
                // scale 1 and passes; one that converts to 45.55 has scale 2 and is rejected.
                if (BitConverter.GetBytes(decimal.GetBits((decimal)value.Value)[3])[2] > 1) throw new ArgumentException(string.Format(Text.MaxDecimalPlacesAllowed, 1));
                // First point: for example 25 is rejected here in the first stabilisation stage,
                // while 50 passes.
                if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState && (value < 30 || value > 70))
                {
                    throw new ArgumentException(string.Format(DrabeBexText.GasFlowMustBeBetween, 30, 70));
                }

                // Second point: 50 passes the first-stage rule but is rejected here, because this
                // stage needs 180 to 220.
                if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState && (value < 180 || value > 220))
                {
                    throw new ArgumentException(string.Format(DrabeBexText.GasFlowMustBeBetween, 180, 220));
                }

                targetFlowRate = value;
                RaisePropertyChanged("TargetFlowRate");
            }
        }

        public GasFlowAdjustmentState ActGasFlowAdjustmentState
        {
            get { return _actGasFlowAdjustmentState; }
            set
            {
                _actGasFlowAdjustmentState = value;
                RaisePropertyChanged("ActGasFlowAdjustmentState");
            }
        }

        /// <summary>
        /// One step per call. Each branch checks the stage again after its awaited step, so the
        /// next device call runs only when the previous step ended in its success stage.
        /// </summary>
        public async Task Proceed()
        {
            if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyState)
            {
                // On success StartGasFlowAdjustmentAsync leaves the stage at
                // GasFlowAdjustmentStabilisationState, which makes the background loop start
                // polling.
                await StartGasFlowAdjustmentAsync();
            }
            else if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState)
            {
                // On success the first set step returns to GasFlowAdjustmentStabilisationState; on
                // a device error the stage becomes GasFlowAdjustmentSetFlowFailedState and part
                // two is skipped.
                await PerformGasFlowAdjustmentValue1();
                // The backing field is cleared directly, not through the setter, which would throw
                // on null.
                targetFlowRate = null;
                RaisePropertyChanged("TargetFlowRate");
                if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState)
                {
                    await StartGasFlowAdjustmentPartTwoAsync();
                }
            }
            else if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState)
            {
                await PerformGasFlowAdjustmentValue2();
                // The save runs only if the second set step reached GasFlowAdjustmentSaveState,
                // its success stage.
                if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSaveState)
                {
                    await SaveGasFlowAdjustmentAsync();
                }
            }
            else
            {
                // Any other stage, such as a failed, saved or cancelled one, ends the activity on
                // the next Proceed.
                ActGasFlowAdjustmentState = GasFlowAdjustmentState.FinishedState;
                State = ChecklistActivityState.Completed;
                await Finish();
            }
        }

        public GasFlowAdjustmentActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
        : base(ChecklistActivityState.Ready, recordService)
        {
            _core = core;
            _recordService = recordService;
            _drabeBexCommunication = drabeBexCommunication;
        }

        /// <summary>
        /// ReadyToFinishState is set first so that any later DoFunctionAsync call returns at once
        /// and ExecuteMethod returns null.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            ActGasFlowAdjustmentState = GasFlowAdjustmentState.ReadyToFinishState;
            // ResetMechanicsAsync replaces ReadyToFinishState with ResetMechanicsState, so its own
            // device call does run; on success the stage ends at ReadyState.
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Started without awaiting. The loop runs until the token is cancelled, the activity
            // reaches Completed, or it sees a device error.
            BackgroundWorker(500, cancellationToken);
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Instrument info is fetched before base initialization, so it is ready when
            // CreateRecord needs the software version.
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation needs an active core connection; otherwise it stops with
            // ConnectionRequiredException before the base activation runs.
            if (_core.CoreState != CoreState.Active)
                throw new ConnectionRequiredException();

            await base.OnActivateAsync(cancellationToken);
        }

        protected override void OnReset()
        {
            var checklist = new List<ChecklistItem>();
            checklist.Add(new ChecklistItem("", "", DrabeBexText.CheckIfTheMovement, CreateOptions(), true));
            _items = checklist.ToArray();
            base.OnReset();
        }

        /// <summary>
        /// Sets the working stage, runs the device method, then moves to endState on error code 0
        /// or to errorState otherwise, and sets Result to Pass or Fail to match. An exception from
        /// the call goes straight to GasFlowAdjustmentFailedState and leaves Result and ErrorList
        /// unchanged.
        /// </summary>
        private async Task DoFunctionAsync(GasFlowAdjustmentState state, string errorText, DrabeBexMethods method, GasFlowAdjustmentState errorState, GasFlowAdjustmentState endState)
        {
            if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyToFinishState)
            {
                return;
            }

            // This must come before ExecuteMethod, which picks the flow parameters from the
            // current stage.
            ActGasFlowAdjustmentState = state;
            DrabeBexError actErrorState;

            // Only these four adjustment methods are run here; any other value ends in the failed
            // stage.
            switch (method)
            {
                case DrabeBexMethods.StartGasFlowAdjustment:
                case DrabeBexMethods.StartGasFlowAdjustmentPartTwo:
                case DrabeBexMethods.PerformGasFlowAdjustment:
                case DrabeBexMethods.SaveGasFlowAdjustment:
                    try
                    {
                        // ExecuteMethod returns null in ReadyToFinishState, and that null cannot
                        // be unboxed to DrabeBexError. The cast then throws, and the catch below
                        // ends the step in the failed state.
                        actErrorState = (DrabeBexError)await ExecuteMethod(method);
                    }
                    catch (Exception)
                    {
                        ActGasFlowAdjustmentState = GasFlowAdjustmentState.GasFlowAdjustmentFailedState;
                        return;
                    }
                    break;
                default:
                    ActGasFlowAdjustmentState = GasFlowAdjustmentState.GasFlowAdjustmentFailedState;
                    return;
            }

            // Codes of 0 are skipped inside AddToErrorList, so only failures are listed.
            AddToErrorList(errorText, actErrorState);
            Result = actErrorState.errorCode == 0 ? ExecutorResult.Pass : ExecutorResult.Fail;
            if (actErrorState.errorCode == 0)
            {
                // A cancel can set ReadyToFinishState while the call is awaited; this check keeps
                // endState from overwriting it.
                if (ActGasFlowAdjustmentState != GasFlowAdjustmentState.ReadyToFinishState)
                {
                    ActGasFlowAdjustmentState = endState;
                }
            }
            else
            {
                DeviceMessage = actErrorState.errorMessage + " " + actErrorState.errorDetail;
                ActGasFlowAdjustmentState = errorState;
            }
        }

        private async Task StartGasFlowAdjustmentAsync()
        {
            await DoFunctionAsync(GasFlowAdjustmentState.GasFlowAdjustmentStartedState, "", DrabeBexMethods.StartGasFlowAdjustment, GasFlowAdjustmentState.GasFlowAdjustmentFailedState, GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState);
        }

        private async Task StartGasFlowAdjustmentPartTwoAsync()
        {
            await DoFunctionAsync(GasFlowAdjustmentState.GasFlowAdjustmentStartedState, "", DrabeBexMethods.StartGasFlowAdjustmentPartTwo, GasFlowAdjustmentState.GasFlowAdjustmentFailedState, GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState);
        }

        private async Task SaveGasFlowAdjustmentAsync()
        {
            await DoFunctionAsync(GasFlowAdjustmentState.GasFlowAdjustmentSaveState, "", DrabeBexMethods.SaveGasFlowAdjustment, GasFlowAdjustmentState.GasFlowAdjustmentSaveFailedState, GasFlowAdjustmentState.GasFlowAdjustmentSavedState);
        }

        private async Task PerformGasFlowAdjustmentValue1()
        {
            // The end stage is the same stabilisation stage the step started from, which is what
            // Proceed tests before starting part two.
            await DoFunctionAsync(GasFlowAdjustmentState.GasFlowAdjustmentSetFlowOneState, "", DrabeBexMethods.PerformGasFlowAdjustment, GasFlowAdjustmentState.GasFlowAdjustmentSetFlowFailedState, GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState);
        }

        private async Task PerformGasFlowAdjustmentValue2()
        {
            await DoFunctionAsync(GasFlowAdjustmentState.GasFlowAdjustmentSetFlowTwoState, "", DrabeBexMethods.PerformGasFlowAdjustment, GasFlowAdjustmentState.GasFlowAdjustmentSetFlowFailedState, GasFlowAdjustmentState.GasFlowAdjustmentSaveState);
        }

        /// <summary>
        /// Any exception is swallowed; the stage then stays at ResetMechanicsState instead of
        /// returning to ReadyState.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActGasFlowAdjustmentState = GasFlowAdjustmentState.ResetMechanicsState;
                var testName = DrabeBexText.ResetMechanics;
                var actErrorState = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                AddToErrorList(testName, actErrorState);
                ActGasFlowAdjustmentState = GasFlowAdjustmentState.ReadyState;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// The stage chooses the call's arguments: the two set stages pass TargetFlowRate with
        /// point index 1 or 2, and every other stage passes no values.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.ReadyToFinishState)
            {
                return null;
            }

            if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSetFlowOneState)
                return await Task.Run(async () => await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource) { FloatValue = TargetFlowRate, IntValue = 1 }.Execute(), CancellationTokenSource.Token);
            if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentSetFlowTwoState)
                return await Task.Run(async () => await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource) { FloatValue = TargetFlowRate, IntValue = 2 }.Execute(), CancellationTokenSource.Token);
            // Start, start part two, save and reset mechanics all take this path without flow
            // values.
            return await Task.Run(async () => await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource).Execute(), CancellationTokenSource.Token);
        }

        /// <summary>
        /// Setting Completed first also ends the background loop at its next check; the record is
        /// written after completion is raised.
        /// </summary>
        public override Task Finish()
        {
            State = ChecklistActivityState.Completed;
            RaiseCompleted();
            CreateRecord();
            return Task.FromResult(0);
        }

        /// <summary>
        /// Failures while building the record are swallowed; FinishRecord lies outside the try, so
        /// it runs even when building fails.
        /// </summary>
        protected override void CreateRecord()
        {
            try
            {
                _recordService.StartRecord(GetType().FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);

                var formattedResult = new FormattedResult();
                // If _instrumentInfo was never set, this throws, the outer catch swallows it, and
                // the record is finished with no part appended.
                formattedResult.AppendTableRow(new TableRow { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });

                formattedResult.AppendTitle(new Title() { Key = "DrabeBex:GasFlowAdjustmentTitle" });
                formattedResult.AppendParameter(new Parameter() { Key = "DrabeBex:GasFlowAdjustmentTitle", Value = DrabeBexText.Done });

                // The error table appears only when at least one error was collected; each entry
                // becomes a row of test name, code, message, source and detail.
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
                                        DrabeBexText.Code + ": " + error.ItemText2,
                                        DrabeBexText.Message + ": " + error.ItemText3,
                                        DrabeBexText.Source + ": " + error.ItemText4,
                                        DrabeBexText.Detail + ": " + error.ItemText5
                                    }
                            });
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }

                _recordService.AppendPart(formattedResult);
            }
            catch
            {
                // ignored
            }

            _recordService.FinishRecord();
        }

        private void BackgroundWorker(int milliseconds, CancellationToken token)
        {
            // Captured on the activating thread so that changes to the observable ErrorList can be
            // sent back to that context from the pool thread.
            var uiContext = SynchronizationContext.Current;
            Task.Run(async () =>
            {
                DrabeBexError actErrorState;
                while (!token.IsCancellationRequested && State != ChecklistActivityState.Completed)
                {
                    try
                    {
                        // read error state
                        if (ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationState || ActGasFlowAdjustmentState == GasFlowAdjustmentState.GasFlowAdjustmentStabilisationTwoState)
                        {
                            actErrorState = await _drabeBexCommunication.GetLastError(CancellationTokenSource.Token);
                            // A nonzero code records the error, sets the failed stage and leaves
                            // the loop, so polling does not resume for this activation.
                            if (actErrorState.errorCode != 0)
                            {
                                DeviceMessage = actErrorState.errorMessage + " " + actErrorState.errorDetail;
                                var state = actErrorState;
                                uiContext.Send(x => AddToErrorList("", state), null);
                                ActGasFlowAdjustmentState = GasFlowAdjustmentState.GasFlowAdjustmentFailedState;
                                break;
                            }

                            var result = await _drabeBexCommunication.GetActGasFlowRate(token);
                            // The second tuple item is the flow rate shown to the user.
                            ActGasFlowRate = result.Item2;
                            // With the 500 ms passed in, each stabilisation reading takes about
                            // 500 ms plus the 50 ms below; outside stabilisation the loop only
                            // waits 50 ms.
                            await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), token);
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }

                    // This delay is outside the try, so cancellation here ends the task with an
                    // exception rather than through the loop condition.
                    await Task.Delay(50, token);
                }
            }, token);
        }

        /// <summary>
        /// Adds a row only for a nonzero error code; an empty message, source or detail is stored
        /// as "-". For example, code 5 with an empty source gives the row values "5" and "-" for
        /// the source.
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            if (error.errorCode == 0)
            {
                return;
            }

            // Add error
            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
            ErrorList.Add(ErrorData);
        }
    }
}
