/*
 * Runs a guided workflow that reads the minimum-weighing methods stored on a connected balance,
 * lets the user pick or create one, and writes its weighing settings, tolerance ranges and next
 * test date back to the device. OnInitializeAsync checks the connection and hooks the settings
 * object. OnActivatedAsync then switches the balance to weighing mode, and DoStartSequenceAsync
 * loads every method slot into LoadMinWeighDataSettings.MinWeighDataList. Each call to Proceed
 * moves the State machine one step: it writes the weighing parameters, then the limits, due date
 * and active method, and then writes a report. Reset reloads all slots, and DeleteMinWeigh blanks
 * one slot on the device and reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using System.Globalization;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh
{
    /// <summary>
    /// Represents the container for all data about the weight calibration capturing.
    /// </summary>
    public class LoadMinWeighActivity : BaseActivity
    {
        #region Fields

        /// <summary>
        /// Contains all required data for the check sequence.
        /// </summary>
        protected LoadMinWeighDataSettings _loadMinWeighDataSettings;

        /// <summary>
        /// The balance the user selected.
        /// </summary>
        protected readonly IModularBalance _balance;

        private readonly IBalanceModeManager _balanceModeManager;
        private readonly ICore _core;

        /// <summary>
        /// Indicates the current state of this activity.
        /// </summary>
        private LoadMinWeighState _state;

        /// <summary>
        /// Last failure category. DoStartSequenceAsync sets it to NoError at the start of each load
        /// and to InstrumentBusy on a connector failure; Proceed sets it to LoadMinWeighFailed when
        /// a step throws.
        /// </summary>
        private ErrorState _errorState;

        /// <summary>
        /// Used to create the weighing report. 
        /// </summary>
        private readonly IRecordService _recordService;

        /// <summary>
        /// A list of available readabilities, which are used to determine the readability of the balance.
        /// </summary>
        private readonly IList<Readability> _readabilityList;

        #endregion


        #region Properties

        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        public override string Name
        {
            // The display name comes from the localized resource text, so it follows the current
            // UI culture.
            get { return PRIRONOR.Calralio.Balance.Properties.Text.LoadMinWeighData; }
        }

        /// <summary>
        /// Gets the object containig all Data of the check sequernce.
        /// </summary>
        public virtual LoadMinWeighDataSettings LoadMinWeighDataSettings
        {
            // Created lazily on first access. Every later access returns the same instance, so the
            // PropertyChanged subscription made in OnInitializeAsync stays attached to the object
            // the rest of the activity uses.
            get { return _loadMinWeighDataSettings ?? (_loadMinWeighDataSettings = new LoadMinWeighDataSettings()); }
        }

        /// <summary>
        /// Gets the balance mode manager used to switch the mode to weighing mode.
        /// </summary>
        protected IBalanceModeManager BalanceModeManager
        {
            get { return _balanceModeManager; }
        }

        /// <summary>
        /// Gets the internal core service.
        /// </summary>
        protected ICore Core
        {
            get { return _core; }
        }

        /// <summary>
        /// Gets the state of the activity. By setting a value, <see cref="PropertyChanged"/> is raised.
        /// </summary>
        public LoadMinWeighState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Notification is raised only on an actual change, so setting the same state twice
                // does not re-notify listeners.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public ErrorState ErrorState
        {
            get
            {
                return _errorState;
            }
            set
            {
                // As with State, listeners are notified only when the value differs from the
                // stored one.
                if(value != _errorState)
                {
                    _errorState = value;
                    RaisePropertyChanged("ErrorState");
                }
            }
        }

        /// <inheritdoc />
        public override bool HasUnsavedData
        {
            get
            {
                // Counts as unsaved once the workflow has moved past the selection states. That
                // includes every later state such as EnterWeighingSettings, LoadingDataFailed and
                // Finished, so all of them report true.
                return State != LoadMinWeighState.Undefined && State != LoadMinWeighState.InInitState
                    && State != LoadMinWeighState.CreateMinWeighSelected && State != LoadMinWeighState.ExistingMinWeighSelected;
            }
        }
        #endregion

        /// <summary>
        /// Shared by every method here; failures are logged through it before they are rethrown,
        /// translated or swallowed.
        /// </summary>
        protected Logger _logger = new Logger();

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadMinWeighActivity"/> class.
        /// </summary>
        /// <param name="balance" >
        /// The balance the user selected.
        /// </param>
        /// <param name="core" >
        /// The internal core service.
        /// </param>
        /// <param name="readabilityList">
        /// A list of available readabilities, which are used to determine the readability of the balance.
        /// </param>
        /// <param name="recordService">
        /// The record service.
        /// </param>
        /// <param name="balanceModeManager">
        /// The balance mode manager used to switch the mode to weighing mode.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If any parameter is <see langword="null"/>.
        /// </exception>
        public LoadMinWeighActivity(
            IModularBalance balance,
            ICore core,
            ISelectableReadabilityList readabilityList,
            IRecordService recordService,
            IBalanceModeManager balanceModeManager)
        {
            // All five dependencies are checked before any field is assigned, so a failed
            // construction leaves no partly built instance.
            if (balance == null)
                throw new ArgumentNullException("balance");
            if (core == null)
                throw new ArgumentNullException("core");
            if (readabilityList == null)
                throw new ArgumentNullException("readabilityList");
            if (recordService == null)
                throw new ArgumentNullException("recordService");
            if(balanceModeManager == null)
                throw new ArgumentNullException("balanceModeManager");

            _balance = balance;
            _core = core;
            _recordService = recordService;
            _balanceModeManager = balanceModeManager;
            // Only the List from the selectable readability list is kept, and it is handed to the
            // settings object during initialization.
            _readabilityList = readabilityList.List;
        }

        /// <summary>
        /// Reacts to a new selection only while the user is still in a selection state, so a
        /// selection change during loading or writing leaves State alone.
        /// </summary>
        void LoadMinWeighDataSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "SelectedMinWeighData")
            {
                if (State == LoadMinWeighState.CreateMinWeighSelected || State == LoadMinWeighState.ExistingMinWeighSelected
                    || State == LoadMinWeighState.InInitState)
                {
                    // A non-zero Id marks a slot read from the balance; DoStartSequenceAsync and
                    // DeleteMinWeigh set Id to 0 to mean nothing is selected.
                    if (this.LoadMinWeighDataSettings.SelectedMinWeighData.Id != 0)
                    {
                        State = LoadMinWeighState.ExistingMinWeighSelected;
                    }
                    // This check runs after the Id check, so a stored slot with an empty method
                    // name ends up as CreateMinWeighSelected, not ExistingMinWeighSelected.
                    if (this.LoadMinWeighDataSettings.SelectedMinWeighData.MethodName == string.Empty)
                    {
                        State = LoadMinWeighState.CreateMinWeighSelected;
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The workflow needs a live connection; without one it stops here before touching the
            // settings object.
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            this.LoadMinWeighDataSettings.ReadabilityList = this._readabilityList;
            // Hooked here rather than in the constructor, so selection changes are tracked only
            // after initialization.
            this.LoadMinWeighDataSettings.PropertyChanged += LoadMinWeighDataSettings_PropertyChanged;
            // A provisional due date is set here and recomputed on activation, so the default
            // shown is current when the user starts.
            this.LoadMinWeighDataSettings.NextMinWeighTestDate = this.GenerateNextMinWeighTestDate();

            await base.OnInitializeAsync(cancellationToken);
        }

        /// <inheritdoc />
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Step 1: ensure that balance is in weighing mode
                await this.BalanceModeManager.EnsureModeAsync(this.Core, BalanceMode.Weighing, state =>
                {
                    // The mode manager reports its outcome through this callback; any state other
                    // than Weighing is treated as a failed switch.
                    State = state == BalanceModeManagerState.Weighing
                        ? LoadMinWeighState.ModeSwitchSucceeded
                        : LoadMinWeighState.ModeSwitchFailed;
                }, cancellationToken);

                // Step 2: start the calibration check sequence
                State = LoadMinWeighState.InitializingAfterSwitchMode;

                // Recomputed because activation can happen later than initialization.
                this.LoadMinWeighDataSettings.NextMinWeighTestDate = this.GenerateNextMinWeighTestDate();

                // Fills MinWeighDataList from the balance. A ConnectorException from it is
                // rethrown and then wrapped by the general catch below.
                await DoStartSequenceAsync(cancellationToken);

                // Step 3: Check which data already exist on the balance

                if (this.LoadMinWeighDataSettings.MinWeighDataList == null)
                {
                    throw new Exception("OnActivated L230:" + Properties.Text.InstrumentBusyInstruction);
                }

                // Preselects the first slot and enters InInitState. An empty list makes First
                // throw, and that is reported through the general catch.
                this.LoadMinWeighDataSettings.UpdateSelectedMinWeighData(
                    this.LoadMinWeighDataSettings.MinWeighDataList.First());
                State = LoadMinWeighState.InInitState;

            }
            catch (OperationCanceledException opex)
            {
                _logger.Error("OnActivated OperationCanceledException=" + opex.Message);

                // Only a cancellation requested through this activation's token ends the activity
                // as Canceled. Any other cancellation is recorded as Failure, and the exception is
                // not rethrown.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Canceled;
                    State = LoadMinWeighState.Finished;
                    RaiseCompleted();
                }
                else
                {
                    Result = ExecutorResult.Failure;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("OnActivated=" + ex.Message);

                // Every other error is logged and rethrown under the localized instrument-busy
                // text, with the original kept as the inner exception.
                throw new Exception(Properties.Text.InstrumentBusyInstruction, ex);
            }
        }

        /// <summary>
        /// Advances the workflow by one user step according to State. In busy states the call does
        /// nothing, so a repeated tap while a write is running is ignored. States not listed, such
        /// as Finished or LoadingDataFailed, also fall through without action until Reset or a
        /// reselection changes State.
        /// </summary>
        public async Task Proceed()
        {
            try
            {
                switch (State)
                {
                    case LoadMinWeighState.Undefined:
                    case LoadMinWeighState.SwitchingMode:
                    case LoadMinWeighState.AwaitingApprovedModeSwitch:
                    case LoadMinWeighState.LoadingWeighingSettings:
                    case LoadMinWeighState.LoadingMinWeighValues:
                        break;
                    case LoadMinWeighState.InInitState:
                    case LoadMinWeighState.CreateMinWeighSelected:
                    case LoadMinWeighState.ExistingMinWeighSelected:

                        // Leaving any selection state only moves the UI to settings entry; nothing
                        // is written yet.
                        State = LoadMinWeighState.EnterWeighingSettings;
                        break;
                    case LoadMinWeighState.EnterWeighingSettings:

                        State = LoadMinWeighState.LoadingWeighingSettings;
                        // Only the weighing parameters of the selected slot are sent here; the
                        // limits follow in the next step, so the user edits them after this write
                        // has succeeded.
                        await LoadMinWeighWeighingSettingsAsync(LoadMinWeighDataSettings.SelectedMinWeighData, CancellationTokenSource.Token);

                        State = LoadMinWeighState.EnterMinWeighValues;
                        break;
                    case LoadMinWeighState.EnterMinWeighValues:

                        State = LoadMinWeighState.LoadingMinWeighValues;
                        // Writes method name, tolerance, all three ranges and the due date,
                        // re-enables the application and restarts the balance. The report is
                        // created only after all of this has completed.
                        await LoadMinWeighDataParametersAsync(LoadMinWeighDataSettings.SelectedMinWeighData, this.LoadMinWeighDataSettings.NextMinWeighTestDate, CancellationTokenSource.Token);

                        this.CreateRecord(LoadMinWeighDataSettings.SelectedMinWeighData, this.LoadMinWeighDataSettings.NextMinWeighTestDate);

                        State = LoadMinWeighState.Finished;

                        // Success is set even if CreateRecord failed, because CreateRecord logs
                        // its own errors and does not throw.
                        this.Result = ExecutorResult.Success;

                        base.RaiseCompleted();
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure at either write step puts the activity into LoadingDataFailed. Proceed
                // ignores that state, so Reset is needed to continue; the exception is still
                // rethrown to the caller.
                this.ErrorState = ErrorState.LoadMinWeighFailed;
                State = LoadMinWeighState.LoadingDataFailed;
                this.Result = ExecutorResult.Failure;             
                _logger.Debug(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        public void CreateNewMinWeigh()
        {
            // State is set before the selection changes, so the PropertyChanged handler sees a
            // selection state. Its empty-MethodName check keeps CreateMinWeighSelected.
            State = LoadMinWeighState.CreateMinWeighSelected;
            // Picks the first slot whose method name is empty; First throws when every slot
            // already holds a method.
            this.LoadMinWeighDataSettings.UpdateSelectedMinWeighData(
                    this.LoadMinWeighDataSettings.MinWeighDataList.First(x => x.MethodName == string.Empty));
        }

        public async Task Reset()
        {
            try
            {
                // Load errors are logged and swallowed so that the workflow always returns to
                // InInitState.
                await DoStartSequenceAsync(CancellationTokenSource.Token);
            }
            catch(Exception ex)
            {
                _logger.Debug(ex);
            }

            State = LoadMinWeighState.InInitState;
            // Selects the first entry of whatever list is present after the reload attempt. If
            // loading failed before the list was rebuilt, the earlier list is still in place.
            this.LoadMinWeighDataSettings.UpdateSelectedMinWeighData(
                    this.LoadMinWeighDataSettings.MinWeighDataList.First());
        }

        /// <summary>
        /// Returns the last day of the month one year from today. A day early in a month moves to
        /// the last day of that same month next year. AddYears maps 29 February to 28 February,
        /// which is also the month end in a non-leap year.
        /// </summary>
        protected DateTime GenerateNextMinWeighTestDate()
        {
            DateTime currentDateTime = DateTime.Today.AddYears(1);
            int days = DateTime.DaysInMonth(currentDateTime.Year, currentDateTime.Month);

            return new DateTime(currentDateTime.Year, currentDateTime.Month, days);
        }

        protected async Task DoStartSequenceAsync(CancellationToken cancellationToken)
        {
            try
            {
                this.ErrorState = ErrorState.NoError;
                State = LoadMinWeighState.Initializing;

                // Clears the selection marker before the reload; Id 0 means nothing is selected.
                this.LoadMinWeighDataSettings.SelectedMinWeighData.Id = 0;

                var minWeights = await _balance.GetMinWeighMethodsListAsync(cancellationToken);
                var minWeightsLimits = await _balance.GetMinWeighLimitsListAsync(cancellationToken);
                // Limit values are normalised to one decimal before MinWeighData is built from
                // them.
                minWeightsLimits = GetUpdatedMinWeightsLimits(minWeightsLimits);
                var minWeightsWeighingParameters = await _balance.GetMinWeighWeighingParametersListAsync(cancellationToken);
                // The maximum capacity is read once and copied into every slot built in the loop
                // below.
                var maxCapacity = await _balance.GetBalanceMaxCapacityAsync(cancellationToken);

                this.LoadMinWeighDataSettings.WeighingSettings = (await _balance.GetBalanceCondition(cancellationToken)).WeighingSetting;

                // weighing modes
                this.LoadMinWeighDataSettings.WeighingModeList = await _balance.GetWeighingModesAsync(cancellationToken);

                // environment modes
                this.LoadMinWeighDataSettings.EnvironmentModeList = await _balance.GetEnvironmentModesAsync(cancellationToken);

                // value releases
                this.LoadMinWeighDataSettings.ValueReleaseList = await _balance.GetValueReleasesAsync(cancellationToken);

                var nextCalibrationDateTime = await _balance.GetMinWeighNextTestDateAsync(cancellationToken);
                // The due date stored on the balance is kept as a display string, separate from
                // the proposed new date below.
                this.LoadMinWeighDataSettings.CurrentNextMinWeighTestDate = nextCalibrationDateTime.ToShortDateString();

                DateTime currentDateTime = DateTime.Today.AddYears(1);
                int days = DateTime.DaysInMonth(currentDateTime.Year, currentDateTime.Month);
                // Same result as GenerateNextMinWeighTestDate: the last day of the month one year
                // ahead.
                this.LoadMinWeighDataSettings.NextMinWeighTestDate = new DateTime(currentDateTime.Year, currentDateTime.Month, days);

                // Assigned only after every read above has succeeded, so a failed read leaves the
                // previous list in place.
                this.LoadMinWeighDataSettings.MinWeighDataList = new ObservableCollection<MinWeighData>();

                // Slot numbers are 1-based and dense: keys 1 to Count must exist in the methods,
                // limits and (for shown slots) parameter dictionaries, or the indexers throw
                // KeyNotFoundException.
                for (int id = 1; id <= minWeights.Count; id++)
                {
                    var minWeigh = minWeights[id];
                    var toleranceAndExpansionFactor = this.GetToleranceAndExpansionFactor(minWeigh.Item2);
                    // Each slot has exactly three limit ranges at inner keys 0, 1 and 2. Each
                    // range passes its two strings in the same order as they come from the
                    // balance.
                    var minWeighData = new MinWeighData(
                        minWeigh.Item1,
                        minWeightsLimits[id][0].Item1,
                        minWeightsLimits[id][0].Item2,
                        minWeightsLimits[id][1].Item1,
                        minWeightsLimits[id][1].Item2,
                        minWeightsLimits[id][2].Item1,
                        minWeightsLimits[id][2].Item2,
                        toleranceAndExpansionFactor.Item1)
                    {
                        Id = id,
                        MaxCapacity = maxCapacity,
                        SelectedExpansionFactor = toleranceAndExpansionFactor.Item2,
                    };

                    var minWeightParameters = new WeighingSetting();
                    // Weighing parameters are looked up only for slots the data object marks as
                    // shown; other slots get a default WeighingSetting, so their parameter entry
                    // need not exist.
                    if(minWeighData.ShowData)
                    {
                        minWeightParameters = minWeightsWeighingParameters[id];
                    }
                    minWeighData.WeighingSettings = minWeightParameters;

                    this.LoadMinWeighDataSettings.MinWeighDataList.Add(minWeighData);
                }                 
            }
            catch (ConnectorException ex)
            {
                // A connector error marks the instrument as busy and ends the activity as Canceled
                // before rethrowing; other exception types pass through unchanged.
                this.ErrorState = ErrorState.InstrumentBusy;
                State = LoadMinWeighState.ReadyToFinish;
                Result = ExecutorResult.Canceled;
                _logger.Debug(ex); 
                throw;
            }
        }

        /// <summary>
        /// Builds a new nested dictionary with the same keys. Within a range, both strings are
        /// rounded together only when both parse. For example "12.345" and "0.25" become "12.3" and
        /// "0.3".
        /// </summary>
        private Dictionary<int, Dictionary<int, Tuple<string, string>>> GetUpdatedMinWeightsLimits(Dictionary<int, Dictionary<int, Tuple<string, string>>> minWeightsLimits)
        {
            var updatedMinWeightsLimits = new Dictionary<int, Dictionary<int, Tuple<string, string>>>();

            foreach(KeyValuePair<int, Dictionary<int, Tuple<string, string>>> entry in minWeightsLimits)
            {
                var list = new Dictionary<int, Tuple<string, string>>();
                foreach (KeyValuePair<int, Tuple<string, string>> innerEntry in entry.Value)
                {
                    decimal parsedFromValue;
                    decimal parsedTareValue;

                    // AllowDecimalPoint permits only digits and a point, parsed with the invariant
                    // culture. A sign, whitespace, a thousands separator or an empty string makes
                    // the parse fail.
                    if (decimal.TryParse(innerEntry.Value.Item1, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsedFromValue) && decimal.TryParse(innerEntry.Value.Item2, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsedTareValue))
                    {
                        parsedFromValue = Math.Round(parsedFromValue, 1, MidpointRounding.AwayFromZero);
                        parsedTareValue = Math.Round(parsedTareValue, 1, MidpointRounding.AwayFromZero);

                        list.Add(innerEntry.Key, new Tuple<string, string>(parsedFromValue.ToString("0.0", CultureInfo.InvariantCulture), parsedTareValue.ToString("0.0", CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        // If either value fails to parse, the pair is copied unchanged, so the two
                        // values in a pair are never half rounded.
                        list.Add(innerEntry.Key, new Tuple<string, string>(innerEntry.Value.Item1, innerEntry.Value.Item2));
                    }
                }
                updatedMinWeightsLimits.Add(entry.Key, list);
            }
            return updatedMinWeightsLimits;
        }

        /// <summary>
        /// Splits a method parameter string of the form "factor, tolerance%". For "1s, 0.10%" it
        /// returns tolerance "0.10" and OneS. Input that is empty or has no comma gives "0.0" and
        /// TwoS.
        /// </summary>
        private Tuple<string, ExpansionFactor> GetToleranceAndExpansionFactor(string minWeightsItem2)
        {
            if(string.IsNullOrWhiteSpace(minWeightsItem2) || !minWeightsItem2.Contains(","))
            {
                return new Tuple<string, ExpansionFactor>("0.0", ExpansionFactor.TwoS); 
            }
            else
            {
                // Only the piece after the first comma is used as the tolerance. Its percent sign
                // becomes a space and is then trimmed away along with the surrounding spaces.
                return new Tuple<string, ExpansionFactor>(minWeightsItem2.Split(',')[1].Replace('%',' ').Trim(), this.GetExpansionFactorFromString(minWeightsItem2));
            }
            
        }

        private ExpansionFactor GetExpansionFactorFromString(string input)
        {
            var expansionFactor = ExpansionFactor.TwoS;

            if(input.Length >= 2)
            {
                // Only the first two characters are compared, so text such as "3sd" is matched by
                // its "3s" prefix; any unknown prefix falls back to TwoS.
                switch(input.Substring(0, 2))
                {
                    case "1s":
                    case "1sd":
                        expansionFactor = ExpansionFactor.OneS;
                        break;
                    case "2s":
                    case "2sd":
                        expansionFactor = ExpansionFactor.TwoS;
                        break;
                    case "3s":
                    case "3sd":
                        expansionFactor = ExpansionFactor.ThreeS;
                        break;
                    default:
                        expansionFactor = ExpansionFactor.TwoS;
                        break;
                }
            }

            return expansionFactor;
        }

        public async Task DeleteMinWeigh(int? minWeighIndexToDelete)
        {
            // The min-weigh application is switched off before anything else, even when no index
            // is given.
            await this.EnableMinWeighApplication(false);

            if (minWeighIndexToDelete != null)
            {
                // The current state is remembered so that deleting a slot other than the selected
                // one returns the UI to where it was.
                LoadMinWeighState currentState = State;
                State = LoadMinWeighState.DeletingMethod;

                var cancellationToken = CancellationTokenSource.Token;
                var minWeighIndex = minWeighIndexToDelete.Value;

                string method = string.Empty;
                string parameters = string.Empty;

                // Blanking a slot means writing an empty method name and empty parameters, then
                // zero tare and net weight for all three ranges and a default weighing setting.
                await _balance.SaveMinWeighParametersAsync(minWeighIndex, method, parameters,
                            cancellationToken);

                decimal tareValue = decimal.Zero;
                decimal netWeight = decimal.Zero;

                // Range 1
                int rangeIndex = 0;
                await _balance.SaveMinWeighSettingsAsync(minWeighIndex, rangeIndex, tareValue, netWeight, cancellationToken);

                // Range2
                rangeIndex = 1;
                await _balance.SaveMinWeighSettingsAsync(minWeighIndex, rangeIndex, tareValue, netWeight, cancellationToken);

                // Range3
                rangeIndex = 2;
                await _balance.SaveMinWeighSettingsAsync(minWeighIndex, rangeIndex, tareValue, netWeight, cancellationToken);

                var weighingSetting = new WeighingSetting();
                await _balance.SaveMinWeighWeighingParametersAsync(minWeighIndex, weighingSetting, cancellationToken);

                // The balance is restarted before reading the slot back, so the list reflects what
                // the device reports after the reset.
                await _balance.RestartSoftwareAsync(cancellationToken);

                var minWeighData = await GetSingleMinWeighDataFromBalanceAsync(minWeighIndex, cancellationToken);

                // The existing list entry is updated in place rather than replaced; First throws
                // if no entry has this Id.
                this.LoadMinWeighDataSettings.MinWeighDataList.First(x => x.Id == minWeighIndexToDelete).UpdateValues(minWeighData);

                // Deleting the selected slot clears the selection and returns to InInitState
                // without the reselection below.
                if (this.LoadMinWeighDataSettings.SelectedMinWeighData.Id == minWeighIndexToDelete)
                {
                    this.LoadMinWeighDataSettings.SelectedMinWeighData.Id = 0;
                    State = LoadMinWeighState.InInitState;
                    return;
                }
                else
                {
                    State = currentState;
                }
            }

            // Reached when no index was given, or when the restored state was InInitState. In both
            // cases the first slot is selected and the state becomes CreateMinWeighSelected.
            if (State == LoadMinWeighState.InInitState)
            {
                State = LoadMinWeighState.CreateMinWeighSelected;
                this.LoadMinWeighDataSettings.UpdateSelectedMinWeighData(
                        this.LoadMinWeighDataSettings.MinWeighDataList.First());
            }
        }

        /// <summary>
        /// Reads one slot the same way the load loop does. Unlike the loop, it always takes the
        /// weighing parameters reported by the balance, whether or not the slot is shown.
        /// </summary>
        private async Task<MinWeighData> GetSingleMinWeighDataFromBalanceAsync(int methodIndex, CancellationToken cancellationToken)
        {
            var minWeigh = await _balance.GetMinWeighMethodAsync(methodIndex, cancellationToken);
            var minWeighLimit = await _balance.GetMinWeighLimitsAsync(methodIndex, cancellationToken);
            var minWeighWeighingParameters = await _balance.GetMinWeighWeighingParametersAsync(methodIndex, cancellationToken);
            var toleranceAndExpansionFactor = this.GetToleranceAndExpansionFactor(minWeigh.Item2); 
            var maxCapacity = await _balance.GetBalanceMaxCapacityAsync(cancellationToken);

            return new MinWeighData(
                minWeigh.Item1,
                minWeighLimit[0].Item1,
                minWeighLimit[0].Item2,
                minWeighLimit[1].Item1,
                minWeighLimit[1].Item2,
                minWeighLimit[2].Item1,
                minWeighLimit[2].Item2,
                toleranceAndExpansionFactor.Item1)
            {
                Id = methodIndex,
                MaxCapacity = maxCapacity,
                SelectedExpansionFactor = toleranceAndExpansionFactor.Item2,
                WeighingSettings = minWeighWeighingParameters,
            };
        }

        private async Task LoadMinWeighWeighingSettingsAsync(MinWeighData data, CancellationToken cancellationToken)
        {
                // Writes only the weighing parameters of the given slot; its limits and method
                // name are left for LoadMinWeighDataParametersAsync.
                await _balance.SaveMinWeighWeighingParametersAsync(data.Id, data.WeighingSettings, cancellationToken);
        }

        protected async Task LoadMinWeighDataParametersAsync(MinWeighData data, DateTime nextCalibrationDate, CancellationToken cancellationToken)
        {
            string decimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            string method = data.MethodName;
            // The tolerance is converted to a point decimal for the device whatever the UI culture
            // is. For example, a comma-decimal culture turns "0,10" into "0.10", and "%" is
            // appended after the expansion-factor text.
            string parameters = data.GetSelectedExpansionFactorForCommand() + ", " + data.WeighingTolerance.Replace(decimalSeperator, ".")+"%";

            await _balance.SaveMinWeighParametersAsync(data.Id, method, parameters,
                cancellationToken);

            decimal tareValue = data.GetDecimalValue(data.Tare1);
            decimal netWeight = data.GetDecimalValue(data.SmallestNetWeight1);

            // Range 1
            int rangeIndex = 0;
            await _balance.SaveMinWeighSettingsAsync(data.Id, rangeIndex, tareValue, netWeight, cancellationToken);

            // Range2
            tareValue = (data.RangeCount >= 2) ? data.GetDecimalValue(data.Tare2) : decimal.Zero;
            // Ranges beyond RangeCount are written as zero, so values left over from an earlier
            // method in this slot are cleared.
            netWeight = (data.RangeCount >= 2) ? data.GetDecimalValue(data.SmallestNetWeight2) : decimal.Zero;
            rangeIndex = 1;
            await _balance.SaveMinWeighSettingsAsync(data.Id, rangeIndex, tareValue, netWeight, cancellationToken);

            // Range3
            tareValue = (data.RangeCount >= 3) ? data.GetDecimalValue(data.Tare3) : decimal.Zero;
            netWeight = (data.RangeCount >= 3) ? data.GetDecimalValue(data.SmallestNetWeight3) : decimal.Zero;
            rangeIndex = 2;
            await _balance.SaveMinWeighSettingsAsync(data.Id, rangeIndex, tareValue, netWeight, cancellationToken);

            await _balance.SaveDueDateAsync(nextCalibrationDate, cancellationToken);
            // The application bit is turned on before the restart, so the restarted software
            // starts with min-weigh enabled.
            await EnableMinWeighApplication(true);

            await _balance.RestartSoftwareAsync(cancellationToken);
            // The slot is made the active method only after the restart.
            await _balance.SetMinWeighMethod(data.Id, cancellationToken);
        }
        
        protected void CreateRecord(MinWeighData data, DateTime nextCalibrationDate)
        {
            try
            {
                // One record is opened with this type's full name as its identifier and closed
                // after a single formatted part has been appended.
                _recordService.StartRecord(this.GetType().FullName);

                var record = new FormattedResult();
                record.AppendTitle(new Title() { Key = "Balance:MinWeight" });

                record.AppendParameter(new Parameter() { Key = "Balance:NumberOfRanges", Value = data.RangeCount.ToString() });
                record.AppendParameter(new Parameter() { Key = "Balance:MethodName", Value = data.MethodName });

                string decimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                record.AppendParameter(new Parameter() { Key = "Balance:WeighingTolerance", Value = data.WeighingTolerance.Replace(decimalSeperator, ".") + "%" });
                record.AppendParameter(new Parameter() { Key = "Balance:ExpansionFactor", Value = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(data.SelectedExpansionFactor)) });

                // Uses the same short date text as CurrentNextMinWeighTestDate, so it follows the
                // current culture.
                record.AppendParameter(new Parameter() { Key = "Balance:NextMinWeighCalibrationDate", Value = nextCalibrationDate.ToShortDateString() });

                //Range 1
                record.AppendTitle(new Title() {Key = "Balance:Range1"});
                // Range values are the stored strings with a gram unit appended; they are not
                // reformatted here.
                record.AppendParameter(new Parameter() {Key = "Balance:RangeFrom", Value = data.FromValue1 + " g"});
                record.AppendParameter(new Parameter() {Key = "Balance:RangeTo", Value = data.Tare1 + " g"});
                record.AppendParameter(new Parameter() {Key = "Balance:SmallestNetWeight", Value = data.SmallestNetWeight1 + " g"});

                //Range 2
                if (data.RangeCount >= 2)
                {
                    record.AppendTitle(new Title() {Key = "Balance:Range2"});
                    record.AppendParameter(new Parameter() {Key = "Balance:RangeFrom", Value = data.FromValue2 + " g"});
                    record.AppendParameter(new Parameter() {Key = "Balance:RangeTo", Value = data.Tare2 + " g"});
                    record.AppendParameter(new Parameter() {Key = "Balance:SmallestNetWeight", Value = data.SmallestNetWeight2 + " g"});
                }

                //Range 3
                if (data.RangeCount >= 3)
                {
                    record.AppendTitle(new Title() {Key = "Balance:Range3"});
                    record.AppendParameter(new Parameter() {Key = "Balance:RangeFrom", Value = data.FromValue3 + " g"});
                    record.AppendParameter(new Parameter() {Key = "Balance:RangeTo", Value = data.Tare3 + " g"});
                    record.AppendParameter(new Parameter() {Key = "Balance:SmallestNetWeight", Value = data.SmallestNetWeight3 + " g"});
                }

                //Record checklist threshold
                record.AppendTitle(new Title());
                // The result line is written with the pass key, since a record is created only
                // after all writes in Proceed have succeeded.
                record.AppendParameter(new TranslatableParameter
                {
                    Key = "Balance:Result",
                    Value = "Balance:ChecklistResultPass"
                });

                _recordService.AppendPart(record);

                _recordService.FinishRecord(null);
            }
            catch(Exception ex)
            {
                // Report errors are logged and swallowed, so a reporting problem does not fail an
                // upload that has already succeeded.
                _logger.Error(ex);
            }
        }

        private async Task EnableMinWeighApplication(bool enable)
        {
            // The pair returned by this call with -1 and -1 is used as the current setting. Bit
            // value 256 in the first item is the flag that this method sets or clears.
            var selectableApplications = await _balance.SelectableApplications(CancellationTokenSource.Token, -1, -1);

            var retValues = selectableApplications;                

            if (enable)
            {
                // The write is skipped when the flag already matches, so repeated enable or
                // disable calls send nothing. For example, 3 becomes 259 when enabling.
                if ((retValues.Item1 & 256) != 256)
                {
                    int parameterWithMinWeigh = retValues.Item1 | 256;
                    await _balance.SelectableApplications(CancellationTokenSource.Token, parameterWithMinWeigh, retValues.Item2);
                }
            }
            else
            {
                if ((retValues.Item1 & 256) == 256)
                {
                    // Subtracting is used only after the bit is confirmed set, so it clears
                    // exactly that bit. For example, 259 becomes 3; the second item is written
                    // back unchanged.
                    int parameterWithOutMinWeigh = retValues.Item1 - 256;
                    await _balance.SelectableApplications(CancellationTokenSource.Token, parameterWithOutMinWeigh, retValues.Item2);
                }
            }
        }

        #endregion
    }

}
