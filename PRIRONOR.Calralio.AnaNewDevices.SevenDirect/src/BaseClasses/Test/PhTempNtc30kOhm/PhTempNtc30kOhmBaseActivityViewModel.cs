/*
 * Abstract PhTempNtc30kOhm view model that accepts only a PhTempNtc30kOhmBaseActivity and passes
 * it, with the core, to the executor base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.PhTempNtc30kOhm
{
    public abstract class PhTempNtc30kOhmBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public PhTempNtc30kOhmBaseActivityViewModel(PhTempNtc30kOhmBaseActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
