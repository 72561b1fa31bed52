/*
 * Runs the tolerance profile screen as a state machine over ToleranceProfileState. Activation
 * calls Proceed with AwaitingStart, which loads everything through LoadAsync before the first
 * selection step is shown; later steps move on through SetState, which keeps a history stack that
 * Back pops. Entered values live in one dictionary keyed by property name, so Reset and Repeat
 * drop them all at once. LoadAsync turns the allowed-option bit masks of the MinWeigh settings
 * manager into the lists the screen offers. SaveToleranceProfileAsync writes the profile through
 * the tolerance profile manager, turns each GuiMinWeighData row into a MinWeighEntry for the
 * MinWeigh manager, then writes the record and reloads the profiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    /// <summary>
    /// Sets up a tolerance profile of the balance: an existing profile is chosen or a new one is
    /// named, a calibration is linked (or none), the weighing filters are set, the MinWeigh rows
    /// are entered, and the profile is saved to the balance and recorded. The screen drives the
    /// steps (State) and holds the entered values; Back returns to the step shown before.
    /// </summary>
    public class ToleranceProfileActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Steps that only pass on to another step; Back never returns to them.
        /// </summary>
        private static readonly ToleranceProfileState[] PassingStates =
        {
            ToleranceProfileState.AwaitingStart, ToleranceProfileState.StartAgain, ToleranceProfileState.TestMinWeighInternalConfirmantion,
            ToleranceProfileState.AwaitingLoadingToleranceProfileToBalanceConfirmation, ToleranceProfileState.SwitchingMode,
            ToleranceProfileState.WaitForFinish, ToleranceProfileState.Error, ToleranceProfileState.InResetMode,
        };

        private readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IToleranceProfileManager _toleranceProfileManager;
        private readonly IMinWeighSettingsManager _minWeighSettingsManager;
        private readonly ICalibrationManager _calibrationManager;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Steps that Back can return to, newest on top. SetState fills it, and Proceed empties it
        /// when it starts over from AwaitingStart, StartAgain or
        /// AwaitingConnectionErrorConfirmation.
        /// </summary>
        private readonly Stack<ToleranceProfileState> _previousStates = new Stack<ToleranceProfileState>();
        /// <summary>
        /// Backing store of the screen values. Get and Set receive the key from CallerMemberName,
        /// so each key is the property's own name; a missing key reads as empty text or the type's
        /// default.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// The activity starts in AwaitingStart, and Proceed assigns State directly when it leaves
        /// that step, so this step never reaches the history stack.
        /// </summary>
        private ToleranceProfileState _state = ToleranceProfileState.AwaitingStart;
        /// <summary>
        /// Starts as an empty read-only collection, so bindings see a list even before
        /// GetLinkedMinWeigh has run.
        /// </summary>
        private ReadOnlyObservableCollection<IMinWeighGroup> _linkedMinWeighGroups =
            new ReadOnlyObservableCollection<IMinWeighGroup>(new ObservableCollection<IMinWeighGroup>());

        /// <summary>
        /// Each dependency is required; a null argument throws ArgumentNullException with that
        /// parameter's name.
        /// </summary>
        public ToleranceProfileActivity(IBalance balance, IBalanceModeManager balanceModeManager, IToleranceProfileManager toleranceProfileManager,
            IMinWeighSettingsManager minWeighSettingsManager, ICalibrationManager calibrationManager, IRecordService recordService)
        {
            _balance = balance ?? throw new ArgumentNullException(nameof(balance));
            _balanceModeManager = balanceModeManager ?? throw new ArgumentNullException(nameof(balanceModeManager));
            _toleranceProfileManager = toleranceProfileManager ?? throw new ArgumentNullException(nameof(toleranceProfileManager));
            _minWeighSettingsManager = minWeighSettingsManager ?? throw new ArgumentNullException(nameof(minWeighSettingsManager));
            _calibrationManager = calibrationManager ?? throw new ArgumentNullException(nameof(calibrationManager));
            _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
        }

        public override string Name => Text.ToleranceProfile;

        public ToleranceProfileState State
        {
            get { return _state; }
            // The setter has no equality check, so every assignment, even of the current step,
            // raises State and HasUnsavedData.
            private set
            {
                _state = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(HasUnsavedData));
            }
        }

        /// <summary>
        /// Feeds HasUnsavedData together with HasUnsavedWeighingSettingsData; Reset, Repeat and a
        /// successful save clear both flags.
        /// </summary>
        public bool AreDataModified { get; set; }

        public bool HasUnsavedWeighingSettingsData { get; set; }

        /// <summary>
        /// Unsaved data counts only until the profile is saved: in ReadyToFinish or Finished this
        /// is false whatever the two flags say.
        /// </summary>
        public override bool HasUnsavedData =>
            (AreDataModified || HasUnsavedWeighingSettingsData) && State != ToleranceProfileState.ReadyToFinish && State != ToleranceProfileState.Finished;

        #region What the balance offers

        public ObservableCollection<IToleranceProfileExtended> ToleranceProfilesExtended { get; } = new ObservableCollection<IToleranceProfileExtended>();

        /// <summary>
        /// Live collection of the calibration manager; LoadAsync raises its change after
        /// LoadCalibrations has run.
        /// </summary>
        public ReadOnlyObservableCollection<ICalibration> ActivityCalibrations => _calibrationManager.Calibrations;

        public ReadOnlyObservableCollection<IMinWeighSettings> MinWeighSettingsCollection => _minWeighSettingsManager.MinWeighSettingsCollection;

        public ReadOnlyObservableCollection<IMinWeighGroup> MinWeighGroups => _minWeighSettingsManager.MinWeighGroups;

        /// <summary>
        /// The MinWeigh groups of the profile last asked for (GetLinkedMinWeigh).
        /// </summary>
        public ReadOnlyObservableCollection<IMinWeighGroup> LinkedMinWeighGroups
        {
            get { return _linkedMinWeighGroups; }
            private set
            {
                _linkedMinWeighGroups = value;
                RaisePropertyChanged();
            }
        }

        public IServiceToleranceProfile ServiceToleranceProfile => _toleranceProfileManager.ServiceToleranceProfile;

        /// <summary>
        /// LoadAsync refills this collection in place, so the same instance stays bound and its own
        /// change events reach the screen.
        /// </summary>
        public ObservableCollection<Readability> ReadabilitiesList { get; } = new ObservableCollection<Readability>();

        /// <summary>
        /// LoadAsync replaces this list as a whole; the private setter does not notify, so
        /// LoadAsync raises the change itself once all loads are done.
        /// </summary>
        public IList<WeighingMode> WeighingModesList { get; private set; } = new List<WeighingMode>();

        public IList<ValueRelease> ValueReleaseList { get; private set; } = new List<ValueRelease>();

        public IList<EnvironmentMode> EnviromentModeList { get; private set; } = new List<EnvironmentMode>();

        /// <summary>
        /// True when the MinWeigh settings manager reports auto-zero as changeable; it is set only
        /// in LoadAsync.
        /// </summary>
        public bool AutoZeroFunctionSettings { get; private set; }

        public ITotalRangeDefinition TotalRangeDefinition { get; private set; }

        /// <summary>
        /// The units a profile may allow: every unit the program can show.
        /// </summary>
        public IEnumerable<Unit> AllowedUnits { get; } = Enum.GetValues(typeof(Unit)).Cast<Unit>().Distinct().Where(u => u.IsSupported()).ToList();

        /// <summary>
        /// A legal-for-trade (approved) balance, whose profile 1 keeps its approved readability.
        /// </summary>
        public bool IsLftBalance { get; private set; }

        #endregion

        #region Values entered on the screen

        /// <summary>
        /// Each screen value below goes through Get and Set with its own name as key. For example,
        /// ToleranceProfileId reads 0 and ToleranceProfileName reads "" until they are set.
        /// </summary>
        public string ToleranceProfileName { get => Get<string>(); set => Set(value); }

        public ulong ToleranceProfileId { get => Get<ulong>(); set => Set(value); }

        public bool ActIsDefault { get => Get<bool>(); set => Set(value); }

        public int SelectedUnitsCount { get => Get<int>(); set => Set(value); }

        public string CertivicateId { get => Get<string>(); set => Set(value); }

        public string WeighingTolerance { get => Get<string>(); set => Set(value); }

        public string SafetyFactor { get => Get<string>(); set => Set(value); }

        public string ExpansionsFactor { get => Get<string>(); set => Set(value); }

        public string MinimumWeight1 { get => Get<string>(); set => Set(value); }

        public string MinimumWeight2 { get => Get<string>(); set => Set(value); }

        public string MinimumWeight3 { get => Get<string>(); set => Set(value); }

        public string SmallestNetWeight1 { get => Get<string>(); set => Set(value); }

        public string SmallestNetWeight2 { get => Get<string>(); set => Set(value); }

        public string SmallestNetWeight3 { get => Get<string>(); set => Set(value); }

        public string UpperMwLimit1 { get => Get<string>(); set => Set(value); }

        public string UpperMwLimit2 { get => Get<string>(); set => Set(value); }

        public string UpperMwLimit3 { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// A stored value is cast back to T, so a property must be read with the type it was
        /// written with. An unset string reads as "" rather than null.
        /// </summary>
        private T Get<T>([System.Runtime.CompilerServices.CallerMemberName] string name = null) =>
            _values.TryGetValue(name, out object value) ? (T)value : typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);

        /// <summary>
        /// Stores the value and always raises the change, even when the value is unchanged;
        /// AreDataModified is not touched here.
        /// </summary>
        private void Set<T>(T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            _values[name] = value;
            RaisePropertyChanged(name);
        }

        #endregion

        #region Steps

        /// <summary>
        /// Activation runs the start step, so profiles and allowed options load during activation.
        /// A ConnectorException from LoadAsync sets State to Error and propagates out of
        /// activation.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await Proceed(ToleranceProfileState.AwaitingStart);
        }

        /// <summary>
        /// Moves on from the given step.
        /// </summary>
        public async Task Proceed(ToleranceProfileState state)
        {
            // The argument is the step being confirmed, and the next step is chosen from it. A
            // step not listed here leaves State unchanged.
            switch (state)
            {
                case ToleranceProfileState.AwaitingStart:
                case ToleranceProfileState.StartAgain:
                case ToleranceProfileState.AwaitingConnectionErrorConfirmation:
                    // Starting over drops the history. State is then assigned directly rather than
                    // through SetState, so Back can return neither to this start step nor to
                    // anything before it.
                    _previousStates.Clear();
                    await LoadAsync();
                    // Example: if no profiles were loaded, the activity shows NoDataFound, and
                    // Proceed from that step closes the activity.
                    State = ToleranceProfilesExtended.Any() ? ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation : ToleranceProfileState.NoDataFound;
                    break;
                case ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation:
                    SetState(ToleranceProfileState.AwaitingEditToleranceProfileFinishConfirmation);
                    break;
                case ToleranceProfileState.AwaitingNewToleranceProfileSelectionConfirmation:
                    SetState(ToleranceProfileState.AwaitingNewToleranceProfileCreationConfirmation);
                    break;
                case ToleranceProfileState.AwaitingNewToleranceProfileCreationConfirmation:
                case ToleranceProfileState.AwaitingEditToleranceProfileFinishConfirmation:
                    // If the calibration collection is null or empty, the path goes through
                    // AwaitingNoCalibrationAvailableConfirmation and
                    // AwaitingToleranceProfileWithoutCalibrationConfirmation to the filter
                    // settings.
                    SetState(ActivityCalibrations != null && ActivityCalibrations.Any()
                        ? ToleranceProfileState.AwaitingToleranceProfileCalibrationSelectionConfirmation
                        : ToleranceProfileState.AwaitingNoCalibrationAvailableConfirmation);
                    break;
                case ToleranceProfileState.AwaitingNoCalibrationAvailableConfirmation:
                    SetState(ToleranceProfileState.AwaitingToleranceProfileWithoutCalibrationConfirmation);
                    break;
                case ToleranceProfileState.AwaitingToleranceProfileCalibrationSelectionConfirmation:
                case ToleranceProfileState.AwaitingToleranceProfileFilterSettingsConfirmation:
                case ToleranceProfileState.AwaitingFilterSettingsConfirmation:
                    // A chosen calibration and confirmed filter settings both lead to
                    // TestMinWeighInternalConfirmantion. Because that step only passes on, it is
                    // not pushed when the next step is set.
                    SetState(ToleranceProfileState.TestMinWeighInternalConfirmantion);
                    break;
                case ToleranceProfileState.AwaitingToleranceProfileWithoutCalibrationConfirmation:
                case ToleranceProfileState.AwaitingSelectionConfirmation:
                    SetState(ToleranceProfileState.AwaitingToleranceProfileFilterSettingsConfirmation);
                    break;
                case ToleranceProfileState.AwaitingGenerateMinWeighDataConfirmation:
                case ToleranceProfileState.AwaitingWithoutMinweighConfirmation:
                case ToleranceProfileState.AwaitingMinWeighValidationConfirmation:
                    // Whether MinWeigh data was generated, skipped or validated, the next step is
                    // the confirmation to load the profile onto the balance.
                    SetState(ToleranceProfileState.AwaitingLoadingToleranceProfileToBalanceConfirmation);
                    break;
                case ToleranceProfileState.AwaitingWrongSelectionConfirmation:
                    // After a refused profile the user goes back to the profile selection, and the
                    // history is kept.
                    SetState(ToleranceProfileState.AwaitingToleranceProfileSelectionConfirmation);
                    break;
                case ToleranceProfileState.ReadyToFinish:
                case ToleranceProfileState.WaitForFinish:
                case ToleranceProfileState.NoDataFound:
                case ToleranceProfileState.AwaitingNoDataFoundConfirmation:
                case ToleranceProfileState.AwaitingNoMasterFileDataFoundConfirmation:
                case ToleranceProfileState.Finished:
                    // End steps and no-data steps close the activity, which sets Finished and
                    // raises completion.
                    Close();
                    break;
            }
        }

        /// <summary>
        /// Returns to the step shown before the given one.
        /// </summary>
        public Task Back(ToleranceProfileState state)
        {
            // Back returns to the newest stored step. With an empty history, for example right
            // after the start step, it stays where it is.
            if (_previousStates.Count > 0)
            {
                // Popping records nothing new, so repeated Back calls walk further back. Example:
                // after selection, edit and calibration selection, two Backs return first to edit
                // and then to selection.
                State = _previousStates.Pop();
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// Goes to a step; the step left is kept for Back unless it only passes on.
        /// </summary>
        public void SetState(ToleranceProfileState state)
        {
            // Example: moving from AwaitingToleranceProfileSelectionConfirmation to
            // AwaitingEditToleranceProfileFinishConfirmation pushes the selection step. Leaving
            // WaitForFinish or SwitchingMode pushes nothing, and setting the current step again
            // pushes nothing, so Back never lands on the same step.
            if (state != State && !PassingStates.Contains(State))
            {
                _previousStates.Push(State);
            }
            State = state;
        }

        /// <summary>
        /// There is no step-by-step undo; Back and Reset return to earlier values.
        /// </summary>
        public bool CanUndo() => false;

        /// <summary>
        /// Drops what was entered and starts again from the profile selection.
        /// </summary>
        public async Task Reset()
        {
            // InResetMode is set before the values are cleared and loading starts. It is a passing
            // step, and StartAgain clears the history in any case.
            State = ToleranceProfileState.InResetMode;
            // After this, every screen value reads as empty text or its type's default.
            _values.Clear();
            AreDataModified = false;
            HasUnsavedWeighingSettingsData = false;
            // StartAgain reloads from the balance, so Reset also picks up any profiles that
            // changed since activation.
            await Proceed(ToleranceProfileState.StartAgain);
        }

        /// <summary>
        /// After a profile was saved, sets up another one.
        /// </summary>
        public void Repeat()
        {
            // Unlike Reset, Repeat does not load anything; it only sets StartAgain, and loading
            // happens when Proceed is called with that step.
            _values.Clear();
            AreDataModified = false;
            HasUnsavedWeighingSettingsData = false;
            State = ToleranceProfileState.StartAgain;
        }

        public void Close()
        {
            // Finished makes HasUnsavedData false, so completion is raised with no unsaved data
            // reported.
            State = ToleranceProfileState.Finished;
            RaiseCompleted();
        }

        /// <summary>
        /// Reads the profiles, calibrations and MinWeigh settings of the balance and what it allows.
        /// </summary>
        private async Task LoadAsync()
        {
            // All loads share the token of the activity's CancellationTokenSource, so one
            // cancellation stops the whole sequence.
            var token = CancellationTokenSource.Token;
            try
            {
                // Order matters: the profiles must be loaded before
                // UpdateToleranceProfilesExtended builds the extended list from them below.
                await _toleranceProfileManager.LoadToleranceProfiles(token);
                await _toleranceProfileManager.LoadServiceProfile(token);
                await _calibrationManager.LoadCalibrations(token);
                await _minWeighSettingsManager.LoadMinWeighSettingsCollectionAsync(token);
                TotalRangeDefinition = await _minWeighSettingsManager.GetTotalRangeDefinitionAsync(token);
                IsLftBalance = await _balance.IsApprovedModel(token);

                ReadabilitiesList.Clear();
                // A null answer from the balance counts as no readabilities, which leaves the list
                // empty.
                foreach (var readability in await _balance.GetReadabilities(token) ?? new List<Readability>())
                {
                    ReadabilitiesList.Add(readability);
                }

                // In each mask, bit 0 selects the first value listed. For example, an environment
                // mask of 0x24 sets bits 2 and 5 and gives Standard and Automatic.
                WeighingModesList = FromBits(await _minWeighSettingsManager.GetAllowedFiltersAsync(token),
                    WeighingMode.NormalWeighing, WeighingMode.Dosing, WeighingMode.FixedFilter, WeighingMode.CheckWeighing, WeighingMode.DynamicWeighing);
                EnviromentModeList = FromBits(await _minWeighSettingsManager.GetAllowedEnviromentsAsync(token),
                    EnvironmentMode.VeryStable, EnvironmentMode.Stable, EnvironmentMode.Standard, EnvironmentMode.Unstable, EnvironmentMode.VeryUnstable, EnvironmentMode.Automatic);
                ValueReleaseList = FromBits(await _minWeighSettingsManager.GetAllowedValueReleasesAsync(token),
                    ValueRelease.VeryFast, ValueRelease.Fast, ValueRelease.ReliablyAndFast, ValueRelease.Reliably, ValueRelease.VeryReliably);
                AutoZeroFunctionSettings = await _minWeighSettingsManager.GetIsAutoZeroChangeable(token);
            }
            catch (ConnectorException)
            {
                // Only connector failures are caught: State becomes Error and the exception is
                // rethrown. Any other exception also propagates but leaves State as it was, and in
                // both cases the notifications below are skipped.
                State = ToleranceProfileState.Error;
                throw;
            }

            // Notifications are raised only after every load has succeeded, so the screen receives
            // the new lists together.
            UpdateToleranceProfilesExtended();
            RaisePropertyChanged(nameof(ActivityCalibrations));
            RaisePropertyChanged(nameof(MinWeighSettingsCollection));
            RaisePropertyChanged(nameof(MinWeighGroups));
            RaisePropertyChanged(nameof(WeighingModesList));
            RaisePropertyChanged(nameof(EnviromentModeList));
            RaisePropertyChanged(nameof(ValueReleaseList));
            RaisePropertyChanged(nameof(AutoZeroFunctionSettings));
        }

        /// <summary>
        /// The values whose bit is set, bit 0 giving the first value: 0b101 gives the first and
        /// the third.
        /// </summary>
        private static IList<T> FromBits<T>(int bits, params T[] valueOfBit)
        {
            // The int becomes a 32-bit BitArray with bit 0 first. Only as many bits as there are
            // values are read, so higher bits are ignored; for example, 0x3F with the five
            // value-release values gives all five and ignores bit 5.
            var set = new BitArray(new[] { bits });
            // This Where overload passes each value's position, and that position is used as the
            // bit number.
            return valueOfBit.Where((value, bit) => set[bit]).ToList();
        }

        #endregion

        #region Profiles

        public IToleranceProfileExtended CreateNewToleranceProfileExtended() => _toleranceProfileManager.CreateNewToleranceProfileExtended();

        public void UpdateToleranceProfilesExtended()
        {
            // The bound collection is handed to the manager to be filled from its loaded profile
            // list, so the same instance stays bound.
            _toleranceProfileManager.GenerateToleranceProfilesExtended(_toleranceProfileManager.ToleranceProfiles, ToleranceProfilesExtended);
            RaisePropertyChanged(nameof(ToleranceProfilesExtended));
        }

        public void GetLinkedMinWeigh(IToleranceProfile toleranceProfile)
        {
            // A group belongs to the profile when its first MinWeigh entry carries the profile's
            // Id. Groups without entries are skipped, and a null profile or null groups give an
            // empty list.
            var linked = (MinWeighGroups ?? Enumerable.Empty<IMinWeighGroup>())
                .Where(g => toleranceProfile != null && g.MinWeighSettingsList.Count > 0 && g.MinWeighSettingsList[0].ToleranceProfileId == toleranceProfile.Id);
            // A new collection is made on every call, so the setter always raises the change.
            LinkedMinWeighGroups = new ReadOnlyObservableCollection<IMinWeighGroup>(new ObservableCollection<IMinWeighGroup>(linked));
        }

        public async Task<bool> DeleteToleranceProfile(IToleranceProfile toleranceProfile)
        {
            // The list is reloaded and rebuilt only when the manager reports the deletion; on
            // false, the shown list stays as it was.
            bool deleted = await _toleranceProfileManager.DeleteToleranceProfileAsync(toleranceProfile, CancellationTokenSource.Token);
            if (deleted)
            {
                await _toleranceProfileManager.LoadToleranceProfiles(CancellationTokenSource.Token);
                UpdateToleranceProfilesExtended();
            }
            return deleted;
        }

        /// <summary>
        /// Saves the profile with its calibration, filters and units to the balance (in user
        /// mode), replaces its MinWeigh rows when MinWeigh is used, and records what was saved. A
        /// profile the balance refuses leads to AwaitingWrongSelectionConfirmation.
        /// </summary>
        public async Task SaveToleranceProfileAsync(IToleranceProfileExtended toleranceProfile, ICalibration calibration, WeighingSetting weighingSetting,
            List<Unit> selectedUnits, List<GuiMinWeighData> minWeighData, int minWeighCount, bool withMinWeigh, bool isDefault)
        {
            var token = CancellationTokenSource.Token;
            // The balance must be in user mode before saving. The callback shows SwitchingMode
            // whenever the mode manager reports a mode state, and WaitForFinish follows once the
            // mode is ensured.
            await _balanceModeManager.EnsureModeAsync(BalanceMode.User, modeState => State = ToleranceProfileState.SwitchingMode, token);
            State = ToleranceProfileState.WaitForFinish;

            // Unsupported entries are removed from the units before they are saved.
            bool saved = await _toleranceProfileManager.SaveToleranceProfileAsync(toleranceProfile, calibration, weighingSetting,
                selectedUnits.Where(u => u != Unit.Unsupported), isDefault, token);
            if (saved && withMinWeigh)
            {
                // Runs only when the profile itself was saved: the profile's existing MinWeigh
                // rows are deleted before the new rows are written.
                await _minWeighSettingsManager.DeleteAllMinWeighDataAsync(toleranceProfile.Id, 3, token);
                // Only the first minWeighCount rows are written; with a count of 2 and three rows,
                // rows 1 and 2 are saved. Each result is ANDed into saved, so one refused row
                // makes the whole save count as refused, while later rows are still tried.
                foreach (var row in minWeighData.Take(minWeighCount))
                {
                    saved &= await _minWeighSettingsManager.SaveMinweighEntryAsync(new MinWeighEntry(toleranceProfile.Id, row), token);
                }
            }

            if (!saved)
            {
                // A refused save keeps the unsaved-data flags as they are and writes no record.
                State = ToleranceProfileState.AwaitingWrongSelectionConfirmation;
                return;
            }

            // The record lists only the MinWeigh rows that were written, or none when MinWeigh is
            // not used.
            CreateRecord(toleranceProfile, calibration, weighingSetting, selectedUnits, withMinWeigh ? minWeighData.Take(minWeighCount) : Enumerable.Empty<GuiMinWeighData>());
            AreDataModified = false;
            HasUnsavedWeighingSettingsData = false;
            // Profiles and MinWeigh settings are reloaded, so the extended list and the MinWeigh
            // groups show what the balance now holds.
            await _toleranceProfileManager.LoadToleranceProfiles(token);
            await _minWeighSettingsManager.LoadMinWeighSettingsCollectionAsync(token);
            UpdateToleranceProfilesExtended();
            // Result is set before the final step, ReadyToFinish, which also makes HasUnsavedData
            // false.
            Result = ExecutorResult.Passed;
            State = ToleranceProfileState.ReadyToFinish;
        }

        private void CreateRecord(IToleranceProfileExtended toleranceProfile, ICalibration calibration, WeighingSetting weighingSetting,
            IEnumerable<Unit> selectedUnits, IEnumerable<GuiMinWeighData> minWeighData)
        {
            var result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Balance:ToleranceProfile" });
            // A new profile's typed name takes precedence over the stored name, and a missing
            // calibration records an empty certificate.
            result.AppendParameter(new Parameter { Key = "Balance:ToleranceProfile", Value = toleranceProfile.NewToleranceProfileName ?? toleranceProfile.Name });
            result.AppendParameter(new Parameter { Key = "Balance:CalibrationCertificate", Value = calibration?.CertificateId ?? string.Empty });
            result.AppendParameter(new TranslatableParameter { Key = "Balance:Environment", Value = EnumToTranslatableKey.GetKey(weighingSetting.EnvironmentMode) });
            result.AppendParameter(new TranslatableParameter { Key = "Balance:WeighingMode", Value = EnumToTranslatableKey.GetKey(weighingSetting.WeighingMode) });
            result.AppendParameter(new TranslatableParameter { Key = "Balance:ValueRelease", Value = EnumToTranslatableKey.GetKey(weighingSetting.ValueRelease) });
            result.AppendParameter(new TranslatableParameter { Key = "Balance:Readability", Value = EnumToTranslatableKey.GetKey(weighingSetting.Readability) });
            // Units are written as locale-invariant abbreviations joined with ", ", and any
            // unsupported unit is skipped.
            result.AppendParameter(new Parameter { Key = "Balance:Units", Value = string.Join(", ", selectedUnits.Where(u => u.IsSupported()).Select(UnitMethods.LocaleInvariantAbbreviation)) });
            foreach (var row in minWeighData)
            {
                // Each MinWeigh row becomes one table row of texts as typed: index, tare, smallest
                // net weight, tolerance and safety factor. Units and the expansion factor are not
                // recorded.
                result.AppendTableRow(new TableRow { Values = new[] { row.Index, row.TareValue, row.SmalestNetWeightValue, row.Tolerance, row.SafetyFactor } });
            }
            // The record is started only after the whole result is built, so an error while
            // building it leaves no record open.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }

        /// <summary>
        /// A MinWeigh row as the balance stores it.
        /// </summary>
        private sealed class MinWeighEntry : IMinWeighSettings
        {
            public MinWeighEntry(ulong toleranceProfileId, GuiMinWeighData row)
            {
                ToleranceProfileId = toleranceProfileId;
                // The row index must be integer text such as "1"; null or any other text throws
                // from int.Parse.
                IndexOfMinWeighSetting = int.Parse(row.Index, CultureInfo.InvariantCulture);
                MinWeighCertivicateId = row.CertivicateId ?? string.Empty;
                // A row whose certificate id is null or "" is stored as WithoutCertivicate; any
                // other row is stored as StaticWithThirdPartyCertivicate.
                MinWeighType = string.IsNullOrEmpty(row.CertivicateId) ? MinWeighType.WithoutCertivicate : MinWeighType.StaticWithThirdPartyCertivicate;
                MinWeighAccurcy = Number(row.Tolerance);
                MinWeighSavetyFactor = Number(row.SafetyFactor);
                MinWeighExpansionFactor = Number(row.ExpansionFactor);
                MinWeighTareValue = Number(row.TareValue);
                MinWeighTareUnit = row.TareUnit;
                MinWeighValue = Number(row.SmalestNetWeightValue);
                MinWeighUnit = row.SmalestNetWeightUnit;
                // The minimum weight keeps the text as typed, while MinWeighValue holds the same
                // text parsed by Number.
                MinWeighMinimumWeight = row.SmalestNetWeightValue;
            }

            public ulong ToleranceProfileId { get; }
            public int IndexOfMinWeighSetting { get; }
            public MinWeighType MinWeighType { get; }
            public string MinWeighCertivicateId { get; }
            public double MinWeighAccurcy { get; }
            public double MinWeighSavetyFactor { get; }
            /// <summary>
            /// None of the warn limit, error limit or allowed minimum-weight range comes from the
            /// row; each is always 0.
            /// </summary>
            public double WarnLimit => 0;
            public double ErrorLimit => 0;
            public string MinWeighMinimumWeight { get; }
            public double MinAllowedMinWeight => 0;
            public double MaxAllowedMinWeight => 0;
            public double MinWeighExpansionFactor { get; }
            public double MinWeighTareValue { get; }
            public Unit MinWeighTareUnit { get; }
            public double MinWeighValue { get; }
            public Unit MinWeighUnit { get; }

            /// <summary>
            /// A number as typed: with a point, or in the screen's culture; empty is 0.
            /// </summary>
            private static double Number(string text)
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    return 0;
                }
                // The invariant culture is tried first, so "1.5" gives 1.5 in any culture. "1,5"
                // fails there, because Float allows no thousands separators, and is then parsed in
                // the current culture, giving 1.5 under a comma-decimal culture. Text that fails
                // both parses throws FormatException.
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                    ? value
                    : double.Parse(text, NumberStyles.Float, CultureInfo.CurrentCulture);
            }
        }

        #endregion
    }
}
