using System;
using System.Linq;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.Configuration
{
    /// <summary>
    /// The configuration workflow of a balance: the load cell data, then the type data, and where a family has it the
    /// device configuration. The families build the chapter with their own activities and set the dashboard; an item
    /// that passes moves the state on, and the type data (or the configuration, when there is one) lets the workflow
    /// finish.
    /// </summary>
    public abstract class LoadDataExecutable : WorkflowExecutable
    {
        private LoadDataState _state;
        private bool _canFinish;

        protected LoadDataExecutable(IRecordService recordService)
            : base(recordService)
        {
        }

        public override string Name => Text.LoadDataWorkflowTitle;

        /// <summary>
        /// The load cell data step is left out; the type data can be loaded at once.
        /// </summary>
        public bool SkipLoadCellData { get; protected set; }

        public LoadDataState State
        {
            get => _state;
            protected set
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        protected ActivityWorkflowItem LoadCellDataItem { get; set; }

        protected ActivityWorkflowItem LoadTypeDataItem { get; set; }

        protected ActivityWorkflowItem LoadConfigurationItem { get; set; }

        public override bool CanFinish
        {
            get => _canFinish;
            protected set
            {
                _canFinish = value;
                RaisePropertyChanged(nameof(CanFinish));
            }
        }

        public override bool HasUnsavedData => Chapters != null && Chapters.Any(chapter => chapter.Items.Any(item => item.HasUnsavedData));

        /// <summary>
        /// The load cell data first, the type data once it has passed (or is left out), the configuration once the
        /// type data has passed.
        /// </summary>
        public override bool CanStartItem(IWorkflowItem item)
        {
            if (item == LoadCellDataItem)
            {
                return true;
            }

            if (item == LoadTypeDataItem)
            {
                return LoadCellDataItem == null || LoadCellDataItem.Result == ExecutorResult.Passed;
            }

            if (item == LoadConfigurationItem)
            {
                return LoadTypeDataItem != null && LoadTypeDataItem.Result == ExecutorResult.Passed;
            }

            throw new InvalidOperationException();
        }

        protected virtual void _loadCellDataItem_Completed(object sender, EventArgs e)
        {
            if (LoadCellDataItem.Result == ExecutorResult.Passed)
            {
                State = LoadDataState.CellDataLoaded;
            }
        }

        protected virtual void _loadTypeDataItem_Completed(object sender, EventArgs e)
        {
            if (LoadTypeDataItem.Result == ExecutorResult.Passed)
            {
                State = LoadDataState.TypeDataLoaded;
                CanFinish = LoadConfigurationItem == null;
            }
        }

        protected virtual void _loadConfigurationItem_Completed(object sender, EventArgs e)
        {
            if (LoadConfigurationItem.Result == ExecutorResult.Passed)
            {
                State = LoadDataState.ConfigurationLoaded;
                CanFinish = true;
            }
        }
    }
}
