/*
 * Builds a one-chapter wizard that loads load cell data (unless skipped) and then type data for a
 * balance, and moves the shared State toward saving the configuration. The constructor adds the
 * mandatory activity items in order and subscribes to their completion events. It then sets the
 * starting State to match whether the load cell step exists. Only the type data completion handler
 * shown here enables finishing.
 */
using System;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData;
using PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.TypeData;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Workflow
{
    /// <summary>
    ///     Class describes a steps-chain in wizard which loads and sets all balance-related data in workflow persistence.
    /// </summary>
    public class LoadDataExecutable : Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        public LoadDataExecutable(IActivityFactory activityFactory,
            IRecordService recordService, ICore core, bool skipLoadCellData = false)
            : base(recordService)
        {
            SkipLoadCellData = skipLoadCellData;
            Chapters = new System.Collections.ObjectModel.ObservableCollection<Chapter>();

            var chapter = new Chapter();

            // When skipped, no load cell item is created or subscribed here, and the chapter holds
            // only the type data item.
            if (!skipLoadCellData)
            {
                LoadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(LoadCellDataActivity),
                    chapter, null) { IsMandatory = true };
                LoadCellDataItem.Completed += _loadCellDataItem_Completed;
                chapter.AddItem(LoadCellDataItem);
            }

            LoadTypeDataItem = new ActivityWorkflowItem(activityFactory, typeof(TypeDataActivity), chapter, null)
                { IsMandatory = true };
            LoadTypeDataItem.Completed += _loadTypeDataItem_Completed;
            chapter.AddItem(LoadTypeDataItem);

            // The starting state points at the first item actually in the chapter, so with
            // skipLoadCellData true the wizard begins at type data.
            State = skipLoadCellData ? LoadDataState.LoadTypeData : LoadDataState.LoadCellData;
            Chapters.Add(chapter);

            DashBoard = new LoadDataActivity(this, core);
        }

        protected override void _loadTypeDataItem_Completed(object sender, EventArgs e)
        {
            // Any result other than Positive leaves State and CanFinish as they were.
            if (LoadTypeDataItem.Result == ExecutorResult.Positive)
            {
                State = LoadDataState.SaveConfiguration;
                CanFinish = true;
            }
        }
    }
}
