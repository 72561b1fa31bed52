/*
 * Gives the calibration's define-modules screen its own localized instruction text. All other
 * behaviour comes from DefineModulesBaseActivityViewModel, which receives the activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.Calibration.GeneratorElectrode.DefineModules
{
  public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
  {
    protected override string InstructionText
    {
      get { return AquariusText.CalibrationDefineModulesInstruction; }
    }

    public DefineModulesActivityViewModel(DefineModulesActivity activity)
      : base(activity)
    {
    }
  }
}
