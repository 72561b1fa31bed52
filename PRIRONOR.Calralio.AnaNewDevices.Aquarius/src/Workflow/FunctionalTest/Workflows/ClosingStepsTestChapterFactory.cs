/*
 * Builds the closing-steps chapter for the functional test workflow. A first run gets a chapter
 * named with the closing tasks title that holds one workflow item for ClosingStepsActivity. A run
 * built from finished results gets a new chapter with no name and no items.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.ClosingSteps;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
  public class ClosingStepsTestChapterFactory : AquariusBaseTestChapterFactory, IClosingStepsTestChapterFactory
  {
    /// <summary>
    /// Evaluated on every access, so each call yields typeof(ClosingStepsActivity).
    /// </summary>
    private Type _activityType => typeof(ClosingStepsActivity);        

    public ClosingStepsTestChapterFactory(IActivityFactory activityFactory)
      : base(activityFactory)
    {
    }

    public override Chapter CreateTestChapter(TestChapterType testChapterType)
    {
      AquariusChapter chapter = new AquariusChapter();
      chapter.Name = AquariusText.ClosingTasksTitle;
      // The chapter is passed in so the item is created for this chapter. The result is the same
      // for every testChapterType value.
      chapter.AddItem(GetWorkflowItem(_activityType, chapter));      
      return chapter;
    }

    public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
    {
      // finishedResults is not read; the chapter comes back empty.
      return new AquariusChapter();
    }
  }
}
