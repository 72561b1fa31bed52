/*
 * Builds the chapter for the generator interface adjustment. The chapter is titled with the
 * generator interface title and holds the define-modules step followed by the adjustment step.
 * Both items come from the inherited GetWorkflowItem, given the activity type. The overload taking
 * finished results returns an empty chapter because this workflow has no repeat.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment.Data
{
  public class GeneratorInterfaceTestChapterFactory : AquariusBaseTestChapterFactory, IGeneratorInterfaceTestChapterFactory
  {
    public GeneratorInterfaceTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
    {
    }

    /// <summary>
    /// testChapterType is not read, so every chapter type yields the same two-step chapter.
    /// </summary>
    public override Chapter CreateTestChapter(TestChapterType testChapterType)
    {
      var chapter = new AquariusChapter();
      chapter.Name = AquariusText.GeneratorInterfaceTitle;
      // Added before the adjustment item, so module definition comes first in the chapter.
      chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter, true));
      // Written out in full so the type comes from Coulometric.Adjustment.GeneratorInterface.
      // Unqualified, the name would resolve first to the same-named activity in the enclosing
      // workflow namespace.
      chapter.AddItem(GetWorkflowItem(typeof(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface.GeneratorInterfaceAdjustmentActivity), chapter, true));

      return chapter;
    }

    public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
    {
      // A repeat action is not available for this workflow. Ignore.
      return new AquariusChapter();
    }
  }
}
