/*
 * Builds the main device cleaning section as a list of single checklists. When the base activity
 * asks for its initialized checklist, each group from the injected cleaning list becomes one
 * SingleModuleChecklist. The groups are numbered in order and all share one ModuleData with empty
 * text and ModuleType.None. The same list object goes to the base constructor and is also kept in
 * a field, so its groups can be read here.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Record;
using MultipleChecklistBaseActivity = PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist.MultipleChecklistBaseActivity;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice
{
    public class MainDeviceCleaningActivity : MultipleChecklistBaseActivity
    {
        /// <summary>
        /// Holds the constructor's list typed as IMultipleBaseChecklist, so GetInitializedChecklist
        /// can walk its ChecklistList.
        /// </summary>
        protected readonly IMultipleBaseChecklist _checklistItems;

        public override string Name => AquariusText.MainDeviceCleaningTitle;
        protected override string SectionId => "MainDeviceCleaning";
        protected override string SectionTitle => "";

        public MainDeviceCleaningActivity(IMainDeviceCleaningList checklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(checklist, core, deviceCommunication, recordService)
        {
            _checklistItems = checklist;
        }

        protected override Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            var moduleData = new ModuleData("", "", ModuleType.None, 1, false, "");
            var result = new List<ISingleBaseChecklist>();
            // Ids come from a post-increment: one group gives a single entry with id "1", a second
            // group would get "2", and an empty list gives an empty result.
            int no = 1;
            foreach (var checkItems in _checklistItems.ChecklistList)
            {
                result.Add(new SingleModuleChecklist($"{no++}", checkItems, moduleData, "VisualChecksAndCleaning",
                    "", "", AquariusText.MainDeviceCleaningTitle, true)
                {
                    SectionNameKey = "Aquarius:MainDeviceCleaningTitle"
                });
            }
            // The list is built synchronously, so it is returned in an already completed task.
            return Task.FromResult(result);
        }
    }
}
