/*
 * Runs a checklist activity that adjusts a rinsing station on a connected device, driven by a
 * state value in ActRinsingStationAdjustmentState that the view model reads to choose instructions
 * and enable commands. Proceed, the arm step methods and the reset methods all go through
 * DoFunctionAsync, which sets a busy state, calls the device via ExecuteMethod, records any
 * nonzero error in ErrorList and then moves to an end or error state. The normal path is
 * ReadyState, then start, then DoAdjustStepState with any number of arm steps, then save, then
 * ReadyToFinishState and Finish. Initialization reads instrument info, activation needs a
 * connected core, and cancel resets the mechanics. CreateRecord later writes the software version,
 * remarks and the collected device errors to the record service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RinsingStation
{
    public class RinsingStationAdjustmentActivity : ChecklistActivity
    {
        #region Constructor

        /// <summary>
        /// The record service goes both to the base, with the Initial state, and to a local field
        /// that CreateRecord uses.
        /// </summary>
        public RinsingStationAdjustmentActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.Initial, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }


        #endregion

        #region Fields
        private readonly ICore _core;
        /// <summary>
        /// Holds the enum's default value until the first state change; only the private setter
        /// below writes it after that.
        /// </summary>
        private RinsingStationAdjustmentState _actRinsingStationAdjustmentState;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// Filled only by AddToErrorList and read by CreateRecord, so it holds every failing device
        /// call of this activity.
        /// </summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();
        /// <summary>
        /// Replaced on each logged error; it holds the entry most recently added to ErrorList.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        IRecordService _recordService;
        /// <summary>
        /// Null until OnReset builds it, and Checklist returns this array as it is.
        /// </summary>
        ChecklistItem[] _items;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        /// <summary>
        /// Set in OnInitializeAsync and read by CreateRecord for the software version row.
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;
        private string _deviceMessage;
        #endregion
        #region Properties
        /// <summary>
        /// Each read builds a new option array, so callers never share option objects.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();
 
        public override string Name => DrabeBexText.RinsingStationAdjustmentTitle;

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Pass maps to Done, Fail to Failed, and N/A to SkippedBySelect, which is the option
        /// checked by default.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new []
            {
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Done
                },
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Failed
                },
                new ChecklistItemOption
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.SkippedBySelect,
                    IsChecked = true
                }
            };
        }

        public string DeviceMessage
        {
            get { return _deviceMessage; }
            set
            {
                _deviceMessage = value;
                // The view model refreshes all of its derived properties on any change, so this
                // also refreshes the error instruction text.
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }
        public RinsingStationAdjustmentState ActRinsingStationAdjustmentState
        {
            get { return _actRinsingStationAdjustmentState; }
            // Only this class sets the state; each change raises PropertyChanged, which makes the
            // view model re-check all of its commands.
            private set
            {
                _actRinsingStationAdjustmentState = value;
                RaisePropertyChanged(nameof(ActRinsingStationAdjustmentState));
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Chooses the next step from the current state: ReadyState starts the adjustment and
        /// DoAdjustStepState saves it. Any other state, such as a failed state, resets the
        /// mechanics and finishes. For example, after StartRinsingStationAdjustmentFailedState, a
        /// Proceed resets the mechanics and ends the task.
        /// </summary>
        public async Task Proceed()
        {
            if (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.ReadyState)
            {
                await StartRinsingStationAdjustmentAsync();
            }
            else
            {
                if (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.DoAdjustStepState)
                {
                    await SaveRinsingStationAdjustmentAsync();
                }
                else
                {
                    await ResetMechanicsAsync();
                    // ResetMechanicsAsync catches its own exceptions, so the activity finishes
                    // even when the reset failed.
                    State = ChecklistActivityState.ReadyToFinish;
                    await Finish();
                }
            }
        }
        /// <summary>
        /// Rebuilds the two checklist items, each with its own option set, before the base reset
        /// runs.
        /// </summary>
        protected override void OnReset()
        {
            _items = new List<ChecklistItem>
            {
                new ChecklistItem("Opposit", "OppositePosTest",
                    "DrabeBex:OppositePositionTestResult",
                    CreateOptions(), true),
                new ChecklistItem("LastPos", "LastPosTest",
                    "DrabeBex:LastPositionTestResult", CreateOptions(),
                    true)
            }.ToArray();
            base.OnReset();
        }

        protected override async Task OnCancelAsync()
        {
            // Resets the mechanics first, so the device is back in its start position before the
            // base cancel logic runs.
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Exceptions are swallowed here. If this call fails, _instrumentInfo stays unset.
                _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            }
            catch (Exception)
            {
            }
            // The base initialization runs whether or not the instrument info could be read.
            await base.OnInitializeAsync(cancellationToken);
        }
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation stops here with ConnectionRequiredException, before the base runs, unless
            // the core is Connected.
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Sets the busy state first, so the view shows a wait text and disables Proceed during the
        /// call. The device result is an object whose type depends on the method: a DrabeBexError
        /// for the reset and start methods, a DrabeBexRinsingStationAdjRes for save, and
        /// FinalInspectionMotorAdjustmentResults for the arm steps. The error code then chooses
        /// between endState and errorState.
        /// </summary>
        private async Task DoFunctionAsync(RinsingStationAdjustmentState state, string errorText, DrabeBexMethods method, RinsingStationAdjustmentState errorState, RinsingStationAdjustmentState endState)
        {
            ActRinsingStationAdjustmentState = state;
            // The error starts with code 0. An exception in the first two branches moves to
            // errorState.
            DrabeBexError error=new DrabeBexError { errorCode = 0 };
            switch (method)
            {
                case DrabeBexMethods.ResetMechanics:
                case DrabeBexMethods.StartPxRinsingStationAdjustment:
                case DrabeBexMethods.ResetPxRinsingStationAdjustment:
                    try
                    {
                        object result = await ExecuteMethod(method);
                        // If the result has another type, the cast throws and the catch below
                        // moves to errorState with the exception text.
                        error = (DrabeBexError) result;
                    }
                    catch (Exception ex)
                    {
                        DeviceMessage = ex.Message;
                        ActRinsingStationAdjustmentState = errorState;
                        return;
                    }
                    break;

                case DrabeBexMethods.SavePxRinsingStationAdjustment:
                    try
                    {

                        object result = await ExecuteMethod(method);
                        DrabeBexRinsingStationAdjRes  rsaRes = (DrabeBexRinsingStationAdjRes)result;
                        error = rsaRes.error;
                    }
                    catch (Exception ex)
                    {
                        DeviceMessage = ex.Message;
                        ActRinsingStationAdjustmentState = errorState;
                        return;
                    }
                    break;
                case DrabeBexMethods.PxRinsingStationArmAdjustmentStepIn:
                case DrabeBexMethods.PxRinsingStationArmAdjustmentStepOut:
                    try
                    {
                        object result = await ExecuteMethod(method);
                        FinalInspectionMotorAdjustmentResults rsaRes = (FinalInspectionMotorAdjustmentResults)result;
                        error = rsaRes.error;
                    }
                    catch (Exception)
                    {

                        // Arm step exceptions go back to ReadyState without setting DeviceMessage,
                        // unlike the other branches, which go to errorState.
                        ActRinsingStationAdjustmentState = RinsingStationAdjustmentState.ReadyState;

                        return;
                    }
                    break;
                default:
                    // Methods not listed here leave the state at the busy state given in state.
                    return;
            }

            // Every caller in this class passes an empty text, so logged rows from these calls
            // have an empty first cell.
            AddToErrorList(errorText, error);
            if (error.errorCode == 0)
            {
                ActRinsingStationAdjustmentState = endState;
                // Only save passes ReadyToFinishState, so only a successful save finishes the
                // activity here.
                if (ActRinsingStationAdjustmentState == RinsingStationAdjustmentState.ReadyToFinishState)
                {
                    State = ChecklistActivityState.ReadyToFinish;
                    await Finish();
                }
            }
            else
            {
                // For example, message "Timeout" and detail "axis" give "Timeout axis", which the
                // view model shows in quotes.
                DeviceMessage = error.errorMessage + " " + error.errorDetail;
                ActRinsingStationAdjustmentState = errorState;
            }

        }

        /// <summary>
        /// A successful step returns to DoAdjustStepState, so the user can step in or out as often
        /// as needed before saving.
        /// </summary>
        public async Task RinsingStationAdjustmentStepIn()
        {
            await DoFunctionAsync(RinsingStationAdjustmentState.MoveDeviceState, "", DrabeBexMethods.PxRinsingStationArmAdjustmentStepIn, RinsingStationAdjustmentState.MoveDeviceFailedSate, RinsingStationAdjustmentState.DoAdjustStepState);
        }

        public async Task RinsingStationAdjustmentStepOut()
        {
            await DoFunctionAsync(RinsingStationAdjustmentState.MoveDeviceState, "", DrabeBexMethods.PxRinsingStationArmAdjustmentStepOut, RinsingStationAdjustmentState.MoveDeviceFailedSate, RinsingStationAdjustmentState.DoAdjustStepState);
        }

        /// <summary>
        /// On success the state goes to ReadyState even if the device reported an error code,
        /// because that error is only logged. If an exception is thrown, it is caught and the state
        /// stays ResetMechanicsState.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActRinsingStationAdjustmentState = RinsingStationAdjustmentState.ResetMechanicsState;
                string text = Properties.DrabeBexText.ResetMechanics;
                object result = await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                DrabeBexError error = (DrabeBexError) result;
                AddToErrorList(text, error);
                ActRinsingStationAdjustmentState = RinsingStationAdjustmentState.ReadyState;
            }
            catch (Exception)
            {
            }

        }

        private async Task StartRinsingStationAdjustmentAsync()
        {
            await DoFunctionAsync(RinsingStationAdjustmentState.StartRinsingStationAdjustmentState, "", DrabeBexMethods.StartPxRinsingStationAdjustment,
                RinsingStationAdjustmentState.StartRinsingStationAdjustmentFailedState, RinsingStationAdjustmentState.DoAdjustStepState);
        }

        private async Task SaveRinsingStationAdjustmentAsync()
        {

            await DoFunctionAsync(RinsingStationAdjustmentState.SaveRinsingStationAdjustmentState, "", DrabeBexMethods.SavePxRinsingStationAdjustment,
                RinsingStationAdjustmentState.SaveRinsingStationAdjustmentFailedState, RinsingStationAdjustmentState.ReadyToFinishState);
        }

        /// <summary>
        /// Success returns to ReadyState, so the adjustment can be started again.
        /// </summary>
        public async Task ResetRinsingStationAdjustmentAsync()
        {
            try
            {
                await DoFunctionAsync(RinsingStationAdjustmentState.ResetRinsingStationAdjustmentSate, "", DrabeBexMethods.ResetPxRinsingStationAdjustment,
                    RinsingStationAdjustmentState.ResetRinsingStationAdjustmentFailedSate, RinsingStationAdjustmentState.ReadyState);
            }
            catch (Exception)
            {
            }

        }
        #endregion
        #region Private methods
        /// <summary>
        /// Runs the executor on a thread-pool task tied to the activity's cancellation token, so a
        /// token that is already cancelled stops the task before it starts. The caller casts the
        /// returned object.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            return await Task.Run(async () =>
            {
                return await
                    new SynchronousExecutor(_drabeBexCommunication,drabeBexMethod, CancellationTokenSource).Execute(0u);
            }, this.CancellationTokenSource.Token);
        }

        /// <summary>
        /// Code 0 means success and is not logged. For a failing call, empty message, source or
        /// detail strings are replaced by "-", so each of the five row cells has text.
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

        /// <summary>
        /// Starts the record under the type's full name and writes the software version row, the
        /// results title and the remarks. It adds the device error section only when at least one
        /// error was logged, then appends the part and closes the record.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var result = new FormattedResult();

            result.AppendTableRow(new TableRow
            {
                Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion },
            });

            result.AppendTitle(new Title { Key = "Base:Results" });
            AppendRemarks(result);
            if (ErrorList.Count > 0)
            {
                result.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                try
                {
                    foreach (IDrabeBexTestError drabeBexTestError in ErrorList)
                    {
                        // Each row has five cells: the step text, then code, message, source and
                        // detail, each with a localized label.
                        result.AppendTableRow(new TableRow
                        {
                            Values = new[] { drabeBexTestError.ItemText1, DrabeBexText.Code + ": " + drabeBexTestError.ItemText2, DrabeBexText.Message + ": " + drabeBexTestError.ItemText3, DrabeBexText.Source + ": " + drabeBexTestError.ItemText4, DrabeBexText.Detail + ": " + drabeBexTestError.ItemText5 },
                        });
                    }
                }
                catch (Exception)
                {
                }

            }
            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);
        }
        #endregion
    }
}
