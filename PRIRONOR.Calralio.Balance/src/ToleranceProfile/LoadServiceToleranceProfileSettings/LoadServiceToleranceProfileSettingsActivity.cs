/*
 * Loads the service tolerance profile, narrows the choices a user may pick for its weighing
 * setting, and saves the edited setting back. Activation loads the profiles through
 * IToleranceProfileManager and snapshots the setting so unsaved changes can be detected. It then
 * asks IMinWeighSettingsManager and the balance for the allowed filters, environments, value
 * releases, readabilities and auto-zero flag, and falls back to the balance's type data when that
 * fails. The bit masks are decoded into the bindable option lists that the view model exposes.
 * Proceed runs a two-state loop: a successful save writes a record and completes the activity, a
 * failed save switches to a wrong-selection state, and Proceed from there returns to confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.LoadServiceToleranceProfileSettings
{
    public class LoadServiceToleranceProfileSettingsActivity : BaseActivity
    {

        /// <summary>
        /// Shared by all instances and used only when activation fails with something other than a
        /// connector error.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Source of the token passed to the save call; GetCancellationToken disposes it and
        /// replaces it before each save.
        /// </summary>
        private CancellationTokenSource _commandCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Backing field for State, which Proceed reads and the view model uses to pick the
        /// instruction, the button label and whether the command is enabled.
        /// </summary>
        private LoadServiceToleranceProfileSettingsState _state;
        private readonly IModularBalance _balance;
        private readonly IToleranceProfileManager _toleranceProfileManager;
        private readonly IMinWeighSettingsManager _minWeighSettingsManager;
        private readonly IRecordService _recordService;

        /// <summary>
        /// The setting the user edits. It is taken from the loaded profile during activation and
        /// passed to the save, and it stays null when no profile was loaded.
        /// </summary>
        private WeighingSetting _weighingSetting;
        private readonly IEventNotifier _eventNotifier;
        private readonly ITypeDataStore _typeDataStore;
        private readonly IBalanceInfo _balanceInfo;
        private readonly IModularBalanceModelDecomposer _decomposer;

        /// <summary>
        /// Whether auto-zero may be changed, filled during activation from the min-weigh manager or
        /// from the type-data fallback. Assigning a plain field raises no notification, so
        /// activation raises one by hand.
        /// </summary>
        public bool AutoZeroFunctionSettings = default(bool);
        /// <summary>
        /// Snapshot of the setting's values at load time. It is a separate instance, so later edits
        /// to _weighingSetting show up as differences in HasUnsavedData.
        /// </summary>
        private WeighingSetting _originalWeighingSettings = new WeighingSetting();

        public override string Name { get { return Text.ServiceToleranceProfile; } }
        /// <summary>
        /// True whenever Compare finds a difference, and also while either setting is null, because
        /// Compare returns false in that case.
        /// </summary>
        public override bool HasUnsavedData => !Compare(_originalWeighingSettings, _weighingSetting);

        /// <summary>
        /// Compares two objects by the trimmed ToString of each public property except
        /// ExtensionData, and returns false at the first property whose strings differ. For
        /// example, equal Readability values but WeighingMode Dosing against FixedFilter give
        /// false. It also returns false when either argument equals default(T).
        /// </summary>
        private static bool Compare<T>(T object1, T object2)
        {
            var type = typeof(T);

            if (!Equals(object1, default(T))
                && !Equals(object2, default(T)))
            {
                foreach (var propertyInfo in type.GetProperties())
                {
                    if (propertyInfo.Name != "ExtensionData")
                    {
                        string object1Value = string.Empty;
                        string object2Value = string.Empty;

                        // A null property value keeps the empty string, so null on one side and an
                        // empty or blank string on the other count as equal.
                        if (type.GetProperty(propertyInfo.Name)?.GetValue(object1, null) != null)
                            object1Value = type.GetProperty(propertyInfo.Name)?.GetValue(object1, null).ToString();

                        if (type.GetProperty(propertyInfo.Name)?.GetValue(object2, null) != null)
                            object2Value = type.GetProperty(propertyInfo.Name)?.GetValue(object2, null).ToString();

                        if (object1Value?.Trim() != object2Value?.Trim())
                            return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Changing the state also re-announces HasUnsavedData; assigning the current value raises
        /// nothing.
        /// </summary>
        public LoadServiceToleranceProfileSettingsState State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(HasUnsavedData));
                }
            }
        }

        /// <summary>
        /// Each option list starts out holding every value of its enum and is narrowed in place
        /// during activation by the Get...List methods. The setters notify only when a different
        /// instance is assigned.
        /// </summary>
        private IList<ValueRelease> _valueReleaseList = Enum.GetValues(typeof(ValueRelease)).Cast<ValueRelease>().ToList();
        public IList<ValueRelease> ValueReleaseList
        {
            get
            {
                return _valueReleaseList;
            }
            protected set
            {
                if (!ReferenceEquals(value, _valueReleaseList))
                {
                    _valueReleaseList = value;
                    RaisePropertyChanged(nameof(ValueReleaseList));
                }
            }
        }

        private IList<EnvironmentMode> _enviromentModeList = Enum.GetValues(typeof(EnvironmentMode)).Cast<EnvironmentMode>().ToList();
        public IList<EnvironmentMode> EnviromentModeList
        {
            get
            {
                return _enviromentModeList;
            }
            protected set
            {
                if (!ReferenceEquals(value, _enviromentModeList))
                {
                    _enviromentModeList = value;
                    RaisePropertyChanged(nameof(EnviromentModeList));
                }
            }
        }

        private IList<WeighingMode> _weighingModeList = Enum.GetValues(typeof(WeighingMode)).Cast<WeighingMode>().ToList();
        public IList<WeighingMode> WeighingModesList
        {
            get
            {
                return _weighingModeList;
            }
            protected set
            {
                if (!ReferenceEquals(value, _weighingModeList))
                {
                    _weighingModeList = value;
                    RaisePropertyChanged(nameof(WeighingModesList));
                }
            }
        }

        private IEnumerable<Readability> _readabilitiesList = Enum.GetValues(typeof(Readability)).Cast<Readability>().ToList();
        public IEnumerable<Readability> ReadabilitiesList
        {
            get
            {
                return _readabilitiesList;
            }
            protected set
            {
                if (!ReferenceEquals(value, _readabilitiesList))
                {
                    _readabilitiesList = value;
                    RaisePropertyChanged(nameof(ReadabilitiesList));
                }
            }
        }


        /// <summary>
        /// Profile taken from the tolerance profile manager during activation; the view model reads
        /// its WeighingSetting when it is constructed.
        /// </summary>
        private IServiceToleranceProfile _serviceToleranceProfile;

        public IServiceToleranceProfile ServiceToleranceProfile
        {
            get { return _serviceToleranceProfile; }
            set
            {
                if (!ReferenceEquals(value, _serviceToleranceProfile))
                {
                    _serviceToleranceProfile = value;
                    RaisePropertyChanged(nameof(ServiceToleranceProfile));
                }
            }
        }



        /// <summary>
        /// Every dependency is required. Each null argument is rejected with ArgumentNullException
        /// naming that parameter, and all checks run before any field is assigned.
        /// </summary>
        public LoadServiceToleranceProfileSettingsActivity(IModularBalance balance, IRecordService recordService,
            IEventNotifier eventNotifier, IToleranceProfileManager toleranceProfileManager, IMinWeighSettingsManager
            minWeighSettingsManager, ITypeDataStore typeDataStore, IBalanceInfo balanceInfo, IModularBalanceModelDecomposer decomposer)
        {
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }

            if (recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            if (toleranceProfileManager == null)
            {
                throw new ArgumentNullException(nameof(toleranceProfileManager));
            }

            if (minWeighSettingsManager == null)
            {
                throw new ArgumentNullException(nameof(minWeighSettingsManager));
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            if (typeDataStore == null)
            {
                throw new ArgumentNullException(nameof(typeDataStore));
            }

            if (balanceInfo == null)
            {
                throw new ArgumentNullException(nameof(balanceInfo));
            }

            if (decomposer == null)
            {
                throw new ArgumentNullException(nameof(decomposer));
            }

            _balance = balance;
            _toleranceProfileManager = toleranceProfileManager;
            _recordService = recordService;
            _minWeighSettingsManager = minWeighSettingsManager;
            _eventNotifier = eventNotifier;
            _typeDataStore = typeDataStore;
            _balanceInfo = balanceInfo;
            _decomposer = decomposer;
        }


        /// <summary>
        /// Loads the profile and prepares the option lists. When the manager has no service
        /// profile, nothing more happens and the lists keep all enum values.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Profiles must be loaded before ServiceToleranceProfile is read from the manager.
                await _toleranceProfileManager.LoadToleranceProfiles(cancellationToken);
                ServiceToleranceProfile = _toleranceProfileManager.ServiceToleranceProfile;

                if (ServiceToleranceProfile != null)
                {
                    _weighingSetting = ServiceToleranceProfile.WeighingSetting;

                    // Copies the five values one by one into the separate snapshot instead of
                    // keeping a reference, so edits to the live setting leave the snapshot
                    // unchanged.
                    _originalWeighingSettings.AutoZero = _weighingSetting.AutoZero;
                    _originalWeighingSettings.EnvironmentMode = _weighingSetting.EnvironmentMode;
                    _originalWeighingSettings.Readability = _weighingSetting.Readability;
                    _originalWeighingSettings.ValueRelease = _weighingSetting.ValueRelease;
                    _originalWeighingSettings.WeighingMode = _weighingSetting.WeighingMode;

                    RaisePropertyChanged(nameof(ServiceToleranceProfile));

                    int filter;
                    int valueReleases;
                    int environments;
                    IEnumerable<Readability> readabilities;
                    // Any failure in this block, connector errors included, goes to the type-data
                    // fallback below rather than to the outer handlers.
                    try
                    {
                        //START: Get settings

                        filter = await _minWeighSettingsManager.GetAllowedFiltersAsync(cancellationToken);
                        environments = await _minWeighSettingsManager.GetAllowedEnviromentsAsync(cancellationToken);
                        valueReleases = await _minWeighSettingsManager.GetAllowedValueReleasesAsync(cancellationToken);
                        readabilities = await _balance.GetReadabilities(cancellationToken);

                        AutoZeroFunctionSettings =
                            AutoZeroFunctionSettings = await _minWeighSettingsManager.GetIsAutoZeroChangeable(cancellationToken); ;
                        //END: Get settings
                    }
                    catch (Exception)
                    {
                        // Fallback that reads the same four masks from XP entries of the KD type
                        // data element, and the auto-zero mode from the ST element.
                        try
                        {
                            var dataSet = new DataForLftBalances(_typeDataStore, _balanceInfo, _decomposer, _balance);
                            var typeData = await dataSet.GetDataForLftBalances(TypeDataElementType.KD, cancellationToken);
                            TypeDataElement td = typeData;
                            filter = dataSet.GetIntDataFromXpEntry(td, "XP0348", 2);
                            environments = dataSet.GetIntDataFromXpEntry(td, "XP0371", 2);
                            valueReleases = dataSet.GetIntDataFromXpEntry(td, "XP0372", 2);
                            readabilities = Readabilities.GetReadabilities(dataSet.GetIntDataFromXpEntry(td, "XP0959", 2));

                            var td2Data = await dataSet.GetDataForLftBalances(TypeDataElementType.ST, cancellationToken); 
                            td = td2Data;
                            int autoZeroMode = dataSet.GetIntDataFromXpEntry(td, "XP0330", 3);
                            // An auto-zero mode of 2 or higher counts as changeable; for example,
                            // 1 gives false and 3 gives true.
                            AutoZeroFunctionSettings = autoZeroMode >= 2;
                        }
                        catch (Exception)
                        {
                            // If the fallback fails too, the activity completes at once and the
                            // option lists keep all enum values.
                            RaiseCompleted();
                            return;
                        }
                    }

                    // Each Get...List call refills the existing list and returns that same
                    // instance, so the setter sees the same reference and stays silent. The
                    // explicit RaisePropertyChanged calls that follow are what tell bindings the
                    // contents changed.
                    WeighingModesList = GetWeighingModeList(filter);
                    RaisePropertyChanged(nameof(WeighingModesList));
                    ValueReleaseList = GetValueReleaseList(valueReleases);
                    RaisePropertyChanged(nameof(ValueReleaseList));
                    EnviromentModeList = GetEnviromentModeList(environments);
                    RaisePropertyChanged(nameof(EnviromentModeList));
                    // Readabilities are taken as the sequence given, not decoded from a mask.
                    ReadabilitiesList = readabilities;
                    RaisePropertyChanged(nameof(ReadabilitiesList));
                    // Needed because AutoZeroFunctionSettings is a field, and assigning it raises
                    // nothing.
                    RaisePropertyChanged(nameof(AutoZeroFunctionSettings));
                }
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
                Logger.Error("Problem in LoadServiceToleranceProfileSettingsActivity");
                throw new ConnectionRequiredException();
            }
        }




        /// <summary>
        /// Runs as async void from the view model's command, so every exception from the save is
        /// caught here. In the confirmation state it saves and finishes, in the wrong-selection
        /// state it only returns to confirmation, and in any other state it does nothing.
        /// </summary>
        public async void Proceed()
        {
            switch (State)
            {
                case LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation:
                    try
                    {
                        // Saves the edited setting into the profile, using a fresh cancellation
                        // token.
                        await _toleranceProfileManager.SaveServiceToleranceProfileAsync(ServiceToleranceProfile, _weighingSetting, GetCancellationToken());
                        Finish();
                    }
                    catch (ConnectorException)
                    {
                        // On a connector error the state stays unchanged, so the command remains
                        // enabled for another attempt.
                        _eventNotifier.Publish(new ConnectionRequiredEvent());
                    }
                    catch (Exception)
                    {
                        // Any other save failure switches to the wrong-selection state, which the
                        // view model shows as a readability warning with a Next button.
                        State = LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation;
                    }
                    break;
                case LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation:
                    State = LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation;
                    break;
            }
        }

        /// <summary>
        /// Decodes the low byte of filters starting from the least significant bit: bit 0
        /// NormalWeighing, 1 Dosing, 2 FixedFilter, 3 CheckWeighing, 4 DynamicWeighing; bits 5 to 7
        /// are ignored. For example, 5 (binary 101) gives NormalWeighing and FixedFilter, and 0
        /// leaves the list empty.
        /// </summary>
        public IList<WeighingMode> GetWeighingModeList(int filters)
        {
            // Clears the list that bindings see and refills it in place, so the returned list is
            // the same instance that was cleared.
            WeighingModesList.Clear();

            // A BitArray over one byte yields eight flags ordered from bit 0 upward; because of
            // the cast to byte, only the low eight bits of the mask can be read.
            int[] bits = new BitArray(new byte[] { (byte)filters }).Cast<bool>()
                .Select(bit => bit ? 1 : 0)
                .ToArray();

            for (int i = 0; i < bits.Length; i++)
            {
                if (1 == bits[i])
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

                    }
                }
            }

            return WeighingModesList;
        }

        /// <summary>
        /// Same decoding as GetWeighingModeList for value releases, from bit 0 VeryFast to bit 4
        /// VeryReliably. For example, 18 (binary 10010) gives Fast and VeryReliably.
        /// </summary>
        public IList<ValueRelease> GetValueReleaseList(int actValueReleases)
        {
            ValueReleaseList.Clear();

            int[] bits = new BitArray(new byte[] { (byte)actValueReleases }).Cast<bool>()
                .Select(bit => bit ? 1 : 0)
                .ToArray();

            for (int i = 0; i < bits.Length; i++)
            {
                if (1 == bits[i])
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

                    }
                }
            }

            return ValueReleaseList;
        }

        /// <summary>
        /// Same decoding with six bits in use, from bit 0 VeryStable to bit 4 VeryUnstable, with
        /// bit 5 Automatic. For example, 36 (binary 100100) gives Standard and Automatic.
        /// </summary>
        public IList<EnvironmentMode> GetEnviromentModeList(int actEnviroments)
        {
            EnviromentModeList.Clear();

            int[] bits = new BitArray(new byte[] { (byte)actEnviroments }).Cast<bool>()
                .Select(bit => bit ? 1 : 0)
                .ToArray();

            for (int i = 0; i < bits.Length; i++)
            {
                if (1 == bits[i])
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

                    }
                }
            }

            return EnviromentModeList;
        }


        /// <summary>
        /// Disposes the previous token source and returns the token of a new one, so each save gets
        /// its own source.
        /// </summary>
        private CancellationToken GetCancellationToken()
        {
            _commandCancellationTokenSource?.Dispose();
            _commandCancellationTokenSource = null;
            _commandCancellationTokenSource = new CancellationTokenSource();
            return _commandCancellationTokenSource.Token;
        }

        /// <summary>
        /// Writes a record of the saved setting. It starts a record keyed by this type's full name,
        /// appends one formatted part titled Balance:WeighingSettings with translation keys for
        /// environment, weighing mode, value release, zero drift compensation and readability, then
        /// finishes the record. The calls must stay in start, append, finish order.
        /// </summary>
        private void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Balance:WeighingSettings" });
            result.AppendParameter(new TranslatableParameter()
            {
                Key = "Balance:Environment",
                Value = EnumToTranslatableKey.GetKey(_weighingSetting.EnvironmentMode)
            });
            result.AppendParameter(new TranslatableParameter()
            {
                Key = "Balance:WeighingMode",
                Value = EnumToTranslatableKey.GetKey(_weighingSetting.WeighingMode)
            });
            result.AppendParameter(new TranslatableParameter()
            {
                Key = "Balance:ValueRelease",
                Value = EnumToTranslatableKey.GetKey(_weighingSetting.ValueRelease)
            });
            result.AppendParameter(new TranslatableParameter()
            {
                Key = "Balance:ZeroDriftCompensation",
                Value = EnumToTranslatableKey.GetKey(_weighingSetting.AutoZero)
            });
            result.AppendParameter(new TranslatableParameter()
            {
                Key = "Balance:Readability",
                Value = EnumToTranslatableKey.GetKey(_weighingSetting.Readability)
            });

            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }

        /// <summary>
        /// Sets Result to Success before writing the record and raising completion, so listeners
        /// that react to completion already see the result.
        /// </summary>
        public void Finish()
        {
            Result = ExecutorResult.Success;
            CreateRecord();
            RaiseCompleted();
        }

        protected override void OnDeactivate()
        {

        }
    }
}
