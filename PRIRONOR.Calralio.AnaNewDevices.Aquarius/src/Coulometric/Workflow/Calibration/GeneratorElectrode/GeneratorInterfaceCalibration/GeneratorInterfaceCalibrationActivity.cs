/*
 * Calibration step activity for the generator interface. It passes its executable unchanged to
 * SingleModuleFunctionalTestBaseActivity and adds nothing.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.GeneratorInterfaceCalibration
{
  public class GeneratorInterfaceCalibrationActivity : SingleModuleFunctionalTestBaseActivity
  {
    public GeneratorInterfaceCalibrationActivity(GeneratorInterfaceCalibrationExecutable executable) : base(executable)
    {
    }
  }
}
