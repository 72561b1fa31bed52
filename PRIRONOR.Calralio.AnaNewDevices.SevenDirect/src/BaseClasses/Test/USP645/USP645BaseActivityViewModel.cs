/*
 * Abstract USP645 view model that accepts only a USP645BaseActivity and passes it, with the core,
 * to the executor base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.USP645
{
    public abstract class USP645BaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public USP645BaseActivityViewModel(USP645BaseActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
