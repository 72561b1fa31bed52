/*
 * Reads every min-weigh method slot from a balance, lets the user pick an existing slot or an
 * empty one, and writes the edited settings back in two steps. OnInitializeAsync requires an
 * online core. OnActivateAsync fills LoadMinWeighDataSettings through DoStartSequenceAsync, and
 * OnActivatedAsync puts the balance into weighing mode before State reaches InInitState. Each
 * Proceed call then moves State one step: from selection to entering weighing settings, then
 * saving them, then saving method, ranges and due date, restarting the balance and writing a
 * record. Selection changes in the shared settings object feed back into State through the
 * PropertyChanged handler, and DeleteMinWeigh and Reset re-read slots from the balance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh
{
    /// <summary>
    /// Each lifecycle override calls its base implementation only after its own checks and balance
    /// calls succeed, so an exception there also skips the base step.
    /// </summary>
    public class LoadMinWeighActivity : BaseActivity
    {
        #region private & protected fields

        protected Logger _logger = new Logger();
        /// <summary>
        /// Created once here and never reassigned in this class, so the PropertyChanged
        /// subscription made in the constructor stays attached to the object that Proceed,
        /// DeleteMinWeigh and CreateNewMinWeigh read from.
        /// </summary>
        private LoadMinWeighDataSettings _loadMinWeighDataSettings = new LoadMinWeighDataSettings();
        protected readonly IModularBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private ICore _core;
        /// <summary>
        /// Written only through the State setter, so every change raises a "State" notification.
        /// </summary>
        private LoadMinWeighState _state;
        private ErrorState _errorState;
        private readonly IRecordService _recordService;
        #endregion

        #region properties

        public override string Name
        {
            get { return Text.LoadMinWeighData; }
        }

        protected IBalanceModeManager BalanceModeManager
        {
            get { return _balanceModeManager; }
        }

        protected ICore Core
        {
            get { return _core; }
        }

        /// <summary>
        /// Aktueller Zustand
        /// </summary>
        public LoadMinWeighState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Equal values are ignored, so setting the same state twice raises no
                // notification.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// Aktueller Zustand für Fehlerfälle
        /// </summary>
        public ErrorState ErrorState
        {
            get
            {
                return _errorState;
            }
            set
            {
                if (value != _errorState)
                {
                    _errorState = value;
                    RaisePropertyChanged("ErrorState");
                }
            }
        }

        public LoadMinWeighDataSettings LoadMinWeighDataSettings
        {
            get { return _loadMinWeighDataSettings; }
        }

        /// <summary>
        /// True in every state except the four idle or selection ones. For example, SwitchingMode,
        /// EnterWeighingSettings, LoadingDataFailed and Finished all report unsaved data.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                return State != LoadMinWeighState.Initializing &&
                       State != LoadMinWeighState.InInitState &&
                       State != LoadMinWeighState.CreateMinWeighSelected &&
                       State != LoadMinWeighState.ExistingMinWeighSelected;
            }
        }
        #endregion
        #region  ctor
        /// <summary>
        /// Rejects a null in any of the five arguments. readabilityList is used only to copy its
        /// List into the settings object.
        /// </summary>
        public LoadMinWeighActivity(IModularBalance balance, ICore core, ISelectableReadabilityList readabilityList,
                                    IRecordService recordService, IBalanceModeManager balanceModeManager)
        {
            if (balance == null) throw new ArgumentNullException("balance");
            if (core == null) throw new ArgumentNullException("core");
            if (readabilityList == null) throw new ArgumentNullException("readabilityList");
            if (recordService == null) throw new ArgumentNullException("recordService");
            if (balanceModeManager == null) throw new ArgumentNullException("balanceModeManager");
            _balance = balance;
            _core = core;
            _recordService = recordService;
            _balanceModeManager = balanceModeManager;
            _loadMinWeighDataSettings.ReadabilityList = readabilityList.List;
            _loadMinWeighDataSettings.PropertyChanged += LoadMinWeighDataSettings_PropertyChanged;
        }

        /// <summary>
        /// Acts only on SelectedMinWeighData, and only while in InInitState or a selection state,
        /// so a selection made mid-wizard leaves State alone. The empty-name check runs second and
        /// wins. An entry with Id 3 and an empty MethodName ends in CreateMinWeighSelected. An
        /// entry with Id 0 and a non-empty name leaves State unchanged.
        /// </summary>
        private void LoadMinWeighDataSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedMinWeighData":
                    if (State == LoadMinWeighState.CreateMinWeighSelected
                        || State == LoadMinWeighState.ExistingMinWeighSelected
                        || State == LoadMinWeighState.InInitState)
                    {
                        if (LoadMinWeighDataSettings.SelectedMinWeighData.Id != 0)
                            State = LoadMinWeighState.ExistingMinWeighSelected;

                        if (LoadMinWeighDataSettings.SelectedMinWeighData.MethodName == String.Empty)
                            State = LoadMinWeighState.CreateMinWeighSelected;
                    }
                    break;
            }
        }
        #endregion 
        #region  methods

        #region initialization
        #region OnInitializeAsync

        /// <summary>
        /// The exception is thrown before base.OnInitializeAsync, so the base initialization never
        /// runs while the core is not RunningOnline.
        /// </summary>
        protected async override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.RunningOnline) throw new ConnectionRequiredException();
            await base.OnInitializeAsync(cancellationToken);
        }
        #endregion 
        #region OnActivateAsync

        protected async override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Initializing is one of the states for which HasUnsavedData reports false while the
            // balance is being read.
            State = LoadMinWeighState.Initializing;
            // DoStartSequenceAsync computes and stores the same value again, so this assignment is
            // overwritten once the start sequence gets that far.
            LoadMinWeighDataSettings.NextMinWeighTestDate = GenerateNextMinWeighTestDate();
            await DoStartSequenceAsync(cancellationToken);
            if (LoadMinWeighDataSettings.MinWeighDataList == null)
            {
                throw new Exception(Text.InstrumentBusyInstruction);
            }
            await base.OnActivateAsync(cancellationToken);
        }
        #endregion 
        #region OnActivatedAsync
        /// <summary>
        /// The balance is switched to weighing mode only after activation has loaded the data.
        /// InInitState, which Proceed needs for its first step, is set only after the mode switch
        /// and the base call succeed.
        /// </summary>
        protected async override Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The callback maps the manager's SwitchingMode to the activity's SwitchingMode
                // and any other manager state to AwaitingApprovedModeSwitch. Proceed ignores calls
                // in both of these states.
                await _balanceModeManager.EnsureModeAsync(
                    BalanceMode.Weighing,
                    state => State = state == BalanceModeManagerState.SwitchingMode
                        ? LoadMinWeighState.SwitchingMode
                        : LoadMinWeighState.AwaitingApprovedModeSwitch,
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through unchanged so callers can tell it apart from a
                // failure.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is reported with the instrument-busy text, and the original
                // exception is kept as the inner exception.
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
            await base.OnActivatedAsync(cancellationToken);
            State = LoadMinWeighState.InInitState;
        }

        #endregion 
        #endregion 
        #region public functions

        #region Proceed
        /// <summary>
        /// Each call advances one step. The sequence is: selection states go to
        /// EnterWeighingSettings, which saves weighing parameters and goes to EnterMinWeighValues,
        /// which saves the min-weigh data and goes to Finished. Calls during mode switching or
        /// loading do nothing. States with no case, such as Finished or LoadingDataFailed, also
        /// fall through with no effect.
        /// </summary>
        public async Task Proceed()
        {
            try
            {
                switch (State)
                {
                    case LoadMinWeighState.InInitState:
                    case LoadMinWeighState.CreateMinWeighSelected:
                    case LoadMinWeighState.ExistingMinWeighSelected:
                    {
                        State = LoadMinWeighState.EnterWeighingSettings;
                    }
                    break;
                    case LoadMinWeighState.SwitchingMode:
                    case LoadMinWeighState.AwaitingApprovedModeSwitch:
                    case LoadMinWeighState.LoadingWeighingSettings:
                    case LoadMinWeighState.LoadingMinWeighValues:
                        break;
                    case LoadMinWeighState.EnterWeighingSettings:
                    {
                        // The loading state is set before the await, so a second Proceed call
                        // during the save hits the no-op cases.
                        State = LoadMinWeighState.LoadingWeighingSettings;
                        await LoadMinWeighWeighingSettingsAsync(LoadMinWeighDataSettings.SelectedMinWeighData, CancellationTokenSource.Token);
                        State = LoadMinWeighState.EnterMinWeighValues;
                    }
                    break;
                    case LoadMinWeighState.EnterMinWeighValues:
                    {
                        State = LoadMinWeighState.LoadingMinWeighValues;
                        await LoadMinWeighDataParametersAsync(LoadMinWeighDataSettings.SelectedMinWeighData, LoadMinWeighDataSettings.NextMinWeighTestDate, CancellationTokenSource.Token);
                        // Runs only after every balance write has succeeded. CreateRecord logs its
                        // own errors, so a record failure does not turn the step into a failure.
                        CreateRecord(LoadMinWeighDataSettings.SelectedMinWeighData, LoadMinWeighDataSettings.NextMinWeighTestDate);
                        State = LoadMinWeighState.Finished;
                        Result = ExecutorResult.Success;
                    }
                    // Only the EnterMinWeighValues branch reaches this call, so completion is
                    // raised once, after Result is set to Success.
                    RaiseCompleted();
                    break;
                }
            }
            catch (CommandFailedException sicsEx)
            {
                // ErrorState is not touched here, so a CommandFailed_L set by
                // LoadMinWeighDataParametersAsync is kept.
                _logger.Debug(sicsEx);
                State = LoadMinWeighState.LoadingDataFailed;
                Result = ExecutorResult.Failure;
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure overwrites ErrorState with LoadMinWeighFailed before the
                // exception is rethrown.
                ErrorState = ErrorState.LoadMinWeighFailed;
                State = LoadMinWeighState.LoadingDataFailed;
                Result = ExecutorResult.Failure;
                _logger.Debug(ex);
                Console.WriteLine(ex);
                throw;
            }
        }
        #endregion

        #region CreateNewMinWeigh

        /// <summary>
        /// State is set first so the selection handler, which only reacts in selection states, also
        /// runs when this is called from a later step. First throws if no slot has an empty
        /// MethodName.
        /// </summary>
        public void CreateNewMinWeigh()
        {
            State = LoadMinWeighState.CreateMinWeighSelected;
            LoadMinWeighDataSettings.SelectedMinWeighData = LoadMinWeighDataSettings.MinWeighDataList.First(x => x.MethodName == String.Empty);
        }
        #endregion 
        #region Reset
        /// <summary>
        /// Zurücksetzen der Wägeprogrammübersicht und auslesen der Daten aus der Waage
        /// </summary>
        public virtual async Task Reset()
        {
            // Reloads every slot into a new collection and clears the selected Id through
            // DoStartSequenceAsync, then returns to InInitState. An exception is rethrown before
            // InInitState is set.
            await DoStartSequenceAsync(CancellationTokenSource.Token);
            State = LoadMinWeighState.InInitState;
        }
        #endregion 
        #endregion  public functions
        #region private functions
        #region GenerateNextMinWeighTestDate
        /// <summary>
        /// Returns the last day of the month one year ahead. From the 5th of March it gives the
        /// 31st of March next year. From the 29th of February, AddYears(1) gives the 28th of
        /// February, and the month end is then the 28th as well.
        /// </summary>
        private DateTime GenerateNextMinWeighTestDate()
        {
            
            var oneYearFromNow = DateTime.Today.AddYears(1);
            var DaysInMonth = DateTime.DaysInMonth(oneYearFromNow.Year, oneYearFromNow.Month);
            return new DateTime(oneYearFromNow.Year, oneYearFromNow.Month, DaysInMonth);
        }
        #endregion 
        #region DoStartSequenceAsync
        /// <summary>
        /// Resets ErrorState and State, then awaits the balance reads one after another and builds
        /// a new MinWeighDataList. Because the list is replaced and not cleared, code holding the
        /// old collection keeps stale entries.
        /// </summary>
        private async Task DoStartSequenceAsync(CancellationToken cancellationToken)
        {
            try
            {
                ErrorState = ErrorState.NoError;
                State = LoadMinWeighState.Initializing;
                // The selection handler and DeleteMinWeigh both test this Id, and 0 is the value
                // they treat as no existing method.
                LoadMinWeighDataSettings.SelectedMinWeighData.Id = 0;
                var minWeights = await _balance.GetMinWeighMethodsListAsync(cancellationToken);
                var minWeightsLimits = await _balance.GetMinWeighLimitsListAsync(cancellationToken);
                var minWeightsWeighingParameters = await _balance.GetMinWeighWeighingParametersListAsync(cancellationToken);
                var maxCapacity = await _balance.GetBalanceMaxCapacityAsync(cancellationToken);
                LoadMinWeighDataSettings.WeighingSettings = (await _balance.GetBalanceCondition(cancellationToken)).WeighingSetting;
                LoadMinWeighDataSettings.WeighingModeList = await _balance.GetWeighingModesAsync(cancellationToken);
                LoadMinWeighDataSettings.EnvironmentModeList = await _balance.GetEnvironmentModesAsync(cancellationToken);
                LoadMinWeighDataSettings.ValueReleaseList = await _balance.GetValueReleasesAsync(cancellationToken);
                var minWeighCalibrationDate = await _balance.GetMinWeighNextTestDateAsync(cancellationToken);
                // Stored as a short date string in the current culture, for display only. The date
                // saved to the balance is NextMinWeighTestDate.
                LoadMinWeighDataSettings.CurrentNextMinWeighTestDate = minWeighCalibrationDate.ToShortDateString();

                // Same calculation as GenerateNextMinWeighTestDate, repeated here so Reset also
                // restores the default due date.
                var oneYearFromNow = DateTime.Today.AddYears(1);
                var DaysInMonth = DateTime.DaysInMonth(oneYearFromNow.Year, oneYearFromNow.Month);
                LoadMinWeighDataSettings.NextMinWeighTestDate = new DateTime(oneYearFromNow.Year, oneYearFromNow.Month, DaysInMonth);
                LoadMinWeighDataSettings.MinWeighDataList = new System.Collections.ObjectModel.ObservableCollection<MinWeighData>();
                // Slots are looked up by keys 1 through Count. With three methods, keys 1, 2 and 3
                // are read, and each key becomes the entry's Id.
                for (int methodIndex = 1; methodIndex <= minWeights.Count; methodIndex++)
                {
                    var minWeigh = minWeights[methodIndex];
                    // Splits the second element of the method tuple into tolerance text and
                    // expansion factor.
                    var toleranceAndExpansionFactor = GetToleranceAndExpansionFactor(minWeigh.Item2);

                    // Each method has three range limit pairs at positions 0 to 2, passed in order
                    // with the tolerance text.
                    var minWeighData = new MinWeighData(minWeigh.Item1,
                        minWeightsLimits[methodIndex][0].Item1, minWeightsLimits[methodIndex][0].Item2,
                        minWeightsLimits[methodIndex][1].Item1, minWeightsLimits[methodIndex][1].Item2,
                        minWeightsLimits[methodIndex][2].Item1, minWeightsLimits[methodIndex][2].Item2,
                        toleranceAndExpansionFactor.Item1)
                    {
                        Id = methodIndex
                    ,
                        MaxCapacity = maxCapacity
                    };
                    minWeighData.SelectedExpansionFactor = toleranceAndExpansionFactor.Item2;
                    var weighingParameter = new WeighingSetting();
                    if (minWeighData.ShowData)
                    {
                        // Suppress Exceptions on Unknown Method Index
                        weighingParameter = minWeightsWeighingParameters[methodIndex];
                    }
                    minWeighData.WeighingSettings = weighingParameter;
                    LoadMinWeighDataSettings.MinWeighDataList.Add(minWeighData);
                }
            }
            catch (ConnectorException connEx)
            {
                ErrorState = ErrorState.InstrumentBusy;
                State = LoadMinWeighState.ReadyToFinish;
                Result = ExecutorResult.CommFailure;
                _logger.Debug(connEx);
                Console.WriteLine(connEx);
                throw;
            }
            catch (Exception ex)
            {
                _logger.Debug(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Blank input, or input without a comma, gives ("0.0", K2). Otherwise the tolerance is the
        /// text between the first and second comma, with '%' replaced by a space and then trimmed.
        /// For example, "3sd,1.5%" gives "1.5" and K3. This is the same shape
        /// LoadMinWeighDataParametersAsync writes: prefix, comma, number, percent sign.
        /// </summary>
        private Tuple<string, ExpansionFactor> GetToleranceAndExpansionFactor(string minWeightsItem2)
        {
            if (string.IsNullOrWhiteSpace(minWeightsItem2) || !minWeightsItem2.Contains(","))
            {
                return new Tuple<string, ExpansionFactor>(
                    "0.0",
                    ExpansionFactor.K2);
            }
            return new Tuple<string, ExpansionFactor>(
                minWeightsItem2.Split(',')[1].Replace('%', ' ').Trim(),
                GetExpansionFactorFromString(minWeightsItem2));
        }

        /// <summary>
        /// Compares only the first two characters, case-sensitively. "1s…" gives K1 and "3s…" gives
        /// K3. Anything else, including input shorter than two characters, gives K2.
        /// </summary>
        private ExpansionFactor GetExpansionFactorFromString(string input)
        {
            //case sensitive
            var returnValue = ExpansionFactor.K2;
            if (input.Length >= 2)
            {
                switch (input.Substring(0, 2))
                {
                    case "1s":
                    case "1sd":
                        returnValue = ExpansionFactor.K1;
                        break;
                    case "2s":
                    case "2sd":
                        returnValue = ExpansionFactor.K2;
                        break;
                    case "3s":
                    case "3sd":
                        returnValue = ExpansionFactor.K3;
                        break;
                    default:
                        returnValue = ExpansionFactor.K2;
                        break;
                }
            }
            return returnValue;
        }
        #endregion 
        #region DeleteMinWeigh

        /// <summary>
        /// A null index does nothing. Otherwise the slot's name and description are cleared, all
        /// three ranges are zeroed, and default weighing parameters are written before the restart.
        /// There is no catch, so a failed balance call propagates and State stays DeletingMethod.
        /// </summary>
        public virtual async Task DeleteMinWeigh(int? minWeighIndexToDelete)
        {
            if (minWeighIndexToDelete != null)
            {
                // Kept so the wizard can return to where it was when a slot other than the
                // selected one is deleted.
                var currentState = State;
                State = LoadMinWeighState.DeletingMethod;
                var cancellationToken = CancellationTokenSource.Token;
                var minWeighIndex = minWeighIndexToDelete.Value;
                const string methodName = "";
                const string weighingToleranceDescription = "";
                await _balance.SaveMinWeighParametersAsync(minWeighIndex, methodName, weighingToleranceDescription, cancellationToken);
                for (int rangeIndex = 0; rangeIndex < 3; rangeIndex++)
                {
                    const decimal tareValue = 0, smallestNetWeight = 0;
                    await _balance.SaveMinWeighSettingsAsync(minWeighIndex, rangeIndex, tareValue, smallestNetWeight, cancellationToken);
                }
                var weighingParameters = new WeighingSetting();
                await _balance.SaveMinWeighWeighingParametersAsync(minWeighIndex, weighingParameters, cancellationToken);
                // The slot is re-read after the restart, so the list entry shows what the balance
                // reports once the cleared values are in effect.
                await _balance.RestartSoftwareAsync(cancellationToken);
                var minWeighData = await GetSingleMinWeighDataFromBalanceAsync(minWeighIndex, cancellationToken);
                // The existing entry is updated in place, so the collection and any reference held
                // by the UI stay the same objects. First throws if no entry has that Id.
                LoadMinWeighDataSettings.MinWeighDataList.First(x => x.Id == minWeighIndexToDelete).UpdateValues(minWeighData);
                // When the selected slot was deleted, its Id is zeroed and the wizard returns to
                // InInitState, so Proceed cannot continue with a removed method.
                if (LoadMinWeighDataSettings.SelectedMinWeighData.Id == minWeighIndexToDelete)
                {
                    LoadMinWeighDataSettings.SelectedMinWeighData.Id = 0;
                    State = LoadMinWeighState.InInitState;
                }
                else
                {
                    State = currentState;
                }
            }
        }

        /// <summary>
        /// Single-slot form of the DoStartSequenceAsync loop, using 0-based range positions. Unlike
        /// the loop, it reads weighing parameters without checking ShowData.
        /// </summary>
        private async Task<MinWeighData> GetSingleMinWeighDataFromBalanceAsync(int methodIndex, CancellationToken cancellationToken)
        {
            var minWeigh = await _balance.GetMinWeighMethodAsync(methodIndex, cancellationToken);
            var toleranceAndExpansionFactor = GetToleranceAndExpansionFactor(minWeigh.Item2);

            var minWeightsLimits = await _balance.GetMinWeighLimitsAsync(methodIndex, cancellationToken);
            var minWeightsWeighingParameters = await _balance.GetMinWeighWeighingParametersAsync(methodIndex, cancellationToken);
            var maxCapacity = await _balance.GetBalanceMaxCapacityAsync(cancellationToken);
            return new MinWeighData(minWeigh.Item1,
                    minWeightsLimits[0].Item1, minWeightsLimits[0].Item2,
                    minWeightsLimits[1].Item1, minWeightsLimits[1].Item2,
                    minWeightsLimits[2].Item1, minWeightsLimits[2].Item2,
                    toleranceAndExpansionFactor.Item1)
                {
                    Id = methodIndex
                    ,
                    MaxCapacity = maxCapacity
                ,
                    SelectedExpansionFactor = toleranceAndExpansionFactor.Item2
                ,
                    WeighingSettings = minWeightsWeighingParameters
                };
            }
        #endregion 
        #region LoadMinWeighWeighingSettingsAsync
        /// <summary>
        /// Writes only the selected slot's weighing settings. Proceed calls this in the
        /// EnterWeighingSettings step, before any min-weigh values are saved.
        /// </summary>
        private async Task LoadMinWeighWeighingSettingsAsync(MinWeighData data, CancellationToken cancellationToken)
        {
            await _balance.SaveMinWeighWeighingParametersAsync(data.Id, data.WeighingSettings, cancellationToken);
        }
        #endregion 
        #region LoadMinWeighDataParametersAsync
        /// <summary>
        /// The description is built as the command prefix, a comma and space, the tolerance, then a
        /// percent sign. The culture's decimal separator becomes '.', so a German tolerance "0,1"
        /// is sent as "…, 0.1%". After the three ranges and the due date are written, the balance
        /// is restarted and the slot is made the active method.
        /// </summary>
        protected virtual async Task LoadMinWeighDataParametersAsync(MinWeighData data, DateTime nextCalibrationDate, CancellationToken cancellationToken)
        {
            var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var methodName = data.MethodName;
            var weighingToleranceDescription = data.GetSelectedExpansionFactorForCommand() + ", "
                                               + data.WeighingTolerance.Replace(decimalSeparator, ".") + "%";
            try
            {


                // Only a rejection of this first write sets CommandFailed_L. Failures in the later
                // writes propagate without changing ErrorState here.
                await _balance.SaveMinWeighParametersAsync(data.Id, methodName, weighingToleranceDescription, cancellationToken);
            }
            catch (CommandFailedException sicsCmd)
            {
                _logger.Error(sicsCmd.Message);
                ErrorState = ErrorState.CommandFailed_L;
                throw;
            }
            var tare1 = data.GetDecimalValue(data.Tare1);
            var smallestNetWeight1 = data.GetDecimalValue(data.SmallestNetWeight1);
            await _balance.SaveMinWeighSettingsAsync(data.Id, 0, tare1, smallestNetWeight1, cancellationToken);

            // Ranges beyond RangeCount are written as zeros. With RangeCount 2, range index 1 gets
            // Tare2 and SmallestNetWeight2, and range index 2 is cleared to 0 and 0.
            decimal tare2 = data.RangeCount >= 2 ? data.GetDecimalValue(data.Tare2) : decimal.Zero;
            decimal smallestNetWeight2 = data.RangeCount >= 2 ? data.GetDecimalValue(data.SmallestNetWeight2) : decimal.Zero;
            await _balance.SaveMinWeighSettingsAsync(data.Id, 1, tare2, smallestNetWeight2, cancellationToken);

            decimal tare3 = data.RangeCount >= 3 ? data.GetDecimalValue(data.Tare3) : decimal.Zero;
            decimal smallestNetWeight3 = data.RangeCount >= 3 ? data.GetDecimalValue(data.SmallestNetWeight3) : decimal.Zero;
            await _balance.SaveMinWeighSettingsAsync(data.Id, 2, tare3, smallestNetWeight3, cancellationToken);

            // SaveDueDateAsync takes no method index, so this date is written for the balance as a
            // whole, not for one slot.
            await _balance.SaveDueDateAsync(nextCalibrationDate, cancellationToken);
            await _balance.RestartSoftwareAsync(cancellationToken);
            await _balance.SetMinWeighMethod(data.Id, cancellationToken);
        }
        #endregion 
        #region CreateRecord
        /// <summary>
        /// The record is started under the runtime type's full name, so a subclass writes records
        /// under its own name. Range sections follow RangeCount, and the result line is always the
        /// pass key. Any exception is logged and not rethrown.
        /// </summary>
        protected void  CreateRecord(MinWeighData data, DateTime nextCalibrationDate)
        {
            try
            {
                _recordService.StartRecord(GetType().FullName);
                var recordInformation = new FormattedResult();

                recordInformation.AppendTitle((new Title() { Key = "Balance:MinWeight" }));
                recordInformation.AppendParameter(new Parameter()
                { Key = "Balance:NumberOfRanges", Value = data.RangeCount.ToString() });
                recordInformation.AppendParameter(new Parameter()
                { Key = "Balance:MethodName", Value = data.MethodName });
                // Uses the same '.' normalization as the balance command, so the record shows the
                // tolerance text that was sent.
                var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                recordInformation.AppendParameter(new Parameter()
                { Key = "Balance:WeighingTolerance",
                 Value = data.WeighingTolerance.Replace(decimalSeparator, ".") + "%" });
                recordInformation.AppendParameter(new Parameter()
                {
                    Key = "Balance:ExpansionFactor",
                    Value = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(data.SelectedExpansionFactor))
                });
                recordInformation.AppendParameter(new Parameter()
                { Key = "Balance:NextMinWeighCalibrationDate", 
                   Value = nextCalibrationDate.ToShortDateString()});

                // Each range is reported from FromValueN to TareN, with a literal " g" appended to
                // the stored text and no unit conversion.
                recordInformation.AppendTitle((new Title() { Key = "Balance:Range1" }));
                recordInformation.AppendParameter((new Parameter()
                {
                    Key = "Balance:RangeFrom",
                    Value = data.FromValue1 + " g"
                }));
                recordInformation.AppendParameter((new Parameter()
                {
                    Key = "Balance:RangeTo",
                    Value = data.Tare1 + " g"
                }));
                recordInformation.AppendParameter((new Parameter()
                {
                    Key = "Balance:SmallestNetWeight",
                    Value = data.SmallestNetWeight1 + " g"
                }));

                if (data.RangeCount >= 2)
                {
                    recordInformation.AppendTitle((new Title() { Key = "Balance:Range2" }));
                    recordInformation.AppendParameter((new Parameter()
                    {
                        Key = "Balance:RangeFrom",
                        Value = data.FromValue2 + " g"
                    }));
                    recordInformation.AppendParameter((new Parameter()
                    {
                        Key = "Balance:RangeTo",
                        Value = data.Tare2 + " g"
                    }));
                    recordInformation.AppendParameter((new Parameter()
                    {
                        Key = "Balance:SmallestNetWeight",
                        Value = data.SmallestNetWeight2 + " g"
                    }));
                }
                if (data.RangeCount >= 3)
                {
                    recordInformation.AppendTitle((new Title() { Key = "Balance:Range3" }));
                    recordInformation.AppendParameter((new Parameter()
                    {
                        Key = "Balance:RangeFrom",
                        Value = data.FromValue3 + " g"
                    }));
                    recordInformation.AppendParameter((new Parameter()
                    {
                        Key = "Balance:RangeTo",
                        Value = data.Tare3 + " g"
                    }));
                    recordInformation.AppendParameter((new Parameter()
                    {
                        Key = "Balance:SmallestNetWeight",
                        Value = data.SmallestNetWeight3 + " g"
                    }));
                }

                // An untitled section separates the range details from the result line.
                recordInformation.AppendTitle(new Title());
                recordInformation.AppendParameter(new TranslatableParameter() { Key = "Balance:Result", Value = "Balance:ChecklistResultPass"});

                _recordService.AppendPart(recordInformation);
                _recordService.FinishRecord();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }
        #endregion 
        #endregion 
        #endregion 
    }
}
