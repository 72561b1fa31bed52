/*
 * Builds the main device cleaning checklist for a maintenance workflow by making one copy of every
 * checklist in the inherited _checklistItems for each Eva module that the module manager reports.
 * OnInitializeAsync sets up the module manager before the base initialization runs.
 * GetInitializedChecklist then turns each module's data into numbered SingleModuleChecklist
 * entries labelled with the module's name and serial number.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.MainDevice
{
    public class MainDeviceWorkflowCleaningActivity : MainDeviceCleaningActivity
    {
        private readonly IFunctionalTestDefinedModuleManager _moduleManager;

        public MainDeviceWorkflowCleaningActivity(
            IMainDeviceCleaningList checklist, ICore core, IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager, IRecordService recordService)
            : base(checklist, core, deviceCommunication, recordService)
        {
            // The null check makes a missing manager fail at construction rather than later during
            // initialization.
            if (moduleManager == null)
            {
                throw new ArgumentNullException(nameof(moduleManager));
            }

            _moduleManager = moduleManager;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Order matters here: the module manager is initialized before the base initialization
            // runs.
            await _moduleManager.Initialize(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            var checklistTests = new List<ISingleBaseChecklist>();
            // Only modules of type Eva are listed; if none are returned, the resulting list is
            // empty.
            var modulesData = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Eva, cancellationToken);

            // The counter is shared across all modules and never restarts. With 2 modules and 3
            // checklists, the ids run from 1 to 6.
            int i = 1;
            foreach (var moduleData in modulesData)
            {
                // Label for the module: name "A" with serial "123" gives "A 123".
                var moduleName = ($"{moduleData.Name} {moduleData.SerialNumber}");

                foreach (var checklistItems in _checklistItems.ChecklistList)
                {
                    // Each entry gets the "VisualChecksAndCleaning" key, two empty strings, the
                    // module label and true. The section name key places it under the main device
                    // cleaning title.
                    checklistTests.Add(
                        new SingleModuleChecklist($"{i++}", checklistItems, moduleData, "VisualChecksAndCleaning", "", "", moduleName, true)
                        {
                            SectionNameKey = "Aquarius:MainDeviceCleaningTitle"
                        });
                }
            }

            return checklistTests;
        }
    }
}
