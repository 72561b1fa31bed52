/*
 * Abstract PhMvInput view model that accepts only a PhMvInputBaseActivity and passes it, with the
 * core, to the executor base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.PhMvInput
{
    public abstract class PhMvInputBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public PhMvInputBaseActivityViewModel(PhMvInputBaseActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
