/*
 * Abstract TemperaturePt1000 view model that accepts only a TemperaturePt1000BaseActivity and
 * passes it, with the core, to the executor base.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.TemperaturePt1000
{
    public abstract class TemperaturePt1000BaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        public TemperaturePt1000BaseActivityViewModel(TemperaturePt1000BaseActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
