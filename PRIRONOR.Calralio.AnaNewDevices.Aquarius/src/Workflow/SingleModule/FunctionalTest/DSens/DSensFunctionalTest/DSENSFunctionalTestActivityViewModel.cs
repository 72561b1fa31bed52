/*
 * View model for the dSens functional test activity; it passes the activity unchanged to the
 * shared single-module base view model.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DSensFunctionalTest
{
    public class DSensFunctionalTestActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel
    {
        public DSensFunctionalTestActivityViewModel(DSensFunctionalTestActivity activity) : base(activity)
        {
        }
    }
}
