using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData;
using PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.TypeData;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.Workflow
{
    /// <summary>
    /// Load Data Executable class for X_Precision balances
    /// </summary>
    public class LoadDataExecutable : PRIRONOR.Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadDataExecutable" /> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        /// <param name="recordService">An instance of record service.</param>
        /// <param name="skipLoadCellData">Indication whether to skip load cell data initialization or not.</param>
        /// <param name="core">The core reference.</param>
        public LoadDataExecutable(
            IActivityFactory activityFactory,
            IRecordService recordService, ICore core,
            bool skipLoadCellData = false)
            :base(recordService)
        {
            // This must be set before State is chosen below, because that choice reads
            // SkipLoadCellData.
            SkipLoadCellData = skipLoadCellData;

            Chapters = new ObservableCollection<Chapter>();

            Chapter configureBalanceChapter = new Chapter();

            // Load cell data
            if (!skipLoadCellData)
            {
                // The load cell item is added before the type data item, so when it is present it
                // comes first in the chapter.
                LoadCellDataItem = new ActivityWorkflowItem(
                    activityFactory,
                    typeof(LoadCellDataActivity),
                    configureBalanceChapter, 
                    null) { IsMandatory = true };

                LoadCellDataItem.Completed += _loadCellDataItem_Completed;
                configureBalanceChapter.AddItem(LoadCellDataItem);
            }

            // Type data
            LoadTypeDataItem = new ActivityWorkflowItem(
                activityFactory, 
                typeof(TypeDataActivity),
                configureBalanceChapter, 
                null) { IsMandatory = true };

            LoadTypeDataItem.Completed += _loadTypeDataItem_Completed;
            configureBalanceChapter.AddItem(LoadTypeDataItem);

            // The state starts at the first mandatory step that is actually in the chapter.
            State = SkipLoadCellData ? LoadDataState.LoadingTypeData : LoadDataState.LoadingLoadCellData;
            Chapters.Add(configureBalanceChapter);

            // The dashboard receives this instance, so the chapters and items must already exist
            // here.
            DashBoard = new LoadDataActivity(this, core);
        }

        /// <summary>
        /// Method executed on load type data activity completion
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event parameters</param>
        protected override void _loadTypeDataItem_Completed(object sender, System.EventArgs e)
        {
            // Any other result leaves State and CanFinish unchanged, so the workflow cannot finish
            // until type data loads successfully.
            if (LoadTypeDataItem.Result == ExecutorResult.Success)
            {
                State = LoadDataState.Completed;
                CanFinish = true;
            }
        }       
    }
}
