/*
 * Abstract interface test view model that accepts only an InterfaceTestBaseActivity and hands it,
 * with the core, to the executor base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InterfaceTest
{
    public abstract class InterfaceTestBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public InterfaceTestBaseActivityViewModel(InterfaceTestBaseActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
