/*
 * Supplies the generator-electrode adjustment instruction for the adjustment step's screen.
 * Everything else comes from AdjustmentWorkflowBaseActivityViewModel, built with the activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment
{
  public class GeneratorInterfaceAdjustmentActivityViewModel : AdjustmentWorkflowBaseActivityViewModel
  {
    public override string InstructionText
    {
      get { return AquariusText.GeneratorElectrodeAdjustmentWorkflowInstruction; }
    }

    public GeneratorInterfaceAdjustmentActivityViewModel(GeneratorInterfaceAdjustmentActivity activity) : base(activity)
    {
    }
  }
}
