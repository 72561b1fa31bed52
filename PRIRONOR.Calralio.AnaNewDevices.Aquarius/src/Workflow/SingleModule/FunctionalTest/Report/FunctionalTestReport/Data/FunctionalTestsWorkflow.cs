using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    /// <summary>
    /// Definiert den Ablauf der Funktionsprüfung.
    /// </summary>
    public class FunctionalTestsWorkflow : FunctionalTestsBaseWorkflow, IFunctionalTestsWorkflow
    {
        /// <summary>
        /// Initialisiert eine neue Instanz des FunctionalTestsWorkflow.
        /// </summary>
        /// <param name="testChapterFactory">Enthält eine Instanz des <see cref="IFunctionalTestsTestChapterFactory" />.</param>
        public FunctionalTestsWorkflow(IFunctionalTestsTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }
    }
}
