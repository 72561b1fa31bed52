using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.Workflow
{
    /// <summary>
    /// Selects which kind of test chapter the factory builds.
    /// </summary>
    public enum TestChapterType
    {
        QuickTest,
        AfterAdjustmentTest
    }

    public interface IWorkflowTestChapterBaseFactory
    {
        Chapter CreateTestChapter(TestChapterType testChapterType);
    }
}
