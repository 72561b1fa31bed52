/*
 * Builds a one-chapter load data workflow: an optional load cell data step, then a type data step,
 * both mandatory, with a dashboard activity over this executable. The starting state depends on
 * whether load cell data is skipped. Passing the type data step marks loading complete and allows
 * finishing.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadCellData;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.TypeData;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow
{
    public class LoadDataExecutable : Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core,
            bool skipLoadCellData = false)
            : base(recordService)
        {
            SkipLoadCellData = skipLoadCellData;

            Chapters = new ObservableCollection<Chapter>();
            var chapter = new Chapter();
            // When skipped, LoadCellDataItem is not assigned here and the chapter holds only the
            // type data item.
            if (!skipLoadCellData)
            {
                LoadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(LoadCellDataActivity), chapter, null);
                LoadCellDataItem.IsMandatory = true;
                LoadCellDataItem.Completed += _loadCellDataItem_Completed;
                chapter.AddItem(LoadCellDataItem);
            }

            LoadTypeDataItem = new ActivityWorkflowItem(activityFactory, typeof (TypeDataActivity), chapter, null);
            LoadTypeDataItem.IsMandatory = true;
            LoadTypeDataItem.Completed += _loadTypeDataItem_Completed;
            chapter.AddItem(LoadTypeDataItem);

            State = SkipLoadCellData ? LoadDataState.CalibrationApproved : LoadDataState.ReadyForLoad;

            Chapters.Add(chapter);
            DashBoard = new LoadDataActivity(this, core);
        }

       protected override void _loadTypeDataItem_Completed(object sender, EventArgs e)
        {
            // Any other result leaves State and CanFinish as they were, so a failed type data step
            // does not set CanFinish here.
            if (LoadTypeDataItem.Result == ExecutorResult.Passed)
            {
                State = LoadDataState.LoadComplete;
                CanFinish = true;
            }
        }
    }
}
