/*
 * Defines the closing-steps workflow, titled from resources, whose chapters all come from the
 * injected closing-steps chapter factory. Each build yields a list of exactly one chapter.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
  public class ClosingStepsWorkflow : AquariusBaseWorkflow, IClosingStepsWorkflow
  {
    /// <summary>
    /// Kept so both CreateChapters overloads can call this factory.
    /// </summary>
    private readonly IClosingStepsTestChapterFactory _testChapterFactory;
    public override string Name
    {
      get { return AquariusText.ClosingStepsWorkflowTitle; }
    }

    public ClosingStepsWorkflow(IClosingStepsTestChapterFactory testChapterFactory)
      : base(testChapterFactory)
    {      
      _testChapterFactory = testChapterFactory;
    }


    protected override List<Chapter> CreateChapters()
    {      
      // For a fresh start this asks for the TestChapterType.First chapter, which holds the single
      // closing-steps activity item.
      return new List<Chapter>{_testChapterFactory.CreateTestChapter(TestChapterType.First)};
    }

    protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
    {
      // For a build from finished results this uses the factory's other overload, which in
      // ClosingStepsTestChapterFactory returns a chapter with no items.
      return new List<Chapter>{_testChapterFactory.CreateTestChapter(finishedResults)};
    }
  }
}
