/*
 * Builds the main device visual-checks section as a list of single checklists. When the base
 * activity asks for its initialized checklist, each group from the injected visual-checks list
 * becomes one SingleModuleChecklist. The groups are numbered in order and share one ModuleData
 * with empty text and ModuleType.None. It mirrors the cleaning activity, but uses the
 * visual-checks title and section key instead.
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

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.MainDevice
{
    public class MainDeviceVisualChecksActivity : MultipleChecklistBaseActivity
    {
        /// <summary>
        /// Holds the constructor's list typed as IMultipleBaseChecklist, so GetInitializedChecklist
        /// can walk its ChecklistList.
        /// </summary>
        protected readonly IMultipleBaseChecklist _checklistItems;

        public override string Name => AquariusText.MainDeviceVisualChecksTitle;
        protected override string SectionId => "MainDeviceVisualChecks";
        protected override string SectionTitle => "";

        public MainDeviceVisualChecksActivity(IMainDeviceVisualChecksList checklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(checklist, core, deviceCommunication, recordService)
        {
            _checklistItems = checklist;
        }

        protected override Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            // One ModuleData instance is created per call and shared by every entry in the result.
            var moduleData = new ModuleData("", "", ModuleType.None, 1, false, "");
            var result = new List<ISingleBaseChecklist>();
            // Ids come from a post-increment: one group gives a single entry with id "1", a second
            // group would get "2", and an empty list gives an empty result.
            int no = 1;
            foreach (var checkItems in _checklistItems.ChecklistList)
            {
                result.Add(new SingleModuleChecklist($"{no++}", checkItems, moduleData, "VisualChecksAndCleaning",
                    "", "", AquariusText.MainDeviceVisualChecksTitle, true)
                {
                    SectionNameKey = "Aquarius:MainDeviceVisualChecksTitle"
                });
            }
            // The list is built synchronously, so it is returned in an already completed task.
            return Task.FromResult(result);
        }
    }
}
