/*
 * View model for the define-modules activity. It adds nothing to its base beyond requiring a
 * DefineModulesActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules
{
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        public DefineModulesActivityViewModel(DefineModulesActivity activity) : base(activity)
        {
        }
    }
}
