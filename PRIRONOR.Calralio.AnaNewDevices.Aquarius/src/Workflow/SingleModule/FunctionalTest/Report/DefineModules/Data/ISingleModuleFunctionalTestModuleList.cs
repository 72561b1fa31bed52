/*
 * Exposes just the enumerable list of module types for single-module functional tests.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules.Data
{
    public interface ISingleModuleFunctionalTestModuleList : IUniqueExtension
    {
        System.Collections.Generic.IEnumerable<ModuleType> ModuleTypeList { get; }
    }
}
