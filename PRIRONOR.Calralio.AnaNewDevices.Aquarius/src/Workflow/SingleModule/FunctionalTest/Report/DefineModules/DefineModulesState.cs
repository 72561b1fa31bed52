/*
 * States of the module definition step, from initializing through module selection and calibrating
 * to Error or Finished.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules
{
    public enum DefineModulesState
    {
        Initializing,

        SelectingModuleType,

        SelectingModules,

        Calibrating,

        Error,

        Finished
    }
}
