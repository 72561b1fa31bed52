/*
 * Guides an operator through adjusting the instrument's arm and rack positions, driven by the
 * ActArmRackAdjustmentState state machine. Proceed moves the flow from start to save and finally
 * to reset and finish, and the public step, rotate and check methods drive the device in between.
 * Every adjustment call goes through DoFunctionAsync, which sets a busy state, runs the device
 * method on a background task through ExecuteMethod, logs any non-zero error code in ErrorList and
 * then moves to the end state or the error state. The beaker-position checks enable one checklist
 * item through RefreshList, and a later checklist edit moves the flow to TestAdjustmentState.
 * CreateRecord writes the software version, checklist, remarks and logged device errors to the
 * record service.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using jalraRio;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.ArmRack
{
    /// <summary>
    /// Checklist activity whose two items, opposite-position and last-position results, are filled
    /// in by the operator after the matching device check.
    /// </summary>
    public class ArmRackAdjustmentActivity : DrabeBexChecklistBaseActivity
    {
        #region Members

        private readonly ICore _core;
        private IDrabeBexTestError ErrorData;

        private IRecordService _recordService;

        private ChecklistItem[] _items;

        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private bool _hasArmA;
        private bool _hasArmB;
        private DrabeBexInstrumentInfo _instrumentInfo;

        /// <summary>
        /// The flow begins in ReadyState, so the first Proceed starts the XY adjustment.
        /// </summary>
        private ArmRackAdjustmentState _actArmRackAdjustmentState = ArmRackAdjustmentState.ReadyState;

        private string _deviceMessage;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// Filled only by AddToErrorList with non-zero device errors; CreateRecord prints a
        /// device-error section only when it is not empty.
        /// </summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        #endregion Members

        #region Constructors

        /// <summary>
        /// The record service is kept locally as well as handed to the base, because CreateRecord
        /// writes to it directly.
        /// </summary>
        public ArmRackAdjustmentActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.Ready, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        /// <summary>
        /// Each read builds a new option array through CreateOptions, so callers never share option
        /// objects.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                return CreateOptions();
            }
        }

        #endregion Constructors

        #region Properties

        public override string Name
        {
            get { return DrabeBexText.ArmRackAdjustmentTitle; }
        }

        /// <summary>
        /// Three options map to Passed, Failed and Skipped; NA starts checked, so a new item shows
        /// NA until the operator picks another option.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new[]
            {
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultPass,
                    RelatedResult = ExecutorResult.Passed
                },
                new ChecklistItemOption
                {
                    Name = Text.ChecklistResultFail,
                    RelatedResult = ExecutorResult.Failed,
                },
                new ChecklistItemOption
                {
                    Name = Text.NA,
                    RelatedResult = ExecutorResult.Skipped,
                    IsChecked = true
                }
            };
        }

        /// <summary>
        /// Null until OnReset first fills _items; RefreshList later replaces the array.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        /// <summary>
        /// Holds the text of the last failure: either an exception message or the device error
        /// message joined with its detail by a space.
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

        public bool HasArmA
        {
            get { return _hasArmA; }

            private set
            {
                _hasArmA = value;
                RaisePropertyChanged("HasArmA");
            }
        }

        public bool HasArmB
        {
            get { return _hasArmB; }

            private set
            {
                _hasArmB = value;
                RaisePropertyChanged("HasArmB");
            }
        }

        /// <summary>
        /// Read once during initialization; when true, StartXyAdjustmentAsync skips its beep.
        /// </summary>
        public bool IsKfDevice { get; private set; }

        public ArmRackAdjustmentState ActArmRackAdjustmentState
        {
            get
            {
                return _actArmRackAdjustmentState;
            }

            private set
            {
                _actArmRackAdjustmentState = value;
                RaisePropertyChanged("ActArmRackAdjustmentState");
            }
        }

        /// <summary>
        /// Advances the flow by the current state: ReadyState starts the adjustment,
        /// DoAdjustStepState saves it, MovingRackDoneState returns to ReadyState, and any other
        /// state (failure states, TestAdjustmentState, MountRackState) resets the mechanics and
        /// finishes the activity.
        /// </summary>
        public async Task Proceed()
        {
            if (ActArmRackAdjustmentState == ArmRackAdjustmentState.ReadyState)
            {
                await StartXyAdjustmentAsync();
            }
            else if (ActArmRackAdjustmentState == ArmRackAdjustmentState.DoAdjustStepState)
            {
                await SaveXyAdjustmentAsync();
            }
            else if (ActArmRackAdjustmentState == ArmRackAdjustmentState.MovingRackDoneState)
            {
                // No device call here; the next Proceed starts the adjustment again from
                // ReadyState.
                ActArmRackAdjustmentState = ArmRackAdjustmentState.ReadyState;
            }
            else
            {
                await ResetMechanicsAsync();
                // The state is set to ReadyToFinish before Finish is awaited.
                State = ChecklistActivityState.ReadyToFinish;
                await Finish();
            }
        }

        #endregion Properties

        #region Overrides

        protected override void OnReset()
        {
            // Each item gets its own CreateOptions array, so checking an option on one item does
            // not change the other; the identifiers are the ones DeleteResult looks for.
            _items = new[]
            {
                new ChecklistItem("Opposit", "OppositePosTest", "DrabeBex:OppositePositionTestResult", CreateOptions(), true),
                new ChecklistItem("LastPos", "LastPosTest", "DrabeBex:LastPositionTestResult", CreateOptions(), true)

            };
            base.OnReset();
        }

        /// <summary>
        /// Rebuilds the checklist with the same identifiers and options but new enabled flags taken
        /// by position, e.g. {false, true} disables the opposite-position item and enables the
        /// last-position item.
        /// </summary>
        private void RefreshList(Collection<bool> isEnabled)
        {

            // idList serves only as the expected length (two) for the isEnabled check below; the
            // identifiers themselves come from the current items.
            Collection<string> idList = new Collection<string>();
            idList.Add("OppositTest");
            idList.Add("LastPosTest");

            Collection<string> headList = new Collection<string>()
            { "DrabeBex:OppositePositionTestResult", "DrabeBex:LastPositionTestResult" };

            ObservableCollection<IChecklistItem> tmp = new ObservableCollection<IChecklistItem>();



            // A flag collection of the wrong length leaves the checklist unchanged.
            if (idList.Count != isEnabled.Count)
            {
                return;
            }


            // Pairs each existing item with its index so headList and isEnabled can be read at the
            // same position; this expects no more than two items.
            foreach (var headEntry in Checklist.Select((value, i) => new { i, value }))
            {
                string id = headEntry.value.Identifier;
                int i = headEntry.i;
                tmp.Add(
                    new ChecklistItem("", id, headList[i], headEntry.value.Options, isEnabled[i])
                    );
            }
            // The collection holds only ChecklistItem instances, so the cast back to an array
            // succeeds.
            _items = tmp.Cast<ChecklistItem>().ToArray();
            base.OnActivateAsync(CancellationTokenSource.Token);
            // Raised so bound views read the new array, since _items was replaced rather than
            // changed in place.
            RaisePropertyChanged("Checklist");
            base.OnReset();
        }

        protected override async Task OnCancelAsync()
        {
            // Mechanics are reset before the base cancel runs; ResetMechanicsAsync swallows its
            // own errors, so the cancel goes on even if the device fails.
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        protected override Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            return base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Any failure while reading instrument data is passed on to the caller, so the
            // activity is not used with unset instrument values.
            try
            {
                // Arm presence is queried per tower, A then B, and exposed through HasArmA and
                // HasArmB.
                HasArmA = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerA);
                HasArmB = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, EDrabeBexTower.eDrabeBexTower_TowerB);
                IsKfDevice = await _drabeBexCommunication.HasKfFunctionBoardAsync(cancellationToken);
                // The instrument info read here supplies the software version that CreateRecord
                // prints.
                _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
                await base.OnInitializeAsync(cancellationToken);
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation is refused with ConnectionRequiredException unless the core reports
            // Connected.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            await base.OnActivateAsync(cancellationToken);
        }

        #endregion Overrides

        #region ChecklistItems

        protected override void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on a checklist item while a check result is awaited counts as
            // the operator's answer and moves the flow to TestAdjustmentState.
            if (ActArmRackAdjustmentState == ArmRackAdjustmentState.CheckLastBeakerPositionWaitResultState || ActArmRackAdjustmentState == ArmRackAdjustmentState.CheckOppositeBeakerPositionWaitResultState)
            {
                ActArmRackAdjustmentState = ArmRackAdjustmentState.TestAdjustmentState;
            }
            base.Item_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Common driver for one device call: state is set first as the busy state, errorText names
        /// the test in any error entry, and the call ends in endState on error code 0 or in
        /// errorState otherwise.
        /// </summary>
        private async Task DoFunctionAsync(ArmRackAdjustmentState state, string errorText, DrabeBexMethods method, ArmRackAdjustmentState errorState, ArmRackAdjustmentState endState)
        {
            ActArmRackAdjustmentState = state;

            // Only the start call first queries the rack type; a RACK_4_PP rack moves to
            // MountRackState and the adjustment is not started.
            if (method == DrabeBexMethods.StartXyAdjustment)
            {
                try
                {
                    var rackType = (EModernTimes_RackType)await ExecuteMethod(DrabeBexMethods.GetRackType);

                    if (rackType == EModernTimes_RackType.RACK_4_PP)
                    {
                        ActArmRackAdjustmentState = ArmRackAdjustmentState.MountRackState;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // If the rack-type query fails, the message is shown and the state moves to
                    // errorState.
                    DeviceMessage = ex.Message;
                    ActArmRackAdjustmentState = errorState;
                    return;
                }
            }


            // Each switch branch either assigns this or returns, so it is set by the time the
            // error handling below runs.
            DrabeBexError error;
            // Two result shapes come back. The start, save, check and reset calls return an
            // DrabeBexError directly. Step and rotate calls return
            // FinalInspectionMotorAdjustmentResults, which wraps it in .error.
            switch(method) {

                case DrabeBexMethods.StartXyAdjustment:
                case DrabeBexMethods.SaveXyAdjustment:
                case DrabeBexMethods.CheckOppositeBeakerPosition:
                case DrabeBexMethods.CheckLastBeakerPosition:
                case DrabeBexMethods.ResetXyAdjustment:
                    try
                    {
                        object o = await ExecuteMethod(method);
                        error = (DrabeBexError)o;
                        if (method == DrabeBexMethods.SaveXyAdjustment)
                        {
                            // A successful save waits one second before its error code is
                            // evaluated.
                            await Task.Delay(1000);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed call here shows the message and moves the state to errorState.
                        DeviceMessage = ex.Message;
                        ActArmRackAdjustmentState = errorState;
                        return;
                    }
                    break;

                case DrabeBexMethods.ArmAAdjustmentStepIn:
                case DrabeBexMethods.ArmBAdjustmentStepIn:
                case DrabeBexMethods.ArmAAdjustmentStepOut:
                case DrabeBexMethods.ArmBAdjustmentStepOut:
                case DrabeBexMethods.RotateRackCw:
                case DrabeBexMethods.RotateRackCcw:

                    try
                    {
                        object o = await ExecuteMethod(method);
                        error = ((FinalInspectionMotorAdjustmentResults)o).error;
                    }
                    catch (Exception)
                    {
                        // Unlike the first group, a failing step or rotate call returns to
                        // ReadyState and sets no DeviceMessage.
                        ActArmRackAdjustmentState = ArmRackAdjustmentState.ReadyState;
                        return;
                    }
                    break;
                default:
                    // Any other method returns at once, leaving the busy state set above in place.
                    return;
            }

            #region Do Error tasks

            // Error code 0 adds no entry; other codes are logged under errorText.
            AddToErrorList(errorText, error);

            if (error.errorCode == 0)
            {
                ActArmRackAdjustmentState = endState;
            }
            else
            {
                DeviceMessage = error.errorMessage + " " + error.errorDetail;
                ActArmRackAdjustmentState = errorState;
            }

            // A check that ended in its wait-result state enables only its own checklist item; a
            // failed check ends in its failure state and leaves the list unchanged.
            if (ActArmRackAdjustmentState == ArmRackAdjustmentState.CheckLastBeakerPositionWaitResultState)
            {
                RefreshList(new Collection<bool> { false, true });
            }
            if (ActArmRackAdjustmentState == ArmRackAdjustmentState.CheckOppositeBeakerPositionWaitResultState)
            {
                RefreshList(new Collection<bool> { true, false });
            }

            #endregion
        }

        private async Task StartXyAdjustmentAsync()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.StartXyAdjustmentState, "", DrabeBexMethods.StartXyAdjustment, ArmRackAdjustmentState.StartXyAdjustmentFailedState, ArmRackAdjustmentState.DoAdjustStepState);
            // The beep follows the start call whatever its outcome, except on KF devices.
            if (!IsKfDevice)
            {
                await ExecuteMethod(DrabeBexMethods.Beep);
            }
        }

        private async Task SaveXyAdjustmentAsync()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.SaveXyAdjustmentState, "", DrabeBexMethods.SaveXyAdjustment, ArmRackAdjustmentState.SaveXyAdjustmentFailedState, ArmRackAdjustmentState.TestAdjustmentState);
        }

        public async Task CheckOppositeBeakerPositionAsync()
        {
            // Resets the previous result to NA before the check, so a stale pass or fail is not
            // kept.
            DeleteResult("OppositePosTest");
            await DoFunctionAsync(ArmRackAdjustmentState.CheckOppositeBeakerPosition, "", DrabeBexMethods.CheckOppositeBeakerPosition, ArmRackAdjustmentState.CheckOppositeBeakerPositionFailedState, ArmRackAdjustmentState.CheckOppositeBeakerPositionWaitResultState); ;
            await ExecuteMethod(DrabeBexMethods.Beep);
        }

        public async Task CheckLastBeakerPositionAsync()
        {
            DeleteResult("LastPosTest");
            await DoFunctionAsync(ArmRackAdjustmentState.CheckLastBeakerPosition, "", DrabeBexMethods.CheckLastBeakerPosition, ArmRackAdjustmentState.CheckLastBeakerPositionFailedState, ArmRackAdjustmentState.CheckLastBeakerPositionWaitResultState);
            await ExecuteMethod(DrabeBexMethods.Beep);
        }

        /// <summary>
        /// A successful step returns to DoAdjustStepState, so the operator can keep stepping until
        /// Proceed saves the adjustment.
        /// </summary>
        public async Task ArmAAdjustmentStepIn()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.MoveDeviceState, "", DrabeBexMethods.ArmAAdjustmentStepIn, ArmRackAdjustmentState.MoveDeviceFailedSate, ArmRackAdjustmentState.DoAdjustStepState);
        }
        public async Task ArmBAdjustmentStepIn()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.MoveDeviceState, "", DrabeBexMethods.ArmBAdjustmentStepIn, ArmRackAdjustmentState.MoveDeviceFailedSate, ArmRackAdjustmentState.DoAdjustStepState);
        }
        public async Task ArmAAdjustmentStepOut()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.MoveDeviceState, "", DrabeBexMethods.ArmAAdjustmentStepOut, ArmRackAdjustmentState.MoveDeviceFailedSate, ArmRackAdjustmentState.DoAdjustStepState); ;
        }
        public async Task ArmBAdjustmentStepOut()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.MoveDeviceState, "", DrabeBexMethods.ArmBAdjustmentStepOut, ArmRackAdjustmentState.MoveDeviceFailedSate, ArmRackAdjustmentState.DoAdjustStepState); ;
        }

        public async Task RotateRackCw()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.MoveDeviceState, "", DrabeBexMethods.RotateRackCw, ArmRackAdjustmentState.MoveDeviceFailedSate, ArmRackAdjustmentState.DoAdjustStepState); ;
        }
        public async Task RotateRackCcw()
        {
            await DoFunctionAsync(ArmRackAdjustmentState.MoveDeviceState, "", DrabeBexMethods.RotateRackCcw, ArmRackAdjustmentState.MoveDeviceFailedSate, ArmRackAdjustmentState.DoAdjustStepState); ;
        }

        #endregion

        #region Tasks

        /// <summary>
        /// Errors from the device are logged under the ResetMechanics text; an exception is
        /// swallowed and leaves the state at ResetMechanicsState.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActArmRackAdjustmentState = ArmRackAdjustmentState.ResetMechanicsState;
                string testText = DrabeBexText.ResetMechanics;

                DrabeBexError error = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);

                AddToErrorList(testText, error);

                ActArmRackAdjustmentState = ArmRackAdjustmentState.ReadyState;
            }
            catch (Exception)
            {
            }
        }

        public async Task ResetXyAdjustmentAsync()
        {
            try
            {
                // On success the flow returns to ReadyState; a failure ends in
                // ResetXyAdjustmentFailedSate through DoFunctionAsync.
                await DoFunctionAsync(ArmRackAdjustmentState.ResetXyAdjustmentSate, "", DrabeBexMethods.ResetXyAdjustment, ArmRackAdjustmentState.ResetXyAdjustmentFailedSate, ArmRackAdjustmentState.ReadyState);
            }
            catch (Exception)
            {
            }
        }


        #endregion  //Tasks

        /// <summary>
        /// Runs a SynchronousExecutor for the method on the thread pool with the activity's
        /// cancellation source; the boxed result is cast by each caller to the type that method
        /// returns.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {

            return await Task.Run(async () =>
            {
                return await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource).Execute(0u);
            }, CancellationTokenSource.Token);
        }

        /// <summary>
        /// For the item with the given identifier, only the NA option stays checked and pass and
        /// fail are cleared.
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
        /// Builds one error entry from a non-zero error, putting "-" in place of any empty message,
        /// source or detail.
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            // Error code 0 means success and adds nothing.
            if (error.errorCode == 0)  // no error
            {
                return;
            }

            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;                                                           // test name
            ErrorData.ItemText2 = error.errorCode.ToString();                                     // error   
            ErrorData.ItemText2 = error.errorCode.ToString();                                     // error   
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";       // message
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";         // source
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
            ErrorList.Add(ErrorData);
        }

        /// <summary>
        /// Writes the record in a fixed order: start under the class's full type name, software
        /// version, results title with the checklist table, remarks, optional device errors, then
        /// append and finish before the customer report entry.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var result = new FormattedResult();

            // Depends on _instrumentInfo having been read during initialization.
            result.AppendTableRow(new TableRow { Values = new string[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });

            result.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(result);

            AppendRemarks(result);

            // The device-error section appears only when at least one non-zero error was logged.
            if (ErrorList.Count > 0)
            {
                result.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                // An exception while building error rows is swallowed; rows already appended stay
                // in the result and the record is still finished.
                try
                {
                    foreach (var item in ErrorList)
                    {
                        // Each row holds the test name followed by code, message, source and
                        // detail, each with its label.
                        result.AppendTableRow(new TableRow
                        {
                            Values = new string[]
                          {
                                   item.ItemText1, DrabeBexText.Code + ": " + item.ItemText2 ,DrabeBexText.Message + ": " + item.ItemText3, DrabeBexText.Source + ": " + item.ItemText4, DrabeBexText.Detail + ": " + item.ItemText5,
                          }
                        });
                    }
                }
                catch (Exception)
                {
                }
            }
            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);

            CreateCustomerReportEntry();
        }
    }
}
