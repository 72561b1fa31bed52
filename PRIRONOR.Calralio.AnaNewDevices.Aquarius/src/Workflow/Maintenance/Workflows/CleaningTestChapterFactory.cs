/*
 * Builds the cleaning chapter of the maintenance workflow. The chapter is a single
 * AquariusMaintenanceChapter with one workflow item per cleaning activity: main device, dDrive,
 * dSens, burette and dPump, always in that order. The three entry points differ only in which
 * items they add. The default one adds all five, the results-based one adds only activities whose
 * result is stored under a matching string key, and the module-based one asks the module manager
 * which optional modules are present. Every item is created through the inherited GetWorkflowItem,
 * with the chapter passed as its owner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DDrive;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DPump;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DSens;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public class CleaningTestChapterFactory : AquariusBaseTestChapterFactory, ICleaningTestChapterFactory
    {
        /// <summary>
        /// Supplies the module lists read by CreateTestChapterFromDefinedModules, which calls
        /// Initialize on it before every round of queries.
        /// </summary>
        private readonly IFunctionalTestDefinedModuleManager _moduleManager;

        /// <summary>
        /// Initializes a new instance of <see cref="CleaningTestChapterFactory"/>.
        /// </summary>
        /// <param name="activityFactory"><see cref="IActivityFactory"/></param>
        /// <param name="moduleManager">Module manager.</param>
        public CleaningTestChapterFactory(IActivityFactory activityFactory, IFunctionalTestDefinedModuleManager moduleManager)
            : base(activityFactory)
        {
            _moduleManager = moduleManager;
        }
        
        /// <inheritdoc />
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // testChapterType is not read, so every chapter type yields the same five items.
            AquariusMaintenanceChapter cleaningChapter = new AquariusMaintenanceChapter { Name = Text.Cleaning };

            cleaningChapter.AddItem(GetWorkflowItem(typeof(MainDeviceWorkflowCleaningActivity), cleaningChapter));

            cleaningChapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowCleaningActivity), cleaningChapter));

            cleaningChapter.AddItem(GetWorkflowItem(typeof(DSensWorkflowCleaningActivity), cleaningChapter));

            cleaningChapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowCleaningActivity), cleaningChapter));

            cleaningChapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowCleaningActivity), cleaningChapter));

            return cleaningChapter;
        }

        /// <inheritdoc />
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // Only this overload sets IsFilteredList to false; the other two methods leave it
            // unset.
            AquariusMaintenanceChapter cleaningChapter = new AquariusMaintenanceChapter { IsFilteredList = false, Name = Text.Cleaning };

            // Each key is a fixed string. A missing key leaves that activity out, so an empty
            // dictionary gives a named chapter with no items. A found result is handed to
            // GetWorkflowItem together with true.
            if (finishedResults.TryGetValue("MainDeviceCleaning", out ExecutorResult mainDeviceResult))
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(MainDeviceWorkflowCleaningActivity), cleaningChapter, true, mainDeviceResult));
            }

            if (finishedResults.TryGetValue("DDriveCleaning", out ExecutorResult dDriveResult))
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowCleaningActivity), cleaningChapter, true, dDriveResult));
            }

            if (finishedResults.TryGetValue("DSensCleaning", out ExecutorResult dSensResult))
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(DSensWorkflowCleaningActivity), cleaningChapter, true, dSensResult));
            }

            if (finishedResults.TryGetValue("BuretteCleaning", out ExecutorResult buretteResult))
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowCleaningActivity), cleaningChapter, true, buretteResult));
            }

            if (finishedResults.TryGetValue("DPumpCleaning", out ExecutorResult dPumpResult))
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowCleaningActivity), cleaningChapter, true, dPumpResult));
            }

            return cleaningChapter;
        }

        /// <inheritdoc />
        public async Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken)
        {
            // Initialization is awaited before the first module query, and the same token can
            // cancel it and all three queries.
            await _moduleManager.Initialize(cancellationToken);

            AquariusMaintenanceChapter cleaningChapter = new AquariusMaintenanceChapter { Name = Text.Cleaning };
            // Main device and dSens are added unconditionally; only dDrive, burette and dPump
            // depend on detected modules. For example, a device with a burette but no dDrive or
            // dPump yields main device, dSens and burette, three items instead of five.
            cleaningChapter.AddItem(GetWorkflowItem(typeof(MainDeviceWorkflowCleaningActivity), cleaningChapter));

            // An empty collection means no dDrive module was reported, and its item is left out.
            ICollection<IModuleData> ddriveModules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken);
            if (ddriveModules.Any())
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowCleaningActivity), cleaningChapter));
            }

            cleaningChapter.AddItem(GetWorkflowItem(typeof(DSensWorkflowCleaningActivity), cleaningChapter));

            // The burette query runs only after the dSens item is added, so the insertion order
            // matches the default overload.
            ICollection<IModuleData> buretteModules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken);
            if (buretteModules.Any())
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowCleaningActivity), cleaningChapter));
            }

            // The dPump query comes last, so when dPump modules are present their item ends the
            // chapter, as in the other overloads.
            ICollection<IModuleData> dPumpModules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken);
            if (dPumpModules.Any())
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowCleaningActivity), cleaningChapter));
            }

            return cleaningChapter;
        }
    }
}
