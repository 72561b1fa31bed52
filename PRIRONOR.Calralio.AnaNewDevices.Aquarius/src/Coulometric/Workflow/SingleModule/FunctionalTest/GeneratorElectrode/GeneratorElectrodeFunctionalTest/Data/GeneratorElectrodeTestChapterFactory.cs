/*
 * Builds the chapter for the generator electrode functional test. It creates an AquariusChapter
 * named with the shared title and adds two workflow items from the base factory's GetWorkflowItem,
 * passing the chapter in each time. The overload that takes finished results builds nothing from
 * them.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using AquariusChapter = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.AquariusChapter;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest.Data
{
    public class GeneratorElectrodeTestChapterFactory : AquariusBaseTestChapterFactory,
        IGeneratorElectrodeTestChapterFactory
    {
        /// <summary>
        /// The activity factory goes straight to the base factory, which supplies GetWorkflowItem.
        /// </summary>
        public GeneratorElectrodeTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
        }
        /// <summary>
        /// The chapter type is ignored; every request gets the same chapter of two steps.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // Each call builds a new chapter, so repeated calls never add steps to an earlier
            // chapter.
            var testChapter = new AquariusChapter();

            testChapter.Name = AquariusText.GeneratorElectrodeTitle;

            // Order matters: modules are defined first, then the electrode test runs.
            testChapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), testChapter));
            // The full namespace is written here because this file does not import the test
            // activity's namespace.
            testChapter.AddItem(GetWorkflowItem(typeof(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.GeneratorElectrode.GeneratorElectrodeTestActivity), testChapter));


            return testChapter;
        }
        /// <summary>
        /// Finished results are ignored and an empty chapter is returned.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // Unlike the chapter above, this one has no name set and holds no steps.
            return new AquariusChapter();
        }
    }
}
