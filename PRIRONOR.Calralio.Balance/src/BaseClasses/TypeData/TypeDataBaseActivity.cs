/*
 * Reads the balance's hardware identification and type data numbers, offers the type data sets
 * that fit, checks a chosen set against the number already loaded, then switches to service mode,
 * downloads the set, writes a record and waits for Finish. State ties the class together: the
 * SelectedTypeDataSet setter, the mode-switch callback and LoadAsync each move it, and CanLoad and
 * HasUnsavedData are computed from it. Calls must come in order: OnInitializeAsync prepares the
 * store, OnActivateAsync fills HwID and the numbers before any selection, then LoadAsync, then
 * Finish. Download progress comes from the loader and is re-announced as ProgressPercent.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    /// <summary>
    /// Loads a type data set into the balance: the type data numbers the balance holds are read,
    /// the sets of its model offered, and the chosen set is downloaded in service mode. A set of
    /// another cluster or quality code than the balance holds is shown as a mismatch before it is
    /// loaded.
    /// </summary>
    public abstract class TypeDataBaseActivity : BaseActivity
    {
        /// <summary>
        /// A single logger, shared by every instance and by the derived activities.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();
        private readonly IRecordService _recordService;
        /// <summary>
        /// Stays Initializing until OnActivateAsync has read the numbers, so a failed activation
        /// leaves it here.
        /// </summary>
        private TypeDataActivityState _state = TypeDataActivityState.Initializing;
        private TypeDataSet _selectedTypeDataSet;
        private BalanceModel _mainModel;
        private BalanceModel _terminalModel;
        private Tdnr _mainTdnr;
        private Tdnr _terminalTdnr;
        private TypeDataSet[] _mainTypeDataSets;
        private TypeDataSet[] _terminalTypeDataSets;

        protected TypeDataBaseActivity(IBalanceInfo balanceInfo, IBalance balance, IBalanceModeManager balanceModeManager,
            IBalanceModelDecomposer decomposer, ITypeDataStore typeDataStore, ITypeDataBaseLoader typeDataLoader,
            IEventNotifier eventNotifier, IRecordService recordService)
        {
            BalanceInfo = balanceInfo ?? throw new ArgumentNullException(nameof(balanceInfo));
            Balance = balance ?? throw new ArgumentNullException(nameof(balance));
            BalanceModeManager = balanceModeManager ?? throw new ArgumentNullException(nameof(balanceModeManager));
            Decomposer = decomposer ?? throw new ArgumentNullException(nameof(decomposer));
            TypeDataStore = typeDataStore ?? throw new ArgumentNullException(nameof(typeDataStore));
            TypeDataLoader = typeDataLoader ?? throw new ArgumentNullException(nameof(typeDataLoader));
            EventNotifier = eventNotifier ?? throw new ArgumentNullException(nameof(eventNotifier));
            _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
            // Every change the loader reports is re-announced as ProgressPercent, whatever
            // property changed, so the view re-reads the loader's percentage.
            TypeDataLoader.PropertyChanged += (s, e) => RaisePropertyChanged(nameof(ProgressPercent));
        }

        public override string Name => Text.TypeDataTitle;

        protected IBalanceInfo BalanceInfo { get; }

        protected IBalance Balance { get; }

        protected IBalanceModeManager BalanceModeManager { get; }

        protected IBalanceModelDecomposer Decomposer { get; }

        public ITypeDataStore TypeDataStore { get; }

        protected ITypeDataBaseLoader TypeDataLoader { get; }

        protected IEventNotifier EventNotifier { get; }

        protected bool IsModularBalance => Balance is IModularBalance;

        public int ProgressPercent => TypeDataLoader.ProgressPercent;

        public string Model { get; set; }

        public string HwID { get; set; }

        public TypeDataActivityState State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged();
                // HasUnsavedData is computed from State, so it must be re-announced whenever State
                // changes.
                RaisePropertyChanged(nameof(HasUnsavedData));
            }
        }

        public BalanceModel MainModel
        {
            get { return _mainModel; }
            set { _mainModel = value; RaisePropertyChanged(); }
        }

        public BalanceModel TerminalModel
        {
            get { return _terminalModel; }
            set { _terminalModel = value; RaisePropertyChanged(); }
        }

        public Tdnr MainTdnr
        {
            get { return _mainTdnr; }
            set { _mainTdnr = value; RaisePropertyChanged(); }
        }

        public Tdnr TerminalTdnr
        {
            get { return _terminalTdnr; }
            set { _terminalTdnr = value; RaisePropertyChanged(); }
        }

        public TypeDataSet[] MainTypeDataSets
        {
            get { return _mainTypeDataSets; }
            set { _mainTypeDataSets = value; RaisePropertyChanged(); }
        }

        public TypeDataSet[] TerminalTypeDataSets
        {
            get { return _terminalTypeDataSets; }
            set { _terminalTypeDataSets = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The set to load. A set of a terminal is compared with the terminal's number, any other
        /// with the main number: another cluster or quality code is a mismatch the user must see.
        /// </summary>
        public TypeDataSet SelectedTypeDataSet
        {
            get { return _selectedTypeDataSet; }
            set
            {
                _selectedTypeDataSet = value;
                RaisePropertyChanged();
                if (value == null)
                {
                    State = TypeDataActivityState.AwaitingSelection;
                    return;
                }

                // Only a TT key selects the terminal's number; every other key is compared with
                // the main number. If the balance gave no number, both checks are skipped and the
                // set counts as Selected.
                var loadedTdnr = value.Key == TypeDataSetKey.TT ? TerminalTdnr : MainTdnr;
                // The cluster is checked first, so a set that differs in both cluster and quality
                // code shows ClusterCodeMismatch. For example, if the cluster matches and the
                // quality code differs, the result is QualityCodeMismatch.
                if (loadedTdnr != null && loadedTdnr.Cluster != value.Tdnr.Cluster)
                {
                    State = TypeDataActivityState.ClusterCodeMismatch;
                }
                else if (loadedTdnr != null && loadedTdnr.QualityCode != value.Tdnr.QualityCode)
                {
                    State = TypeDataActivityState.QualityCodeMismatch;
                }
                else
                {
                    State = TypeDataActivityState.Selected;
                }
            }
        }

        /// <summary>
        /// A mismatch is only a warning and still allows loading, and DownloadFailed allows a
        /// retry. While switching mode, downloading or after success, loading is blocked.
        /// </summary>
        public bool CanLoad => SelectedTypeDataSet != null &&
                               (State == TypeDataActivityState.Selected ||
                                State == TypeDataActivityState.ClusterCodeMismatch ||
                                State == TypeDataActivityState.QualityCodeMismatch ||
                                State == TypeDataActivityState.DownloadFailed);

        /// <summary>
        /// Once the download has succeeded (ReadyToFinish) or the step is Finished, nothing is left
        /// to lose.
        /// </summary>
        public override bool HasUnsavedData => SelectedTypeDataSet != null && State != TypeDataActivityState.Finished && State != TypeDataActivityState.ReadyToFinish;

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The store is initialized before the base initialization runs, so the model searches
            // in InitializeTDNRsAsync have data.
            TypeDataStore.Initialize();
            return base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The hardware identification must be read first, because InitializeTDNRsAsync
                // filters the main sets by HwID.
                HwID = await Balance.GetHardwareIdentification(cancellationToken);
            }
            catch (ConnectorException)
            {
                // Any connector failure is turned into a request for a connection; the original
                // exception is not passed on.
                throw new ConnectionRequiredException();
            }
            await InitializeTDNRsAsync(cancellationToken);
            State = TypeDataActivityState.AwaitingSelection;
        }

        /// <summary>
        /// Reads the type data numbers of the balance and finds the sets of its model (the bridge
        /// and terminal of a modular balance).
        /// </summary>
        protected virtual async Task InitializeTDNRsAsync(CancellationToken cancellationToken)
        {
            Model = BalanceInfo.ModelName;
            // If the decomposer is not modular, even a modular balance is searched under its full
            // model name and no terminal model is looked up.
            var modularDecomposer = Decomposer as IModularBalanceModelDecomposer;
            try
            {
                MainModel = TypeDataStore.SearchModel(IsModularBalance && modularDecomposer != null ? modularDecomposer.GetBridgeModelByBalanceModel(Model) : Model);
                if (IsModularBalance && modularDecomposer != null)
                {
                    TerminalModel = TypeDataStore.SearchModel(modularDecomposer.GetTerminalModelByBalanceModel(Model));
                }
            }
            catch (Exception exception)
            {
                // Failed model searches are only logged, so the activity goes on with null models
                // and null set arrays.
                Logger.Error(exception);
            }

            try
            {
                if (IsModularBalance)
                {
                    MainTdnr = await ((IModularBalance)Balance).GetBridgeTdnrAsync(cancellationToken);
                    TerminalTdnr = await ((IModularBalance)Balance).GetTerminalTdnrAsync(cancellationToken);
                }
                else
                {
                    MainTdnr = await ((ICompactBalance)Balance).GetTdnrAsync(cancellationToken);
                }
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception exception)
            {
                // Any other failure while reading the numbers is reported with the instrument-busy
                // text, with the cause kept as the inner exception.
                throw new Exception(Text.InstrumentBusyInstruction, exception);
            }

            // Only main sets that fit the hardware ID are listed, while terminal sets are not
            // filtered; in both lists, sets with the same number are reduced to the first one. For
            // example, three sets where two share a number give two entries. A null model gives a
            // null array.
            MainTypeDataSets = MainModel?.TypeDataSetsByHwId(HwID).GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray();
            TerminalTypeDataSets = TerminalModel?.AllTypeDataSets.GroupBy(o => o.Tdnr).Select(group => group.First()).ToArray();
        }

        protected virtual Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            // Any manager state other than waiting for the user's approval is shown as
            // SwitchingMode.
            return BalanceModeManager.EnsureModeAsync(BalanceMode.Service,
                state => State = state == BalanceModeManagerState.AwaitingApprovedModeSwitch
                    ? TypeDataActivityState.AwaitingModeSwitch
                    : TypeDataActivityState.SwitchingMode, cancellationToken);
        }

        /// <summary>
        /// Downloads the selected set and records the old and the new type data number. A failure
        /// leaves DownloadFailed, from which the load can be repeated; a lost connection also asks
        /// for the connection again.
        /// </summary>
        public async Task LoadAsync()
        {
            if (!CanLoad)
            {
                throw new InvalidOperationException();
            }

            // The selection and the old number are captured before the first await, so a selection
            // changed during the download does not change what is loaded or recorded.
            var typeDataSet = SelectedTypeDataSet;
            var oldTdnr = typeDataSet.Key == TypeDataSetKey.TT ? TerminalTdnr : MainTdnr;
            try
            {
                // A failed mode switch lands in the same catch blocks as a failed download.
                await SwitchBalanceMode(CancellationTokenSource.Token);
                State = TypeDataActivityState.Downloading;
                CurrentTask = TypeDataLoader.Load(typeDataSet, CancellationTokenSource.Token);
                await CurrentTask;
            }
            catch (ConnectorException)
            {
                // Unlike other failures, Result is left unchanged here; the published event asks
                // for the connection again.
                State = TypeDataActivityState.DownloadFailed;
                EventNotifier.Publish(new ConnectionRequiredEvent());
                return;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                // Result is marked Failed, but DownloadFailed still lets CanLoad allow another
                // attempt.
                Result = ExecutorResult.Failed;
                State = TypeDataActivityState.DownloadFailed;
                return;
            }

            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = "Balance:TypeDataTitle" });
            // The old number is empty in the record when the balance gave none.
            formattedResult.AppendParameter(new Parameter { Key = "Balance:CurrentlyLoadedTdnr", Value = oldTdnr?.ToString() });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:Tdnr", Value = typeDataSet.Tdnr.ToString() });
            formattedResult.AppendParameter(new Parameter { Key = "Balance:Type", Value = typeDataSet.BalanceModel.Designation });
            // The record is named after the concrete activity type and holds the title plus the
            // three parameters.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);

            // The loaded number is updated, so a later selection is compared with the set that was
            // just loaded.
            if (typeDataSet.Key == TypeDataSetKey.TT)
            {
                TerminalTdnr = typeDataSet.Tdnr;
            }
            else
            {
                MainTdnr = typeDataSet.Tdnr;
            }
            Result = ExecutorResult.Passed;
            // ReadyToFinish makes both CanLoad and HasUnsavedData false.
            State = TypeDataActivityState.ReadyToFinish;
        }

        public void Finish()
        {
            // The state is not checked here; callers are expected to reach this from
            // ReadyToFinish.
            State = TypeDataActivityState.Finished;
            RaiseCompleted();
        }
    }
}
