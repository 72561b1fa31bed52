/*
 * Drives a device rotation-position adjustment as a one-item checklist activity, tracked by
 * ActRotationPositionAdjustmentState. Proceed moves the state forward: the repeat and ready states
 * start the adjustment, the running state saves it, and every other state resets the mechanics and
 * finishes the activity. Start, check, step and save all go through DoFunctionAsync. It resets the
 * checklist selection to NA, shows an in-progress state and swaps generic commands for Px variants
 * when IsPxDevice is set. It then runs the command on a background task through ExecuteMethod,
 * records nonzero device errors in ErrorList and sets Result and the end or error state. Once
 * OnCancelAsync sets ReadyToFinishState, DoFunctionAsync and ExecuteMethod return without sending
 * anything to the device.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RotationPosition
{
    /// <summary>
    /// Activity for Rotation position adjustments of devices with full main board or IDM sensorboard.
    /// </summary>
    public class RotationPositionAdjustmentActivity : DrabeBexChecklistBaseActivity
    {
        #region -- Private Member

        /// <summary>
        /// The current state of the activity checklist.
        /// </summary>
        private RotationPositionAdjustmentState _actRotationPositionAdjustmentState;

        /// <summary>
        /// Error data information
        /// </summary>
        private IDrabeBexTestError ErrorData;

        /// <summary>
        /// Holds the checklist built by OnReset, which the Checklist property returns; it stays
        /// null until OnReset has run.
        /// </summary>
        private ChecklistItem[] _items;

        private readonly ICore _core;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Filled in OnInitializeAsync; CreateRecord reads its softwareVersion for the record, so
        /// initialization has to happen before a record is written.
        /// </summary>
        private jalraRio.DrabeBexInstrumentInfo _instrumentInfo;
        #endregion

        #region -- Public Methods --
        public readonly ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// Receives one entry per nonzero device error from AddToErrorList, and CreateRecord writes
        /// each entry as a row under the device error title.
        /// </summary>
        public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        /// <summary>
        /// The activity starts in ChecklistActivityState.Reset; the record service goes to the base
        /// class and is also kept here for the overridden CreateRecord.
        /// </summary>
        public RotationPositionAdjustmentActivity(IRecordService recordService,
                                                  ICore core,
                                                  IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.Reset, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        protected override async Task OnCancelAsync()
        {
            // Setting ReadyToFinishState before the base cancel makes any later DoFunctionAsync or
            // ExecuteMethod call return without a device command. It also stops a command already
            // in flight from replacing this state with its end state.
            ActRotationPositionAdjustmentState = RotationPositionAdjustmentState.ReadyToFinishState;
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // IsPxDevice is set before base initialization and decides both the checklist text and
            // which command variants DoFunctionAsync sends.
            bool result = await _drabeBexCommunication.HasPxFunctionBoardAsync(cancellationToken);
            IsPxDevice = result;

            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation is refused with ConnectionRequiredException unless the core reports
            // CoreRunning.
            if (_core.CoreState != CoreState.CoreRunning)
                throw new ConnectionRequiredException();

            await base.OnActivateAsync(cancellationToken);
        }

        protected override void OnReset()
        {
            var checklist = new List<ChecklistItem>();

            // Exactly one item is created, always with the identifier
            // "RotationPositionAdjustment", which DoFunctionAsync passes to DeleteResult; only its
            // instruction text depends on the device type.
            if (IsPxDevice)
                checklist.Add(new ChecklistItem("", "RotationPositionAdjustment", DrabeBexText.CheckIfTheArmCanMove, CreateOptions(), true));
            else
                checklist.Add(new ChecklistItem("", "RotationPositionAdjustment", DrabeBexText.CheckIfTheMovement, CreateOptions(), true));

            _items = checklist.ToArray();

            base.OnReset();
        }

        /// <summary>
        /// Contains the translatable names of the options a score can have.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            // Builds new option objects on every call with NA preselected, so each item and each
            // read of ChecklistOptions gets its own instances.
            return new[]
                   {
                       new ChecklistItemOption {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass},
                       new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail},
                       new ChecklistItemOption {Name = Text.NA, RelatedResult = ExecutorResult.NA, IsChecked = true}
                   };
        }

        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get { return CreateOptions(); }
        }

        public override string Name
        {
            get { return DrabeBexText.RotationPositionAdjustmentTitle; }
        }

        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        #endregion

        #region -- Properties --

        /// <summary>
        /// Backing field for IsPxDevice, which is written only by OnInitializeAsync through the
        /// private setter.
        /// </summary>
        private bool isPxDevice;

        public bool IsPxDevice
        {
            get { return isPxDevice; }
            private set
            {
                isPxDevice = value;
                RaisePropertyChanged("IsPxDevice");
            }
        }

        /// <summary>
        /// Device specific test error message
        /// </summary>
        private string _deviceMessage;

        /// <summary>
        /// Device specific test error message
        /// </summary>
        public string DeviceMessage
        {
            get
            {
                return _deviceMessage;
            }
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged("DeviceMessage");
            }
        }

        /// <summary>
        /// Rotation Position Adjustment State
        /// </summary>
        public RotationPositionAdjustmentState ActRotationPositionAdjustmentState
        {
            get
            {
                return _actRotationPositionAdjustmentState;
            }

            set
            {
                _actRotationPositionAdjustmentState = value;
                RaisePropertyChanged("ActRotationPositionAdjustmentState");
            }
        }


        /// <summary>
        /// Example run: from ReadyState a successful start leads to RunningState, the next Proceed
        /// saves and reaches TestState on success, and the Proceed after that resets the mechanics
        /// and finishes.
        /// </summary>
        public async Task Proceed()
        {
            if (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentTestRepeatState)
            {
                // base.CreateRecord runs the base class implementation, not the override in this
                // class, before the adjustment is started again.
                base.CreateRecord();
                await StartRotationPositionAdjustmentAsync();
                return;
            }

            if (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyState)
            {
                await StartRotationPositionAdjustmentAsync();
                return;
            }

            if (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState)
            {
                await SaveRotationPositionAdjustmentAsync();
                return;
            }

            // Every remaining state reaches here, including TestState and the failed states, so
            // the activity ends even after a failure.
            await ResetMechanicsAsync();

            State = ChecklistActivityState.ReadyToFinish;
            await Finish();
        }

        #endregion

        #region Executor methods

        /// <summary>
        /// Runs one device command. The state argument is shown while it runs, endState is applied
        /// when the error code is 0, and errorState when it is not. errorText labels any ErrorList
        /// entry.
        /// </summary>
        private async Task DoFunctionAsync(
            RotationPositionAdjustmentState state,
            string errorText,
            DrabeBexMethods method,
            RotationPositionAdjustmentState errorState,
            RotationPositionAdjustmentState endState)
        {
            // Clears the selection on the checklist item back to NA, so a pass or fail chosen
            // earlier does not outlast a new device command.
            DeleteResult("RotationPositionAdjustment");

            // Once the activity has been cancelled, no command is sent and the state is left
            // unchanged.
            if (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyToFinishState)
                return;

            ActRotationPositionAdjustmentState = state;

            jalraRio.DrabeBexError error;

            switch (method)
            {
                case DrabeBexMethods.StartRotationAdjustment:
                case DrabeBexMethods.SaveRotationAdjustment:
                case DrabeBexMethods.CheckRotationAdjustment:

                    #region Pelzerrohr
                    try
                    {
                        // Px devices use their own start and save commands; check and reset are
                        // sent unchanged on both device types.
                        if (IsPxDevice && method == DrabeBexMethods.StartRotationAdjustment)                            
                            method = DrabeBexMethods.StartPxRotationAdjustment;

                        if (IsPxDevice && method == DrabeBexMethods.SaveRotationAdjustment)
                            method = DrabeBexMethods.SavePxRotationAdjustment;

                        // Only the Px save returns a wrapper result whose error field carries the
                        // error; the other commands here return the error object itself.
                        if (method == DrabeBexMethods.SavePxRotationAdjustment)
                            error = ((jalraRio.DrabeBexPXRotationAdjRes)await ExecuteMethod(method)).error;
                        else
                            error = (jalraRio.DrabeBexError)await ExecuteMethod(method);
                    }
                    catch (Exception)
                    {
                        // Any exception, including a failed cast of the returned object, ends in
                        // the failed state without touching Result, ErrorList or DeviceMessage.
                        ActRotationPositionAdjustmentState = RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState;
                        return;
                    }
                    #endregion
                    break;
                case DrabeBexMethods.RotationAdjustmentStepUp:
                case DrabeBexMethods.RotationAdjustmentStepDown:

                    #region motor adjustment
                    try
                    {
                        // Step commands are swapped for Px variants in the same way, and their
                        // results carry the error in an error field.
                        if (IsPxDevice && method == DrabeBexMethods.RotationAdjustmentStepUp)
                            method = DrabeBexMethods.PxRotationAdjustmentStepUp;

                        if (IsPxDevice && method == DrabeBexMethods.RotationAdjustmentStepDown)
                            method = DrabeBexMethods.PxRotationAdjustmentStepDown;

                        jalraRio.FinalInspectionMotorAdjustmentResults result = (jalraRio.FinalInspectionMotorAdjustmentResults)await ExecuteMethod(method);
                        error = result.error;
                    }
                    catch (Exception)
                    {
                        ActRotationPositionAdjustmentState = RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState;
                        return;
                    }
                    #endregion               
                    break;
                  case DrabeBexMethods.ResetRotationAdjustment:
                    try
                    {
                        error = (jalraRio.DrabeBexError)await ExecuteMethod(method);
                    }
                    catch (Exception)
                    {
                        // A failed reset gets its own failed state, so it is kept apart from the
                        // adjustment failures.
                        ActRotationPositionAdjustmentState = RotationPositionAdjustmentState.ResetRotationAdjustmentFailedSate;
                        return;
                    }
                    
                    break;
                // Any command not listed above is treated as a failure without contacting the
                // device.
                default:
                    ActRotationPositionAdjustmentState =
                        RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState;
                    return;
            }

            // AddToErrorList ignores code 0, so only failures reach the error list and the record.
            AddToErrorList(errorText, error);
            Result = error.errorCode == 0 ? ExecutorResult.Pass : ExecutorResult.Fail;

            if (error.errorCode == 0)
            {
                // The state is checked again after the await, because OnCancelAsync can set
                // ReadyToFinishState while the command runs, and a success must not replace it.
                if (ActRotationPositionAdjustmentState != RotationPositionAdjustmentState.ReadyToFinishState)
                    ActRotationPositionAdjustmentState = endState;
            }
            else
            {
                // Message and detail are joined with a single space for display, for example "A"
                // and "B" become "A B".
                DeviceMessage = error.errorMessage + " " + error.errorDetail;
                ActRotationPositionAdjustmentState = errorState;
            }
        }

        /// <summary>
        /// Start Rotation Position Adjustment.
        /// </summary>
        private async Task StartRotationPositionAdjustmentAsync()
        {
            // The start shows StartedState and moves to RunningState on success; its ErrorList
            // entries get an empty test name.
            await DoFunctionAsync(
                RotationPositionAdjustmentState.RotationPositionAdjustmentStartedState,
                "",
                DrabeBexMethods.StartRotationAdjustment,
                RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState,
                RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState);
        }

        /// <summary>
        /// Check Rotation Position Adjustment.
        /// </summary>
        public async Task CheckRotationPositionAdjustmentAsync()
        {
            // A successful check moves to TestState, which the next Proceed treats as finished.
            await DoFunctionAsync(
                RotationPositionAdjustmentState.RotationPositionAdjustmentTestRunningState,
                "",
                DrabeBexMethods.CheckRotationAdjustment,
                RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState,
                RotationPositionAdjustmentState.RotationPositionAdjustmentTestState);
        }

        /// <summary>
        /// Move Tower step up.
        /// </summary>
        public async Task MoveTowerStepUpAsync()
        {
            // Both step directions return to RunningState on success, so the next Proceed still
            // saves the adjustment.
            await DoFunctionAsync(
                RotationPositionAdjustmentState.TowerMovingState,
                "",
                DrabeBexMethods.RotationAdjustmentStepUp,
                RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState,
                RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState);
        }

        /// <summary>
        /// Move Tower step down.
        /// </summary>
        public async Task MoveTowerStepDownAsync()
        {
            await DoFunctionAsync(
                RotationPositionAdjustmentState.TowerMovingState,
                "",
                DrabeBexMethods.RotationAdjustmentStepDown,
                RotationPositionAdjustmentState.RotationPositionAdjustmentFailedState,
                RotationPositionAdjustmentState.RotationPositionAdjustmentRunningState);
        }

        /// <summary>
        /// Save Rotation Position Adjustment.
        /// </summary>
        private async Task SaveRotationPositionAdjustmentAsync()
        {
            // Save failures get their own SaveFailedState, while a success moves to TestState.
            await DoFunctionAsync(
                RotationPositionAdjustmentState.RotationPositionAdjustmentSaveState,
                "",
                DrabeBexMethods.SaveRotationAdjustment,
                RotationPositionAdjustmentState.RotationPositionAdjustmentSaveFailedState,
                RotationPositionAdjustmentState.RotationPositionAdjustmentTestState);
        }

        /// <summary>
        /// Reset mechanics of device.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            // Does not go through DoFunctionAsync, so it clears no selection, sets no Result and
            // does no Px swap. It reaches ReadyState even with a nonzero error code. An exception
            // is swallowed and leaves ResetMechanicsState.
            try
            {
                ActRotationPositionAdjustmentState = RotationPositionAdjustmentState.ResetMechanicsState;
                string testName = DrabeBexText.ResetMechanics;
#pragma warning disable 4014
                var error = (jalraRio.DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
#pragma warning restore 4014

                AddToErrorList(testName, error);
                ActRotationPositionAdjustmentState = RotationPositionAdjustmentState.ReadyState;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reset Rotation Adjustment.
        /// </summary>
        public async Task ResetRotationAdjustmentAsync()
        {
            try
            {
                // On success this returns to ReadyState, so Proceed can start a new adjustment;
                // any exception is swallowed.
                await DoFunctionAsync(
                      RotationPositionAdjustmentState.ResetRotationAdjustmentSate,
                      DrabeBexText.ResetRotationAdjustment,
                      DrabeBexMethods.ResetRotationAdjustment,
                      RotationPositionAdjustmentState.ResetRotationAdjustmentFailedSate,
                      RotationPositionAdjustmentState.ReadyState);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Execute method synchronously in a background task.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            // Returns null once the activity has been cancelled, so no command reaches the device.
            if (ActRotationPositionAdjustmentState == RotationPositionAdjustmentState.ReadyToFinishState)
                return null;

            // The command runs on a thread-pool task using the base CancellationTokenSource, which
            // is also passed to the executor, so cancelling the activity can stop both.
            return await Task.Run(async () => await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource).Execute(0), CancellationTokenSource.Token);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Deletes the selection for an result
        /// </summary>
        /// <param name="testIdentifier"></param>
        private void DeleteResult(string testIdentifier)
        {
            // Goes through every checklist item with the given identifier and checks only the
            // option named Text.NA, unchecking the others.
            foreach (var item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var result in item.Options)
                    {
                        result.IsChecked = result.Name == Text.NA;
                    }
                }
            }
        }

        /// <summary>
        /// Adds drabeBex error data to error list
        /// </summary>
        /// <param name="test"></param>
        /// <param name="error"></param>
        private void AddToErrorList(string test, jalraRio.DrabeBexError error)
        {
            // Error code 0 means success, and nothing is recorded.
            if (error.errorCode == 0)
                return;

            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            // Empty message, source or detail strings are stored as "-" so the record never shows
            // blank cells.
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
            ErrorList.Add(ErrorData);
        }

        #endregion

        #region -- Create record --

        /// <summary>
        /// Create a protocol record
        /// </summary>
        protected override void CreateRecord()
        {
            // The record is keyed by the full type name. StartRecord, AppendPart and FinishRecord
            // are called in this order, with the whole content built before AppendPart.
            _recordService.StartRecord(GetType().FullName);

            // Base information
            FormattedResult recordResults = new FormattedResult();            
            // The first row holds the instrument software version read in OnInitializeAsync.
            recordResults.AppendTableRow(new TableRow { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });

            recordResults.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(recordResults);
            AppendRemarks(recordResults);

            // Append error if occured.
            if (ErrorList.Count > 0)
            {
                recordResults.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                // An exception while building the error rows is swallowed, so the part is still
                // appended and the record still finished, possibly with some rows missing.
                try
                {
                    foreach (IDrabeBexTestError testResult in this.ErrorList)
                    {
                        recordResults.AppendTableRow(new TableRow
                        {
                            Values = new[]                                      
                                     {
                                         testResult.ItemText1,
                                         DrabeBexText.Code + ": " + testResult.ItemText2,
                                         DrabeBexText.Message + ": " + testResult.ItemText3,
                                         DrabeBexText.Source + ": " + testResult.ItemText4,
                                         DrabeBexText.Detail + ": " + testResult.ItemText5
                                     }
                        });
                    }
                }
                catch (Exception)
                {
                }
            }
            _recordService.AppendPart(recordResults);

            _recordService.FinishRecord();

            // The customer report entry is created only after the record has been finished.
            CreateCustomerReportEntry();
        }
        #endregion
    }
}
