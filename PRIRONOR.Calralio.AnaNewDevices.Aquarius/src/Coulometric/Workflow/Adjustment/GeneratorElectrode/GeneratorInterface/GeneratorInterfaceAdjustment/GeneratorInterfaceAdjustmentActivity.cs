/*
 * Adjustment step activity for the generator interface. It takes its executable and passes it
 * unchanged to AdjustmentWorkflowBaseActivity, adding no behaviour of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Adjustment.GeneratorElectrode.GeneratorInterface.GeneratorInterfaceAdjustment
{
  public class GeneratorInterfaceAdjustmentActivity : AdjustmentWorkflowBaseActivity
  {
    public GeneratorInterfaceAdjustmentActivity(GeneratorInterfaceAdjustmentExecutable executable) : base(executable)
    {
    }
  }
}
