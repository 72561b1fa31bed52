/*
 * Loads cell data and then type data as two mandatory steps in one chapter. A private state moves
 * from Initialized to CellDataLoaded to TypeDataLoaded. Each item's Completed handler advances the
 * state only on success, CanStartItem enforces the order, and the second success enables
 * finishing. Construction needs a connected core, or a listener that does not cancel the
 * connection request.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DropLet.Workflow
{
    public class LoadDataExecutable : WorkflowExecutable
    {
        private readonly ActivityWorkflowItem _loadCellDataItem;
        private readonly ActivityWorkflowItem _loadTypeDataItem;
        private LoadDataState _state;
        private bool _canFinish;

        public override bool HasUnsavedData
        {
            get
            {
                // Before any successful load, unsaved data depends on each item seen as an
                // IDataProducer; after one, it is always reported.
                if (_state == LoadDataState.Initialized)
                {
                    return Chapters.Any(chapter => chapter.Items.Any(item => ((IDataProducer)item).HasUnsavedData));
                }
                
                return true;
            }
        }

        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core, IEventNotifier eventNotifier) : base(recordService)
        {
            if (core == null) throw new ArgumentNullException(nameof(core));
            if (eventNotifier == null) throw new ArgumentNullException(nameof(eventNotifier));

            // When the core is not connected, the event lets subscribers react. If one sets
            // IsCanceled, construction fails with ConnectionRequiredException and no executable
            // exists.
            if (core.CoreState != CoreState.Connected)
            {
                var connectionRequiredEvent = new ConnectionRequiredEvent();
                eventNotifier.Publish(connectionRequiredEvent);
                if (connectionRequiredEvent.IsCanceled)
                {
                    throw new ConnectionRequiredException();
                }
            }

            Chapters = new ObservableCollection<Chapter>();

            var chapter = new Chapter();

            _loadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(LoadData.LoadCellDataActivity), chapter, null);
            _loadCellDataItem.IsMandatory = true;
            _loadCellDataItem.Completed += _loadCellDataItem_Completed;
            
            chapter.AddItem(_loadCellDataItem);

            _loadTypeDataItem = new ActivityWorkflowItem(activityFactory, typeof(Calralio.Balance.TypeData.TypeDataActivity), chapter, null);
            _loadTypeDataItem.IsMandatory = true;
            _loadTypeDataItem.Completed += _loadTypeDataItem_Completed;

            chapter.AddItem(_loadTypeDataItem);

            _state = LoadDataState.Initialized;

            Chapters.Add(chapter);
            
            // The dashboard is created last, once Chapters holds the chapter.
            DashBoard = new LoadDataActivity(this);
        }

        private void _loadCellDataItem_Completed(object sender, EventArgs e)
        { 
            // Any other result leaves the state at Initialized, so CanStartItem still offers the
            // cell data item for another try.
            if (_loadCellDataItem.Result == ExecutorResult.Successful)
            {
                _state = LoadDataState.CellDataLoaded;
            }
        }

        private void _loadTypeDataItem_Completed(object sender, EventArgs e)
        {
            if (_loadTypeDataItem.Result == ExecutorResult.Successful)
            {
                _state = LoadDataState.TypeDataLoaded;
                // Type data can only start after cell data succeeded, so finishing opens only once
                // both steps are done.
                CanFinish = true;
            }
        }

        public override string Name => Text.LoadCellData;

        public override bool CanFinish
        {
            get => _canFinish;
            protected set
            {
                // Raises PropertyChanged only on an actual change.
                if (value != _canFinish)
                {
                    _canFinish = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Example: a fresh state allows only the cell data item, and after its success only the
        /// type data item. After both, no item may start, and unknown items never may.
        /// </summary>
        public override bool CanStartItem(IWorkflowItem item)
        {
            if (item == _loadCellDataItem)
            {
                return _state == LoadDataState.Initialized;
            }

            if (item == _loadTypeDataItem)
            {
                return _state == LoadDataState.CellDataLoaded;
            }

            return false;
        }
    }
}
