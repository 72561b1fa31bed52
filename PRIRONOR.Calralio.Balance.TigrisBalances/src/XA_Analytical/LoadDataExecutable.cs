/*
 * Builds the load-data workflow as one configuration chapter, holding an optional load-cell data
 * item followed by a mandatory type-data item. State starts at LoadCellData, or at TypeData when
 * load-cell data is skipped. A passed type-data item moves State to ManualCalibrationWeight and
 * allows finishing.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.TigrisBalances.XP;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XA_Analytical
{
    public class LoadDataExecutable : Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core, bool skipLoadCellData = false) : base(recordService)
        {
            SkipLoadCellData = skipLoadCellData;

            // Replaces whatever chapter list the base constructor set, so only the chapter built
            // here is used.
            Chapters = new ObservableCollection<Chapter>();

            var configurationChapter = new Chapter();

            if (!skipLoadCellData)
            {
                LoadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(LoadCellData.LoadCellDataActivity), configurationChapter);
                LoadCellDataItem.IsMandatory = true;
                // Completion of the load-cell item is handled by the base class handler.
                LoadCellDataItem.Completed += base._loadCellDataItem_Completed!;
                configurationChapter.AddItem(LoadCellDataItem);
            }

            LoadTypeDataItem = new ActivityWorkflowItem(activityFactory, typeof(TypeDataActivity), configurationChapter);
            LoadTypeDataItem.IsMandatory = true;
            LoadTypeDataItem.Completed += _loadTypeDataItem_Completed!;
            configurationChapter.AddItem(LoadTypeDataItem);

            State = SkipLoadCellData ? LoadDataState.TypeData : LoadDataState.LoadCellData;
            Chapters.Add(configurationChapter);
            DashBoard = new LoadDataActivity(this, core);
        }

        protected override void _loadTypeDataItem_Completed(object sender, System.EventArgs e)
        {
            // Checks LoadTypeDataItem's own result rather than the sender. A failed or skipped
            // result leaves State and CanFinish unchanged.
            if (LoadTypeDataItem.Result == ExecutorResult.Passed)
            {
                State = LoadDataState.ManualCalibrationWeight;
                CanFinish = true;
            }
        }
    }
}
