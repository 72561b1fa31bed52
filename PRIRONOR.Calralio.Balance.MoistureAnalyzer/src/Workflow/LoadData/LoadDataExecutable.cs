using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.LoadData;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.DeviceConfiguration;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData
{
    /// <summary>
    /// Loads the data of a moisture analyzer in one chapter of mandatory items, in this order: the load cell data
    /// (left out when only the type data is loaded), the type data and the device configuration. A model line names
    /// its own type data activity.
    /// </summary>
    public class LoadDataExecutable : PRIRONOR.Calralio.Balance.Workflow.Configuration.LoadDataExecutable
    {
        public LoadDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core, bool skipLoadCellData = false)
            : base(recordService)
        {
            SkipLoadCellData = skipLoadCellData;
            var chapter = new Chapter();
            if (!skipLoadCellData)
            {
                LoadCellDataItem = new ActivityWorkflowItem(activityFactory, typeof(LoadCellDataActivity), chapter) { IsMandatory = true };
                LoadCellDataItem.Completed += _loadCellDataItem_Completed;
                chapter.AddItem(LoadCellDataItem);
            }

            LoadTypeDataItem = new ActivityWorkflowItem(activityFactory, TypeDataActivity, chapter) { IsMandatory = true };
            LoadTypeDataItem.Completed += _loadTypeDataItem_Completed;
            chapter.AddItem(LoadTypeDataItem);

            LoadConfigurationItem = new ActivityWorkflowItem(activityFactory, typeof(DeviceConfigurationActivity), chapter) { IsMandatory = true };
            LoadConfigurationItem.Completed += _loadConfigurationItem_Completed;
            chapter.AddItem(LoadConfigurationItem);

            Chapters = new ObservableCollection<Chapter> { chapter };
            DashBoard = new LoadDataActivity(this, core);
        }

        /// <summary>
        /// The type data activity of the type data item.
        /// </summary>
        protected virtual Type TypeDataActivity => typeof(TypeData.TypeDataActivity);
    }
}
