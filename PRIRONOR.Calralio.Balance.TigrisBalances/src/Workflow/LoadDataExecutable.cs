/*
 * Sets up a load-data workflow with one chapter: an optional load cell data step followed by a
 * type data step, both mandatory when present. When load cell data is skipped, the state starts as
 * if that step had already finished. Finishing is unlocked only when the type data step completes
 * with Pass.
 */
using PRIRONOR.Calralio.Balance.TypeData;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Activity;
using System;
using System.Collections.ObjectModel;


namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public class LoadDataExecutable : PRIRONOR.Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        /// <summary>
        /// Pass skipLoadCellData as true to leave out the load cell step entirely; LoadCellDataItem
        /// is then never assigned here.
        /// </summary>
        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core, bool skipLoadCellData = false) : base(recordService)
        {
            this.SkipLoadCellData = skipLoadCellData;
            Chapters = new ObservableCollection<Chapter>();
            var chapter = new Chapter();

            if (!skipLoadCellData)
            {
                LoadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(LoadCellDataActivity), chapter);
                LoadCellDataItem.IsMandatory = true;
                LoadCellDataItem.Completed += _loadCellDataItem_Completed;
                chapter.AddItem(LoadCellDataItem);
            }

            LoadTypeDataItem = new ActivityWorkflowItem(activityFactory, typeof(TypeDataActivity), chapter);
            LoadTypeDataItem.IsMandatory = true;
            LoadTypeDataItem.Completed += this._loadTypeDataItem_Completed;
            chapter.AddItem(LoadTypeDataItem);
            // Set after the items exist so the start state matches which steps were added.
            State = SkipLoadCellData ? LoadDataState.LoadCellDataFinished : LoadDataState.Start;
            Chapters.Add(chapter);

            // Created last so the dashboard receives a fully built workflow with Chapters and
            // State already set.
            DashBoard = new LoadDataActivity(this, core);
        }


        /// <summary>
        /// A result other than Pass leaves State and CanFinish unchanged, so the user can rerun the
        /// step.
        /// </summary>
        protected override void _loadTypeDataItem_Completed(object sender, EventArgs e)
        {
            if (LoadTypeDataItem.Result == ExecutorResult.Pass)
            {
                State = LoadDataState.LoadTypeDataFinished;
                CanFinish = true;
            }
        }
    }
}
