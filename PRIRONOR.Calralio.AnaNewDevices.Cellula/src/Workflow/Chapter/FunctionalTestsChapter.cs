using PRIRONOR.Calralio.AnaNewDevices.Cellula.Checklist.FunctionalChecks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.DiagnosticsTests;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.InterfaceTests;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.Chapter
{
    /// <summary>
    /// The functional tests of the maintenance: the interface tests, the diagnostics and the
    /// functional checks, in the order the maintenance report reads their results.
    /// </summary>
    public class FunctionalTestsChapter : ChapterBasePro
    {
        public FunctionalTestsChapter(string chapterName, IActivityFactory factory, IWorkflowBaseProHandle workflowhandle)
            : base(chapterName, factory, workflowhandle)
        {
            AddActivityWorkflowItem(typeof(InterfaceTestsActivity), true, CellulaText.InterfaceTestsTitle);
            AddActivityWorkflowItem(typeof(DiagnosticsActivity), true, CellulaText.DiagnosticsTestsTitle);
            AddActivityWorkflowItem(typeof(FunctionalChecksActivity), true, CellulaText.Functionalchecks);
        }
    }
}
