/*
 * Runs a hands-on mechanical check of a device's rack, towers and arms as a checklist activity.
 * Initialization asks the device which towers, arms and KF function board are fitted, and OnReset
 * turns those flags into checklist items. The UI then calls the ManOp, StopRack and Proceed
 * methods. Each device call runs through ExecuteMethod, ticks Pass or Fail on the matching item,
 * adds failed calls to ErrorList and moves ActMechanicsTestState. The value converters at the end
 * map that state to whether the grid is enabled and visible. Activation needs an Idle core and
 * resets the mechanics first, and cancel and Proceed reset them as well.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Balance = PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using System.Windows.Data;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest
{
    public class PumpStirrerManTestActivity : ChecklistActivity
    {
        #region "Fields"
        /// <summary>
        /// Its CoreState gates activation, and every ExecuteMethod call wraps it in a new
        /// DrabeBexCommunication.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Used only for the availability queries in OnInitializeAsync; the test calls go through
        /// ExecuteMethod instead.
        /// </summary>
        private IDrabeBexCommunication _drabeBexCommunication;
        /// <summary>
        /// Starts at ReadyState; the UI reads this state through the converters below.
        /// </summary>
        private PumpStirrerManTestState _actMechanicsTestState = PumpStirrerManTestState.ReadyState;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        /// <summary>
        /// Gets one row for each failed device call from the AddToErrorList overloads; rows pile up
        /// across tests and nothing here removes them.
        /// </summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();
        /// <summary>
        /// Holds the most recently built error row and is replaced on each failure.
        /// </summary>
        IDrabeBexTestError ErrorData;

        /// <summary>
        /// Stays null until OnReset builds it, so Checklist, SetResult and DeleteResult depend on
        /// OnReset having run.
        /// </summary>
        private ChecklistItem[] _items;
        private string _deviceMessage;
        #endregion


        /// <summary>
        /// Each read builds a new option set through CreateOptions.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                return CreateOptions();
            }
        }

        /// <summary>
        /// Builds new option objects on each call, so every checklist item keeps its own IsChecked
        /// state; NA starts checked, meaning no result yet.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption { Name = PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail },
                new ChecklistItemOption { Name = PRIRONOR.Calralio.Balance.Properties.Text.NA, RelatedResult = ExecutorResult.NotAvailable, IsChecked = true }
            };
        }

        #region " Public Properties"
        /// <summary>
        /// Shows the error message and detail from a failed device call, or the exception message
        /// when the rack type query throws.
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
        /// Bound to the UI through IsGridEnabledConverter and IsGridVisibleConverter, so each
        /// change raises PropertyChanged to refresh them.
        /// </summary>
        public PumpStirrerManTestState ActMechanicsTestState
        {
            get
            {
                return _actMechanicsTestState;
            }
            set
            {
                _actMechanicsTestState = value;
                RaisePropertyChanged("ActMechanicsTestState");
            }
        }

        public override string Name
        {
            get
            {
                return DrabeBexText.PumpStirrerTitle;
            }
        }
        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }


        /// <summary>
        /// The four Has flags are filled from the device in OnInitializeAsync and decide in OnReset
        /// which tower and arm items exist.
        /// </summary>
        private bool _hasArmA;
        public bool HasArmA
        {
            get
            {
                return _hasArmA;
            }
            set
            {
                _hasArmA = value;
                RaisePropertyChanged("HasArmA");
            }
        }

        private bool _hasArmB;
        public bool HasArmB
        {
            get
            {
                return _hasArmB;
            }
            set
            {
                _hasArmB = value;
                RaisePropertyChanged("HasArmB");
            }
        }

        private bool _hasTowerA;
        public bool HasTowerA
        {
            get
            {
                return _hasTowerA;
            }
            set
            {
                _hasTowerA = value;
                RaisePropertyChanged("HasTowerA");
            }
        }

        private bool _hasTowerB;
        public bool HasTowerB
        {
            get
            {
                return _hasTowerB;
            }
            set
            {
                _hasTowerB = value;
                RaisePropertyChanged("HasTowerB");
            }
        }


        /// <summary>
        /// When true, DoTestAsync runs tower and arm tests even with a rack present instead of
        /// asking for the rack to be removed.
        /// </summary>
        private bool HasKfFunctionBoard;


        /// <summary>
        /// After a rack stop, which leaves RackTestDoneState, this only returns to ReadyState so
        /// another test can run; in any other state it resets the mechanics, marks the checklist
        /// ReadyToFinish and finishes the activity.
        /// </summary>
        public async Task Proceed()
        {
            if (ActMechanicsTestState == PumpStirrerManTestState.RackTestDoneState)
            {
                ActMechanicsTestState = PumpStirrerManTestState.ReadyState;
            }
            else
            {
                await ResetMechanicsAsync();
                State = ChecklistActivityState.ReadyToFinish;
                await Finish();
            }
        }

        /// <summary>
        /// The two rack items are always added, while the tower and arm items depend on flags that
        /// must already be set when this runs. Each item gets its own options from CreateOptions
        /// with NA checked, and the base reset runs only after _items is replaced.
        /// </summary>
        protected override void OnReset()
        {
            List<ChecklistItem> items = new List<ChecklistItem>();
            // The second argument is the identifier that SetResult and DeleteResult match against.
            items.Add(new ChecklistItem("", "RackCcwTest", "DrabeBex:TheRackIsTurningWithoutProblems", CreateOptions(), true));
            items.Add(new ChecklistItem("", "RackCcTest", "DrabeBex:TheRackIsTurningWithoutProblems", CreateOptions(), true));
            if (HasTowerA)
                items.Add(new ChecklistItem("", "TowerATest", "DrabeBex:TowerATestResultReturnedFromInstrument", CreateOptions(), false));
            if (HasTowerB)
                items.Add(new ChecklistItem("", "TowerBTest", "DrabeBex:TowerBTestResultReturnedFromInstrument", CreateOptions(), false));
            if (HasArmA)
                items.Add(new ChecklistItem("", "ArmATest", "DrabeBex:ArmATestResultReturnedFromInstrument", CreateOptions(), false));
            if (HasArmB)
                items.Add(new ChecklistItem("", "ArmBTest", "DrabeBex:ArmBTestResultReturnedFromInstrument", CreateOptions(), false));
            _items = items.ToArray();
            base.OnReset();
        }
        #endregion

        public PumpStirrerManTestActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.SchedulerEvents, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
        }

        /// <summary>
        /// Reads the hardware setup before the base initialization; the queries use the activity's
        /// CancellationTokenSource token rather than the cancellationToken parameter.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            HasArmA = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, jalraRio.EDrabeBexTower.eDrabeBexTower_TowerA);
            HasArmB = await _drabeBexCommunication.IsArmAvailable(CancellationTokenSource.Token, jalraRio.EDrabeBexTower.eDrabeBexTower_TowerB);
            HasTowerA = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, jalraRio.EDrabeBexTower.eDrabeBexTower_TowerA);
            HasTowerB = await _drabeBexCommunication.IsTowerAvailable(CancellationTokenSource.Token, jalraRio.EDrabeBexTower.eDrabeBexTower_TowerB);
            HasKfFunctionBoard = await _drabeBexCommunication.HasKfFunctionBoardAsync(CancellationTokenSource.Token);
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// ResetMechanicsAsync catches its own exceptions, so base.OnCancelAsync still runs when
        /// the reset fails.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// Throws ConnectionRequiredException unless the core is Idle, so the mechanics are reset
        /// and the base activation runs only on an idle core.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Idle)
            {
                throw new ConnectionRequiredException();
            }

            await ResetMechanicsAsync();
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Tower and arm tests share this flow: clear the item back to NA, show the running state,
        /// check the rack type, run the test method, log any error, tick Pass or Fail, and end in
        /// RackIsTurningState or errorState.
        /// </summary>
        private async Task DoTestAsync(PumpStirrerManTestState state, string test, string errorText, DrabeBexMethods method, PumpStirrerManTestState errorState)
        {
            DeleteResult(test);
            ActMechanicsTestState = state;
            try
            {
                var retVal = await ExecuteMethod(DrabeBexMethods.GetRackType);
                // A rack type other than eWithoutRack with no KF function board stops in
                // RemoveRackState without running the test. For example, a rack present with
                // HasKfFunctionBoard false leaves the item at NA.
                if ((EModernTimes_RackType)retVal != EModernTimes_RackType.eWithoutRack && !HasKfFunctionBoard)
                {
                    ActMechanicsTestState = PumpStirrerManTestState.RemoveRackState;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Only the rack type query is guarded; its exception text is shown and the state
                // moves to errorState.
                DeviceMessage = ex.Message;
                ActMechanicsTestState = errorState;
                return;
            }
            // An exception from this call is not caught here and reaches the caller.
            var returnvalue = await ExecuteMethod(method);
            var retVal1 = (jalraRio.DrabeBexError)returnvalue;
            AddToErrorList(errorText, retVal1);
            // An errorCode of 0 ticks Pass and any other value ticks Fail.
            SetResult(retVal1.errorCode == 0u ? ExecutorResult.Pass : ExecutorResult.Fail, test);
            if (retVal1.errorCode == 0u)
                _actMechanicsTestState = ActMechanicsTestState = PumpStirrerManTestState.RackIsTurningState;
            else
            {
                DeviceMessage = retVal1.errorMessage + " " + retVal1.errorDetail;
                ActMechanicsTestState = errorState;
            }
        }

        /// <summary>
        /// The four tower and arm entry points differ only in the state, identifier, text, method
        /// and failure state they pass to DoTestAsync.
        /// </summary>
        public async Task ManOpTowerAAsync()
        {
            await DoTestAsync(PumpStirrerManTestState.TowerATestState, "TowerATest", DrabeBexText.TowerATest, DrabeBexMethods.ManOpTowerA, PumpStirrerManTestState.TowerATestFailedState);
        }

        public async Task ManOpTowerBAsync()
        {
            await DoTestAsync(PumpStirrerManTestState.TowerBTestState, "TowerBTest", DrabeBexText.TowerBTest, DrabeBexMethods.ManOpTowerB, PumpStirrerManTestState.TowerBTestFailedState);
        }

        public async Task ManOpArmAAsync()
        {
            await DoTestAsync(PumpStirrerManTestState.ArmATestState, "ArmATest", DrabeBexText.ArmATest, DrabeBexMethods.ManOpArmA, PumpStirrerManTestState.ArmATestFailedState);
        }

        public async Task ManOpArmBAsync()
        {
            await DoTestAsync(PumpStirrerManTestState.ArmBTestState, "ArmBTest", DrabeBexText.ArmBTest, DrabeBexMethods.ManOpArmB, PumpStirrerManTestState.ArmBTestFailedState);
        }

        /// <summary>
        /// Rack rotation skips the rack type check and ticks no Pass or Fail; it clears the item,
        /// logs a non-zero error and sets RackIsTurningState or RackCcwFailedTestState.
        /// </summary>
        public async Task ManOpRackCcwAsync()
        {
            DeleteResult("RackCcwTest");
            var returnvalue = await ExecuteMethod(DrabeBexMethods.ManOpRackCCW);
            var retVal1 = (jalraRio.DrabeBexError)returnvalue;
            AddToErrorList(DrabeBexText.RotateRack, retVal1);
            if (retVal1.errorCode == 0u)
                _actMechanicsTestState = ActMechanicsTestState = PumpStirrerManTestState.RackIsTurningState;
            else
            {
                DeviceMessage = retVal1.errorMessage + " " + retVal1.errorDetail;
                ActMechanicsTestState = PumpStirrerManTestState.RackCcwFailedTestState;
            }
        }

        /// <summary>
        /// Works like ManOpRackCcwAsync with the clockwise method and the RackCwFailedTestState
        /// failure state.
        /// </summary>
        public async Task ManOpRackCwAsync()
        {
            DeleteResult("RackCwTest");
            var returnvalue = await ExecuteMethod(DrabeBexMethods.ManOpRackCW);
            var retVal1 = (jalraRio.DrabeBexError)returnvalue;
            AddToErrorList(DrabeBexText.RotateRack, retVal1);
            if (retVal1.errorCode == 0u)
                _actMechanicsTestState = ActMechanicsTestState = PumpStirrerManTestState.RackIsTurningState;
            else
            {
                DeviceMessage = retVal1.errorMessage + " " + retVal1.errorDetail;
                ActMechanicsTestState = PumpStirrerManTestState.RackCwFailedTestState;
            }
        }

        public async Task StopRackAsync()
        {
            // The state is set before the drive stops, so a Proceed call afterwards returns to
            // ReadyState instead of finishing.
            ActMechanicsTestState = PumpStirrerManTestState.RackTestDoneState;
            string message = DrabeBexText.StopRack;
            // StopRackDrive returns a bool rather than an DrabeBexError, so the bool overload of
            // AddToErrorList is used.
            var retVal1 = (bool)await ExecuteMethod(DrabeBexMethods.StopRackDrive);
            // A false return adds a row with error code 1.
            AddToErrorList(message, retVal1);
        }

        /// <summary>
        /// Shows ResetMechanicsState while the device resets and returns to ReadyState only after
        /// the call ends. Any exception is caught and leaves ResetMechanicsState, which
        /// IsGridVisibleConverter maps to Collapsed.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActMechanicsTestState = PumpStirrerManTestState.ResetMechanicsState;
                string message = DrabeBexText.ResetMechanics;
                var retVal1 = (jalraRio.DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics);
                AddToErrorList(message, retVal1);
                ActMechanicsTestState = PumpStirrerManTestState.ReadyState;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each call builds a new DrabeBexCommunication on the core and runs the executor on the
        /// thread pool. It is cancelled through the activity's CancellationTokenSource.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod)
        {
            // If the token is already cancelled, Task.Run cancels the task before the executor
            // starts; callers cast the returned object to DrabeBexError or bool depending on the
            // method.
            return await Task.Run(async () =>
            {
                return await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod, CancellationTokenSource)
                    .Execute();
            }, CancellationTokenSource.Token);
        }

        #region "Result table handling"

        /// <summary>
        /// On every item with the given identifier, checks exactly the option whose RelatedResult
        /// equals result and unchecks the rest; an unknown identifier changes nothing.
        /// </summary>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            foreach (IChecklistItem item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (IChecklistItemOption option in item.Options)
                    {
                        option.IsChecked = option.RelatedResult == result;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the item to no result by comparing option Name with the NA text rather than
        /// RelatedResult.
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (IChecklistItem item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (IChecklistItemOption option in item.Options)
                    {
                        option.IsChecked = option.Name == PRIRONOR.Calralio.Balance.Properties.Text.NA;
                    }
                }
            }
        }

        /// <summary>
        /// Only a non-zero errorCode adds a row, and empty message, source or detail strings show
        /// as "-". For example, errorCode 5 with an empty source gives the row (test, "5", message,
        /// "-", detail).
        /// </summary>
        private void AddToErrorList(string test, jalraRio.DrabeBexError error)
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
        /// Here true means success, so only false adds a row, with code "1" and "-" in the other
        /// columns.
        /// </summary>
        private void AddToErrorList(string test, bool error)
        {
            if (error)
                return;
            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = "1";
            ErrorData.ItemText3 = "-";
            ErrorData.ItemText4 = "-";
            ErrorData.ItemText5 = "-";
            ErrorList.Add(ErrorData);
        }

        #endregion
    }

    #region "Converters"
    /// <summary>
    /// Returns Visible only when both of the first two bound values are non-null; at least two
    /// values are needed because values[1] is read.
    /// </summary>
    public class MyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] != null && values[1] != null)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// These converters are one-way, and every ConvertBack throws NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns the strings "true" or "false" rather than bool. Controls are enabled in ReadyState,
    /// the failure states, RackTestDoneState and RemoveRackState, and disabled in any other state,
    /// such as RackIsTurningState or ResetMechanicsState, or for null.
    /// </summary>
    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var valueAsEnum = (PumpStirrerManTestState)value;
                if (valueAsEnum == PumpStirrerManTestState.ReadyState ||
                    valueAsEnum == PumpStirrerManTestState.RackCcwFailedTestState ||
                    valueAsEnum == PumpStirrerManTestState.RackCwFailedTestState ||
                    valueAsEnum == PumpStirrerManTestState.TowerATestFailedState ||
                    valueAsEnum == PumpStirrerManTestState.TowerBTestFailedState ||
                    valueAsEnum == PumpStirrerManTestState.ArmATestFailedState ||
                    valueAsEnum == PumpStirrerManTestState.ArmBTestFailedState ||
                    valueAsEnum == PumpStirrerManTestState.RackTestDoneState ||
                    valueAsEnum == PumpStirrerManTestState.RemoveRackState)
                    return "true";
                else
                    return "false";
            }
            else
                return "false";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Collapses the grid only in ResetMechanicsState or for a null value and returns the strings
    /// "Visible" or "Collapsed" rather than Visibility values.
    /// </summary>
    public class IsGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var valueAsEnum = (PumpStirrerManTestState)value;
                if (valueAsEnum != PumpStirrerManTestState.ResetMechanicsState)
                    return "Visible";
                else
                    return "Collapsed";
            }
            else
                return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion
}
