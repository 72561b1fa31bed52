/*
 * Builds the chapter for the generator interface calibration. The chapter is titled with the
 * calibration title and holds the define-modules step followed by the calibration step, each from
 * the inherited GetWorkflowItem given the activity type. The overload taking finished results
 * returns an empty chapter.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration.Data
{
  public class GeneratorInterfaceCalibrationTestChapterFactory : AquariusBaseTestChapterFactory, IGeneratorInterfaceCalibrationTestChapterFactory
  {
    public GeneratorInterfaceCalibrationTestChapterFactory(IActivityFactory activityFactory)
      : base(activityFactory)
    {
    }

    /// <summary>
    /// testChapterType is not read; every chapter type yields the same chapter.
    /// </summary>
    public override Chapter CreateTestChapter(TestChapterType testChapterType)
    {
      var chapter = new AquariusChapter();
      chapter.Name = AquariusText.CalibrateGeneratorInterfaceTitle;

      // Added first, so modules are defined before the calibration item in the chapter.
      chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter, true));
      // Written out in full so the type comes from Coulometric.Calibration.GeneratorInterface.
      // Unqualified, the name would resolve first to the same-named activity in the enclosing
      // workflow namespace.
      chapter.AddItem(GetWorkflowItem(typeof(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface.GeneratorInterfaceCalibrationActivity), chapter, true));
      
      return chapter;
    }

    public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
    {
      // A repeat action is not available for this workflow
      return new AquariusChapter();
    }
  }
}
