using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.LoadData;
using PRIRONOR.Calralio.Balance.MarcoPolo.DeviceConfiguration;
using PRIRONOR.Calralio.Balance.DeviceConfiguration;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TypeData;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow
{
    /// <summary>
    /// <c>LoadDataExecutable</c> is used for the first time balance use to initiate load typreclass data, 
    /// load celldata, and load Marco Polo Device configuration
    /// </summary>
    /// <seealso cref="LoadDataExecutable" />
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", MessageId = "PRIRONOR.Calralio.Balance.MarcoPolo.Workflow.LoadDataExecutable", Justification = "The naming of LoadDataExecutable is required by the framework.")]
    public class LoadDataExecutable : WorkflowExecutable
    {
        /// <summary>
        /// The items run strictly in order: cell data, type data, configuration. CanStartItem
        /// enables each one only in the state the previous item leaves behind.
        /// </summary>
        private readonly ActivityWorkflowItem _loadCellDataItem;
        private readonly ActivityWorkflowItem _loadTypeDataItem;
        private readonly ActivityWorkflowItem _loadConfigurationItem;
        /// <summary>
        /// When true, the cell data item is never created, _loadCellDataItem stays null, and the
        /// procedure starts as if cell data were already loaded.
        /// </summary>
        private readonly bool _skipLoadCellData;

        private LoadDataState _state;
        private bool _canFinish;

        /// <summary>
        /// Returns true if this procedure has data that would be lost if the procedure was cancelled.
        /// Implementations should return false if the procedure didn't produce any new data or if
        /// the data was saved if possible and appropriate.
        /// </summary>
        /// <value><c>true</c> if this instance has unsaved data; otherwise, <c>false</c>.</value>
        public override bool HasUnsavedData
        {
            get
            {
                // With cell data skipped, any progress past the starting state counts as unsaved,
                // and the current activity is not consulted.
                if (_skipLoadCellData)
                {
                    return _state != LoadDataState.CellDataLoaded ;
                }
                // Otherwise, any state past Initialized counts as unsaved, and so does unsaved
                // data in the running activity.
                return _state != LoadDataState.Initialized || CurrentActivity.HasUnsavedData;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadDataExecutable"/> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="core">The core.</param>
        /// <param name="skipLoadCellData">if set to <c>true</c> [skip load cell data].</param>
        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core, bool skipLoadCellData = false)
            : base(recordService)
        {
            _skipLoadCellData = skipLoadCellData;

            Chapters = new ObservableCollection<Chapter>();
            var chapter = new Chapter();
            
            if (!skipLoadCellData)
            {
                _loadCellDataItem = new ActivityWorkflowItem(activityFactory,
                                    typeof(LoadCellDataActivity), chapter) { IsMandatory = true };
                _loadCellDataItem.Completed += _loadCellDataItem_Completed;
                chapter.AddItem(_loadCellDataItem);
            }

            _loadTypeDataItem = new ActivityWorkflowItem(activityFactory,
                                typeof(TypeDataActivity), chapter) { IsMandatory = true };
            _loadTypeDataItem.Completed += _loadTypeDataItem_Completed;
            chapter.AddItem(_loadTypeDataItem);

            _loadConfigurationItem = new ActivityWorkflowItem(activityFactory,
                                typeof(DeviceConfigurationActivity), chapter) { IsMandatory = true };
            _loadConfigurationItem.Completed += _loadConfigurationItem_Completed;
            chapter.AddItem(_loadConfigurationItem);

            // The starting state must match the first item that is present; otherwise no item
            // could ever be started.
            _state = skipLoadCellData ? LoadDataState.CellDataLoaded : LoadDataState.Initialized;
            Chapters.Add(chapter);

            // Created last, after the chapter and its items exist.
            DashBoard = new LoadDataActivity(this, core);
        }

        /// <summary>
        /// State advances only on Success. A failed or cancelled item leaves the state unchanged,
        /// so the same item can be started again.
        /// </summary>
        private void _loadCellDataItem_Completed(object sender, System.EventArgs e)
        {
            if (_loadCellDataItem.Result == ExecutorResult.Success)
            {
                _state = LoadDataState.CellDataLoaded;
            }
        }

        /// <summary>
        /// Only Success advances the state; any other result keeps the type data item startable.
        /// </summary>
        private void _loadTypeDataItem_Completed(object sender, System.EventArgs e)
        {
            if (_loadTypeDataItem.Result == ExecutorResult.Success)
            {
                _state = LoadDataState.TypeDataLoaded;
            }
        }

        /// <summary>
        /// Only a successful configuration load ends the sequence.
        /// </summary>
        private void _loadConfigurationItem_Completed(object sender, System.EventArgs e)
        {
            if (_loadConfigurationItem.Result == ExecutorResult.Success)
            {
                _state = LoadDataState.ConfigurationLoaded;
                // Nothing here ever sets this back to false, so once true it stays true for this
                // instance.
                CanFinish = true;
            }
        }

        /// <summary>
        /// Gets the localized name of this workflow.
        /// </summary>
        /// <value>
        /// The localized name of this workflow.
        /// </value>
        public override string Name => Text.LoadCellData;

        /// <summary>
        /// Gets a value indicating whether this instance can finish.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can finish; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// Users might abort or complete the procedure without finishing all tasks. In this case
        /// the implementation can inform the user the result of the procedure is not complete
        /// and a warning will be shown. Another example is when some data is missing in the last
        /// task and the user won't be able to complete until all data is available.
        /// <para>
        /// This is an observable property. It could be used to control binding of the Cancel button.
        /// </para>
        /// </remarks>
        public override bool CanFinish
        {
            get
            {
                return _canFinish;
            }
            protected set
            {
                // Notifies only on an actual change.
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged(nameof(CanFinish));
                }
            }
        }

        /// <summary>
        /// Tests whether the specified item can be started. Users might not start items that
        /// are not dependent on things like current state of the procedure. A mandatory item
        /// that cannot be started (because the user doesn't know what to do) indicates a condition
        /// that prohibits finishing this procedure. Procedures are expected to guide users through
        /// what to do by disabling items in the right order therefore this method is important
        /// to inform the user that he should not try to start a particular item.
        /// </summary>
        /// <param name="item">The workflow item being tested.</param>
        /// <returns>
        ///   <c>true</c> if the specified item can be started; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanStartItem(IWorkflowItem item)
        {
            // In skip mode a null item matches the null cell data field, but the result is still
            // false, because the state is never Initialized there.
            if (item == _loadCellDataItem)
                return _state == LoadDataState.Initialized;

            if (item == _loadTypeDataItem)
                return _state == LoadDataState.CellDataLoaded;

            // Any item other than the three owned here can never be started.
            return item == _loadConfigurationItem && _state == LoadDataState.TypeDataLoaded;
        }
        
    }
}
