/*
 * Gives the single-module functional test's define-modules screen its own localized instruction
 * text. All other behaviour comes from DefineModulesBaseActivityViewModel, built with the
 * activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules
{
  public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
  {
    protected override string InstructionText
    {
      get { return AquariusText.SingleModuleFunctionalTestDefineModulesInstruction; }
    }

    public DefineModulesActivityViewModel(DefineModulesActivity activity)
      : base(activity)
    {
      
    }
  }
}
