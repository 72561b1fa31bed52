/*
 * Builds the load-data workflow as one chapter of mandatory steps: load cell data (unless
 * skipped), then type data, then device configuration, each wired to a completion handler. The
 * constructor also sets the starting State to match the first step present. It then creates the
 * dashboard activity bound to this executable and the core. LoadTypeDataExecutable reuses the same
 * construction with the load-cell step skipped and reports the type-data title as its name.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.OemBalances.TypeData;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Workflow.Configuration;
using PRIRONOR.Calralio.Balance.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMF.Configuration
{
    public class LoadDataExecutable : Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        #region CTORS
        /// <param name="skipLoadCellData">If true:the load cell data activity will be excluded</param>
        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core, bool skipLoadCellData = false) : base(recordService)
        {
            SkipLoadCellData = skipLoadCellData;
            Chapters = new ObservableCollection<Chapter>();

            var loadDataChapter = new Chapter();
            // When skipped, no load-cell item is created or added, so the chapter holds two steps
            // instead of three.
            if (!skipLoadCellData)
            {
                LoadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(LoadData.LoadCellDataActivity), loadDataChapter);
                LoadCellDataItem.IsMandatory = true;
                LoadCellDataItem.Completed += _loadCellDataItem_Completed;
                loadDataChapter.AddItem(LoadCellDataItem);
            }



            LoadTypeDataItem = new ActivityWorkflowItem(activityFactory, typeof(Calralio.Balance.OemBalances.TypeData.TypeDataActivity), loadDataChapter);
            LoadTypeDataItem.IsMandatory = true;
            LoadTypeDataItem.Completed += _loadTypeDataItem_Completed;
            loadDataChapter.AddItem(LoadTypeDataItem);

            LoadConfigurationItem = new ActivityWorkflowItem(activityFactory, typeof(Calralio.Balance.DeviceConfiguration.DeviceConfigurationActivity), loadDataChapter);
            LoadConfigurationItem.IsMandatory = true;
            LoadConfigurationItem.Completed += _loadConfigurationItem_Completed;
            loadDataChapter.AddItem(LoadConfigurationItem);

            // The initial state points at the first step in the chapter: LoadTypeData when the
            // load-cell step was left out, LoadCellData otherwise.
            State = skipLoadCellData ? LoadDataState.LoadTypeData : LoadDataState.LoadCellData;

            Chapters.Add(loadDataChapter);
            // Runs last, after Chapters is filled and State is set, so the dashboard activity is
            // created over the finished workflow.
            DashBoard = new LoadDataActivity((LoadDataExecutable)this, core);
        }
        #endregion
    }

 
    #region LoadTypeDataExecutable class
    public class LoadTypeDataExecutable : LoadDataExecutable
    {
        #region CTORS
        public LoadTypeDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core)
            : base(activityFactory, recordService, core,true)
        {
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Overrides the name only; the chapter content is the base constructor's with
        /// skipLoadCellData true.
        /// </summary>
        public override string Name
        {
            get
            {
                return Calralio.Balance.Properties.Text.TypeDataTitle;
            }
        }    
        #endregion
    }
    #endregion

}
