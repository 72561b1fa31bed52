/*
 * Generator interface adjustment workflow. It supplies a localized name and passes its test
 * chapter factory to AdjustmentBaseWorkflow, which holds the rest of the workflow behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment.Data
{
  public class GeneratorInterfaceAdjustmentWorkflow : AdjustmentBaseWorkflow, IGeneratorInterfaceAdjustmentWorkflow
  {
    /// <summary>
    /// Same text as the chapter name set by the test chapter factory and the executable's Name, so
    /// all three show one title.
    /// </summary>
    public override string Name
    {
      get { return AquariusText.GeneratorInterfaceTitle; }
    }

    public GeneratorInterfaceAdjustmentWorkflow(IGeneratorInterfaceTestChapterFactory testChapterFactory)
      : base(testChapterFactory)
    {
    }
  }
}
