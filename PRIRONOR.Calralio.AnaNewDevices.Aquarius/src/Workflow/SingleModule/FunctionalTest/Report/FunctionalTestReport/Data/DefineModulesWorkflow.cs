using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    /// <summary>
    /// Definiert den Ablauf zur Festlegung der Module
    /// </summary>
    public class DefineModulesWorkflow : AquariusBaseWorkflow, IDefineModulesWorkflow
    {
        /// <summary>
        /// Enthält eine Instanz der <see cref="IDefineModulesTestChapterFactory" />
        /// </summary>
        private readonly IDefineModulesTestChapterFactory _testChapterFactory;

        /// <summary>
        /// Liefert den Namen.
        /// </summary>
        public override string Name
        {
            get { return AquariusText.DefineModulesWorkflowTItle; }
        }

        /// <summary>
        /// Initialisiert eine neue Instanz des DefineModulesWorkflow.
        /// </summary>
        /// <param name="testChapterFactory">Enthält eine Instanz der <see cref="IDefineModulesTestChapterFactory" />.</param>
        public DefineModulesWorkflow(IDefineModulesTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
            // Kept alongside the base class copy because both CreateChapters overloads call it
            // directly.
            _testChapterFactory = testChapterFactory;
        }

        /// <summary>
        /// Erstellt Kapitel.
        /// </summary>
        protected override List<Chapter> CreateChapters()
        {
            // The workflow always has exactly one chapter; the chapter type is always Normal.
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(TestChapterType.Normal)
            };
        }

        /// <summary>
        /// Erstellt ein zweites Testkapitel anhand einer ersten Messung.
        /// </summary>
        /// <param name="finishedResults">Ergebnisse der ersten Prüfung.</param>
        protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
        {
            // The earlier results are passed through unchanged, and the factory decides how to use
            // them.
            return new List<Chapter>
            {
                _testChapterFactory.CreateTestChapter(finishedResults)
            };
        }
    }
}
