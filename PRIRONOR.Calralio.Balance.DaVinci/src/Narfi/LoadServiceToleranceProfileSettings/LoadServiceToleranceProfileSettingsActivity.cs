/*
 * Loads the service tolerance profile's weighing setting, works out which weighing modes, value
 * releases, environments and readabilities the balance allows, and saves the user's choice.
 * Activation fetches the profile and snapshots its setting for change detection. It then asks the
 * min-weigh settings manager for the allowed values, and falls back to type data read through
 * DataForLftBalances when that fails. Integer masks are turned into the bindable lists that the
 * view model reads. Proceed moves between a confirmation state and a wrong-selection state, and a
 * successful save writes a record and completes the activity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.LoadServiceToleranceProfileSettings
{
    public class LoadServiceToleranceProfileSettingsActivity : BaseActivity
    {
        #region fields 

        /// <summary>
        /// Drives Proceed and the view model's Instruction and ProceedLabel; change it only through
        /// State so the notifications fire.
        /// </summary>
        private LoadServiceToleranceProfileSettingsState _state;

        private CancellationTokenSource _commandCancellationTokenSource = new CancellationTokenSource();


        private readonly IBalance _balance;
        private readonly IToleranceProfileManager _toleranceProfileManager;
        private readonly IMinWeighSettingsManager _minWeighSettingsManager;
        private readonly IRecordService _recordService;

        /// <summary>
        /// Snapshot of the five setting values taken at activation. HasUnsavedData compares the
        /// live setting against it, so it must stay a separate instance from _weighingSetting.
        /// </summary>
        private WeighingSetting _originalWeighingSettings = new WeighingSetting();
        /// <summary>
        /// The same instance as the profile's WeighingSetting, so edits made to that object are
        /// what gets saved and recorded. The view model binds this same reference. It stays null if
        /// activation found no profile.
        /// </summary>
        private WeighingSetting _weighingSetting;
        private readonly IEventNotifier _eventNotifier;

        private static readonly ILogger Logger = new Logger();
        private readonly ITypeDataStore _typeDataStore;
        private readonly IBalanceInfo _balanceInfo;
        private readonly IModularBalanceModelDecomposer _decomposer;

        /// <summary>
        /// The three IList fields start with every enum value and are cleared and refilled in place
        /// after activation; ToList gives List instances, so Clear and Add work on them.
        /// </summary>
        private IList<WeighingMode> _weighingModeList =
            Enum.GetValues(typeof(WeighingMode)).Cast<WeighingMode>().ToList();

        private IList<ValueRelease> _valueReleaseList =
            Enum.GetValues(typeof(ValueRelease)).Cast<ValueRelease>().ToList();

        private IList<EnvironmentMode> _enviromentModeList =
            Enum.GetValues(typeof(EnvironmentMode)).Cast<EnvironmentMode>().ToList();

        /// <summary>
        /// Unlike the other lists, this one is replaced outright during activation rather than
        /// refilled.
        /// </summary>
        private IEnumerable<Readability> _readabilitiesList =
            Enum.GetValues(typeof(Readability)).Cast<Readability>().ToList();

        /// <summary>
        /// Set during activation, from the manager or, on fallback, from stability type data. It is
        /// a plain field, so its change notice is raised by hand at the end of activation.
        /// </summary>
        public bool AutoZeroFunctionSettings;

        #endregion

        #region properties

        public override string Name { get { return Text.ServiceToleranceProfile; } }

        /// <summary>
        /// True whenever Compare reports a difference; Compare also returns false when either
        /// setting is null.
        /// </summary>
        public override bool HasUnsavedData
        {
            get { return !Compare(_originalWeighingSettings, _weighingSetting); }
        }

        /// <summary>
        /// Compares two objects property by property on the static type T and skips ExtensionData.
        /// For each property it turns null into an empty string, otherwise takes ToString, and
        /// compares the trimmed text. Example: a null property equals one whose ToString is blank,
        /// and two different instances that print the same text compare equal.
        /// </summary>
        private static bool Compare<T>(T object1, T object2)
        {
            //Get the type of the object
            Type type = typeof(T);
            //return false if either object is null
            if (Equals(object1, default(T)) || Equals(object2, default(T)))
                return false;
            //Loop through each properties inside class and get values for the property from both the objects and compare
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.Name != "ExtensionData")
                {
                    string object1Value = string.Empty;
                    string object2Value = string.Empty;
                    if (type.GetProperty(property.Name)?.GetValue(object1, null) != null)
                        object1Value = type.GetProperty(property.Name)?.GetValue(object1, null).ToString();
                    if (type.GetProperty(property.Name)?.GetValue(object2, null) != null)
                        object2Value = type.GetProperty(property.Name)?.GetValue(object2, null).ToString();
                    if (object1Value?.Trim() != object2Value?.Trim())
                        return false;
                }
            }

            return true;
        }

        public LoadServiceToleranceProfileSettingsState State
        {
            get { return _state; }
            // Also raises HasUnsavedData so bindings re-read it whenever the state changes;
            // assigning the current value raises nothing.
            set
            {
                if (value == _state) return;
                _state = value;
                RaisePropertyChanged("State");
                RaisePropertyChanged("HasUnsavedData");
            }
        }

        public IList<ValueRelease> ValueReleaseList
        {
            get { return _valueReleaseList; }
            protected set
            {
                // Equals here is reference equality on the list. Assigning the same instance, as
                // activation does after refilling it in place, returns early, so activation has to
                // raise the change itself.
                if (Equals(value, _valueReleaseList)) return;
                _valueReleaseList = value;
                RaisePropertyChanged("ValueReleaseList");
            }
        }

        public IList<EnvironmentMode> EnviromentModeList
        {
            get { return _enviromentModeList; }
            protected set
            {
                if (Equals(value, _enviromentModeList)) return;
                _enviromentModeList = value;
                RaisePropertyChanged("EnviromentModeList");
            }
        }

        public IList<WeighingMode> WeighingModesList
        {
            get { return _weighingModeList; }
            protected set
            {
                if (Equals(value, _weighingModeList)) return;
                _weighingModeList = value;
                RaisePropertyChanged("WeighingModesList");
            }
        }

        public IEnumerable<Readability> ReadabilitiesList
        {
            get { return _readabilitiesList; }
            protected set
            {
                if (Equals(value, _readabilitiesList)) return;
                _readabilitiesList = value;
                RaisePropertyChanged("ReadabilitiesList");
            }
        }

        private IServiceToleranceProfile _serviceToleranceProfile;

        public IServiceToleranceProfile ServiceToleranceProfile
        {
            get { return _serviceToleranceProfile; }
            set
            {
                if (value == _serviceToleranceProfile) return;
                _serviceToleranceProfile = value;
                RaisePropertyChanged("ServiceToleranceProfile");
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        public LoadServiceToleranceProfileSettingsActivity(IBalance balance, IRecordService recordService,
          IEventNotifier eventNotifier, IToleranceProfileManager toleranceProfileManager,
          IMinWeighSettingsManager minWeighSettingsManager, ITypeDataStore typeDataStore, 
          IBalanceInfo balanceInfo, IModularBalanceModelDecomposer decomposer)
        {
            if (balance == null)
                throw new ArgumentNullException("balance");
            if (recordService == null)
                throw new ArgumentNullException("recordService");

            if (toleranceProfileManager == null)
                throw new ArgumentNullException("toleranceProfileManager");

            if (minWeighSettingsManager == null)
                throw new ArgumentNullException("minWeighSettingsManager");

            if (eventNotifier == null)
                throw new ArgumentNullException("eventNotifier");
            
            if (typeDataStore == null)
                throw new ArgumentNullException("typeDataStore");

            if (balanceInfo == null)
                throw new ArgumentNullException("balanceInfo");
            
            if (decomposer == null)
                throw new ArgumentNullException("decomposer");

            _balance = balance;
            _toleranceProfileManager = toleranceProfileManager;
            _recordService = recordService;
            _minWeighSettingsManager = minWeighSettingsManager;
            _eventNotifier = eventNotifier;
            _typeDataStore = typeDataStore;
            _balanceInfo = balanceInfo;
            _decomposer = decomposer;
        }

        #endregion

        #region activation

        /// <summary>
        /// Errors from loading the profile or building the lists surface as
        /// ConnectionRequiredException. Failures while reading the allowed values are handled by
        /// the fallback instead.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _toleranceProfileManager.LoadToleranceProfiles(cancellationToken);
                ServiceToleranceProfile = _toleranceProfileManager.ServiceToleranceProfile;
                // A null profile skips everything below: the lists keep every enum value and the
                // live setting stays null.
                if (ServiceToleranceProfile != null)
                {
                    _weighingSetting = ServiceToleranceProfile.WeighingSetting;
                    // Copies the values rather than the reference, so later edits to
                    // _weighingSetting do not also change the snapshot.
                    _originalWeighingSettings.AutoZero = _weighingSetting.AutoZero;
                    _originalWeighingSettings.EnvironmentMode = _weighingSetting.EnvironmentMode;
                    _originalWeighingSettings.Readability = _weighingSetting.Readability;
                    _originalWeighingSettings.ValueRelease = _weighingSetting.ValueRelease;
                    _originalWeighingSettings.WeighingMode = _weighingSetting.WeighingMode;
                    
                    RaisePropertyChanged("ServiceToleranceProfile");

                    int filter;
                    int environments;
                    int valueReleases;
                    IEnumerable<Readability> readabilities;
                    try
                    {
                        // If any of these five calls throws, every value is re-read from type data
                        // in the catch below, so the results are never mixed from the two sources.
                        filter = await _minWeighSettingsManager.GetAllowedFiltersAsync(cancellationToken);
                        environments = await _minWeighSettingsManager.GetAllowedEnviromentsAsync(cancellationToken);
                        valueReleases = await _minWeighSettingsManager.GetAllowedValueReleasesAsync(cancellationToken);
                        readabilities = await _balance.GetReadabilities(cancellationToken);
                        AutoZeroFunctionSettings = await _minWeighSettingsManager.GetIsAutoZeroChangeable(cancellationToken);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // The explicit cast throws if the balance is not IModularBalance. Like
                            // any other failure in this block, that ends the activity through
                            // RaiseCompleted without refreshing the lists.
                            var dataSet = new DataForLftBalances(_typeDataStore, _balanceInfo, _decomposer, 
                                (IModularBalance) _balance);
                            var typeData = await dataSet.GetDataForLftBalances(TypeDataElementType.MinWeigh, 
                                cancellationToken);
                            
                            // Each value is read from its own entry of the min-weigh type data and
                            // then goes through the same conversions as the manager's results; the
                            // readability integer is turned into a list by
                            // Readabilities.GetReadabilities.
                            filter = dataSet.GetIntDataFromXpEntry(typeData, "XP0348", 2);
                            environments = dataSet.GetIntDataFromXpEntry(typeData, "XP0371", 2);
                            valueReleases = dataSet.GetIntDataFromXpEntry(typeData, "XP0372", 2);
                            readabilities = Readabilities.GetReadabilities(
                                dataSet.GetIntDataFromXpEntry(typeData, "XP0959", 2));

                            // Stability type data is fetched separately and only feeds the
                            // auto-zero flag.
                            var typeDataStability = await dataSet.GetDataForLftBalances(TypeDataElementType.Stability,
                                cancellationToken);
                            var tmp = dataSet.GetIntDataFromXpEntry(typeDataStability, "XP0330", 3);

                            // A value of 2 or more marks auto-zero as changeable: 2 gives true and
                            // 1 gives false.
                            AutoZeroFunctionSettings = tmp >= 2;
                        }
                        catch (Exception)
                        {
                            RaiseCompleted();
                            return;
                        }
                    }

                    // Each Get...List method refills the existing list and returns that same
                    // instance, so the setter sees no change; the explicit RaisePropertyChanged
                    // calls are what notify bindings.
                    WeighingModesList = GetWeighingModeList(filter);
                    RaisePropertyChanged("WeighingModesList");

                    ValueReleaseList = GetValueReleaseList(valueReleases);
                    RaisePropertyChanged("ValueReleaseList");

                    EnviromentModeList = GetEnviromentModeList(environments);
                    RaisePropertyChanged("EnviromentModeList");

                    ReadabilitiesList = readabilities;
                    RaisePropertyChanged("ReadabilitiesList");
                    
                    // This is the field's only notice from the activity; the view model also
                    // re-raises it on every activity property change.
                    RaisePropertyChanged("AutoZeroFunctionSettings");
                }
            }
            catch (ConnectorException)
            {
                // Connector failures and any other error both reach the caller as
                // ConnectionRequiredException; the other errors are logged first.
                throw new ConnectionRequiredException();
            }
            catch (Exception)
            {
                Logger.Error("Problem in LoadServiceToleranceProfileSettingsActivity");
                throw new ConnectionRequiredException();
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Declared async void, so the caller cannot await it and every exception from the save is
        /// handled here. In the confirmation state it saves the profile with the live setting.
        /// Success runs Finish, and a connector failure publishes ConnectionRequiredEvent and
        /// leaves the state unchanged. Any other failure switches to the wrong-selection state,
        /// including one thrown while Finish writes the record.
        /// </summary>
        public async void Proceed()
        {
            switch (State)
            {
                case LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation:
                    try
                    {
                        await
                            _toleranceProfileManager.SaveServiceToleranceProfileAsync(ServiceToleranceProfile,
                                _weighingSetting, GetCancellationToken());
                        Finish();
                    }
                    catch (ConnectorException)
                    {
                        _eventNotifier.Publish(new ConnectionRequiredEvent());
                    }
                    catch (Exception)
                    {
                        State = LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation;
                    }
                    break;
                    // In the wrong-selection state, a press only returns to confirmation; other
                    // states do nothing.
                    case LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation:
                        State = LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation;
                        break;
            }
        }

        /// <summary>
        /// BitArray over one byte yields eight flags, with index 0 as the least significant bit, so
        /// only the low eight bits of the mask are examined. Bits 0 to 4 map to modes in the order
        /// below, and bits 5 to 7 are ignored. Example: filters = 5 (binary 101) sets bits 0 and 2,
        /// so the list becomes Standard, Quick. A mask of 0 leaves it empty.
        /// </summary>
        public IList<WeighingMode> GetWeighingModeList(int filters)
        {
            // Clearing the shared list first makes the result replace what bindings were showing
            // rather than add to it.
            WeighingModesList.Clear();
            BitArray b = new BitArray(new []{(byte)filters});
            var bits = b.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i] == 1)
                {                 
                    switch (i)
                    {
                        case 0:
                            WeighingModesList.Add(WeighingMode.Standard);
                            break;
                        case 1:
                            WeighingModesList.Add(WeighingMode.High);
                            break;
                        case 2:
                            WeighingModesList.Add(WeighingMode.Quick);
                            break;
                        case 3:
                            WeighingModesList.Add(WeighingMode.Smart);
                            break;
                        case 4:
                            WeighingModesList.Add(WeighingMode.Fastest);
                            break;
                    }
                }
            }
            return WeighingModesList;
        }

        /// <summary>
        /// Same decoding as GetWeighingModeList, with bits 0 to 4 mapped to the release kinds
        /// below. Example: 3 (binary 11) gives Stable, PreliminaryStable, and 16 gives only
        /// Reserved.
        /// </summary>
        public IList<ValueRelease> GetValueReleaseList(int actValueReleases)
        {
            ValueReleaseList.Clear();
            BitArray a = new BitArray(new[] { (byte)actValueReleases });
            var bitsValue = a.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bitsValue.Length; i++)
            {
                if (bitsValue[i] == 1)
                {
                    
                    switch (i)
                    {
                        case 0:
                            ValueReleaseList.Add(ValueRelease.Stable);
                            break;
                        case 1:
                            ValueReleaseList.Add(ValueRelease.PreliminaryStable);
                            break;                        
                        case 2:
                            ValueReleaseList.Add(ValueRelease.Fastest);
                            break;
                        case 3:
                            ValueReleaseList.Add(ValueRelease.Immediate);
                            break;
                        case 4:
                            ValueReleaseList.Add(ValueRelease.Reserved);
                            break;
                    }
                }
            }
            return ValueReleaseList;
        }

        /// <summary>
        /// Same bit decoding, but six bits (0 to 5) are used. Example: 12 (binary 1100) sets bits 2
        /// and 3 and gives Standard, Unstable.
        /// </summary>
        public IList<EnvironmentMode> GetEnviromentModeList(int actEnviroments)
        {
            EnviromentModeList.Clear();
            BitArray c = new BitArray(new[] { (byte)actEnviroments });
            var bitsEnv = c.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            for (int i = 0; i < bitsEnv.Length; i++)
            {
                if (bitsEnv[i] == 1)
                {
                    
                    switch (i)
                    {
                        case 0:
                            EnviromentModeList.Add(EnvironmentMode.AntiDraft);
                            break;
                        case 1:
                            EnviromentModeList.Add(EnvironmentMode.Quiet);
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
                            EnviromentModeList.Add(EnvironmentMode.Reserved);
                            break;
                    }
                }                
            }
            return EnviromentModeList;
        }
        /// <summary>
        /// Called once per save so each command gets a token from its own source; the previous
        /// source is disposed before it is replaced.
        /// </summary>
        private CancellationToken GetCancellationToken()
        {
            // dispose any previous cancellation token source
            _commandCancellationTokenSource?.Dispose();
            _commandCancellationTokenSource = null;

            // create new cancellation token source
            _commandCancellationTokenSource = new CancellationTokenSource();

            // return cancellation token
            return _commandCancellationTokenSource.Token;
        }

        #endregion

        #region command helpers

        /// <summary>
        /// Writes one record keyed by this type's full name in a fixed order: StartRecord, then a
        /// single formatted part, then FinishRecord. The part holds a title and five translated
        /// parameters taken from the live setting, so the method needs a loaded profile.
        /// </summary>
        private void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            FormattedResult f = new FormattedResult();
            f.AppendTitle(new Title { Key = "Balance:WeighingSettings" });
            f.AppendParameter(
                new TranslatableParameter
                {
                    Key = "Balance:Environment",
                    Value = EnumToTranslatableKey.GetKey(_weighingSetting.EnvironmentMode)
                });
            f.AppendParameter(
                new TranslatableParameter
                {
                    Key = "Balance:WeighingMode",
                    Value = EnumToTranslatableKey.GetKey(_weighingSetting.WeighingMode)
                });
            f.AppendParameter(
                new TranslatableParameter
                {
                    Key = "Balance:ValueRelease",
                    Value = EnumToTranslatableKey.GetKey(_weighingSetting.ValueRelease)
                });
            f.AppendParameter(
                new TranslatableParameter
                {
                    Key = "Balance:ZeroDriftCompensation",
                    Value = EnumToTranslatableKey.GetKey(_weighingSetting.AutoZero)
                });
            f.AppendParameter(
                new TranslatableParameter
                {
                    Key = "Balance:Readability",
                    Value = EnumToTranslatableKey.GetKey(_weighingSetting.Readability)
                });
            _recordService.AppendPart(f);

            _recordService.FinishRecord();
        }

        /// <summary>
        /// Result is set to Success before the record is written. If CreateRecord throws,
        /// RaiseCompleted is skipped and Proceed's catch takes over.
        /// </summary>
        public void Finish()
        {
            Result = ExecutorResult.Success;
            CreateRecord();
            RaiseCompleted();
        }

        #endregion

        #region implementation of BaseActivity

        protected override void OnDeactivate()
        {
        }

        #endregion
    }
}
