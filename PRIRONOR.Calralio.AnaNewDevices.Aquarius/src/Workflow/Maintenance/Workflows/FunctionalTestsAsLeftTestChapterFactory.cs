/*
 * Builds the "as left" functional-test chapter in three ways: as a fixed list of test steps, from
 * results that have already finished, or from the modules the module manager reports. Each way
 * creates a new AquariusMaintenanceChapter titled with the as-left workflow title and adds
 * workflow items through the base class's GetWorkflowItem. All three keep the same step order:
 * main device, terminal, drive, sensor, burette, pump. The module-based path must await the
 * manager's Initialize before it queries any module list.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Workflow;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.WorkflowBase.Workflow;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public class FunctionalTestsAsLeftTestChapterFactory : AquariusBaseTestChapterFactory, IFunctionalTestsAsLeftTestChapterFactory
    {
        /// <summary>
        /// Supplies the module lists that decide which optional steps
        /// CreateTestChapterFromDefinedModules adds.
        /// </summary>
        private readonly IFunctionalTestDefinedModuleManager _moduleManager;

        public FunctionalTestsAsLeftTestChapterFactory(IActivityFactory activityFactory, IFunctionalTestDefinedModuleManager moduleManager)
            : base(activityFactory)
        {
            _moduleManager = moduleManager;
        }

        /// <summary>
        /// The chapter type argument is not read, so every call returns a new chapter with the same
        /// six items in the same order.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var chapter = new AquariusMaintenanceChapter
            {
                Name = AquariusText.FunctionalTestsAsLeftWorkflowTitle
            };

            chapter.AddItem(GetWorkflowItem(typeof(MainDeviceWorkflowTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(TerminalTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(DSensorWorkflowTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter));

            return chapter;
        }

        /// <summary>
        /// Adds an item only for each fixed key found in the results, passing true and the stored
        /// result to GetWorkflowItem, so an empty dictionary yields a titled chapter with no items.
        /// IsFilteredList is set to false here and only here.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            var chapter = new AquariusMaintenanceChapter
            {
                IsFilteredList = false,
                Name = AquariusText.FunctionalTestsAsLeftWorkflowTitle
            };

            // Keys are exact strings compared by value; the sensor entry is looked up as "DSens
            // AsLeft", so a result stored under any other spelling is skipped.
            if (finishedResults.TryGetValue("MainDevice AsLeft", out var executorResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(MainDeviceWorkflowTestActivity), chapter, true, executorResult));
            }

            if (finishedResults.TryGetValue("Terminal AsLeft", out executorResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(TerminalTestActivity), chapter, true, executorResult));
            }

            if (finishedResults.TryGetValue("DDrive AsLeft", out executorResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter, true, executorResult));
            }

            if (finishedResults.TryGetValue("DSens AsLeft", out executorResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(DSensorWorkflowTestActivity), chapter, true, executorResult));
            }

            if (finishedResults.TryGetValue("Burette AsLeft", out executorResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter, true, executorResult));
            }

            if (finishedResults.TryGetValue("DPump AsLeft", out executorResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter, true, executorResult));
            }

            return chapter;
        }

        /// <summary>
        /// The main device, terminal and sensor steps are always added; the drive, burette and pump
        /// steps appear only when the manager returns at least one module of that type.
        /// </summary>
        public async Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken)
        {
            // Awaited before any module query so the lists below come from an initialized manager.
            await _moduleManager.Initialize(cancellationToken);

            var chapter = new AquariusMaintenanceChapter
            {
                Name = AquariusText.FunctionalTestsAsLeftWorkflowTitle
            };

            chapter.AddItem(GetWorkflowItem(typeof(MainDeviceWorkflowTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(TerminalTestActivity), chapter));

            // For example, with no dDrive module, one burette and no dPump the chapter holds four
            // items: main device, terminal, sensor, burette.
            var modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken);
            if (modules.Any())
            {
                chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter));
            }

            // Added between the drive and burette checks so the order matches the other two
            // builders.
            chapter.AddItem(GetWorkflowItem(typeof(DSensorWorkflowTestActivity), chapter));

            modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken);
            if (modules.Any())
            {
                chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter));
            }

            modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken);
            if (modules.Any())
            {
                chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter));
            }

            return chapter;
        }
    }
}
