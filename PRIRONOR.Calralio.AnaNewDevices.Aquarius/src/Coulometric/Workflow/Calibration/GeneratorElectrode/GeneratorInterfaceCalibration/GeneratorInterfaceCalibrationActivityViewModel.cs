/*
 * Supplies the calibration instruction for the calibration step's screen. Other behaviour comes
 * from SingleModuleFunctionalTestBaseActivityViewModel, built with the activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration
{
  public class GeneratorInterfaceCalibrationActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
  {
    /// <summary>
    /// Each read creates a new Instruction from the localized text rather than reusing one
    /// instance.
    /// </summary>
    public override Instruction Instruction
    {
      get { return new Instruction(AquariusText.GeneratorInterfaceCalibrationWorkflowInstruction); }
    }

    public GeneratorInterfaceCalibrationActivityViewModel(GeneratorInterfaceCalibrationActivity activity) : base(activity)
    {
    }
  }
}
