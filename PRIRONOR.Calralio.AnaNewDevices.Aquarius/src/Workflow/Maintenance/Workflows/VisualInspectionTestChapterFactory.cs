/*
 * Builds the visual inspection chapter for maintenance workflows in three ways. The first is a
 * fixed chapter holding all five visual check activities. The second is a chapter rebuilt from
 * finished results that keeps only checks whose key is present. The third is built from defined
 * modules, where the main device and d sens checks are always added and the d drive, burette and d
 * pump checks appear only if the module manager reports at least one module of that type. Every
 * chapter is an AquariusMaintenanceChapter with the visual inspection title, and each item comes
 * from the base class GetWorkflowItem with that chapter passed in.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CommonBaseClasses.Data;
    using CommonBaseClasses.ModuleManager;
    using Data;
    using FunctionalTest.DefineModules.Data;
    #region

    using Aquarius.BaseClasses.Workflow;
    using Properties;
    using WorkflowBase.Workflow;

    #endregion

    /// <summary>
    /// Workflow factory which builds maintenance-specific test chapters.
    /// </summary>
    public class VisualInspectionTestChapterFactory : AquariusBaseTestChapterFactory, IVisualInspectionTestChapterFactory
    {
        /// <summary>
        /// Module manager used only by CreateTestChapterFromDefinedModules, which initializes it on
        /// every call before querying it.
        /// </summary>
        private readonly IFunctionalTestDefinedModuleManager _moduleManager;

        #region constructor

        /// <summary>
        /// Constructs a new instance of the <see cref="VisualInspectionTestChapterFactory"/> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        /// <param name="moduleManager">The module manager</param>
        public VisualInspectionTestChapterFactory(
            IActivityFactory activityFactory,
            IFunctionalTestDefinedModuleManager moduleManager)
            : base(activityFactory)
        {
            _moduleManager = moduleManager;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Creates a test chapter.
        /// </summary>
        /// <param name="testChapterType">The type of test chapter to create.</param>
        /// <returns>The test chapter.</returns>
        public override Calralio.Workflow.Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // The order of the AddItem calls sets the item order: main device, d drive, d sens,
            // burette, d pump.
            AquariusMaintenanceChapter visualInspectionChapter = new AquariusMaintenanceChapter
                { Name = AquariusText.VisualInspectionTitle };
                
            visualInspectionChapter.AddItem(GetWorkflowItem(
                typeof(Checklist.VisualChecks.MainDevice.MainDeviceWorkflowVisualChecksActivity),
                visualInspectionChapter,
                true));

            visualInspectionChapter.AddItem(GetWorkflowItem(
                typeof(Checklist.VisualChecks.DDrive.DDriveWorkflowVisualChecksActivity),
                visualInspectionChapter,
                true));

            visualInspectionChapter.AddItem(GetWorkflowItem(
                typeof(Checklist.VisualChecks.DSens.DSensWorkflowVisualChecksActivity),
                visualInspectionChapter,
                true));

            visualInspectionChapter.AddItem(GetWorkflowItem(
                typeof(Checklist.VisualChecks.Burette.BuretteWorkflowVisualChecksActivity),
                visualInspectionChapter,
                true));

            visualInspectionChapter.AddItem(GetWorkflowItem(
                typeof(Checklist.VisualChecks.DPump.DPumpWorkflowVisualChecksActivity),
                visualInspectionChapter,
                true));

            return visualInspectionChapter;
        }

        /// <summary>
        /// This method creates a visual inspection workflow chapter holding an item for
        /// each visual check that has a result.
        /// </summary>
        /// <param name="finishedResults">Results dictionary with some results.</param>
        /// <returns>The visual inspection workflow chapter</returns>
        public override Calralio.Workflow.Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // IsFilteredList is set to false only in this variant; the other two builders leave it
            // at its default.
            AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter
                { IsFilteredList = false, Name = AquariusText.VisualInspectionTitle };

            // One variable is reused for all five lookups; each TryGetValue overwrites it, and a
            // found value is handed to GetWorkflowItem so the item carries that earlier result.
            ExecutorResult result;

            // Keys are matched by string value against the object keys, and a missing key simply
            // skips that check. For example, a dictionary holding only "DSensVisualChecks" yields
            // a chapter with one item. finishedResults must not be null, or the first lookup
            // throws.
            if (finishedResults.TryGetValue("MainDeviceVisualChecks", out result))

            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.MainDevice.MainDeviceWorkflowVisualChecksActivity),
                    chapter,
                    true,
                    result));
            }

            if (finishedResults.TryGetValue("DDriveVisualChecks", out result))

            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.DDrive.DDriveWorkflowVisualChecksActivity),
                    chapter,
                    true,
                    result));
            }

            if (finishedResults.TryGetValue("DSensVisualChecks", out result))

            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.DSens.DSensWorkflowVisualChecksActivity),
                    chapter,
                    true,
                    result));
            }

            if (finishedResults.TryGetValue("BuretteVisualChecks", out result))

            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.Burette.BuretteWorkflowVisualChecksActivity),
                    chapter,
                    true,
                    result));
            }

            if (finishedResults.TryGetValue("DPumpVisualChecks", out result))

            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.DPump.DPumpWorkflowVisualChecksActivity),
                    chapter,
                    true,
                    result));
            }

            return chapter;
        }

        /// <summary>
        /// Creates a visual inspection test chapter using defined modules.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token, that allows the task to be cancelled.</param>
        /// <returns>The visual inspection test chapter.</returns>
        public async Task<Calralio.Workflow.Chapter> CreateTestChapterFromDefinedModules(
            CancellationToken cancellationToken)
        {
            // Initialization is awaited before any module query, and the same token is passed to
            // it and to each of the three queries below.
            await _moduleManager.Initialize(cancellationToken);

            var chapter = new AquariusMaintenanceChapter();
            chapter.Name = AquariusText.VisualInspectionTitle;
            // The main device check needs no module query and is always the first item.
            chapter.AddItem(GetWorkflowItem(
                typeof(Checklist.VisualChecks.MainDevice.MainDeviceWorkflowVisualChecksActivity),
                chapter,
                true));

            // Only whether this collection is empty matters here; names and serial numbers are not
            // read.
            ICollection<IModuleData> moduleNames = await _moduleManager
                .GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken);

            // An empty collection leaves out the d drive check, while any non-empty one adds
            // exactly one item. For example, two defined d drives still give a single d drive
            // check.
            if (moduleNames.Any())
            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.DDrive.DDriveWorkflowVisualChecksActivity),
                    chapter,
                    true));
            }

            // The d sens check is added unconditionally and sits between d drive and burette,
            // matching the order of the fixed chapter.
            chapter.AddItem(GetWorkflowItem(
                typeof(Checklist.VisualChecks.DSens.DSensWorkflowVisualChecksActivity),
                chapter,
                true));

            // The same variable is reused for the burette query, replacing the d drive result,
            // which is no longer needed.
            moduleNames = await _moduleManager
                .GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken);

            if (moduleNames.Any())
            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.Burette.BuretteWorkflowVisualChecksActivity),
                    chapter,
                    true));
            }

            // Last query, for d pump modules; its check is added at the end of the chapter when
            // any are defined.
            moduleNames = await _moduleManager
                .GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken);

            if (moduleNames.Any())
            {
                chapter.AddItem(GetWorkflowItem(
                    typeof(Checklist.VisualChecks.DPump.DPumpWorkflowVisualChecksActivity),
                    chapter,
                    true));
            }

            // The resulting chapter holds between two items, when no d drive, burette or d pump
            // modules are defined, and five, when all three types are present.
            return chapter;
        }

        #endregion

    }
}
