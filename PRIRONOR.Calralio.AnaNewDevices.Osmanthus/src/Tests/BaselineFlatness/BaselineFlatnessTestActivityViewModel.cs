/*
 * View model for the baseline flatness activity; it adds nothing to the executor base view model
 * except taking the typed activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatness
{
    public class BaselineFlatnessTestActivityViewModel : ExecutorBaseActivityViewModel
    {
        public BaselineFlatnessTestActivityViewModel(BaselineFlatnessTestActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
