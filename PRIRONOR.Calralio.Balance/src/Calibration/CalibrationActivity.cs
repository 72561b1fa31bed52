/*
 * Drives a step-by-step balance calibration workflow as a state machine held in State, which views
 * follow through property-change notifications. OnInitializeAsync puts the balance into user mode
 * and loads calibrations, tolerance profiles and minimum-weigh settings from their managers. It
 * then narrows the weighing-mode, value-release, environment and readability choices from bit
 * masks read from the balance or, failing that, from type data. Proceed, Back and SetState move
 * between steps, while the save, delete and reload commands call the managers and pick the next
 * state from the result. _storedState remembers the step to return to around a tolerance-profile
 * save, and Finish or Repeat write a record of the last saved calibration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
namespace PRIRONOR.Calralio.Balance.Calibration
{
    /// <summary>
    /// Representing a ManualCalibrationActivity.
    /// It contains all states of the calibration process.
    /// The user passes through the calibration process with the help of the commands.
    /// </summary>
    public class CalibrationActivity : BaseActivity, IPendingIssueProvider
    {
        #region Members

        private readonly IToleranceProfileManager _toleranceProfileManager;
        private readonly ICalibrationManager _calibrationManager;
        private CalibrationState _state;
        private readonly ITypeDataStore _typeDataStore;
        private readonly IBalanceInfo _balanceInfo;
        private readonly IModularBalanceModelDecomposer _decomposer;
        private readonly ICore _core;
        /// <summary>
        /// Holds the step that led into AwaitingSaveServiceToleranceProfile so that a failed save
        /// or a Back can return to it; Finished serves as the marker for nothing stored, as Back
        /// checks.
        /// </summary>
        private CalibrationState _storedState = CalibrationState.Finished;
        /// <summary>
        /// Each save, delete and reload command replaces this with a fresh source before use;
        /// OnInitializeAsync and Reset read the current source without renewing it.
        /// </summary>
        private CancellationTokenSource _commandCancellationTokenSource = new CancellationTokenSource();
        private readonly IMinWeighSettingsManager _minWeighSettingsManager;
        /// <summary>
        /// Set false by Reset and DeleteCalibration; together with AreDataModified it decides
        /// HasUnsavedData.
        /// </summary>
        public bool HasUnsavedWeighingSettingsData;
        /// <summary>
        /// Becomes true only when CalibrationId, DataChanged, CertificateId or CertificateName are
        /// set while State is AwaitingCompleteCalibrationDataConfirmation; Reset clears it.
        /// </summary>
        public bool AreDataModified;
        /// <summary>
        /// Comes from the minimum-weigh manager or, as a fallback, from type data, and feeds
        /// IsAutoZeroEditable.
        /// </summary>
        private bool AutoZeroFunctionSettings;
        /// <summary>
        /// Read by Proceed in AwaitingSelectionConfirmation to skip the edit step and go straight
        /// to data entry.
        /// </summary>
        public bool JumpToEnterData;
        private bool isPreselected;
        private ulong calibrationId;
        private bool dataChanged;
        private string _certificateId;
        private string _certificateName;
        /// <summary>
        /// The four lists start with every value of their enum and are narrowed by
        /// OnInitializeAsync; the Get...List methods clear and refill these same instances.
        /// </summary>
        private IList<WeighingMode> _weighingModeList = Enum.GetValues(typeof(WeighingMode)).Cast<WeighingMode>().ToList();
        private IList<ValueRelease> _valueReleaseList = Enum.GetValues(typeof(ValueRelease)).Cast<ValueRelease>().ToList();
        private IList<EnvironmentMode> _enviromentModeList = Enum.GetValues(typeof(EnvironmentMode)).Cast<EnvironmentMode>().ToList();
        private IList<Readability> _readabilitiesList = Enum.GetValues(typeof(Readability)).Cast<Readability>().ToList();
        /// <summary>
        /// Backing store for LinkedMinWeighGroups, filled by GetLinkedMinWeigh and cleared for new
        /// calibrations and on any unlinked check in IsToleranceProfileLinked.
        /// </summary>
        private readonly ObservableCollection<IMinWeighGroup> _linkedMinWeighGroups = new ObservableCollection<IMinWeighGroup>();
        private Logger _logger = new Logger();
        /// <summary>
        /// Provides the Name as string
        /// </summary>
        public override string Name
        {
            get { return Properties.Text.ManageCalibrationTitle; }
        }

        /// <summary>
        /// These properties stay null until OnInitializeAsync assigns them from the managers;
        /// ServiceToleranceProfile is also reassigned by ReloadServiceToleranceProfile.
        /// </summary>
        public IServiceToleranceProfile ServiceToleranceProfile { get; private set; }
        public ReadOnlyObservableCollection<IMinWeighSettings> MinWeighSettingsCollection { get; private set; }
        public ReadOnlyObservableCollection<IMinWeighGroup> MinWeighGroups { get; private set; }
        public ReadOnlyObservableCollection<IMinWeighGroup> LinkedMinWeighGroups { get; }
        public ReadOnlyObservableCollection<IToleranceProfile> ToleranceProfiles { get; private set; }
        /// <summary>
        /// Replaced from the calibration manager on initialization, deletion and
        /// UpdateCalibrationList; several methods treat null and empty alike as having no
        /// calibrations.
        /// </summary>
        public ReadOnlyObservableCollection<ICalibration> ActivityCalibrations { get; private set; }
        private readonly IRecordService _recordService;
        private readonly IModularBalance _balance;
        /// <summary>
        /// Set by both save methods and read by CreateReport; it is never cleared, so every later
        /// Finish or Repeat reports the same calibration again.
        /// </summary>
        private ICalibration _savedCalibration;

        /// <summary>
        /// Gets or sets whether the CalibrationActivity is preselected.
        /// </summary>
        public bool IsPreselected
        {
            get { return isPreselected; }
            set
            {
                isPreselected = value;
                // Notifies on every set, even when the value is unchanged.
                RaisePropertyChanged("IsPreselected");
            }
        }

        /// <summary>
        /// Gets the ValueReleaseList.
        /// </summary>
        public IList<ValueRelease> ValueReleaseList
        {
            get { return _valueReleaseList; }
            protected set
            {
                // For a List, Equals compares references, so reassigning the instance the
                // Get...List methods already refilled raises no notification; OnInitializeAsync
                // raises it explicitly.
                if (!Equals(value, _valueReleaseList))
                {
                    _valueReleaseList = value;
                    RaisePropertyChanged("ValueReleaseList");
                }
            }
        }

        /// <summary>
        /// Gets the EnviromentModeList.
        /// </summary>
        public IList<EnvironmentMode> EnviromentModeList
        {
            get { return _enviromentModeList; }
            protected set
            {
                if (!Equals(value, _enviromentModeList))
                {
                    _enviromentModeList = value;
                    RaisePropertyChanged("EnviromentModeList");
                }
            }
        }

        /// <summary>
        /// Gets the WeighingModesList.
        /// </summary>
        public IList<WeighingMode> WeighingModesList
        {
            get { return _weighingModeList; }
            protected set
            {
                if (!Equals(value, _weighingModeList))
                {
                    _weighingModeList = value;
                    RaisePropertyChanged("WeighingModesList");
                }
            }
        }

        /// <summary>
        /// Gets the ReadabilitiesList.
        /// </summary>
        public IList<Readability> ReadabilitiesList
        {
            get { return _readabilitiesList; }
            protected set
            {
                if (!Equals(value, _readabilitiesList))
                {
                    _readabilitiesList = value;
                    RaisePropertyChanged("ReadabilitiesList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the CalibrationState
        /// </summary>
        public CalibrationState State
        {
            get { return _state; }
            protected set
            {
                // Only an actual change notifies; OnActivatedAsync raises one without a change to
                // refresh listeners.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public ulong CalibrationId
        {
            get { return calibrationId; }
            set
            {
                // Any assignment, even of the same value, counts as a modification in the
                // complete-data step; CertificateId uses this Id to exclude the edited calibration
                // from its duplicate check, so it should be set first.
                calibrationId = value;
                if (State == CalibrationState.AwaitingCompleteCalibrationDataConfirmation)
                {
                    AreDataModified = true;
                }
            }
        }

        public bool DataChanged
        {
            get { return dataChanged; }
            set
            {
                // Like CalibrationId, every set counts as a modification only in the complete-data
                // step; the flag itself is simply stored.
                dataChanged = value;
                if (State == CalibrationState.AwaitingCompleteCalibrationDataConfirmation)
                {
                    AreDataModified = true;
                }
            }
        }

        public string CertificateId
        {
            get { return _certificateId; }
            set
            {
                // The value is stored and announced before any check, so a rejected value still
                // stays in the field; the checks below report the problem to the caller by
                // exception.
                if (value != _certificateId)
                {
                    _certificateId = value;
                    if (State == CalibrationState.AwaitingCompleteCalibrationDataConfirmation)
                    {
                        AreDataModified = true;
                    }
                    RaisePropertyChanged("CertificateId");

                }
                // Null or empty values fail here, before the length and pattern checks.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Properties.Text.ArgumentExceptionNotEmptyOrSpace);
                }

                // Up to 32 characters pass; a 33-character value is rejected.
                if (value.Length > 32)
                {
                    throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxCharacters, 32));
                }

                // Allows letters in either case, digits, space, underscore and hyphen only:
                // "CAL-01 a" passes, "CAL#1" fails. The pattern is tested on CertificateId, which
                // already holds value.
                if (!new Regex(@"^$|^[A-Z0-9 _-]+$", RegexOptions.IgnoreCase).IsMatch(CertificateId))
                {
                    throw new ArgumentException(Properties.Text.OnlyLettersAndNumbersPlus);
                }

                // Runs only in the complete-data step and skips the calibration whose Id equals
                // CalibrationId. Example: calibrations 1 "A" and 2 "B" with CalibrationId 1: value
                // "B" throws, value "A" passes.
                if (ActivityCalibrations != null)
                {
                    foreach (var actCalibration in ActivityCalibrations)
                    {
                        if (actCalibration.CertificateId == CertificateId && actCalibration.Id != CalibrationId &&
                            State == CalibrationState.AwaitingCompleteCalibrationDataConfirmation)
                        {
                            throw new ArgumentException(Properties.Text.CertificateIdAlreadyExists);
                        }
                    }
                }
            }
        }

        public string CertificateName
        {
            get { return _certificateName; }
            set
            {
                // Same order as CertificateId: stored and announced first, then checked for
                // emptiness, length and characters; no duplicate check applies to the name.
                if (value != _certificateName)
                {
                    _certificateName = value;
                    if (State == CalibrationState.AwaitingCompleteCalibrationDataConfirmation)
                    {
                        AreDataModified = true;
                    }
                    RaisePropertyChanged("CertificateName");
                }

                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Properties.Text.ArgumentExceptionNotEmptyOrSpace);
                }

                if (value.Length > 32)
                {
                    throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxCharacters, 32));
                }

                if (!new Regex(@"^$|^[A-Z0-9 _-]+$", RegexOptions.IgnoreCase).IsMatch(CertificateName))
                {
                    throw new ArgumentException(Properties.Text.OnlyLettersAndNumbersPlus);
                }
            }
        }

        public bool IsAutoZeroEditable { get; set; }

        private readonly IPendingIssueProvider _pendingIssueProvider = new PendingIssueProvider();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new Instance of this class.
        /// </summary>
        /// <param name="balance"></param>
        /// <param name="recordService"></param>
        /// <param name="toleranceProfileManager"></param>
        /// <param name="calibrationManager"></param>
        /// <param name="minWeighSettingsManager"></param>
        /// <param name="typeDataStore"> </param>
        /// <param name="balanceInfo"></param>
        /// <param name="decomposer"></param>
        /// <param name="core"></param>
        public CalibrationActivity(IModularBalance balance, IRecordService recordService,
            IToleranceProfileManager toleranceProfileManager, ICalibrationManager calibrationManager,
            IMinWeighSettingsManager minWeighSettingsManager, ITypeDataStore typeDataStore, IBalanceInfo balanceInfo,
            IModularBalanceModelDecomposer decomposer, ICore core)
        {
            // Every dependency is required; all nine are checked before any field is assigned.
            if (recordService == null) throw new ArgumentNullException("recordService");
            if (toleranceProfileManager == null) throw new ArgumentNullException("toleranceProfileManager");
            if (calibrationManager == null) throw new ArgumentNullException("calibrationManager");
            if (minWeighSettingsManager == null) throw new ArgumentNullException("minWeighSettingsManager");
            if (balance == null) throw new ArgumentNullException("balance");
            if (typeDataStore == null) throw new ArgumentNullException("typeDataStore");
            if (balanceInfo == null) throw new ArgumentNullException("balanceInfo");
            if (decomposer == null) throw new ArgumentNullException("decomposer");
            if (core == null) throw new ArgumentNullException("core");

            _recordService = recordService;
            _toleranceProfileManager = toleranceProfileManager;
            _calibrationManager = calibrationManager;
            _minWeighSettingsManager = minWeighSettingsManager;
            _balance = balance;
            _typeDataStore = typeDataStore;
            _balanceInfo = balanceInfo;
            _decomposer = decomposer;
            _core = core;
            // The wrapper is created once over _linkedMinWeighGroups, so later Clear and Add calls
            // on the backing collection show through without replacing this property.
            LinkedMinWeighGroups = new ReadOnlyObservableCollection<IMinWeighGroup>(_linkedMinWeighGroups);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Implementation of the BaseActivity  OnActivatedAsync Functionality
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Re-announces the current step so a view attaching on activation shows it;
            // Task.FromResult(0) lets the method complete without real asynchronous work.
            RaisePropertyChanged("State");
            await Task.FromResult(0);
        }

        /// <summary>
        /// Implementation of the BaseActivity OnInitialize Functionality
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Throws ConnectionRequiredException before any balance call when the core is not
            // connected.
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();
            BalanceMode mode;
            try
            {
                // A failure reading the mode is logged and rethrown unchanged, outside the
                // ConnectorException conversion below.
                mode = await _balance.GetBalanceModeAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.Debug(ex);
                throw;
            }

            try
            {
                // SwitchingMode is shown only while the balance is moved from another mode into
                // User mode.
                if (mode != BalanceMode.User)
                {
                    State = CalibrationState.SwitchingMode;
                    await _balance.SetBalanceModeAsync(BalanceMode.User, cancellationToken, true);
                }

                await _calibrationManager.LoadCalibrations(cancellationToken);
               
                ActivityCalibrations = _calibrationManager.Calibrations;
                RaisePropertyChanged("ActivityCalibrations");

                await _toleranceProfileManager.LoadToleranceProfiles(cancellationToken);
                ServiceToleranceProfile = _toleranceProfileManager.ServiceToleranceProfile;
                RaisePropertyChanged("ServiceToleranceProfile");
                ToleranceProfiles = _toleranceProfileManager.ToleranceProfiles;
                RaisePropertyChanged("ToleranceProfiles");

                // Uses the activity's command token, not the cancellationToken passed in, so
                // cancelling initialization does not stop this load.
                await _minWeighSettingsManager.LoadMinWeighSettingsCollectionAsync(_commandCancellationTokenSource.Token);
                MinWeighSettingsCollection = _minWeighSettingsManager.MinWeighSettingsCollection;
                RaisePropertyChanged("MinWeighSettingsCollection");
                MinWeighGroups = _minWeighSettingsManager.MinWeighGroups;
                RaisePropertyChanged("MinWeighGroups");
                // Runs after the tolerance-profile and minimum-weigh loads because
                // IsToleranceProfileLinked walks ToleranceProfiles and, on a match,
                // GetLinkedMinWeigh walks MinWeighGroups; a calibration referenced by a tolerance
                // profile cannot be deleted.
                if (ActivityCalibrations?.Count > 0)
                {
                    foreach (var calibration in ActivityCalibrations)
                    {
                        calibration.IsAllowedToDelete = !IsToleranceProfileLinked(calibration);
                    }
                }
                int filter;
                int valueReleases;
                int environments;
                try
                {
                    // Each of these values is a bit mask decoded by the Get...List methods below;
                    // readabilities arrive as a ready list.
                    filter = await _minWeighSettingsManager.GetAllowedFiltersAsync(cancellationToken);
                    environments = await _minWeighSettingsManager.GetAllowedEnviromentsAsync(cancellationToken);
                    valueReleases = await _minWeighSettingsManager.GetAllowedValueReleasesAsync(cancellationToken);
                    var readabilities = await _balance.GetReadabilities(cancellationToken);
                    ReadabilitiesList = readabilities;
                    AutoZeroFunctionSettings = await _minWeighSettingsManager.GetIsAutoZeroChangeable(cancellationToken);
                }
                catch (ConnectorException)
                {
                    // A ConnectorException becomes ConnectionRequiredException; any other failure
                    // falls back to reading type data.
                    throw new ConnectionRequiredException();
                }
                catch (Exception)
                {
                    try
                    {
                        // Fallback reads the same masks from the balance's type data: the KD
                        // element for filters, environments, value releases and readabilities, and
                        // the ST element for the auto-zero setting.
                        var dataSet = new DataForLftBalances(_typeDataStore, _balanceInfo, _decomposer, _balance);

                        var MW = await dataSet.GetDataForLftBalances(TypeDataElementType.KD, cancellationToken);
                        filter = dataSet.GetIntDataFromXpEntry(MW, "XP0348", TypeDataBaseType.Int);
                        environments = dataSet.GetIntDataFromXpEntry(MW, "XP0371", TypeDataBaseType.Int);
                        valueReleases = dataSet.GetIntDataFromXpEntry(MW, "XP0372", TypeDataBaseType.Int);
                        ReadabilitiesList = Readabilities.GetReadabilities(dataSet.GetIntDataFromXpEntry(MW, "XP0959", TypeDataBaseType.Int));

                        var ST = await dataSet.GetDataForLftBalances(TypeDataElementType.ST, cancellationToken);
                        int autoZeroSeting = dataSet.GetIntDataFromXpEntry(ST, "XP0330", TypeDataBaseType.Unsigned16);
                        // Values of 2 or more mark auto zero as changeable.
                        AutoZeroFunctionSettings = autoZeroSeting >= 2;
                    }
                    catch (Exception)
                    {
                        // If the fallback fails as well, initialization stops in
                        // AwaitingNoDataFoundConfirmation, from which Proceed finishes the
                        // activity.
                        State = CalibrationState.AwaitingNoDataFoundConfirmation;
                        return;
                    }
                }

                // Approved models never allow editing auto zero, whatever the balance reports.
                IsAutoZeroEditable = !_balanceInfo.IsApprovedModel && AutoZeroFunctionSettings;

                // The Get...List methods refill and return the same list instances, so the setters
                // see no change and the explicit notifications that follow are what update
                // listeners.
                WeighingModesList = GetWeighingModeList(filter);
                RaisePropertyChanged("WeighingModesList");
                ValueReleaseList = GetValueReleaseList(valueReleases);
                RaisePropertyChanged("ValueReleaseList");
                EnviromentModeList = GetEnviromentModeList(environments);
                RaisePropertyChanged("EnviromentModeList");
                RaisePropertyChanged("ReadabilitiesList");
            }
            catch (ConnectorException)
            {
                // Within the loading block a ConnectorException is converted, while an
                // OperationCanceledException is swallowed so control falls through to the
                // preselection below.
                throw new ConnectionRequiredException();
            }
            catch (OperationCanceledException)
            {
                //nothing to do
            }
            catch (Exception ex)
            {
                // Any other error is logged and leaves the activity waiting for the no-data
                // confirmation without preselecting.
                _logger.Debug(ex);
                State = CalibrationState.AwaitingNoDataFoundConfirmation;
                return;
            }

            //Preselection test, if balance is calibrated, then directly preselect
            if (ActivityCalibrations != null && ActivityCalibrations.Count > 0)
            {
                // With at least one calibration the list starts preselected on the selection step;
                // otherwise the workflow starts by defining a new filter set.
                IsPreselected = true;
                State = CalibrationState.AwaitingSelectionConfirmation;
            }
            else
            {
                State = CalibrationState.AwaitingNewFilterSetConfirmation;
            }
        }

        /// <summary>
        /// Update Enable--Disable Properties of activity calibrations
        /// </summary>
        /// <param name="actualCalibration"></param>
        public void UpdateEnableDisableProperties(ICalibration actualCalibration)
        {
            // Example: with calibrations 1 and 2 and actualCalibration 2, only 2 can become
            // deletable, and only if no tolerance profile links it; 1 is set false. With a null
            // actualCalibration the flags stay unchanged, but listeners are still notified.
            if (ActivityCalibrations?.Count > 0 && actualCalibration != null)
            {
                foreach (var calibration in ActivityCalibrations)
                {
                    calibration.IsAllowedToDelete = calibration.Id == actualCalibration.Id &&
                                                    !IsToleranceProfileLinked(calibration);
                }
            }
            RaisePropertyChanged("ActivityCalibrations");
        }

        public async Task ReloadServiceToleranceProfile()
        {
            // Each command disposes the previous token source and starts a fresh one, so a token
            // from an earlier command is not reused.
            _commandCancellationTokenSource?.Dispose();
            _commandCancellationTokenSource = null;
            _commandCancellationTokenSource = new CancellationTokenSource();
            await _toleranceProfileManager.LoadToleranceProfiles(_commandCancellationTokenSource.Token);
            // Only the service profile is republished; ToleranceProfiles is not reassigned here.
            ServiceToleranceProfile = _toleranceProfileManager.ServiceToleranceProfile;
            RaisePropertyChanged("ServiceToleranceProfile");
        }

        /// <summary>
        /// Implementation of the BaseActivity OnActivate Functionality
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Adds nothing to the base behaviour.
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Implementation of the BaseActivity OnDeActivate Functionality
        /// </summary>
        protected override void OnDeactivate()
        {
            // Leaving the activity rewinds to AwaitingStart, where CanUndo reports false and
            // Proceed leads to the selection step.
            State = CalibrationState.AwaitingStart;
        }

        /// <summary>
        /// Whether unsaved data is present or not at the time when cancel is executed
        /// </summary>
        public override bool HasUnsavedData
        {
            // True while weighing settings or certificate data changed and have not yet been
            // reset.
            get { return HasUnsavedWeighingSettingsData || AreDataModified; }
        }

        /// <summary>
        /// Whether the undo command is active or not
        /// </summary>
        /// <returns></returns>
        public bool CanUndo()
        {
            // Undo is offered at every step except AwaitingStart.
            return State != CalibrationState.AwaitingStart;
        }

        /// <summary>
        /// Executes the next step in the calibration process.
        /// Changes the current state depending on the state provided.
        /// </summary>
        /// <param name="calibrationState"></param>
        public void Proceed(CalibrationState calibrationState)
        {
            // The transition is chosen from the argument, not from State, so the caller passes the
            // step it confirms; steps without their own case leave State unchanged.
            switch (calibrationState)
            {
                case CalibrationState.AwaitingStart:
                    State = CalibrationState.AwaitingSelectionConfirmation;
                    break;
                case CalibrationState.AwaitingNewCalibrationConfirmation:
                    // Starting a new calibration drops any minimum-weigh groups linked to a
                    // previously selected one.
                    _linkedMinWeighGroups.Clear();
                    State = CalibrationState.AwaitingNewFilterSetConfirmation;
                    break;
                case CalibrationState.AwaitingSelectionConfirmation:
                    // Example: with JumpToEnterData set and two linked groups the next step is
                    // minimum-weigh validation, with none it goes straight to the complete-data
                    // step, and without JumpToEnterData the existing calibration is edited.
                    if (JumpToEnterData)
                    {
                        if (LinkedMinWeighGroups?.Count > 0)
                        {
                            State = CalibrationState.AwaitingMinWeighValidationConfirmation;
                            break;
                        }
                        State = CalibrationState.AwaitingCompleteCalibrationDataConfirmation;
                        break;
                    }
                    State = CalibrationState.AwaitingEditExistingCalibrationConfirmation;
                    break;
                case CalibrationState.AwaitingNewFilterSetConfirmation:
                case CalibrationState.AwaitingEditExistingCalibrationConfirmation:
                    // Remembers whether the filter set was new or edited, so a failed save (via
                    // AwaitingWrongSelectionConfirmation) or a Back returns to that same step.
                    _storedState = State;
                    State = CalibrationState.AwaitingSaveServiceToleranceProfile;
                    break;
                case CalibrationState.AwaitingCalibrationPerformedConfirmation:
                    // The performed-confirmation, wait-for-finish, no-data and ready-to-finish
                    // steps all end the activity through Finish, which writes the report and
                    // raises completion.
                    Finish();
                    break;
                case CalibrationState.AwaitingMinWeighValidationConfirmation:
                    State = CalibrationState.AwaitingCompleteCalibrationDataConfirmation;
                    break;
                case CalibrationState.AwaitingCompleteCalibrationDataConfirmation:
                    State = CalibrationState.AwaitingLoadingCalibrationDataConfirmation;
                    break;
                case CalibrationState.AwaitingControlCalibrationDataConfirmation:
                    State = CalibrationState.AwaitingLoadingCalibrationDataConfirmation;
                    break;
                case CalibrationState.AwaitingLoadingCalibrationDataConfirmation:
                    State = CalibrationState.ReadyToFinish;
                    break;
                case CalibrationState.WaitForFinish:
                    Finish();
                    break;
                case CalibrationState.AwaitingWrongSelectionConfirmation:
                    // Returns to the step stored before the service tolerance profile save;
                    // _storedState is not reset here.
                    State = _storedState;
                    break;
                case CalibrationState.AwaitingNoDataFoundConfirmation:
                case CalibrationState.ReadyToFinish:
                    Finish();
                    break;
                case CalibrationState.AwaitingFilterSettingsConfirmation:
                // These steps advance only through the async commands, such as
                // SaveServiceToleranceProfileAsync, so Proceed leaves them unchanged.
                case CalibrationState.AwaitingSaveServiceToleranceProfile:
                case CalibrationState.SwitchingMode:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Executes the prior step in the calibration process.
        /// Changes the current state depending on the state provided.
        /// </summary>
        /// <param name="calibrationState"></param>
        public void Back(CalibrationState calibrationState)
        {
            // Back is also driven by the argument; steps without their own case change nothing.
            switch (calibrationState)
            {
                case CalibrationState.AwaitingNewFilterSetConfirmation:
                    State = CalibrationState.AwaitingNewCalibrationConfirmation;
                    break;
                case CalibrationState.AwaitingEditExistingCalibrationConfirmation:
                case CalibrationState.AwaitingFilterSettingsConfirmation:
                    // The list is rebuilt first so deletability flags and linked groups match the
                    // data before the selection step shows them.
                    UpdateCalibrationList();
                    State = CalibrationState.AwaitingSelectionConfirmation;
                    break;
                case CalibrationState.AwaitingCalibrationPerformedConfirmation:
                    // Example: after Proceed stored AwaitingEditExistingCalibrationConfirmation
                    // and the profile save succeeded, Back returns to that edit step and resets
                    // the marker to Finished; a later Back from the performed step then chooses
                    // selection or new filter set by whether calibrations exist.
                    if (_storedState != CalibrationState.Finished)
                    {
                        State = _storedState;
                        _storedState = CalibrationState.Finished;
                        break;
                    }
                    if (ActivityCalibrations != null && ActivityCalibrations.Count > 0)
                    {
                        State = CalibrationState.AwaitingSelectionConfirmation;
                        break;
                    }
                    State = CalibrationState.AwaitingNewFilterSetConfirmation;
                    break;
                case CalibrationState.AwaitingSaveServiceToleranceProfile:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the CalibrationState to the state provided.
        /// </summary>
        /// <param name="calibrationState"></param>
        public void SetState(CalibrationState calibrationState)
        {
            // Jumps straight to any step without the transition rules of Proceed or Back; a
            // notification fires only when the state differs.
            State = calibrationState;
        }

        /// <summary>
        /// Resets the filter Settings and the calibration list
        /// </summary>
        /// <returns></returns>
        public async Task Reset()
        {
            // Clears both unsaved-data flags, reloads settings and calibrations, then picks the
            // start step the same way as OnInitializeAsync.
            HasUnsavedWeighingSettingsData = false;
            AreDataModified = false;
            await _minWeighSettingsManager.LoadMinWeighSettingsCollectionAsync(_commandCancellationTokenSource.Token);
            MinWeighSettingsCollection = _minWeighSettingsManager.MinWeighSettingsCollection;
            RaisePropertyChanged("MinWeighSettingsCollection");
            MinWeighGroups = _minWeighSettingsManager.MinWeighGroups;
            RaisePropertyChanged("MinWeighGroups");
            await _calibrationManager.LoadCalibrations(CancellationTokenSource.Token);
            // UpdateCalibrationList takes the freshly loaded manager collection and recomputes
            // deletability.
            UpdateCalibrationList();
            if (ActivityCalibrations != null && ActivityCalibrations.Count > 0)
            {
                State = CalibrationState.AwaitingSelectionConfirmation;
            }
            else
            {
                State = CalibrationState.AwaitingNewFilterSetConfirmation;
            }
        }

        public void Repeat()
        {
            // Unlike Finish, this restarts at AwaitingStart without raising completion, though a
            // report is still written when a calibration has been saved.
            State = CalibrationState.AwaitingStart;
            CreateReport();
        }

        /// <summary>
        /// Gets the Link to the CalibrationId of the ToleranceProfil.
        /// </summary>
        /// <returns></returns>
        public bool IsToleranceProfileLinked(ICalibration actCalibration)
        {
            // Requires ToleranceProfiles to be loaded, as iterating a null collection throws. A
            // match refills the linked groups for this calibration and no match clears them, so
            // after a loop over all calibrations the linked groups reflect the last one checked.
            foreach (var actProfile in ToleranceProfiles)
            {
                if (actProfile?.CalibrationId == (actCalibration?.Id))
                {
                    // A calibration Id of 0 never counts as linked, even when a profile carries
                    // CalibrationId 0.
                    if (actCalibration?.Id != 0)
                    {
                        GetLinkedMinWeigh(actCalibration?.Id);
                        return true;
                    }
                }
            }
            _linkedMinWeighGroups.Clear();
            return false;
        }

        
        /// <summary>
        /// Executes the finishing logic of the CalibrationActivity.
        /// </summary>
        public void Finish()
        {
            // The state becomes Finished before the report and the completion event, so completion
            // handlers already see the final state.
            State = CalibrationState.Finished;
            CreateReport();
            RaiseCompleted();
        }

        private void CreateReport()
        {
            // Writes nothing unless one of the save methods has stored a calibration.
            if (_savedCalibration == null) return;
            // The record is built between StartRecord and FinishRecord, keyed by this class's full
            // type name; the single FormattedResult part holds two titled sections.
            _recordService.StartRecord(GetType().FullName);
            var record = new FormattedResult();
            record.AppendTitle(new Title { Key = "Balance:CalibrationInfo" });
            // Dates use the current culture's short date pattern "d", enum values are passed as
            // translation keys rather than text, and the certificate name is taken from
            // Description.
            record.AppendParameter(new Parameter { Key = "Balance:CalibrationId", Value = _savedCalibration.Id.ToString(CultureInfo.CurrentCulture) });
            record.AppendParameter(new Parameter { Key = "Balance:CertificateId", Value = _savedCalibration.CertificateId });
            record.AppendParameter(new Parameter { Key = "Balance:CertificateName", Value = _savedCalibration.Description });
            record.AppendParameter(new Parameter { Key = "Balance:CalibrationDate", Value = _savedCalibration.CalibrationDate.ToString("d", CultureInfo.CurrentCulture) });
            record.AppendParameter(new Parameter { Key = "Balance:NextCalibrationDate", Value = _savedCalibration.NextCalibrationDueDate.ToString("d", CultureInfo.CurrentCulture) });
            record.AppendParameter(new TranslatableParameter { Key = "Balance:Validity", Value = EnumToTranslatableKey.GetKey(_savedCalibration.Validity) });
            record.AppendTitle(new Title { Key = "Balance:WeighingSettings" });
            record.AppendParameter(new TranslatableParameter { Key = "Balance:Environment", Value = EnumToTranslatableKey.GetKey(_savedCalibration.WeighingSetting.EnvironmentMode) });
            record.AppendParameter(new TranslatableParameter { Key = "Balance:WeighingMode", Value = EnumToTranslatableKey.GetKey(_savedCalibration.WeighingSetting.WeighingMode) });
            record.AppendParameter(new TranslatableParameter { Key = "Balance:ValueRelease", Value = EnumToTranslatableKey.GetKey(_savedCalibration.WeighingSetting.ValueRelease) });
            record.AppendParameter(new TranslatableParameter { Key = "Balance:ZeroDriftCompensation", Value = EnumToTranslatableKey.GetKey(_savedCalibration.WeighingSetting.AutoZero) });
            record.AppendParameter(new TranslatableParameter { Key = "Balance:Readability", Value = EnumToTranslatableKey.GetKey(_savedCalibration.WeighingSetting.Readability) });
            _recordService.AppendPart(record);
            _recordService.FinishRecord();
        }

        public async Task DeleteCalibration(ICalibration calibration)
        {
            // The token source is renewed even when calibration is null and nothing else happens.
            _commandCancellationTokenSource?.Dispose();
            _commandCancellationTokenSource = null;
            _commandCancellationTokenSource = new CancellationTokenSource();
            if (calibration == null)
            {
                return;
            }

            // After deletion the list is reloaded from the manager and the step follows the
            // remaining count: none leads to a new filter set, otherwise back to selection.
            await _calibrationManager.DeleteCalibrationAsync(calibration, _commandCancellationTokenSource.Token);
            await _calibrationManager.LoadCalibrations(_commandCancellationTokenSource.Token);
            ActivityCalibrations = _calibrationManager.Calibrations;
            RaisePropertyChanged("ActivityCalibrations");
            HasUnsavedWeighingSettingsData = false;
            if (ActivityCalibrations.Count == 0)
            {
                State = CalibrationState.AwaitingNewFilterSetConfirmation;
            }
            else
            {
                State = CalibrationState.AwaitingSelectionConfirmation;
            }
        }

        public async Task SaveServiceToleranceProfileAsync(WeighingSetting weighingSetting)
        {
            _commandCancellationTokenSource?.Dispose();
            _commandCancellationTokenSource = null;
            _commandCancellationTokenSource = new CancellationTokenSource();
            try
            {
                await _toleranceProfileManager.SaveServiceToleranceProfileAsync(ServiceToleranceProfile,
                    weighingSetting, _commandCancellationTokenSource.Token);
            }
            catch (Exception)
            {
                // On any failure the state moves to AwaitingWrongSelectionConfirmation before the
                // exception is rethrown, so Proceed can return to the stored step; success moves
                // on to the performed confirmation.
                State = CalibrationState.AwaitingWrongSelectionConfirmation;
                throw;
            }

            State = CalibrationState.AwaitingCalibrationPerformedConfirmation;
        }

        public async Task SaveCalibrationAsync(ICalibration calibration)
        {
            _commandCancellationTokenSource?.Dispose();
            _commandCancellationTokenSource = null;
            _commandCancellationTokenSource = new CancellationTokenSource();
            // Remembered before the save so CreateReport can use it; the state moves to
            // WaitForFinish only after the save completes, and Proceed on that step finishes the
            // activity.
            _savedCalibration = calibration;
            await _calibrationManager.SaveCalibrationAsync(calibration, _commandCancellationTokenSource.Token);
            State = CalibrationState.WaitForFinish;
        }

        public async Task SaveCalibrationAsync2(ICalibration calibration)
        {
            _commandCancellationTokenSource?.Dispose();
            _commandCancellationTokenSource = null;
            _commandCancellationTokenSource = new CancellationTokenSource();
            _savedCalibration = calibration;
            // Here the state changes before the save is awaited, so listeners see the performed
            // confirmation while the save runs and even if it throws.
            State = CalibrationState.AwaitingCalibrationPerformedConfirmation;
            await _calibrationManager.SaveCalibrationAsync(calibration, _commandCancellationTokenSource.Token);
        }

        /// <summary>
        /// returns the actual allowed WeighingModes with help of Filters
        /// </summary>
        /// <param name="filters"></param>
        public IList<WeighingMode> GetWeighingModeList(int filters)
        {
            // Clears and refills the list instance held by WeighingModesList and returns that same
            // instance.
            WeighingModesList.Clear();
            // The int is cast to byte, keeping its low eight bits in an unchecked context;
            // BitArray index 0 is the least significant bit. Example: filters 0x0B (binary 1011)
            // sets bits 0, 1 and 3, giving NormalWeighing, Dosing and CheckWeighing; bits 5 to 7
            // add nothing.
            var bitArray = new BitArray(new[] { (byte)filters });
            int[] bitVariables = bitArray.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();

            for (int i = 0; i < bitVariables.Length; i++)
            {                     //WeighingModes:  NORMAL 0; DOSING 1; FIX_FILTER 2; CHECK_WEIGHING 3; DYNAMIC_WEIGHING 4;
                if (bitVariables[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            WeighingModesList.Add(WeighingMode.NormalWeighing);
                            break;
                        case 1:
                            WeighingModesList.Add(WeighingMode.Dosing);
                            break;
                        case 2:
                            WeighingModesList.Add(WeighingMode.FixedFilter);
                            break;
                        case 3:
                            WeighingModesList.Add(WeighingMode.CheckWeighing);
                            break;
                        case 4:
                            WeighingModesList.Add(WeighingMode.DynamicWeighing);
                            break;
                        default:
                            break;
                    }
                }
            }
            return WeighingModesList;
        }

        /// <summary>
        /// returns the actual allowed ValueReleases with help of Filters
        /// </summary>
        /// <param name="actValueReleases"></param>
        public IList<ValueRelease> GetValueReleaseList(int actValueReleases)
        {
            // Same decoding as GetWeighingModeList, from bit 0 for VeryFast up to bit 4 for
            // VeryReliably. Example: 0x18 (binary 11000) yields Reliably and VeryReliably.
            ValueReleaseList.Clear();
            var bitArray = new BitArray(new[] { (byte)actValueReleases });
            int[] bitVariables = bitArray.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bitVariables.Length; i++)
            {  //VALUE_RELEASE Very_Fast = (uint8)0, Fast, Reliably_and_Fast, Reliably, Very_Reliably 
                if (bitVariables[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            ValueReleaseList.Add(ValueRelease.VeryFast);
                            break;
                        case 1:
                            ValueReleaseList.Add(ValueRelease.Fast);
                            break;
                        case 2:
                            ValueReleaseList.Add(ValueRelease.ReliablyAndFast);
                            break;
                        case 3:
                            ValueReleaseList.Add(ValueRelease.Reliably);
                            break;
                        case 4:
                            ValueReleaseList.Add(ValueRelease.VeryReliably);
                            break;
                        default:
                            break;
                    }
                }
            }
            return ValueReleaseList;
        }

        /// <summary>
        /// returns the actual allowed EnvironmentModes with help of Filters
        /// </summary>
        /// <param name="actEnviroments"></param>
        public IList<EnvironmentMode> GetEnviromentModeList(int actEnviroments)
        {
            // Six bits are used here, with bit 5 for Automatic. Example: 0x24 (binary 100100)
            // gives Standard and Automatic.
            EnviromentModeList.Clear();
            var bitArray = new BitArray(new[] { (byte)actEnviroments });
            int[] bitVariables = bitArray.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bitVariables.Length; i++)
            {                  //ENVIRONMENT_MODE Very_Stable = (uint8)0, Stable, Standard, Unstable, Very_Unstable, Automatic  
                if (bitVariables[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            EnviromentModeList.Add(EnvironmentMode.VeryStable);
                            break;
                        case 1:
                            EnviromentModeList.Add(EnvironmentMode.Stable);
                            break;
                        case 2:
                            EnviromentModeList.Add(EnvironmentMode.Standard);
                            break;
                        case 3:
                            EnviromentModeList.Add(EnvironmentMode.Unstable);
                            break;
                        case 4:
                            EnviromentModeList.Add(EnvironmentMode.VeryUnstable);
                            break;
                        case 5:
                            EnviromentModeList.Add(EnvironmentMode.Automatic);
                            break;
                        default:
                            break;
                    }
                }
            }
            return EnviromentModeList;
        }

        /// <summary>
        /// Gets all MinWeigh containing actCalibrationId to provide a link toi the Edit MinWeigh page
        /// </summary>
        /// <param name="actCalibrationId"></param>
        public void GetLinkedMinWeigh(ulong? actCalibrationId)
        {
            // An Id of 0 returns at once without clearing, so the current linked groups stay in
            // place.
            if (actCalibrationId == 0ul)
            {
                return;
            }
            // A group counts as linked when its first settings entry points to a tolerance profile
            // whose CalibrationId is the given Id; groups without settings entries are skipped.
            // Needs ToleranceProfiles and MinWeighGroups loaded.
            _linkedMinWeighGroups.Clear();
            foreach (var actToleranceProfile in ToleranceProfiles)
            {
                if (actToleranceProfile.CalibrationId == actCalibrationId)
                {
                    foreach (var group in MinWeighGroups)
                    {
                        if ((group.MinWeighSettingsList.Count > 0) && (group.MinWeighSettingsList[0].ToleranceProfileId == actToleranceProfile.Id))
                        {
                            _linkedMinWeighGroups.Add(group);
                        }
                    }
                }
            }
            // Raised even though the wrapper instance is unchanged; the collection itself also
            // reports each Clear and Add.
            RaisePropertyChanged("LinkedMinWeighGroups");
        }
        

        /// <summary>
        /// Creates a new calibration
        /// </summary>
        /// <returns></returns>
        public ICalibration CreateNewCalibration()
        {
            // A new calibration starts without linked minimum-weigh groups; the calibration itself
            // comes from the manager.
            _linkedMinWeighGroups.Clear();
            return _calibrationManager.CreateNewCalibration();
        }

        /// <summary>
        /// create a new ActivityCalibrationList, set canDelete flag
        /// </summary>
        public void UpdateCalibrationList()
        {
            // Setting null and notifying first makes listeners see a change even when the manager
            // hands back the same collection instance as before.
            ActivityCalibrations = null;
            RaisePropertyChanged("ActivityCalibrations");
            ActivityCalibrations = _calibrationManager.Calibrations;
            if (ActivityCalibrations?.Count > 0)
            {
                //set canDelete flag in every Calibration
                foreach (var actCalibration in ActivityCalibrations)
                {
                    // Each check also refills or clears the linked groups, since
                    // IsToleranceProfileLinked updates them as a side effect.
                    actCalibration.IsAllowedToDelete = !IsToleranceProfileLinked(actCalibration);
                }
            }
            RaisePropertyChanged("ActivityCalibrations");
        }

        #endregion

        #region Implemented Interfaces

        #region IPendingIssueProvider

        /// <summary>
        /// An <see cref="ReadOnlyObservableCollection{T}"/> of <see cref="Issue"/> containing for every
        /// <see cref="Issue"/> related to this activity that must be fixed before the next workflow step can proceed.
        /// </summary>
        public ReadOnlyObservableCollection<Issue> Issues
        {
            // Delegates to the private PendingIssueProvider created with its field; nothing in
            // this class adds issues to it.
            get { return _pendingIssueProvider.Issues; }
        }

        /// <summary>
        /// Gets a value indicating whether or not there are warnings.
        /// </summary>
        public bool HasWarnings
        {
            get { return _pendingIssueProvider.HasWarnings; }
        }

        /// <summary>
        /// Gets a value indicating whether or not there are errors.
        /// </summary>
        public bool HasErrors
        {
            get { return _pendingIssueProvider.HasErrors; }
        }

        #endregion

        #endregion
    }
}
