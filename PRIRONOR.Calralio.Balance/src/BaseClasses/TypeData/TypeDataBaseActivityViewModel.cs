/*
 * Shows a TypeDataBaseActivity to a view by passing its values through, and adds a search list
 * over every model in the store, with the sets of the picked model. Activity_PropertyChanged
 * re-announces each activity property under the same name, so the same-named properties here
 * update, and it adds the properties that depend on State or on the set arrays. A set picked from
 * either list goes through SelectedTypeDataSet to the activity, which decides the new state. A
 * single Proceed command either downloads or finishes, depending on State.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    /// <summary>
    /// View model of the type data step: the sets of the balance's own model, and a search over
    /// all models of the type data (by type name or by type data number) for a set of another
    /// model.
    /// </summary>
    public abstract class TypeDataBaseActivityViewModel : ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();
        private readonly TypeDataBaseActivity _activity;
        private readonly IMediaManager _mediaManager;
        private SearchType _searchType = SearchType.SearchByTypeName;
        private string _searchText = string.Empty;
        private BalanceModel _selectedBalanceModel;
        private bool _sortDescending;
        private bool _isTypeDataSetFromList;

        protected TypeDataBaseActivityViewModel(TypeDataBaseActivity activity, IMediaManager mediaManager)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            // Unlike the activity, the media manager is not checked for null.
            _mediaManager = mediaManager;
            // From construction on, every change in the activity reaches the view through this
            // handler.
            _activity.PropertyChanged += Activity_PropertyChanged;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
        }

        /// <summary>
        /// The activity the view shows; the families' view models read their own activity's values from it.
        /// </summary>
        protected TypeDataBaseActivity Activity => _activity;

        public string Name => _activity.Name;

        public TypeDataActivityState State => _activity.State;

        public DelegateCommand ProceedCommand { get; }

        public int ProgressPercent => _activity.ProgressPercent;

        public Tdnr MainTdnr => _activity.MainTdnr;

        public Tdnr TerminalTdnr => _activity.TerminalTdnr;

        public BalanceModel MainModel => _activity.MainModel;

        public BalanceModel TerminalModel => _activity.TerminalModel;

        public TypeDataSet[] MainTypeDataSets => _activity.MainTypeDataSets;

        public TypeDataSet[] TerminalTypeDataSets => _activity.TerminalTypeDataSets;

        /// <summary>
        /// True only when both lists are null or empty. For example, a compact balance with a null
        /// terminal array and an empty main array gives true.
        /// </summary>
        public bool HasNoTypeDataSets => (MainTypeDataSets == null || !MainTypeDataSets.Any()) && (TerminalTypeDataSets == null || !TerminalTypeDataSets.Any());

        public TypeDataSet SelectedTypeDataSet
        {
            get { return _activity.SelectedTypeDataSet; }
            // The activity raises SelectedTypeDataSet and State, and both come back to the view
            // through Activity_PropertyChanged.
            set { _activity.SelectedTypeDataSet = value; }
        }

        /// <summary>
        /// Whether the selected set comes from the search list rather than the balance's model.
        /// </summary>
        public bool IsTypeDataSetFromList
        {
            get { return _isTypeDataSetFromList; }
            set { _isTypeDataSetFromList = value; RaisePropertyChanged(); }
        }

        public IEnumerable<SearchType> SearchTypes => Enum.GetValues(typeof(SearchType)).Cast<SearchType>();

        public SearchType SearchType
        {
            get { return _searchType; }
            // BalanceModels is computed on each read, so a change in the search type must
            // re-announce it.
            set { _searchType = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(BalanceModels)); }
        }

        public string SearchText
        {
            get { return _searchText; }
            // A null text is stored as empty, and an empty text matches every model in both search
            // modes.
            set { _searchText = value ?? string.Empty; RaisePropertyChanged(); RaisePropertyChanged(nameof(BalanceModels)); }
        }

        /// <summary>
        /// The models whose type name contains the search text, or that hold a set whose type data
        /// number contains it, in the chosen order.
        /// </summary>
        public IEnumerable<BalanceModel> BalanceModels
        {
            get
            {
                // Name search ignores case, while the number search compares the number's text as
                // it is. For example, "ab" finds the designation "XAB1" only in name mode.
                var models = _activity.TypeDataStore.BalanceModels.Where(model => SearchType == SearchType.SearchByTypeName
                    ? model.Designation.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0
                    : model.AllTypeDataSets.Any(set => set.Tdnr.ToString().Contains(SearchText)));
                // Each read filters and sorts again and returns a new list, ordered by
                // designation.
                return _sortDescending ? models.OrderByDescending(model => model.Designation).ToList() : models.OrderBy(model => model.Designation).ToList();
            }
        }

        public BalanceModel SelectedBalanceModel
        {
            get { return _selectedBalanceModel; }
            set { _selectedBalanceModel = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(TypeDataSetList)); }
        }

        /// <summary>
        /// Null until a model is picked in the search list.
        /// </summary>
        public IEnumerable<TypeDataSet> TypeDataSetList => SelectedBalanceModel?.AllTypeDataSets;

        public void OnSortBalanceModelList()
        {
            // The list starts ascending, so the first call switches it to descending.
            _sortDescending = !_sortDescending;
            RaisePropertyChanged(nameof(BalanceModels));
        }

        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case TypeDataActivityState.ClusterCodeMismatch:
                        return new Instruction(Text.ClusterCodeMismatchInstruction, InstructionCharacter.Warning);
                    case TypeDataActivityState.QualityCodeMismatch:
                        return new Instruction(Text.QualityCodeMismatchInstruction, InstructionCharacter.Warning);
                    case TypeDataActivityState.AwaitingModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case TypeDataActivityState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction, Text.PleaseWait);
                    case TypeDataActivityState.Downloading:
                        return new Instruction(Text.DownloadingDataInstruction, Text.PleaseWait);
                    case TypeDataActivityState.DownloadFailed:
                        return new Instruction(Text.TdnrDownloadFailedInstruction, InstructionCharacter.ErrorMessage);
                    case TypeDataActivityState.ReadyToFinish:
                    case TypeDataActivityState.Finished:
                        return new Instruction(Text.DownloadCompletedInstruction);
                    default:
                        // The default case covers Initializing, AwaitingSelection and Selected.
                        return HasNoTypeDataSets ? new Instruction(Text.NoTypeDataSetsAvailable) : new Instruction(Text.SelectTypeDataInstruction);
                }
            }
        }

        public string ProceedLabel => _activity.State == TypeDataActivityState.ReadyToFinish ? Calralio.Properties.Text.Finish : Text.Download;

        /// <summary>
        /// The activity's own load condition plus ReadyToFinish, so the same command can also
        /// finish.
        /// </summary>
        private bool CanProceed() => _activity.CanLoad || _activity.State == TypeDataActivityState.ReadyToFinish;

        /// <summary>
        /// The method is async void and nothing awaits it, so every exception must be caught here.
        /// This includes the InvalidOperationException from LoadAsync when loading is not allowed.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                if (_activity.State == TypeDataActivityState.ReadyToFinish)
                {
                    _activity.Finish();
                }
                else
                {
                    await _activity.LoadAsync();
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every name is passed on unchanged, which only works because the properties here have
            // the same names.
            RaisePropertyChanged(e.PropertyName);
            if (e.PropertyName == nameof(TypeDataBaseActivity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                // CanProceed depends on State, and a new selection also sets State, so re-querying
                // it here is enough.
                ProceedCommand.RaiseCanExecuteChanged();
            }
            else if (e.PropertyName == nameof(TypeDataBaseActivity.MainTypeDataSets) || e.PropertyName == nameof(TypeDataBaseActivity.TerminalTypeDataSets))
            {
                // HasNoTypeDataSets is computed from both arrays, so it has to follow either of
                // them.
                RaisePropertyChanged(nameof(HasNoTypeDataSets));
            }
        }
    }
}
