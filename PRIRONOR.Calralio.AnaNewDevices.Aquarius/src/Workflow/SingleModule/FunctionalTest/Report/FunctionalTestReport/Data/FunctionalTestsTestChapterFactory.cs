/*
 * Builds the report chapters for the functional test: a chapter that carries only its title, a
 * chapter filled from the modules the module manager lists, and a chapter for the report-creation
 * activity. CreateTestChapterFromDefinedModules first awaits the manager's initialization. It then
 * queries each module type in a fixed order and adds one test activity item for every type that
 * has at least one entry. A burette item is skipped once a dDrive item has been added. Each item
 * is built by the inherited GetWorkflowItem, with the new chapter passed in.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    /// <summary>
    /// Implementiert einen FunktionalTestChapterFactory
    /// </summary>
    public class FunctionalTestsTestChapterFactory : FunctionalTestsBaseTestChapterFactory,
        IFunctionalTestsTestChapterFactory
    {
        /// <summary>
        /// Enthält eine Instanz der Activities
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Enthält eine Instanz des FunctionalTestDefinedModuleManager.
        /// </summary>
        private readonly IFunctionalTestDefinedModuleManager _moduleManager;

        /// <summary>
        /// Initalisiert eine Instanz der FunctionalTestsTestChapterFactory.
        /// </summary>
        /// <param name="activityFactory">Eine Instanz des ActivityFactory.</param>
        /// <param name="moduleManager">Eine Instanz des FunctionalTestDefinedModuleManager.</param>
        /// <param name="deviceCommunication"></param>
        public FunctionalTestsTestChapterFactory(IActivityFactory activityFactory,
            IFunctionalTestDefinedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
            : base(activityFactory, deviceCommunication)
        {
            // Only the activity factory and module manager are kept here; deviceCommunication goes
            // only to the base constructor.
            _activityFactory = activityFactory;
            _moduleManager = moduleManager;
        }

        /// <summary>
        /// Erstellt die Testkapitel anhand der Methodenparameter.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // The testChapterType argument is not read, and the chapter gets no items; items that
            // depend on modules are only added by CreateTestChapterFromDefinedModules.
            return new AquariusChapter() {Name = AquariusText.FunctionalTestsTitle};
        }

        /// <summary>
        /// Erstellt das Testkapitel anhand der definierten Module.
        /// </summary>
        public override async Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken)
        {
            // Awaited before any module query below, since they all read from the same manager;
            // the cancellation token is passed on to every call.
            await _moduleManager.Initialize(cancellationToken);
            var chapter = new AquariusChapter();
            chapter.Name = AquariusText.FunctionalTestsTitle;
            // Set only when a dDrive item is added and read by the burette check, so the dDrive
            // query must stay ahead of the burette query.
            var isDDriveSelected = false;
            // Any() only tests for at least one entry; names and serial numbers are not used. The
            // query order (Terminal, dDrive, dSens, Burette, dPump) is also the order of the items
            // in the chapter.
            if ((await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Terminal, cancellationToken)).Any()
            )
                chapter.AddItem(GetWorkflowItem(typeof(Test.Terminal.Workflow.SingleModule.TerminalTestActivity),
                    chapter, true, null));

            if ((await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken))
                .Any())
            {
                chapter.AddItem(GetWorkflowItem(typeof(Test.DDrive.Workflow.DDriveWorkflowTestActivity), chapter, true,
                    null));
                isDDriveSelected = true;
            }

            if ((await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dSens, cancellationToken))
                .Any())
                chapter.AddItem(GetWorkflowItem(typeof(Test.DSensor.Workflow.DSensorWorkflowTestActivity), chapter, true,
                    null));

            // The query runs before the flag is checked, even when dDrive was selected. Example:
            // with one dDrive and one burette listed, only the dDrive item is added.
            if ((await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken)).Any()
                && !isDDriveSelected)
                chapter.AddItem(GetWorkflowItem(typeof(Test.Burette.Workflow.BuretteWorkflowTestActivity), chapter, true,
                    null));

            if ((await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken)).Any())
                chapter.AddItem(GetWorkflowItem(typeof(Test.DPump.Workflow.DPumpWorkflowTestActivity), chapter, true,
                    null));


            // If no module type has entries, the chapter is returned with its name and no items.
            return chapter;
        }

        /// <summary>
        /// Erstellt das Testkapitel für die Berichterstellung.
        /// </summary>
        public override Chapter CreateCreateReportChapter()
        {
            // The chapter name comes from the activity factory's display name for this activity
            // type, and the chapter holds exactly one item for it.
            var activityType = typeof(SingleModule.FunctionalTest.Report.CreateReport.CreateReportActivity);
            var chapter = new AquariusChapter();
            chapter.Name = _activityFactory.GetActivityDisplayName(activityType);
            chapter.AddItem(GetWorkflowItem(activityType, chapter, true, null));
            return chapter;
        }
    }
}
