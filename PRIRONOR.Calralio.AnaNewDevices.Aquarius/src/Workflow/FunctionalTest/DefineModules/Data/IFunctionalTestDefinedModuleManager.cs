/*
 * Declares nothing itself; FunctionalTestsTestChapterFactory calls its inherited Initialize before
 * querying modules by type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data
{
    public interface IFunctionalTestDefinedModuleManager : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined.IDefinedBaseModuleManager
    {
    }
}
