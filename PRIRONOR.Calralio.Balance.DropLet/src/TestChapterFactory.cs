/*
 * Builds the DropLet test chapter from two items in a fixed order, external repeatability then
 * external sensitivity. The third GetWorkflowItem argument is true for repeatability only when the
 * chapter type is Manual, and always true for sensitivity.
 */
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.DropLet
{
  public class TestChapterFactory : BaseClasses.Workflow.TestChapterBaseFactory, Calralio.Balance.Workflow.ITestChapterFactory
  {
    public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
      : base(activityFactory, builtInWeights, core)
    {
    }

    public override Chapter CreateTestChapter(WorkflowBase.Workflow.TestChapterType testChapterType)
    {
      var testChapter = new Chapter();

      testChapter.AddItem(GetWorkflowItem(typeof(Test.Repeatability.External.ExternalRepeatabilityDropletTestActivity),
        testChapter, testChapterType == WorkflowBase.Workflow.TestChapterType.Manual));
      testChapter.AddItem(GetWorkflowItem(typeof(Test.Sensitivity.External.ExternalSensitivityDropletTestActivity),
        testChapter, true));

      return testChapter;
    }
  }
}
