using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    /// <summary>
    /// Erzeugt Kapitel für den Report
    /// </summary>
    public class DefineModulesTestChapterFactory : AquariusBaseTestChapterFactory, IDefineModulesTestChapterFactory
    {
        /// <summary>
        /// Enthält eine Instanz der Activities
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Zugehörige Aktivität
        /// </summary>
        private System.Type _activityType => typeof(DefineModulesActivity);

        /// <summary>
        /// Initalisiert eine neue Instanz der DefineModulesTestChapterFactory.
        /// </summary>
        /// <param name="activityFactory">Eine ActivityFactory.</param>
        public DefineModulesTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
            // The same activity factory is also handed to the base class; this copy is kept for
            // looking up display names here.
            _activityFactory = activityFactory;
        }

        /// <summary>
        /// Erstellt ein Testkapitel.
        /// </summary>
        /// <param name="testChapterType">Gibt an, welche Art von Testkapitel erstellt werden soll.</param>
        /// <returns>Das erstellte Testkapitel.</returns>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var chapter = new AquariusChapter();
            // The chapter is named after the display name of DefineModulesActivity, so renaming
            // that activity also renames the chapter.
            chapter.Name = _activityFactory.GetActivityDisplayName(_activityType);
            // Exactly one item is added, for the module definition activity; the null result
            // leaves it without a preset outcome.
            chapter.AddItem(GetWorkflowItem(_activityType, chapter, true, null));
            return chapter;
        }

        /// <summary>
        /// Erstellt ein Kapitel anhand eines zweiten Testablaufes für einen Vergleich.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // The comparison run ignores the contents of finishedResults and builds the same
            // single item as the normal chapter.
            var chapter = new AquariusChapter {Name = _activityFactory.GetActivityDisplayName(_activityType)};
            // The item is preset to Pass, so the module definition is not judged again on the
            // second run.
            chapter.AddItem(GetWorkflowItem(_activityType, chapter, true, ExecutorResult.Pass));
            return chapter;
        }
    }
}
