/*
 * Builds a one-chapter load-data workflow and tracks its progress in State. The constructor adds a
 * mandatory load-cell-data activity item unless skipLoadCellData is true, then always adds a
 * mandatory type-data activity item to the same chapter, and hooks each item's Completed event.
 * The type-data handler ends the workflow: an OK result sets State to Finished and CanFinish to
 * true.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Workflow;
using System;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP
{
    public class LoadDataExecutable : PRIRONOR.Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        public LoadDataExecutable(IActivityFactory activityFactory, PRIRONOR.Calralio.Record.IRecordService recordService, ICore core, bool skipLoadCellData = false) : base(recordService)
        {
            SkipLoadCellData = skipLoadCellData;
            Chapters = new ObservableCollection<Chapter>();
            Chapter chapter = new Chapter();
            if (!skipLoadCellData)
            {
                LoadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData.LoadCellDataActivity), chapter, null);
                LoadCellDataItem.IsMandatory = true;
                LoadCellDataItem.Completed += _loadCellDataItem_Completed;
                chapter.AddItem(LoadCellDataItem);
            }
            LoadTypeDataItem = new ActivityWorkflowItem(activityFactory, typeof(PRIRONOR.Calralio.Balance.TigrisBalances.XP.TypeDataActivity), chapter, null);
            LoadTypeDataItem.IsMandatory = true;
            LoadTypeDataItem.Completed += _loadTypeDataItem_Completed;
            chapter.AddItem(LoadTypeDataItem);
            // With the load-cell item skipped, the workflow starts at LoadMechanical; otherwise it
            // starts at LoadLoadCell.
            State = SkipLoadCellData ? LoadDataState.LoadMechanical : LoadDataState.LoadLoadCell;
            Chapters.Add(chapter);
            DashBoard = new LoadDataActivity(this, core);
        }

        protected override void _loadTypeDataItem_Completed(object sender, EventArgs e)
        {
            // Any result other than OK leaves State and CanFinish unchanged, so this handler does
            // not let the workflow finish.
            if (LoadTypeDataItem.Result == ExecutorResult.OK)
            {
                State = LoadDataState.Finished;
                CanFinish = true;
            }
        }
    }
}
